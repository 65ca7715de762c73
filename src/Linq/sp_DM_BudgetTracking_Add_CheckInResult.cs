/*
 * Result row type for LINQ to SQL holding one nullable GUID column; a null GUID stays null, and
 * assigning an equal value leaves the field untouched.
 */
#pragma warning disable 1591
namespace SyriRen.Linq
{
	public class sp_DM_BudgetTracking_Add_CheckInResult
	{
		
		private System.Nullable<System.Guid> _GUID;
		
		public sp_DM_BudgetTracking_Add_CheckInResult()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_GUID", DbType="UniqueIdentifier")]
		public System.Nullable<System.Guid> GUID
		{
			get
			{
				return this._GUID;
			}
			set
			{
				if ((this._GUID != value))
				{
					this._GUID = value;
				}
			}
		}
	}
}
#pragma warning restore 1591
