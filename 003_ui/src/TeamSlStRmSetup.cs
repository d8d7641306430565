/*
 * Team-battle room setup window. On open, it copies the last-used RoomData held by GameMgr (loaded
 * from PlayerPrefs on first use) into its controls. The click and submit handlers edit that copy.
 * Matching writes the copy to TeamBtMgr, PlayerPrefs and GameMgr, then presses DeckSl's OK button.
 * m_open_init controls whether SetupLastInput reloads the controls: it is false while editing, so
 * returning from the deck-rank picker keeps edits, and back, close and matching set it to true
 * again. Update types a restored comment into the field a few characters per frame.
 */
using System;
using System.Text.RegularExpressions;

using UnityEngine;
using ui.cmn;

public class TeamSlStRmSetup : ui.cmn.CmnWindowBase
{
	/// <summary>
	/// COMMENT_LEN is the largest stored comment length; COMMENT_TRANS_LEN is how many characters
	/// Update adds per frame when restoring a comment.
	/// </summary>
	enum RM_SETUP_CONST
	{
		COMMENT_LEN				= 40,
		COMMENT_TRANS_LEN		= 10,
	};

	/// <summary>
	/// 部屋データ
	/// </summary>
	public class RoomData
	{
		public TEAMBATTLE_ROOM_TYPE	type;					// 参加人数
		public DECK_RANK			deck_rank;				// デッキランク制限
		public int					hp;						// HP制限
		public int					fame;					// 支給名誉度制限	
		public int					is_password;			// パスワード有無
		public string				password;				// パスワードデータ
		public string				comment;				// 一言コメント

		public RoomData()
		{
		}

		/// <summary>
		/// ロード処理
		/// </summary>
		public void Load()
		{
			// 参加人数
			type	= (TEAMBATTLE_ROOM_TYPE)PlayerPrefs.GetInt("RoomData_type", 0);
			// Out-of-range stored values fall back to NORMAL.
			if(type < TEAMBATTLE_ROOM_TYPE.NORMAL || TEAMBATTLE_ROOM_TYPE.sizeof_TEAMBATTLE_ROOM_TYPE <= type){
				type		= TEAMBATTLE_ROOM_TYPE.NORMAL;
			}
			
			// デッキランク
			deck_rank	= (DECK_RANK)PlayerPrefs.GetInt( "RoomData_deck_rank", (int)DECK_RANK.F);
			if(deck_rank < DECK_RANK.F || DECK_RANK.SS < deck_rank){
				deck_rank		= DECK_RANK.F;
			}
			
			// HP
			hp		= PlayerPrefs.GetInt( "RoomData_hp", 1);
			if(hp < 1){
				hp			= 1;
			}
			
			// 名誉度
			fame	= PlayerPrefs.GetInt( "RoomData_fame", 1);
			// Fame outside 1 to CARD_FAME_MAX is reset to 1, not clamped.
			if(fame < 1 || Const.CARD_FAME_MAX < fame){
				fame		= 1;
			}
			
			// パスワード有無
			is_password	= PlayerPrefs.GetInt("RoomData_is_password",0);
			
			// パスワードデータ
			password	= PlayerPrefs.GetString("RoomData_password",string.Empty);
			if( 0 < password.Length){
				// 数字以外を消す
				Regex regex = new Regex("[^0-9]");
				password = regex.Replace( password, string.Empty);
				
				if(password.Length != 4){
					password	= string.Empty;
				}
			}
			
			// 一言コメント
			comment	= PlayerPrefs.GetString("RoomData_comment",string.Empty);
			// A stored comment longer than 40 characters is dropped entirely, not truncated.
			if((int)RM_SETUP_CONST.COMMENT_LEN < comment.Length){
				comment	= string.Empty;
			}
		}

		/// <summary>
		/// セーブ処理
		/// </summary>
		public void Save()
		{
			// 参加人数
			PlayerPrefs.SetInt("RoomData_type", (int)type);
			
			// デッキランク
			PlayerPrefs.SetInt( "RoomData_deck_rank", (int)deck_rank);
			
			// HP
			PlayerPrefs.SetInt( "RoomData_hp", hp);
			
			// 名誉度
			PlayerPrefs.SetInt( "RoomData_fame", fame);
			
			// パスワード有無
			PlayerPrefs.SetInt("RoomData_is_password",is_password);
			
			// パスワードデータ
			PlayerPrefs.SetString("RoomData_password",password);
			
			// 一言コメント
			PlayerPrefs.SetString("RoomData_comment",comment);
		}

		/// <summary>
		/// クローン
		/// </summary>
		public RoomData Clone()
		{
			// Copies every field, so editing the window's copy leaves GameMgr's last_room_data
			// unchanged until SaveRoomSettings stores a new clone.
			RoomData obj	= new RoomData();
			
			obj.type			= type;
			obj.deck_rank		= deck_rank;
			obj.hp				= hp;
			obj.fame			= fame;
			obj.is_password		= is_password;
			obj.password		= password;
			obj.comment			= comment;
			
			return obj;
		}
	}

	[SerializeField]
	UISprite			m_anyone_checker_sprite		= null;
	
	[SerializeField]
	UISprite			m_friend_checker_sprite		= null;
	
	[SerializeField]
	UISprite			m_password_checker_sprite	= null;
	
	[SerializeField]
	protected InputLabel	m_password_input			= null;
	
	[SerializeField]
	UIInput				m_hp_limit_input			= null;
	
	[SerializeField]
	UIInput				m_fame_limit_input			= null;
	
	[SerializeField]
	UISprite			m_deck_rank_limit_checker_sprite	= null;
	
	[SerializeField]
	UISprite			m_deck_rank_limit_sprite	= null;
	
	[SerializeField]
	BoxCollider			m_deck_rank_limit_boxcol	= null;
	
	/// <summary>
	/// Created on first use in OnClickDeckRankLimitPicker and destroyed together with this window
	/// in OnDestroy.
	/// </summary>
	CmnTextPickerWindow	m_deck_rank_limit_picker	= null;
	
	[SerializeField]
	InputLabel			m_comment_input				= null;
	
	string	m_comment_init_str		= null;
	/// <summary>
	/// A non-zero value means a comment restore is still in progress in Update.
	/// </summary>
	int		m_comment_init_str_len	= 0;
	
	[SerializeField]
	UILabel 			m_ok_btn_label 				= null;
	
	bool	m_open_init			= true;
	
	RoomData	m_room_data		= new RoomData();

	protected override void OnDestroy()
	{
		if(m_deck_rank_limit_picker != null){
			Destroy(m_deck_rank_limit_picker.gameObject);
			m_deck_rank_limit_picker	= null;
		}

		base.OnDestroy();	
	}

	protected void Update()
	{
		// コメントの初期値がある場合
		if(m_comment_init_str_len != 0){
			// For example, a 25-character comment shows 10, then 20, then 25 characters on
			// successive frames, and on the next frame the length is reset to 0. An empty comment
			// never starts this.
			m_comment_input.input_string	= m_comment_init_str.Substring(0, m_comment_init_str_len);
			
			if(m_comment_init_str_len < m_comment_init_str.Length){
				m_comment_init_str_len	+= (int)RM_SETUP_CONST.COMMENT_TRANS_LEN;
				if( m_comment_init_str.Length < m_comment_init_str_len){
					m_comment_init_str_len	= m_comment_init_str.Length;
				}
			}else{
				m_comment_init_str_len	= 0;
			}
		}
	}
	
	protected override bool DoInitialize ()
	{
		// パスワード入力設定
		m_password_input.max_chars = 4;
		// The submit handler is attached here, once per initialization.
		m_password_input.me_submit += this.OnSubmitPassword;
		
		// 入力情報がない場合はロード
		if(TSingleton<GameMgr>.getInstance.last_room_data == null){
			TSingleton<GameMgr>.getInstance.last_room_data	= new RoomData();
			TSingleton<GameMgr>.getInstance.last_room_data.Load();
		}
		m_open_init		= true;
		
		// 前回の入力を反映.
		SetupLastInput();
	
		return base.DoInitialize ();
	}
	
	protected override void DoOpen ()
	{
		// 前回の入力を反映.
		SetupLastInput();
	}
	
	protected override void DoNotifyBack ()
	{
		m_open_init	= true;
	}
	
	// 前回入力した情報を反映
	void SetupLastInput()
	{
		if(!m_open_init){
			return;
		}
		
		// 値のコピーを保持
		m_room_data	= TSingleton<GameMgr>.getInstance.last_room_data.Clone();

		// 参加人数
		if(m_room_data.type == TEAMBATTLE_ROOM_TYPE.NORMAL){
			OnClickAnyone();
		}else{
			OnClickFriend();
		}
		
		// パスワード
		m_room_data.is_password	= ( m_room_data.is_password == 0 ) ? 1 : 0;
		m_password_input.input_string	= m_room_data.password;
		
		// Passing true stops SwitchPassword from starting password input while the window is being
		// filled.
		SwitchPassword(true);
		
		// HP
		m_hp_limit_input.text	= m_room_data.hp.ToString();
		
		// 名誉度
		m_fame_limit_input.text	= m_room_data.fame.ToString();
		
		// デッキランク制限
		SetDeckRankLimit( m_room_data.deck_rank);
		
		// コメント
		m_comment_init_str_len	= ( m_room_data.comment.Length >= (int)RM_SETUP_CONST.COMMENT_TRANS_LEN ) ? (int)RM_SETUP_CONST.COMMENT_TRANS_LEN : m_room_data.comment.Length;
		// The restore starts at min(10, comment length) characters, and Update grows it from
		// there.
		m_comment_init_str		= m_room_data.comment;
		
		m_open_init		= false;
	}
	
	/// <summary>
	/// スプライトを切り替え
	/// </summary>
	void SetSpriteName( UISprite sprite, bool b)
	{
		string name	= sprite.spriteName;
		// A true value gives the suffix 01 and false gives 00, replacing the last two characters
		// of the sprite name.
		sprite.spriteName = string.Format( "{0}{1:D2}", name.Substring( 0, (name.Length - 2) ), ((b == true) ? 1 : 0));
	}

	/// <summary>
	/// 設定を部屋データに保存しておく
	/// </summary>
	void SaveRoomSettings()
	{
		// パスワード
		m_room_data.password	= m_password_input.input_string;
		
		// コメント
		SetComment( m_comment_input.input_string);
		
		// 値を保存
		TeamBtMgr teambt_mgr	= TSingleton<TeamBtMgr>.getInstance;
		// The password reaches TeamBtMgr only when the flag is 1, but the typed password is still
		// saved to PlayerPrefs either way.
		if(teambt_mgr != null){
			teambt_mgr.mp_room_type			= m_room_data.type;
			teambt_mgr.mp_room_deck_rank_limit	= m_room_data.deck_rank;
			teambt_mgr.mp_password			= ( m_room_data.is_password == 1 ) ? m_room_data.password : string.Empty;
			teambt_mgr.mp_room_hp			= m_room_data.hp;
			teambt_mgr.mp_room_fame			= m_room_data.fame;
			teambt_mgr.mp_room_comment		= m_room_data.comment;
		}
		
		// 次回起動時用に pref を更新しておく
		m_room_data.Save();
		
		// 次回ローカル用に保存
		TSingleton<GameMgr>.getInstance.last_room_data	= m_room_data.Clone();
	}

	/// <summary>
	/// デッキランク制限値選択
	/// </summary>
	void SetDeckRankLimit(DECK_RANK rank)
	{
		m_room_data.deck_rank = rank;

		string name	= m_deck_rank_limit_sprite.spriteName;
		// The DECK_RANK integer value becomes the sprite's two-digit suffix.
		m_deck_rank_limit_sprite.spriteName = string.Format( "{0}{1:D2}", name.Substring( 0, (name.Length - 2) ), (int)m_room_data.deck_rank);
	}

	/// <summary>
	/// 誰でも参加する
	/// </summary>
	void OnClickAnyone()
	{
		SetSpriteName(m_anyone_checker_sprite,true);
		SetSpriteName(m_friend_checker_sprite,false);
		
		m_room_data.type = TEAMBATTLE_ROOM_TYPE.NORMAL;
	}
	
	/// <summary>
	/// 指定フレンド
	/// </summary>
	void OnClickFriend()
	{
		SetSpriteName(m_anyone_checker_sprite,false);
		SetSpriteName(m_friend_checker_sprite,true);
		
		m_room_data.type = TEAMBATTLE_ROOM_TYPE.FRIEND;
	}
	
	/// <summary>
	/// パスワード有無
	/// </summary>
	void OnClickPassword()
	{
		SwitchPassword(false);
	}

	/// <summary>
	/// パスワード入力設定
	/// </summary>
	void SwitchPassword(bool init)
	{
		m_room_data.is_password = ( m_room_data.is_password == 0 ) ? 1 : 0;
		bool b = ( m_room_data.is_password == 1 );
		SetSpriteName(m_password_checker_sprite,b);
		m_password_input.SetActive(b);

		// 入力が終わってない状態でオンにしたら入力状態に入る
		if( b && (m_password_input.input_string.Length != m_password_input.max_chars) && !init){
			m_password_input.InputStart();
		}
	}
	
	/// <summary>
	/// パスワード設定:決定
	/// </summary>
	void OnSubmitPassword(string pass)
	{
		NativeUtility.DisableNavUI();

		// A wrong length shows an error that reopens input when closed and leaves the stored
		// password unchanged.
		if(pass.Length != m_password_input.max_chars){
			TSingleton<DialogMgr>.getInstance.openErrorDialog
			(
				string.Format( StrTable.getString(StrTable.MAIN_ID.TEAM_BATTLE, 20, 20), m_password_input.max_chars ), 
				(GameObject obj) =>{
					TSingleton<DialogMgr>.getInstance.onErrorDialogClose(obj);
					m_password_input.InputStart();
				}
			);
		}else{
			m_room_data.password	= pass;
		}
	}
	
	/// <summary>
	/// HP制限値設定
	/// </summary>
	void OnSubmitHP(string hp)
	{
		NativeUtility.DisableNavUI();

		// An empty submission puts the previous HP value back in the field.
		if(hp.Length <= 0){
			m_hp_limit_input.text = m_room_data.hp.ToString();
		}else{
			int i = Int32.Parse(hp);
			
			m_room_data.hp = i;
		}
	}
	
	/// <summary>
	/// 名誉度制限値設定
	/// </summary>
	void OnSubmitFame(string fame)
	{
		NativeUtility.DisableNavUI();

		if(fame.Length <= 0){
			m_fame_limit_input.text = m_room_data.fame.ToString();
		}else{
			int i = Int32.Parse(fame);
			// For example, entering CARD_FAME_MAX + 5 stores CARD_FAME_MAX and rewrites the field
			// to match.
			if(Const.CARD_FAME_MAX < i){
				i	= Const.CARD_FAME_MAX;
				m_fame_limit_input.text = Const.CARD_FAME_MAX.ToString();
			}
			
			m_room_data.fame	= i;
		}
	}

	/// <summary>
	/// デッキランク制限値のピッカー.
	/// </summary>
	void OnClickDeckRankLimitPicker()
	{
		// インスタンスがない場合は生成
		if(m_deck_rank_limit_picker == null){
			// The wall is removed in the callback even when loading fails and obj is null.
			TSingleton<ScreenEffectMgr>.getInstance.createWall();
			UIMgr.create2DAsync( "Cmn_WindowPicker", Global.ANCHOR.C, Global.LAYER.N, (GameObject obj) =>{
				TSingleton<ScreenEffectMgr>.getInstance.clearCreateWall();
				
				if(obj == null){
					return;
				}
				
				m_deck_rank_limit_picker	= obj.GetComponent<CmnTextPickerWindow>();
				// The chosen index is cast directly to DECK_RANK, so the texts array must list
				// ranks in enum order, starting from F at 0.
				m_deck_rank_limit_picker.OnDecisionButtonFunc	+= (int idx)=>{
					SetDeckRankLimit((DECK_RANK)idx);
				};
				m_deck_rank_limit_picker.OnCloseFunc		+= ()=>{
					// Reopening after the picker leaves the edits in place, because m_open_init is
					// false and SetupLastInput returns early.
					Open();
				};
				
				// 汎用ピッカーに設定して開く
				string[] texts = { "F", "F+", "E", "E+", "D", "D+", "C", "C+", "B", "B+", "A", "AA", "S", "SS" };
				m_deck_rank_limit_picker.OpenWithTextsAndIndex(texts,0);
				
				// This window is hidden while the picker is open, and the picker's close callback
				// reopens it.
				Close();
				
			},this);
		}else{
			// 開いて選択内容を設定.
			m_deck_rank_limit_picker.OpenWithIndex(0);
			
			Close();
		}
	}
	
	/// <summary>
	/// コメント設定:決定
	/// </summary>
	void OnSubmitcomment(string comment)
	{
		NativeUtility.DisableNavUI();

		if(comment.Length <= 0){
			m_comment_input.input_string	= m_room_data.comment;
		}else{
			SetComment(comment);
		}
	}

	// コメント設定
	void SetComment(string comment)
	{
		int len	= comment.Length;
		if( (int)RM_SETUP_CONST.COMMENT_LEN < len){
			len	= (int)RM_SETUP_CONST.COMMENT_LEN;
		}
		// Longer input is cut to the first 40 characters, and the field is rewritten to show the
		// cut text.
		m_room_data.comment = comment.Substring(0,len);
		
		m_comment_input.input_string	= m_room_data.comment;
	}

	/// <summary>
	/// マッチング開始 or 部屋建て開始
	/// </summary>
	void OnClickMatching()
	{
		// ローカル保存
		SaveRoomSettings();

		// この画面を閉じる
		Close();
		// The next open reloads the controls from the room data that was just stored in GameMgr.
		m_open_init		= true;

		if(TSceneBaseBehaviourSingleton<DeckSl>.Instance != null){
			TSceneBaseBehaviourSingleton<DeckSl>.Instance.ok_btn.onClick();
		}
	}
	
	/// <summary>
	/// 設定キャンセル
	/// </summary>
	void OnClickClose()
	{
		Close();
		// Cancelling discards edits, because the next open clones GameMgr's last_room_data again.
		m_open_init		= true;
	}
}
