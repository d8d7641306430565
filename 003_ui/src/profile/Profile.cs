/*
 * Runs the profile screen for the player or another user. Open records the user kind and id,
 * enables the background and sends a profile request. onUserProfileShow stores the reply, then
 * Setup configures the buttons, the child panels and the leader card image, and onOpen animates
 * everything in. Name and comment edits send the text, keep it in m_send_string and copy it to the
 * label once the server accepts it. The side button sends friend requests or removals, and Close
 * notifies the Friend component found on the "Instance" object.
 */
using UnityEngine;
using ui;
using scene;

namespace profile {
public class Profile : TSceneBaseBehaviourSingleton<Profile>
{
	[SerializeField]
	private Profile_Image m_card;
	[SerializeField]
	private UI_InOut m_bg;
	[SerializeField]
	private UI_InOut m_status;
	[SerializeField]
	private UI_InOut m_info;
	[SerializeField]
	private UI_InOut m_name_edit_btn;
	[SerializeField]
	private UI_InOut m_side_btn;
	[SerializeField]
	private UI_InOut m_back_btn;
	[SerializeField]
	private UIButtonMessage m_btn_msg;
	[SerializeField]
	private UILabel m_name;
	[SerializeField]
	private UILabel	m_comment;

	public enum USER
	{
		Player,
		Friend,
		Others_NoticeFriend,
		Others_SearchFriend,
		Others_SearchMenu
	}

	/// <summary>
	/// Selects the button sprites in Setup, which buttons InOut animates, and what onClickBack and
	/// onClickSide do.
	/// </summary>
	private USER	m_user;	
	private int		m_userid;

	private Profile_Info m_player_info;
	private Profile_Status m_player_status;

	private BoxCollider m_bg_box;
	private UITexture	m_bg_texture;
	private UISprite	m_side_btn_sprite;

	private proto.UserProfileShowReceiveData	m_show_data;
	/// <summary>
	/// Holds the last name or comment sent by either request. Both reply handlers copy whatever it
	/// holds when they run.
	/// </summary>
	private string								m_send_string = string.Empty;
	/// <summary>
	/// Set by RemoveSend. Close then calls onNotifyShow once and clears it.
	/// </summary>
	private bool	m_notify_friend;
	/// <summary>
	/// Becomes true only after the card opening animation finishes, and turns false as soon as
	/// Close starts.
	/// </summary>
	private bool	m_open;
	public	bool	is_open	{
		get { return m_open; }
	}

	private Friend	m_friend_instance;
	private Friend	friend_instance	{ get {
		if(m_friend_instance == null) {
			m_friend_instance = GameObject.Find("Instance").GetComponent<Friend>();
		}
		return m_friend_instance;
	}}

	protected override void Awake()
	{
		base.Awake();
		m_player_info = m_info.GetComponent<Profile_Info>();
		m_player_status = m_status.GetComponent<Profile_Status>();
		m_bg_box = m_bg.GetComponentInChildren<BoxCollider>();
		m_bg_texture = m_bg.GetComponentInChildren<UITexture>();
		m_side_btn_sprite = m_side_btn.GetComponentInChildren<UISprite>();
		// The background collider stays off until Open enables it, and Close turns it off again.
		m_bg_box.enabled = false;
	}

	protected override void Start()
	{
		base.Start();
		TextureMgr.loadAsyncSceneBg("05_Image_Assets/bg/Bg_Result00", m_bg_texture, this);
	}

	private void InOut(UI_InOut.ANIMATION anim)
	{
		if(anim == UI_InOut.ANIMATION.In) {
			m_card.Open(onOpenCard);
		} else {
			m_card.Close();
		}

		m_status		.ChangeInOut(anim);
		m_info			.ChangeInOut(anim);
		m_back_btn		.ChangeInOut(anim);
		// On Out, the background is left in place while now_scene_id is 23; every In animates it.
		if(anim != UI_InOut.ANIMATION.Out)
		{
			m_bg			.ChangeInOut(anim);
		}
		else if(TSingleton<scene.SimpleSceneMgr>.getInstance.now_scene_id != 23)
		{
			m_bg			.ChangeInOut(anim);
		}
		
		// The name edit button moves only for the player. The side button moves for Friend and
		// both search kinds, so Player and Others_NoticeFriend never animate it.
		if(m_user == USER.Player) {
			m_name_edit_btn	.ChangeInOut(anim);
		}
		switch(m_user) {
		case USER.Friend:
		case USER.Others_SearchFriend:
		case USER.Others_SearchMenu:
			m_side_btn.ChangeInOut(anim);
			break;
		}
	}

	public void Open(USER open_user, int userid)
	{
		m_user = open_user;
		m_userid = userid;
		// Nothing is animated yet; the panels appear only after the profile reply reaches
		// onUserProfileShow.
		m_bg_box.enabled = true;
		m_bg.gameObject.SetActive(true);
		UserProfileShowSend();
	}
	
	private void onOpen()
	{
		InOut(UI_InOut.ANIMATION.In);
		// The title is changed only while the menu itself is not open.
		if(!TSceneBaseBehaviourSingleton<menu.Menu>.Instance.is_open) {
			TSceneBaseBehaviourSingleton<menu.Menu>.Instance.title.SetTitle(menu.Title.Profile, true);
		}
	}

	private void onOpenCard()
	{
		m_open = true;
	}
	
	public void Close()
	{
		m_open = false;
		m_bg_box.enabled = false;
		InOut(UI_InOut.ANIMATION.Out);
		if (friend_instance != null) {
			if (m_notify_friend) {
				friend_instance.onNotifyShow();
				m_notify_friend = false;
			}
			friend_instance.onProfileClose();
		}
	}

	private void Error(string msg)
	{
		UIMgr.create2DAsync("Cmn_Belt",Global.ANCHOR.C, Global.LAYER.N, (obj) =>
		{
			if(obj == null) {
				return;
			}

			ui.cmn.CmnBeltWindow	belt = obj.GetComponent<ui.cmn.CmnBeltWindow>();
			if(belt == null) {
				return;
			}

			belt.SetText(msg);
			belt.deletedWithAnimationEnd = true;
		}, this);
	}

	//------------------//
	// 土台のセットアップ //
	//------------------//

	private void Setup()
	{
		if(m_show_data == null) {
			return;
		}
		if(m_show_data.profile == null) {
			return;
		}

		// Outcomes by case. Player gets the comment sprite but ends hidden. Search users with a
		// pending request in either direction end hidden. Friends show an active cancel sprite,
		// and other search states show an active apply sprite. Others_NoticeFriend matches no case
		// and ends hidden with an empty sprite name.
		if(m_side_btn_sprite != null) {
			string sprite = string.Empty; 
			bool btn_active = false;
			switch(m_user) {
			case USER.Player:
				sprite = "SideBtn_Comment_00";
				break;

			case USER.Others_SearchFriend:
			case USER.Others_SearchMenu:
				
				switch(m_show_data.profile.friend_state) {
				case (int)FRIEND_STATE.REQUEST_SEND:
				case (int)FRIEND_STATE.REQUEST_RECEIVE:
					sprite = "SideBtn_FriendApply_00";
					btn_active = false;
					break;
				case (int)FRIEND_STATE.FRIEND:
					sprite = "SideBtn_FrCancel_00"; 
					btn_active = true;
					break;
				default:
					sprite = "SideBtn_FriendApply_00";
					btn_active = true;
					break;
				}
				break;

			case USER.Friend:
				sprite = "SideBtn_FrCancel_00"; 
				btn_active = true;
				break;
			}
			// The object is activated first so that SetSideBtnActive can find its child
			// components, because GetComponentInChildren skips inactive objects. It is then set to
			// its final visibility.
			m_side_btn.gameObject.SetActive(true);
			m_side_btn_sprite.spriteName = sprite;
			SetSideBtnActive(btn_active);
			m_side_btn.gameObject.SetActive(btn_active);
		}

		UISprite sprite_w = m_back_btn.GetComponentInChildren<UISprite>();
		if(sprite_w != null) {
			string sprite = string.Empty;
			// These are the two kinds that onClickBack sends home, so the home sprite matches that
			// action.
			switch(m_user) {
			case USER.Player:
			case USER.Others_SearchMenu:
				sprite = "SideBtn_Home_00";
				break;
			default:
				sprite = "SideBtn_Back_00";
				break;
			}
			sprite_w.spriteName = sprite;
		}

		m_player_info.Setup(m_user, m_show_data.profile);
		m_player_status.Setup(m_user, m_show_data.profile);
		SetCardTex();
	}

	private void SetCardTex()
	{
		if(m_show_data == null) {
			return;
		}
		if(m_show_data.profile.deck == null) {
			return;
		}
		// デッキ情報チェック
		proto.UserProfileDeckInfo deck_info = m_show_data.profile.deck;
		if(deck_info == null) {
			return;
		}

		// Uses the leader card's normal picture. A missing card entry leaves the current image as
		// it is.
		CardCsvData card_data = TSingleton<CardDataContainer>.getInstance.getCardCsvData(deck_info.leader_cardid);
		if(card_data == null) {
			return;
		}

		m_card.SetImage(card_data.pict_id.normal);
	}

	private void ReturnHome()
	{
		TSingleton<SimpleSceneMgr>.Instance.pushNowAndChange(1);
		Close();
	}

	private void SetSideBtnActive(bool b)
	{
		UIButton button = m_side_btn.GetComponentInChildren<UIButton>();
		if(button != null) {
			button.enabled = b;
		}
		
		UIButtonScale scale = m_side_btn.GetComponentInChildren<UIButtonScale>();
		if(scale != null) {
			scale.enabled = b;
		}
		
		WidgetChildColorChange widget = m_side_btn.GetComponent<WidgetChildColorChange>();
		if(widget != null) {
			widget.enabled = b;
		}
		
		BoxCollider collider = m_side_btn.GetComponentInChildren<BoxCollider>();
		if(collider != null) {
			collider.enabled = b;
		}

		UISprite sprite = m_side_btn.GetComponentInChildren<UISprite>();
		if(sprite != null) {
			// An inactive button is tinted to 117/255, about 0.46 grey, over 0.1 seconds; an
			// active one goes back to white.
			float rgb = (b)? 1.0f : 117f/255f;
			TweenColor.Begin(sprite.gameObject, 0.1f, new Color(rgb,rgb,rgb,1));
		}
	}
	//------------------------//
	// プロフィール情報取得処理 //
	//------------------------//

	private void UserProfileShowSend()
	{
		proto.UserProfileShowSendData data = new proto.UserProfileShowSendData();
		data.userid = m_userid;
		proto_cl.ProtoMgr.Instance.UserProfileShowSend(data);
	}

	public void onUserProfileShow(proto.UserProfileShowReceiveData data, proto.CommonReceiveData cmndata)
	{
		m_show_data = data;
		
		// m_show_data is replaced before this check, so a failed reply is also stored. The error
		// dialog's callback goes to the title.
		if(cmndata.res_code != 0) {
			TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(ref cmndata, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
			return;
		}

		Setup();

		onOpen();
	}

	//-----------------------//
	// プロフィール名前設定処理 //
	//-----------------------//
	
	private void UserSetNameSend(string name)
	{
		proto.UserSetNameSendData data = new proto.UserSetNameSendData();
		data.name = m_send_string = name;
		proto_cl.ProtoMgr.Instance.UserSetNameSend(data);
	}
	
	public void onUserSetName(proto.UserSetNameReceiveData data, proto.CommonReceiveData cmndata)
	{
		if(cmndata.res_code != 0) {
			TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(ref cmndata, DialogMgr.ERROR_DIALOG_CB.CLOSE);
			return;
		}

		// The local user record is updated only when GameMgr and its user_info exist; the label is
		// updated either way.
		if ((TSingleton<GameMgr>.getInstance != null) && (TSingleton<GameMgr>.getInstance.user_info != null))
		{
			TSingleton<GameMgr>.getInstance.user_info.name = m_send_string;
		}
		m_name.text = m_send_string;
	}

	//-------------------------//
	// プロフィールコメント設定処理 //
	//-------------------------//

	private void UserSetCommentSend(string text)
	{
		// byte数取得
		int	byteLength = System.Text.Encoding.Unicode.GetByteCount(text);
		// Encoding.Unicode counts UTF-16 bytes, two for each ordinary character, so 10 characters
		// count as 20 bytes against USER_COMMENT_MAX_BLEN. A comment over the limit shows a belt
		// message and sends nothing.
		if (Const.USER_COMMENT_MAX_BLEN < byteLength)
		{
			Error( string.Format("入力文字数が最大数を超えています") );
			return;
		}

		proto.UserSetCommentSendData data = new proto.UserSetCommentSendData();
		data.comment = m_send_string = text;
		proto_cl.ProtoMgr.Instance.UserSetCommentSend(data);
	}
	
	public void onUserSetComment(proto.UserSetCommentReceiveData data, proto.CommonReceiveData cmndata)
	{
		if(cmndata.res_code != 0) {
			TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(ref cmndata, DialogMgr.ERROR_DIALOG_CB.CLOSE);
			return;
		}

		m_comment.text = m_send_string;
	}

	//------------------------//
	// フレンド申請送信, 押した側 //
	//------------------------//

	private void RequestSend()
	{
		ServiceLocator<FriendMgr>.Instance.FriendRequestSend(m_userid, ()=>{
			// The button is disabled once the reply arrives. Only the four listed errors enable it
			// again, so a successful request and any other error leave it off.
			SetSideBtnActive(false);
			proto.CommonReceiveData cmn_data = ServiceLocator<FriendMgr>.Instance.common_data;
			if(cmn_data.res_code != 0) {
				switch(cmn_data.res_code) {
				case (int)SV_ERR.FRIEND_ALREADY_MAX_OF_SELF:
				case (int)SV_ERR.FRIEND_ALREADY_MAX_OF_OTHER:
				case (int)SV_ERR.FRIEND_ALREADY_FRIEND:
				case (int)SV_ERR.FRIEND_REQUEST_RECEIVE_MAX:
					SetSideBtnActive(true);
					break;
				default:
					break;
				}
			}
		});
	}

	//-----------------------//
	// フレンド削除処理, 押した側 //
	//-----------------------//

	private void RemoveSend()
	{
		ServiceLocator<FriendMgr>.Instance.FriendRemoveSend(m_userid, ()=>{
			// After a removal the button stays disabled, and the next Close tells the Friend
			// component to refresh.
			SetSideBtnActive(false);
			m_notify_friend = true;
		});
	}

	//------------//
	// ボタン系処理 //
	//------------//

	// Profile BG ボタン
	//==================

	public void onClickBack()
	{
		switch(m_user) {
		case USER.Player:
		case USER.Others_SearchMenu:
			ReturnHome();
			break;
		default:
			Close();
			break;
		}
	}

	// サイドボタン
	//=============

	private void onClickSide()
	{
		switch(m_user) {
		case USER.Player:
			break;
		case USER.Others_SearchFriend:
		case USER.Others_SearchMenu:
			// A request already sent does nothing and a friend is removed. A received request, or
			// any other state, sends a request.
			switch(m_show_data.profile.friend_state) {
			case (int)FRIEND_STATE.REQUEST_SEND:
				break;
			case (int)FRIEND_STATE.FRIEND:
				RemoveSend();
				break;
			case (int)FRIEND_STATE.REQUEST_RECEIVE:
			default:
				RequestSend();
				break;
			}
			break;

		case USER.Friend:
			RemoveSend();
			break;
		}
	}

	//------------------//
	// ネイティブからの入力 //
	//------------------//

	private void onSubmitComment(string text)
	{
		NativeUtility.DisableNavUI();
		// Empty input is ignored, but the native nav UI is disabled in either case.
		if(0 < text.Length) {
			UserSetCommentSend(text);
		}
	}

	private void onSubmitEdit(string name)
	{
		NativeUtility.DisableNavUI();
		if(0 < name.Length) {
			UserSetNameSend(name);
		}
	}

}
}
