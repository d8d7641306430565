/// <summary>
/// アイテムの使用可否を判定する
/// </summary>
public static class ItemChecker
{
	/// <summary>
	/// Returns NotHave for null data. BP_HEAL is refused with BpMax once bp reaches bp_max, and
	/// AP_HEAL with ApMax likewise. Every other type returns None.
	/// </summary>
	public static item.ErrorType IsUsable( ItemCsvData item_data )
	{
		if( item_data == null ) return item.ErrorType.NotHave;
		
		switch( item_data.item_type )
		{
		case ITEM_TYPE.BP_HEAL:
			proto.UserInfo user = TSingleton<GameMgr>.getInstance.user_info;
			if( user.bp >= user.bp_max ) return item.ErrorType.BpMax;

			return item.ErrorType.None;
			
		case ITEM_TYPE.AP_HEAL:
			proto.UserInfo user2 = TSingleton<GameMgr>.getInstance.user_info;
			if( user2.ap >= user2.ap_max ) return item.ErrorType.ApMax;
			
			return item.ErrorType.None;
		}
		
		return item.ErrorType.None;
	}
}
