/*
 * LINQ to SQL data context for the TORDATOR_TO database that exposes one table and four stored
 * procedures as typed members. Each procedure wrapper passes its own MethodInfo and its arguments
 * to ExecuteMethodCall. ExecuteMethodCall reads the Function and Parameter attributes to build the
 * SQL call and returns the rows as a typed single result set. All constructors that take no
 * mapping source share one static AttributeMappingSource. WidgetExtensions.Track creates one
 * instance per call, then logs a visit, reads the hotel table, queries availability and writes a
 * budget entry through these members.
 */
namespace SyriRen.Linq
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Reflection;
	using System.Linq.Expressions;
	using System;

	/// <summary>
	/// The Name here is the database name the attribute mapping associates with this context.
	/// </summary>
	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="TORDATOR_TO")]
	public class TORDATOR_TODataContext : System.Data.Linq.DataContext
	{
		
		/// <summary>
		/// Static and attribute-based: the mapping is read from the attributes on this class and
		/// its entity types, and one instance is shared by every context built without an explicit
		/// mapping source.
		/// </summary>
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();

		/// <summary>
		/// Throws if the TORDATOR_TOConnectionString1 entry is missing from the configuration.
		/// </summary>
		public TORDATOR_TODataContext() : 
				base(global::System.Configuration.ConfigurationManager.ConnectionStrings["TORDATOR_TOConnectionString1"].ConnectionString, mappingSource)
		{
		}
		
		/// <summary>
		/// Uses a caller-supplied connection string instead of the configuration entry, with the
		/// shared attribute mapping.
		/// </summary>
		public TORDATOR_TODataContext(string connection) : 
				base(connection, mappingSource)
		{
		}
		
		/// <summary>
		/// Wraps an existing connection object, with the shared attribute mapping.
		/// </summary>
		public TORDATOR_TODataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
		}
		
		/// <summary>
		/// The mappingSource parameter shadows the static field, so a caller can replace the
		/// attribute mapping entirely.
		/// </summary>
		public TORDATOR_TODataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		public TORDATOR_TODataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		/// <summary>
		/// GetTable returns a queryable table, so filters such as the FirstOrDefault in Track are
		/// translated to SQL and run on the server when enumerated.
		/// </summary>
		public System.Data.Linq.Table<ds_DM_HotelIDs> ds_DM_HotelIDs
		{
			get
			{
				return this.GetTable<ds_DM_HotelIDs>();
			}
		}
		
		/// <summary>
		/// The Name values on the method and parameters must match the procedure and its parameter
		/// names in the database. A null argument is sent as a database NULL.
		/// </summary>
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_DM_BudgetTracking_Add")]
		public ISingleResult<sp_DM_BudgetTracking_AddResult> sp_DM_BudgetTracking_Add([global::System.Data.Linq.Mapping.ParameterAttribute(Name="IN_GUIDTracking", DbType="UniqueIdentifier")] System.Nullable<System.Guid> iN_GUIDTracking, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="IN_KNr", DbType="Int")] System.Nullable<int> iN_KNr, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="IN_ChannelID", DbType="Int")] System.Nullable<int> iN_ChannelID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="IN_Wert", DbType="Float")] System.Nullable<double> iN_Wert)
		{
			// GetCurrentMethod returns MethodBase, so the cast is required. ExecuteMethodCall
			// pairs the arguments with this method's parameters by position, so their order here
			// must match the signature.
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), iN_GUIDTracking, iN_KNr, iN_ChannelID, iN_Wert);
			// The result set behind ReturnValue can be enumerated only once, so callers that need
			// the rows twice must materialize them first, as Track does with ToList.
			return ((ISingleResult<sp_DM_BudgetTracking_AddResult>)(result.ReturnValue));
		}
		
		/// <summary>
		/// Takes only the visit identifiers; Track calls it before it knows whether any fee
		/// applies.
		/// </summary>
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_DM_Tracking_Add")]
		public ISingleResult<sp_DM_Tracking_AddResult> sp_DM_Tracking_Add([global::System.Data.Linq.Mapping.ParameterAttribute(Name="IN_GUID", DbType="UniqueIdentifier")] System.Nullable<System.Guid> iN_GUID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="IN_KNr", DbType="Int")] System.Nullable<int> iN_KNr, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="IN_ChannelID", DbType="Int")] System.Nullable<int> iN_ChannelID)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), iN_GUID, iN_KNr, iN_ChannelID);
			return ((ISingleResult<sp_DM_Tracking_AddResult>)(result.ReturnValue));
		}
		
		/// <summary>
		/// Sixteen positional parameters; Track passes them in this exact order, mostly with -1 or
		/// false placeholders for filters it does not use.
		/// </summary>
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_IBE_Verfuegbarkeit")]
		public ISingleResult<sp_IBE_VerfuegbarkeitResult> sp_IBE_Verfuegbarkeit([global::System.Data.Linq.Mapping.ParameterAttribute(Name="IN_Anreise", DbType="DateTime")] System.Nullable<System.DateTime> iN_Anreise, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="IN_Abreise", DbType="DateTime")] System.Nullable<System.DateTime> iN_Abreise, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="IN_KNr", DbType="Int")] System.Nullable<int> iN_KNr, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="IN_BMID", DbType="Int")] System.Nullable<int> iN_BMID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="IN_Gruppe", DbType="Int")] System.Nullable<int> iN_Gruppe, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="IN_ZTyp", DbType="Int")] System.Nullable<int> iN_ZTyp, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="IN_AnzahlZimmer", DbType="Int")] System.Nullable<int> iN_AnzahlZimmer, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="IN_PID", DbType="Int")] System.Nullable<int> iN_PID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="IN_NurPauschalen", DbType="Bit")] System.Nullable<bool> iN_NurPauschalen, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="IN_MitPauschalen", DbType="Bit")] System.Nullable<bool> iN_MitPauschalen, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="IN_ZID", DbType="Int")] System.Nullable<int> iN_ZID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="IN_Land", DbType="Int")] System.Nullable<int> iN_Land, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="IN_Region", DbType="Int")] System.Nullable<int> iN_Region, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="IN_Ort", DbType="Int")] System.Nullable<int> iN_Ort, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="IN_MaxNaechteIgnorieren", DbType="Bit")] System.Nullable<bool> iN_MaxNaechteIgnorieren, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="IN_VerfuegbarkeitskalenderModus", DbType="Bit")] System.Nullable<bool> iN_VerfuegbarkeitskalenderModus)
		{
			// The argument list mirrors the parameter list one to one; inserting or reordering a
			// parameter requires the same change here.
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), iN_Anreise, iN_Abreise, iN_KNr, iN_BMID, iN_Gruppe, iN_ZTyp, iN_AnzahlZimmer, iN_PID, iN_NurPauschalen, iN_MitPauschalen, iN_ZID, iN_Land, iN_Region, iN_Ort, iN_MaxNaechteIgnorieren, iN_VerfuegbarkeitskalenderModus);
			return ((ISingleResult<sp_IBE_VerfuegbarkeitResult>)(result.ReturnValue));
		}
		
		/// <summary>
		/// Same as sp_DM_BudgetTracking_Add plus an IN_CheckIn date; Track passes the parsed
		/// arrival date here, which may be null.
		/// </summary>
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.sp_DM_BudgetTracking_Add_CheckIn")]
		public ISingleResult<sp_DM_BudgetTracking_Add_CheckInResult> sp_DM_BudgetTracking_Add_CheckIn([global::System.Data.Linq.Mapping.ParameterAttribute(Name="IN_GUIDTracking", DbType="UniqueIdentifier")] System.Nullable<System.Guid> iN_GUIDTracking, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="IN_KNr", DbType="Int")] System.Nullable<int> iN_KNr, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="IN_ChannelID", DbType="Int")] System.Nullable<int> iN_ChannelID, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="IN_Wert", DbType="Float")] System.Nullable<double> iN_Wert, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="IN_CheckIn", DbType="DateTime")] System.Nullable<System.DateTime> iN_CheckIn)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), iN_GUIDTracking, iN_KNr, iN_ChannelID, iN_Wert, iN_CheckIn);
			return ((ISingleResult<sp_DM_BudgetTracking_Add_CheckInResult>)(result.ReturnValue));
		}
	}
}
