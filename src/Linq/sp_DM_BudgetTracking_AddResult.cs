/*
 * Receives one result row through LINQ to SQL with a single nullable GUID column; the setter
 * stores a differing value and raises no change events.
 */
#pragma warning disable 1591
namespace SyriRen.Linq
{
	public class sp_DM_BudgetTracking_AddResult
	{
		
		private System.Nullable<System.Guid> _GUID;
		
		public sp_DM_BudgetTracking_AddResult()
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
