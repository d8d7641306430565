/*
 * Displays one party member from a FriendUserInfo: deck rank, face sprite, level, name, leader
 * card fame and level, friend button state and the first-matching icon. SetData fills all of
 * these. The card icon is created asynchronously on first use and filled in its callback; later
 * calls fill it directly. SetFriendStat maps FRIEND_STATE to the button sprite and label and
 * disables the button collider for every state but OTHER. FriendRequest sends through FriendMgr
 * and, on result code zero, switches to the request-sent display.
 */
using UnityEngine;

using ui.common;
using ui.cmn;
using ui.decksl;

namespace ui.result
{
	/**
		メンバー情報を表示するスクリプト
	*/
	public class Member : INSMonoBehaviour
	{
		[SerializeField]	private Rank		m_deck_rank		= null;		//!< デッキランク情報
		[SerializeField]	private UISprite	m_arthur_face	= null;		//!< アーサー画像
		[SerializeField]	private UILabel		m_lv			= null;		//!< Lv.表示
		[SerializeField]	private UILabel		m_name			= null;		//!< 名前
		[SerializeField]	private UILabel		m_fame			= null;		//!< 称号
		[SerializeField]	private UISprite	m_req_btn		= null;		//!< 申請ボタン
		[SerializeField]	private UILabel		m_req_btn_lbl	= null;		//!< 申請ボタンのラベル
		[SerializeField]	private GameObject  m_card_link		= null;		//!< カードアイコンのリンク
		[SerializeField]	private GameObject  m_first_matching_icon    = null;    //!< 初マッチングアイコン
        private CardIcon20_00 m_card_icon = null;   //!< カードアイコン

		private proto.FriendUserInfo m_user_info	 = null;				//!< メンバー情報
		private bool m_send			= false;		//!< フレンド申請をしたかどうか

		public proto.FriendUserInfo	user_info	{ get { return m_user_info; } }
		public bool					is_send		{ get { return m_send;		} }
		/// <summary>
		/// True only when user info is set and its state is MYSELF.
		/// </summary>
		public bool					is_player	{ get { return (m_user_info != null) && (m_user_info.state == (int)FRIEND_STATE.MYSELF); } }

		/**
		 * 削除とか
		 */
		protected override void OnDestroy(){
			// アイコンを削除
			if( m_card_icon != null ){
				Destroy( m_card_icon.gameObject );
				m_card_icon = null;
			}

			//　基底関数もここに存在しているので基底を実行
			base.OnDestroy();
		}

		/**
			メンバー情報をセット
		*/
		public void SetData(proto.FriendUserInfo info){
			// Stored first because SetName reads is_player and the card icon callback reads
			// m_user_info.
			m_user_info = info;
			SetDeckRank(info.deck_rank);
			SetDeckGauge();
			SetArthurFace(info.arthur_type);
			SetLv(info.lv);
			SetName(info.name);
			SetFame(info.leader_card_fame);
			SetCardIcon();
			SetFriendStat(info.state);
            SetFirstMatching(info.is_first_matching != 0);
		}

		/**
		 * ランクを変える
		 */
		private void SetDeckRank(int rank){
			m_deck_rank.SetRank(rank);
		}

		/**
		 * デッキゲージを変える
		 */
		private void SetDeckGauge(){
		}

		/**
		 * アーサー画像を変える
		 */
		private void SetArthurFace(int arthur_type){
			m_arthur_face.spriteName = string.Format("Result_FriendFace{0:D2}_00" , arthur_type );
		}

		/**
		 * アーサーのレベル表示
		 */
		private void SetLv(int lv){
			m_lv.text = lv.ToString();
		}

		/**
		 * アーサーの名前表示
		 */
		private void SetName(string name){
			// The player's own row shows a fixed string from StrTable instead of the name.
			m_name.text = (is_player) ? StrTable.getString(StrTable.MAIN_ID.DECK, 200, 0) : name;
		}

		/**
		 * 称号表示
		 */
		private void SetFame(int n){
			m_fame.text = n.ToString();
		}

		/**
		 * カードアイコンの表示
		 */
		private void SetCardIcon(){

			//　生成されていない場合
			if(m_card_icon == null){
				UIMgr.create2DAsync(
					"Card/Card20_00",	// カードアイコン20
					m_card_link.transform,
					OnCreateCardIcon,
					this
				);
			}
			// 生成されていた場合
			else{
				OnSetCardIcon();
			}
		}

		/**
		 * カードアイコン設定のコールバック
		 */
		private void OnSetCardIcon(){
			if( m_user_info == null ){ return; }

			m_card_icon.setDataFromID(m_user_info.leader_cardid);
			// 育成をランクにセット
			m_card_icon.setLevel( m_user_info.leader_card_lv );
		}

		/**
		 * カードアイコン生成のコールバック
		 */
		private void OnCreateCardIcon(GameObject obj){
			// 生成失敗
			if(obj == null){
				return;
			}
			
			obj.GetComponent<BoxCollider>().enabled = false;	// 親でcollider使っているので、外す
		
			// カードアイコン取得
			m_card_icon = obj.GetComponent<CardIcon20_00>();
			// Without CardIcon20_00, m_card_icon stays null, so a later SetData starts creating
			// the icon again.
			if(m_card_icon == null){
				return;
			}
			
			// 育成をランクにセット
			m_card_icon.viewMode = CardIcon20_00.ViewMode.Level;
			
			// 設定
			OnSetCardIcon();
		}

		/**
		 * フレンドステータスの設定
		 */
		private void SetFriendStat(int status){

			int res = 0;
			// Maps OTHER to 0, both request states to 1, FRIEND to 2 and MYSELF to 3; any other
			// state stays 0.
			switch((FRIEND_STATE)status){	// 表示上の都合で変換
				case FRIEND_STATE.OTHER:			res = 0;		break;
				case FRIEND_STATE.REQUEST_SEND:		res = 1;		break;
				case FRIEND_STATE.REQUEST_RECEIVE:	res = 1;		break;
				case FRIEND_STATE.FRIEND:			res = 2;		break;
				case FRIEND_STATE.MYSELF:			res = 3;		break;
			}

			// The sprite index is 00 only for res 0 and 01 otherwise, while the label uses res
			// itself, so FRIEND gives Result_FriendBtn_01 with label entry 2.
			m_req_btn.spriteName = string.Format("Result_FriendBtn_{0:D2}" , (res == 0) ? 0 : 1 );
			m_req_btn_lbl.text = StrTable.getString(StrTable.MAIN_ID.RESULT, 12 , res );

			// 申請不可
			if( res != 0 || is_player ){
				// ボタン用のBoxColliderを取得し、フレンド申請不可があるか
				BoxCollider collider = m_req_btn.transform.parent.GetComponent<BoxCollider>();
				if(collider != null) {
					// 無効に
					collider.enabled = false;
				}

				// 処理ここまで
				return;
			}
		}

		/**
		 * 初回マッチング情報の設定
		 */
		private void SetFirstMatching(bool is_first_matching)
		{
			m_first_matching_icon.SetActive(is_first_matching);
		}

		/**
		 * フレンドステータスの設定（エラー情報用）
		 */
		private void SetFriendErrStat(){

			// 色変え
			float v = 117f/255f;
			// Greys the button to 117/255 (about 0.46) per channel over 0.1 seconds.
			TweenColor.Begin( m_req_btn.gameObject , 0.1f , new Color( v,v,v , 1f ) );

			// ボタン用のBoxColliderを取得し、フレンド申請不可があるか
			BoxCollider collider = m_req_btn.transform.parent.GetComponent<BoxCollider>();
			if(collider != null) {
				// 無効に
				collider.enabled = false;
			}
		}

		/**
		 * フレンド申請
		 */
		private void FriendRequest(){
			
			// パラメータが適切か
			if (m_user_info != null) {
				// フレンド申請
				ServiceLocator<FriendMgr>.Instance.FriendRequestSend(
					m_user_info ,
					() => {
						// 通信が成功であるか
						proto.CommonReceiveData common_data = ServiceLocator<FriendMgr>.Instance.common_data;
						// m_send is set even when res_code is nonzero, so is_send means a request
						// was sent, not that it succeeded.
						if(common_data.res_code == 0){
							// フレンド申請中に変更
							SetFriendStat((int)FRIEND_STATE.REQUEST_SEND);
						}
						//　送ったかどうかフラグのON
						m_send	= true;
					}
				);
			}
		}

		/**
		 * フレンド申請済みかどうか
		 */
		public void SetFriendRequestStatus() {
			// 申請データを取得
			if(m_user_info == null){
				Dbg.Log("ステータス設定に必要な情報がありません");
				return;
			}

			// フレンド申請を取得
			proto.FriendRequestReceiveData rd = ServiceLocator<FriendMgr>.Instance.request_data;

			// A member found in request_userids shows as request-sent; every other member gets the
			// greyed, disabled button.
			if(rd != null && rd.request_userids != null)
			{
				// ユーザーが送っていた場合
				foreach (int uid in rd.request_userids)
				{
					if (m_user_info.userid == uid) {
						SetFriendStat((int)FRIEND_STATE.REQUEST_SEND);
						return;
					}
				}
			}

			// 申請不可に
			SetFriendErrStat();
		}

		// 申請ボタンが押されたら
		void onClickRequest() {
			FriendRequest();
		}
	}
}
