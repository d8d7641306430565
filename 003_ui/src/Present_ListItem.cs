/*
 * Shows one present-box reward row. setParam(info) stores the entry and fills an icon, a name
 * label, a count label and a message label from it. Icons are prefabs created asynchronously: card
 * rewards go under m_link_card and the other listed types under m_link_item, and each icon is
 * reused on later calls. Labels are found lazily by child name and cached. The public setParam()
 * only delegates to updateItem, which a subclass overrides to choose the entry to display.
 */
using UnityEngine;
using ui.common;

public class Present_ListItem : ui.common.DynamicPickerItem
{
	[SerializeField]
	private Transform m_link_card;			// Linkタグ
	protected ui.common.CardIcon20_00	m_card_icon;				// カードアイコンデータ

	[SerializeField]
	private Transform m_link_item;			// Linkタグ
	protected ui.common.ItemIcon10_01	m_item_icon;				// アイテムアイコンデータ

	/// <summary>
	/// Reward most recently passed to setCardIcon or setItemIcon. The icon callbacks read it when
	/// they run, so a reward set while the prefab is still loading replaces the earlier one.
	/// </summary>
	protected proto.RewardInfo m_reward_info;

	protected Transform m_item_name;
	protected UILabel	m_label_item_name;
	protected Transform m_item_num;
	protected UILabel	m_label_item_num;
	protected Transform m_item_message;
	protected UILabel	m_label_item_message;

	protected proto.PresentBoxInfo	present_info;

	/// <summary>
	/// Looks up the child once and caches it. When the child is missing, the field stays null and
	/// every access searches again.
	/// </summary>
	protected Transform item_name { get {
		if( m_item_name == null )
		{
			m_item_name = this.transform.FindChild("Label_ItemName");
		}
		return m_item_name;
	}}

	protected UILabel label_item_name { get {
		// Reading item_name here fills m_item_name, so the next line can use the field directly.
		// The && keeps GetComponent from running on a missing child.
		if(m_label_item_name == null && item_name != null) 
		{
			m_label_item_name = m_item_name.GetComponent<UILabel>();
		}
		return m_label_item_name;
	}}

	protected Transform item_num { get {
		if( m_item_num == null )
		{
			m_item_num = this.transform.FindChild("Label_ItemNum");
		}
		return m_item_num;
	}}

	protected UILabel label_item_num { get {
		if(m_label_item_num == null && item_num != null) 
		{
			m_label_item_num = m_item_num.GetComponent<UILabel>();
		}
		return m_label_item_num;
	}}

	protected Transform item_message { get {
		if( m_item_message == null )
		{
			m_item_message = this.transform.FindChild("Label_Message");
		}
		return m_item_message;
	}}

	protected UILabel label_item_message { get {
		if(m_label_item_message == null && item_message != null) 
		{
			m_label_item_message = m_item_message.GetComponent<UILabel>();
		}
		return m_label_item_message;
	}}

	public bool setParam()
	{
		return updateItem();
	}

	/// <summary>
	/// Returns false only for a null entry. Otherwise all four setters run on the stored
	/// present_info and it returns true.
	/// </summary>
	protected virtual bool setParam( proto.PresentBoxInfo info )
	{
		if(info == null) {
			return false;
		}
		present_info = info;
		
		setIcon(present_info.reward);
		setName(present_info.reward);
		setNum(present_info.reward);
		setMessage(present_info.comment);

		return true;
	}

	protected void setIcon(proto.RewardInfo info)
	{
		// Reward types not listed here leave both icon links as they were.
		switch( (REWARD_TYPE)info.type ) {
		case REWARD_TYPE.CARD:			// カード
		case REWARD_TYPE.CARD_STACK:	// カード（スタック）
			setCardIcon( info );
			break;
		case REWARD_TYPE.GOLD:			// ゴールド
		case REWARD_TYPE.ITEM:			// アイテム
		case REWARD_TYPE.FP:			// フレンドポイント
		case REWARD_TYPE.COIN:			// ログインコイン
		case REWARD_TYPE.NAVI_CHARACTER:	// ナビキャラ
		case REWARD_TYPE.COSTUME:		// アバター
			setItemIcon( info );
			break;
		}
	}

	//=====================================
	protected void setCardIcon( proto.RewardInfo info )
	{
		m_reward_info = info;
		// The first call loads the prefab and finishes in onCreateCardIcon. Later calls reuse the
		// existing icon and apply the new reward at once.
		if(m_card_icon == null) {
			UIMgr.create2DAsync("Card/Card20_00",m_link_card,onCreateCardIcon, this);
		} else {
			onSetCardIcon();
		}
	}

	protected void onCreateCardIcon(GameObject obj)
	{
		// Two loads can be in flight when setCardIcon runs again before the first finishes. The
		// later object to arrive is destroyed, and the existing icon is refreshed with the current
		// m_reward_info instead.
		if(m_card_icon != null) {
			GameObject.Destroy(obj);
		} else {
			m_card_icon = obj.GetComponent<ui.common.CardIcon20_00>();
			if(m_card_icon == null) {
				return;
			}
		}

		onSetCardIcon();
	}

	protected void onSetCardIcon()
	{
		// Without the card data container nothing is applied, and the link visibility is left
		// unchanged.
		if(TSingleton<CardDataContainer>.getInstance == null) {
			return;
		}

		ui.home.RewardDispSetter.SetCardIcon( m_reward_info, m_card_icon, true );

		// Only one link is visible at a time; onSetItemIcon performs the mirror toggle.
		m_link_card.gameObject.SetActive(true);
		m_link_item.gameObject.SetActive(false);
	}

	//=====================================
	protected void setItemIcon( proto.RewardInfo info )
	{
		m_reward_info = info;
		if(m_item_icon == null) {
			UIMgr.create2DAsync("Item/Item10_01",m_link_item,onCreateItemIcon, this);
		} else {
			onSetItemIcon();
		}
	}


	protected void onCreateItemIcon(GameObject obj)
	{
		// Same duplicate guard as onCreateCardIcon: a second instance that arrives late is
		// destroyed.
		if(m_item_icon != null) {
			GameObject.Destroy(obj);
		} else {
			m_item_icon = obj.GetComponent<ui.common.ItemIcon10_01>();
			if(m_item_icon == null) {
				return;
			}
		}
		
		onSetItemIcon();
	}
	
	protected void onSetItemIcon()
	{
		if(TSingleton<ItemDataContainer>.getInstance == null) {
			return;
		}

		ui.home.RewardDispSetter.SetItemIcon( m_reward_info, m_item_icon );

		m_link_item.gameObject.SetActive(true);
		m_link_card.gameObject.SetActive(false);
	}

	protected void setName( proto.RewardInfo info )
	{
		if(label_item_name != null) {
			// ConvertName returns null for unlisted types or missing data entries, and that null
			// is written to the label as is.
			m_label_item_name.text = ConvertName( info );
		}
	}

	protected void setNum( proto.RewardInfo info )
	{
		if(label_item_num != null) {
			// A count of zero or below hides the label instead of showing a number. For example,
			// num 3 is formatted through string-table entry COMMON 10/0 and the label is shown.
			if (info.num > 0)
			{
				m_label_item_num.text = StrTable.format( StrTable.MAIN_ID.COMMON,10, 0, info.num );

				m_label_item_num.gameObject.SetActive( true );
			}
			else
			{
				m_label_item_num.gameObject.SetActive( false );
			}
		}
	}

	protected void setMessage( string msg )
	{
		if(label_item_message != null) {
			m_label_item_message.text = StrTable.convTag(msg);
		}
	}

    public string ConvertName(proto.RewardInfo reward_info)
    {
		// Card, item, navi character and costume names come from their data containers, looked up
		// by reward_typeid. Coin, FP and gold names come from fixed string-table entries. Any miss
		// breaks out to the null return.
		switch ((REWARD_TYPE)reward_info.type) {
		case REWARD_TYPE.CARD:
		case REWARD_TYPE.CARD_STACK:
			if (TSingleton<CardDataContainer>.getInstance != null)
			{
				CardCsvData csv_data = TSingleton<CardDataContainer>.getInstance.getCardCsvData(reward_info.reward_typeid);
				
				if (csv_data != null)
					return csv_data.name;
			}
			break;
		
		case REWARD_TYPE.ITEM:
			
			if (TSingleton<ItemDataContainer>.getInstance != null)
			{
				ItemCsvData csv_data = TSingleton<ItemDataContainer>.getInstance.getItemCsvData(reward_info.reward_typeid);
				
				if (csv_data != null)
					return csv_data.name;
			}
			break;
	        
		case REWARD_TYPE.COIN:
			return StrTable.getString(StrTable.MAIN_ID.COMMON,20,0);
		
		case REWARD_TYPE.FP:
			return StrTable.getString(StrTable.MAIN_ID.COMMON,20,1);
	        
		case REWARD_TYPE.GOLD:
			return StrTable.getString(StrTable.MAIN_ID.COMMON,20,2);
		case REWARD_TYPE.NAVI_CHARACTER:
			// Like the other branches, the container and the entry are checked before use.
			if (TSingleton<NaviDataContainer>.getInstance != null)
			{
				NaviCsvData navi_data = TSingleton<NaviDataContainer>.getInstance.getNaviCsvData( reward_info.reward_typeid );

				if (navi_data != null)
					return navi_data.name;
			}
			break;
		case REWARD_TYPE.COSTUME:		// アバター
			if (TSingleton<CostumeContainer>.getInstance != null)
			{
				CostumeCsvData	data = TSingleton<CostumeContainer>.getInstance.getData(reward_info.reward_typeid);
				
				if(data != null ) {
					return data.name;
				}
			}
			break;
	    }

		return null;
    }

	protected override void OnDestroy()
	{
		// アイテムアイコンが生成されている場合は破棄
		if(m_card_icon != null) {
			GameObject.Destroy(m_card_icon.gameObject);
			m_card_icon = null;
		}
		if(m_item_icon != null) {
			GameObject.Destroy(m_item_icon.gameObject);
			m_item_icon = null;
		}

		base.OnDestroy();
	}

}
