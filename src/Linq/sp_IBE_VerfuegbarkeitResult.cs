/*
 * Receives result rows through LINQ to SQL, with each of its 28 columns mapped by a Column
 * attribute to a private field named in Storage. Columns declared NOT NULL use plain value types
 * and the rest use Nullable<T>, so a SQL NULL reaches the caller as null instead of a default
 * value. Setters only store a differing value, and since the class has no change events, nothing
 * is notified when a field changes.
 */
#pragma warning disable 1591
namespace SyriRen.Linq
{
	public class sp_IBE_VerfuegbarkeitResult
	{
		
		/// <summary>
		/// BMID and KNr are nullable while KontID is not, so a row may lack the first two but
		/// always carries KontID.
		/// </summary>
		private System.Nullable<int> _BMID;
		
		private System.Nullable<int> _KNr;
		
		private int _KontID;
		
		/// <summary>
		/// Datum is NOT NULL, so it always holds a value read from the row; only an instance built
		/// by hand keeps DateTime.MinValue.
		/// </summary>
		private System.DateTime _Datum;
		
		private int _ZID;
		
		private int _ZTyp;
		
		private int _Kapazitaet;
		
		private System.Nullable<int> _Tag;
		
		/// <summary>
		/// These price fields mix types: Preis is Float and maps to double, while PreisPauschal and
		/// PreisVerlaengerung are Money and map to decimal, so arithmetic across them needs an
		/// explicit cast.
		/// </summary>
		private System.Nullable<double> _Preis;
		
		private System.Nullable<decimal> _PreisPauschal;
		
		private System.Nullable<decimal> _PreisVerlaengerung;
		
		/// <summary>
		/// MinNaechte always has a value, but MaxNaechte, two fields down, may be null; with lifted
		/// operators any comparison such as MinNaechte &lt;= MaxNaechte yields false when
		/// MaxNaechte is null.
		/// </summary>
		private int _MinNaechte;
		
		private System.Nullable<int> _MaxNaechte;
		
		private int _Uebernaechte;
		
		/// <summary>
		/// CTA and CTD are three-state: null is distinct from false, and an expression such as CTA
		/// == true evaluates to false for null.
		/// </summary>
		private System.Nullable<bool> _CTA;
		
		private System.Nullable<bool> _CTD;
		
		private int _RatenID;
		
		/// <summary>
		/// RatenCode has no CanBeNull=false, so a NULL in the VarChar(50) column arrives as a null
		/// string.
		/// </summary>
		private string _RatenCode;
		
		/// <summary>
		/// Unlike the other flags, IstD21Standard is Bit NOT NULL and maps to plain bool, which
		/// defaults to false.
		/// </summary>
		private bool _IstD21Standard;
		
		private System.Nullable<bool> _IstPauschale;
		
		private System.Nullable<bool> _NurMitCodeBuchbar;
		
		/// <summary>
		/// Of the three Belegung columns, only StandardBelegung is NOT NULL; MinBelegung and
		/// MaxBelegung can be null.
		/// </summary>
		private System.Nullable<int> _MinBelegung;
		
		private int _StandardBelegung;
		
		private System.Nullable<int> _MaxBelegung;
		
		private System.Nullable<bool> _ExclusivPreis;
		
		private System.Nullable<bool> _GeschlossenDurchExclusivRate;
		
		/// <summary>
		/// SumKapazitaet is NOT NULL like Kapazitaet, and both arrive as plain int.
		/// </summary>
		private int _SumKapazitaet;
		
		private System.Nullable<bool> _IstVerlaengerungsnacht;
		
		/// <summary>
		/// The parameterless constructor lets LINQ to SQL create an instance for each row before
		/// filling its fields.
		/// </summary>
		public sp_IBE_VerfuegbarkeitResult()
		{
		}
		
		/// <summary>
		/// Storage="_BMID" makes LINQ to SQL write the field directly when reading rows, so code
		/// added to this setter would not run during loading.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BMID", DbType="Int")]
		public System.Nullable<int> BMID
		{
			get
			{
				return this._BMID;
			}
			set
			{
				// Nullable inequality is lifted: null versus null counts as equal and null versus
				// 5 as different, so assigning null twice stores nothing the second time.
				if ((this._BMID != value))
				{
					this._BMID = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_KNr", DbType="Int")]
		public System.Nullable<int> KNr
		{
			get
			{
				return this._KNr;
			}
			set
			{
				if ((this._KNr != value))
				{
					this._KNr = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_KontID", DbType="Int NOT NULL")]
		public int KontID
		{
			get
			{
				return this._KontID;
			}
			set
			{
				if ((this._KontID != value))
				{
					this._KontID = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Datum", DbType="DateTime NOT NULL")]
		public System.DateTime Datum
		{
			get
			{
				return this._Datum;
			}
			set
			{
				if ((this._Datum != value))
				{
					this._Datum = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ZID", DbType="Int NOT NULL")]
		public int ZID
		{
			get
			{
				return this._ZID;
			}
			set
			{
				if ((this._ZID != value))
				{
					this._ZID = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ZTyp", DbType="Int NOT NULL")]
		public int ZTyp
		{
			get
			{
				return this._ZTyp;
			}
			set
			{
				if ((this._ZTyp != value))
				{
					this._ZTyp = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Kapazitaet", DbType="Int NOT NULL")]
		public int Kapazitaet
		{
			get
			{
				return this._Kapazitaet;
			}
			set
			{
				if ((this._Kapazitaet != value))
				{
					this._Kapazitaet = value;
				}
			}
		}
		
		/// <summary>
		/// Tag is a nullable Int, so null and 0 are different values here.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Tag", DbType="Int")]
		public System.Nullable<int> Tag
		{
			get
			{
				return this._Tag;
			}
			set
			{
				if ((this._Tag != value))
				{
					this._Tag = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Preis", DbType="Float")]
		public System.Nullable<double> Preis
		{
			get
			{
				return this._Preis;
			}
			set
			{
				// For a double, NaN != NaN is true, so assigning NaN always reaches the store
				// line.
				if ((this._Preis != value))
				{
					this._Preis = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PreisPauschal", DbType="Money")]
		public System.Nullable<decimal> PreisPauschal
		{
			get
			{
				return this._PreisPauschal;
			}
			set
			{
				if ((this._PreisPauschal != value))
				{
					this._PreisPauschal = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PreisVerlaengerung", DbType="Money")]
		public System.Nullable<decimal> PreisVerlaengerung
		{
			get
			{
				return this._PreisVerlaengerung;
			}
			set
			{
				if ((this._PreisVerlaengerung != value))
				{
					this._PreisVerlaengerung = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MinNaechte", DbType="Int NOT NULL")]
		public int MinNaechte
		{
			get
			{
				return this._MinNaechte;
			}
			set
			{
				if ((this._MinNaechte != value))
				{
					this._MinNaechte = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MaxNaechte", DbType="Int")]
		public System.Nullable<int> MaxNaechte
		{
			get
			{
				return this._MaxNaechte;
			}
			set
			{
				if ((this._MaxNaechte != value))
				{
					this._MaxNaechte = value;
				}
			}
		}
		
		/// <summary>
		/// Uebernaechte, like MinNaechte, is NOT NULL and cannot carry a missing value.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Uebernaechte", DbType="Int NOT NULL")]
		public int Uebernaechte
		{
			get
			{
				return this._Uebernaechte;
			}
			set
			{
				if ((this._Uebernaechte != value))
				{
					this._Uebernaechte = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CTA", DbType="Bit")]
		public System.Nullable<bool> CTA
		{
			get
			{
				return this._CTA;
			}
			set
			{
				if ((this._CTA != value))
				{
					this._CTA = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CTD", DbType="Bit")]
		public System.Nullable<bool> CTD
		{
			get
			{
				return this._CTD;
			}
			set
			{
				if ((this._CTD != value))
				{
					this._CTD = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RatenID", DbType="Int NOT NULL")]
		public int RatenID
		{
			get
			{
				return this._RatenID;
			}
			set
			{
				if ((this._RatenID != value))
				{
					this._RatenID = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RatenCode", DbType="VarChar(50)")]
		public string RatenCode
		{
			get
			{
				return this._RatenCode;
			}
			set
			{
				if ((this._RatenCode != value))
				{
					this._RatenCode = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IstD21Standard", DbType="Bit NOT NULL")]
		public bool IstD21Standard
		{
			get
			{
				return this._IstD21Standard;
			}
			set
			{
				if ((this._IstD21Standard != value))
				{
					this._IstD21Standard = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IstPauschale", DbType="Bit")]
		public System.Nullable<bool> IstPauschale
		{
			get
			{
				return this._IstPauschale;
			}
			set
			{
				if ((this._IstPauschale != value))
				{
					this._IstPauschale = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NurMitCodeBuchbar", DbType="Bit")]
		public System.Nullable<bool> NurMitCodeBuchbar
		{
			get
			{
				return this._NurMitCodeBuchbar;
			}
			set
			{
				if ((this._NurMitCodeBuchbar != value))
				{
					this._NurMitCodeBuchbar = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MinBelegung", DbType="Int")]
		public System.Nullable<int> MinBelegung
		{
			get
			{
				return this._MinBelegung;
			}
			set
			{
				if ((this._MinBelegung != value))
				{
					this._MinBelegung = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StandardBelegung", DbType="Int NOT NULL")]
		public int StandardBelegung
		{
			get
			{
				return this._StandardBelegung;
			}
			set
			{
				if ((this._StandardBelegung != value))
				{
					this._StandardBelegung = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MaxBelegung", DbType="Int")]
		public System.Nullable<int> MaxBelegung
		{
			get
			{
				return this._MaxBelegung;
			}
			set
			{
				if ((this._MaxBelegung != value))
				{
					this._MaxBelegung = value;
				}
			}
		}
		
		/// <summary>
		/// ExclusivPreis and GeschlossenDurchExclusivRate are both nullable Bit columns, each
		/// three-state like CTA.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExclusivPreis", DbType="Bit")]
		public System.Nullable<bool> ExclusivPreis
		{
			get
			{
				return this._ExclusivPreis;
			}
			set
			{
				if ((this._ExclusivPreis != value))
				{
					this._ExclusivPreis = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_GeschlossenDurchExclusivRate", DbType="Bit")]
		public System.Nullable<bool> GeschlossenDurchExclusivRate
		{
			get
			{
				return this._GeschlossenDurchExclusivRate;
			}
			set
			{
				if ((this._GeschlossenDurchExclusivRate != value))
				{
					this._GeschlossenDurchExclusivRate = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SumKapazitaet", DbType="Int NOT NULL")]
		public int SumKapazitaet
		{
			get
			{
				return this._SumKapazitaet;
			}
			set
			{
				if ((this._SumKapazitaet != value))
				{
					this._SumKapazitaet = value;
				}
			}
		}
		
		/// <summary>
		/// IstVerlaengerungsnacht is the last mapped column and, like IstPauschale, may be null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IstVerlaengerungsnacht", DbType="Bit")]
		public System.Nullable<bool> IstVerlaengerungsnacht
		{
			get
			{
				return this._IstVerlaengerungsnacht;
			}
			set
			{
				if ((this._IstVerlaengerungsnacht != value))
				{
					this._IstVerlaengerungsnacht = value;
				}
			}
		}
	}
}
#pragma warning restore 1591
