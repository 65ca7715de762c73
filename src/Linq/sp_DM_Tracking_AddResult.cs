/*
 * Holds one nullable GUID column read through LINQ to SQL mapping; unlike ds_DM_HotelIDs, setting
 * it raises no PropertyChanging or PropertyChanged events.
 */
#pragma warning disable 1591
namespace SyriRen.Linq
{
	public class sp_DM_Tracking_AddResult
	{
		
		private System.Nullable<System.Guid> _GUID;
		
		public sp_DM_Tracking_AddResult()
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
