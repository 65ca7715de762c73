/*
 * Maps rows of dbo.ds_DM_HotelIDs for LINQ to SQL, with GUID as the primary key. Every setter
 * follows one order: skip if the value is equal, raise PropertyChanging, store the field, then
 * raise PropertyChanged with the property's name. A data context listening to these events can
 * therefore note a change both before and after it happens. Warning 1591, missing XML
 * documentation, is switched off for the whole file.
 */
#pragma warning disable 1591
namespace SyriRen.Linq
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.ds_DM_HotelIDs")]
	public class ds_DM_HotelIDs : System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance with an empty property name is passed to every PropertyChanging
		/// event, so that event never says which property is about to change.
		/// </summary>
		private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(string.Empty);
		
		private System.Guid _GUID;
		
		private System.Nullable<int> _KNr;
		
		private int _ChannelID;
		
		private string _HotelID;
		
		private string _HotelName;
		
		private System.Nullable<int> _BMID;
		
		private System.Nullable<bool> _Activ;
		
		private System.Nullable<double> _GebuehrenWert;
		
		private System.Nullable<int> _GebuehrenTyp;
		
		private System.DateTime _ErstelltAm;
		
		public ds_DM_HotelIDs()
		{
		}
		
		/// <summary>
		/// A change to the primary key is reported through the same events as a change to any other
		/// column.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_GUID", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true)]
		public System.Guid GUID
		{
			get
			{
				return this._GUID;
			}
			set
			{
				// Setting an equal value raises neither event.
				if ((this._GUID != value))
				{
					this.SendPropertyChanging();
					this._GUID = value;
					this.SendPropertyChanged("GUID");
				}
			}
		}
		
		/// <summary>
		/// Nullable columns map to Nullable&lt;T&gt;, so a SQL NULL is represented as null rather
		/// than 0.
		/// </summary>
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
					this.SendPropertyChanging();
					this._KNr = value;
					this.SendPropertyChanged("KNr");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ChannelID", DbType="Int NOT NULL")]
		public int ChannelID
		{
			get
			{
				return this._ChannelID;
			}
			set
			{
				if ((this._ChannelID != value))
				{
					this.SendPropertyChanging();
					this._ChannelID = value;
					this.SendPropertyChanged("ChannelID");
				}
			}
		}
		
		/// <summary>
		/// CanBeNull=false marks the column as not nullable for the mapping, but the setter itself
		/// accepts null and does not check the column's 50-character limit.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_HotelID", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string HotelID
		{
			get
			{
				return this._HotelID;
			}
			set
			{
				if ((this._HotelID != value))
				{
					this.SendPropertyChanging();
					this._HotelID = value;
					this.SendPropertyChanged("HotelID");
				}
			}
		}
		
		/// <summary>
		/// Same rules as HotelID, with a 500-character column.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_HotelName", DbType="NVarChar(500) NOT NULL", CanBeNull=false)]
		public string HotelName
		{
			get
			{
				return this._HotelName;
			}
			set
			{
				if ((this._HotelName != value))
				{
					this.SendPropertyChanging();
					this._HotelName = value;
					this.SendPropertyChanged("HotelName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BMID", DbType="Int")]
		public System.Nullable<int> BMID
		{
			get
			{
				return this._BMID;
			}
			set
			{
				if ((this._BMID != value))
				{
					this.SendPropertyChanging();
					this._BMID = value;
					this.SendPropertyChanged("BMID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Activ", DbType="Bit")]
		public System.Nullable<bool> Activ
		{
			get
			{
				return this._Activ;
			}
			set
			{
				if ((this._Activ != value))
				{
					this.SendPropertyChanging();
					this._Activ = value;
					this.SendPropertyChanged("Activ");
				}
			}
		}
		
		/// <summary>
		/// Float maps to double, so fractional values keep binary floating-point precision, not
		/// decimal precision.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_GebuehrenWert", DbType="Float")]
		public System.Nullable<double> GebuehrenWert
		{
			get
			{
				return this._GebuehrenWert;
			}
			set
			{
				if ((this._GebuehrenWert != value))
				{
					this.SendPropertyChanging();
					this._GebuehrenWert = value;
					this.SendPropertyChanged("GebuehrenWert");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_GebuehrenTyp", DbType="Int")]
		public System.Nullable<int> GebuehrenTyp
		{
			get
			{
				return this._GebuehrenTyp;
			}
			set
			{
				if ((this._GebuehrenTyp != value))
				{
					this.SendPropertyChanging();
					this._GebuehrenTyp = value;
					this.SendPropertyChanged("GebuehrenTyp");
				}
			}
		}
		
		/// <summary>
		/// Non-nullable DateTime: if never set, it holds DateTime.MinValue, which lies before the
		/// earliest value the SQL datetime type accepts.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ErstelltAm", DbType="DateTime NOT NULL")]
		public System.DateTime ErstelltAm
		{
			get
			{
				return this._ErstelltAm;
			}
			set
			{
				if ((this._ErstelltAm != value))
				{
					this.SendPropertyChanging();
					this._ErstelltAm = value;
					this.SendPropertyChanged("ErstelltAm");
				}
			}
		}
		
		/// <summary>
		/// Both events are raised by the setters through the two virtual methods below, so a
		/// subclass can change how they are raised.
		/// </summary>
		public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
		
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// With no subscriber the null check makes this a no-op, and the same args object is reused
		/// on every call.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Unlike the changing event, this one gets a new args object per call carrying the
		/// property name, for example "HotelID" after that setter runs.
		/// </summary>
		protected virtual void SendPropertyChanged(string propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
#pragma warning restore 1591
