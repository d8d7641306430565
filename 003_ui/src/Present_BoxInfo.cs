/*
 * A list row for one present in the box. It reads its entry from the present manager by its own
 * index, fills the received-ago label and the expiry date and time, and wires its get button to
 * claim just that present. Claiming sends a request through the manager. When the reply arrives,
 * the row asks the Present scene instance to show the result dialog and refresh whichever panel is
 * showing. Child objects are found by name on first use and cached.
 */
using UnityEngine;
using System;

/**
 * プレゼントBOX情報.
 */
public class Present_BoxInfo : Present_ListItem
{
	// ボタン.
	private Transform			m_btn_get;
	private BoxCollider			m_btn_colli_get;
	private UIButtonMessage		m_btn_msg_get;

	// 有効期限.
	private Transform			m_limit_date;

	private Transform			m_limit_day;
	private UILabel				m_label_limit_day;
	private Transform			m_limit_time;
	private UILabel				m_label_limit_time;

	// 受取日.
	protected Transform		m_recieve_day;
	protected UILabel		m_label_recieve_day;

	public Present_BoxInfo()
	{
	}

	/** もっていかれるボタン.	*/
	private Transform btn_get
	{
		get {
			if( m_btn_get == null )
			{
				m_btn_get = transform.FindChild( "GetBtn" );
			}
			return m_btn_get;
		}
	}
	/** もっていかれるボタンのコライダー.	*/
	private BoxCollider btn_colli_get
	{
		get {
			if( m_btn_colli_get == null	&& btn_get != null )
			{
				m_btn_colli_get = m_btn_get.GetComponent<BoxCollider>();
			}
			return m_btn_colli_get;
		}
	}

	/** ボタンのメッセージ.	*/
	private UIButtonMessage btn_msg_get
	{
		get {
			if( m_btn_msg_get == null && btn_get != null)
			{
				m_btn_msg_get = m_btn_get.GetComponent<UIButtonMessage>();
			}
			return m_btn_msg_get;
		}
	}

	/** 有効期限.	*/
	private Transform limit_date
	{
		get {
			if( m_limit_date == null )
			{
				m_limit_date = transform.FindChild ("Label_LimitDate");
			}
			return m_limit_date;
		}
	}

	/** 有効期限 日付.	*/
	private Transform limit_day
	{
		get {
			if( m_limit_day == null )
			{
				m_limit_day = transform.FindChild( "Label_LiDay" );
			}
			return m_limit_day;
		}
	}

	private UILabel label_limit_day
	{
		get {
			if( m_label_limit_day == null
			&&	limit_day != null )
			{
				m_label_limit_day = m_limit_day.GetComponent<UILabel>();
			}
			return m_label_limit_day;
		}
	}

	/** 有効期限 時間.	*/
	private Transform limit_time
	{
		get {
			if( m_limit_time == null )
			{
				m_limit_time = transform.FindChild( "Label_LiTime" );
			}
			return m_limit_time;
		}
	}

	private UILabel label_limit_time
	{
		get {
			if( m_label_limit_time == null
			&&	limit_time != null )
			{
				m_label_limit_time = m_limit_time.GetComponent<UILabel>();
			}
			return m_label_limit_time;
		}
	}

	/** もっていかれた日.	*/
    protected Transform recieve_day
    {
        get
        {
            if (m_recieve_day == null)
            {
                m_recieve_day = transform.FindChild("Label_ReceivedDate");
            }
            return m_recieve_day;
        }
    }

    protected UILabel label_recieve_day
	{
		get {
			if( m_label_recieve_day == null
			&&	recieve_day != null )
			{
				m_label_recieve_day = m_recieve_day.GetComponent<UILabel>();
			}
			return m_label_recieve_day;
		}
	}

	/** パラメータ設定.	*/
	protected override bool setParam(proto.PresentBoxInfo info)
	{
		// 基底クラス処理.
		if (!base.setParam (info)) 
		{
			return false;
		}

		// The received-ago value is read from present_info after the base accepts the entry, while
		// the limit comes from the info argument.
		setRecieveDay (present_info.add_elapsed_sec);
		setLimitTime (info.limit_tm);

		setButton ();

		return true;
	}

	/** もっていかれた日.	*/
	protected void setRecieveDay(long tm)
	{	
		// Shows only the largest nonzero unit. 90000 seconds is 1 day 1 hour and shows days = 1;
		// 5400 seconds shows hours = 1; 300 seconds shows minutes = 5; anything under a minute
		// shows 0 minutes.
		int seconds = (int)tm;
		System.TimeSpan ts = new System.TimeSpan(0, 0, seconds);

		if (label_recieve_day) 
		{
			if ( 0 < ts.Days )
			{
				m_label_recieve_day.text = StrTable.format( StrTable.MAIN_ID.PRESENT_BOX, 1, 0, ts.Days );
			}
			else 
			if ( 0 < ts.Hours ) 
			{
				m_label_recieve_day.text = StrTable.format( StrTable.MAIN_ID.PRESENT_BOX, 1, 1, ts.Hours );
			}
			else 
			{
				m_label_recieve_day.text = StrTable.format( StrTable.MAIN_ID.PRESENT_BOX, 1, 2, ts.Minutes );
			}
		}
	}
    
	/** 有効期限を設定.	*/
	private void setLimitTime(long tm)
	{
		// A zero or negative limit means no expiry, so the whole limit display is hidden.
		if (tm <= 0) 
		{
			if (limit_date) {
				limit_date.gameObject.SetActive( false );
			}
			if (limit_day) {
				limit_day.gameObject.SetActive( false );
			}
			if (limit_time) {
				limit_time.gameObject.SetActive( false );
			}
			return;
		}

		// The limit is Unix time converted to local time, then shown as date yyyy/MM/dd and time
		// HH:mm.
		DateTime tm_lim = Global.UnixTime.FromUnixTime (tm).ToLocalTime ();

		if (limit_date) {
			limit_date.gameObject.SetActive( true );
		}
		if (label_limit_day) {
			limit_day.gameObject.SetActive( true );
			m_label_limit_day.text = tm_lim.ToString ("yyyy/MM/dd");
		}
		if (label_limit_time) {
			limit_time.gameObject.SetActive( true );
			m_label_limit_time.text = tm_lim.ToString ("HH:mm");
		}
	}

	/** ボタンいじりたい所を書き込む.	*/
	private void setButton()
	{
		if( btn_msg_get != null )
		{
			m_btn_msg_get.target = base.gameObject;
			// UIButtonMessage calls this by name on the row, so getPresent must keep its name.
			m_btn_msg_get.functionName = "getPresent";
		}
	}

	/** もっていかれる通信.	*/
	private void getPresent()
	{
		if( present_info == null )
		{
			return;
		}

		// Skipped while the manager is busy, so a press during another request is dropped.
		if( ServiceLocator<PresentMgr>.getInstance != null
		&&	!ServiceLocator<PresentMgr>.getInstance.is_busy )
		{ 	// もっていく.
			ServiceLocator<PresentMgr>.getInstance.PresentBoxRecvSend( present_info.presentid, getPresentCallback );
		}
	}

	/** もっていく通信コールバック.	*/
	private void getPresentCallback( proto.PresentBoxRecvReceiveData data )
	{
		// The row reaches the scene through the static instance; if the scene is gone, the reply
		// is ignored.
		if( Present.get_instance != null )
		{
			bool get_present = ( data.presentid != null && data.presentid.Length > 0 );
			bool failed_present = ( data.failed_presentid != null && data.failed_presentid.Length > 0 );

			// プレゼントを受け取った表示.
			Present.get_instance.CreateGetMessage( get_present, failed_present );

			// 表示更新.
			Present.get_instance.updatePresentShow ();
		}
	}

	/** アイテム表示更新.	*/
	protected override bool updateItem ()
	{
		if( ServiceLocator<PresentMgr>.getInstance == null )
		{
			return false;
		}

		// リストデータ取得.
		proto.PresentBoxInfo[] pres_info = ServiceLocator<PresentMgr>.getInstance.GetPresentList();
		// m_index is this row's position in the full list. With no list, or an index past its end,
		// the row is left as it is and false is returned.
		if (pres_info == null || pres_info.Length <= m_index) 
		{
			return false;
		}

		return setParam( pres_info [m_index] );
	}
}
