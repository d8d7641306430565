/*
 * Shows the first friend member of the result data in a small window that opens and closes through
 * a UI_InOut animation component. Start fills the Member child, adds UI_InOut if the object lacks
 * one, and hides the object. When the in animation first ends, onOpen asks for a belt window
 * announcing friend points, but only if res_data.friend.fp is above zero. Close plays the out
 * animation, or calls onClose at once when no UI_InOut was set, and onClose clears is_open and
 * destroys the object when is_close_del is set.
 */
using UnityEngine;
using ui.cmn;

namespace ui.result
{
	/**
	 * 探索結果用メンバー簡易ウィンドウクラス
	 */
	public class ExploreMemberWindow :INSMonoBehaviour
	{
		private Member			m_member		= null;	//!< 自身の簡易ステータス
		private UI_InOut		m_inout			= null;	//!< 入出力エフェクトコンポーネント

		/// <summary>
		/// Stays true after the first open, so the friend point belt is requested once per instance
		/// even if the window is opened again.
		/// </summary>
		private bool			m_is_fp_disp	= false;//!< FPの表示を行ったかどうか
		private bool			m_is_close_del	= false;//!< クローズ処理後に削除するかどうか
		private bool			m_is_open		= false;//!< オープンしているかどうか

		public bool is_close_del{ get { return m_is_close_del; } set { m_is_close_del = value; } }
		public bool is_open		{ get { return m_is_open;	   } }

		private void Start(){
			// Start bails out before m_inout is set when result data or the Member child is
			// missing, so Open then leaves is_open false and Close finishes without the out animation.
			ResultMgr mgr = TSingleton<ResultMgr>.getInstance;
			// メンバー情報取得
			m_member = GetComponentInChildren<Member>();

			// ユーザーのカード情報取得
			if(mgr.res_data == null || mgr.res_data.friend.members == null || m_member == null || mgr.res_data.friend.members.Length <= 0){
				Debug.Log("必要なデータが足りません");
				return;
			}
			m_member.SetData(mgr.res_data.friend.members[0]);

			// 入出力エフェクトコンポーネント設定
			m_inout = (UI_InOut)gameObject.GetComponent(typeof(UI_InOut));
			if( m_inout == null )
				m_inout = (UI_InOut)gameObject.AddComponent(typeof(UI_InOut));

			// 初期状態は非表示
			gameObject.SetActive(false);
		}

		/**
		 * 開く
		 */
		public void Open(){
			// is_open becomes true only when the in animation could actually be started.
			m_is_open = false;
			// 開く
			if(m_inout != null){
				m_is_open = true;
				m_inout.ChangeInOut(UI_InOut.ANIMATION.In, onOpen);
			}
		}

		/**
		 * 開く演出が終わったら
		 */
		private void onOpen(){
			if (!m_is_fp_disp) {
				m_is_fp_disp = true;
				FpDisp();
			}
		}

		/**
		 * 閉じる
		 */
		public void Close(){

			if( m_inout != null )
				m_inout.ChangeInOut(UI_InOut.ANIMATION.Out, onClose);
			else
				onClose();

		}

		/**
		 * 閉じる演出が終わったら
		 */
		private void onClose(){

			m_is_open = false;

			if(is_close_del){
				// ゲームオブジェクト削除
				Destroy(gameObject); 
			}
		}

		/**
		 * FPを表示
		 */
		private void FpDisp(){
			int fp = TSingleton<ResultMgr>.getInstance.res_data == null ? 0 : TSingleton<ResultMgr>.getInstance.res_data.friend.fp;
			// Zero or negative points, including the case with no result data, show no belt.
			if( fp <= 0 ){
				// フレンドポイントなし
				return;
			}

			UIMgr.create2DAsync("Cmn_Belt", Global.ANCHOR.C , Global.LAYER.N, OnFpDisp, this);
			return;
		}

		private void OnFpDisp(GameObject window){
			if(window == null){
				return;
			}

			CmnBeltWindow comp = window.GetComponent<CmnBeltWindow>();
			// A loaded object without CmnBeltWindow is destroyed instead of being left on screen.
			if( comp == null ){
				Destroy(window);
				return;
			}
			window.transform.localPosition = new Vector3( 0 , 0 , -1f );

			// Points are read again here because the belt loads asynchronously after FpDisp
			// returns.
			int fp = TSingleton<ResultMgr>.getInstance.res_data == null ? 0 : TSingleton<ResultMgr>.getInstance.res_data.friend.fp;

			// 友情ポイントベルト
			string message = string.Format(
				StrTable.getString(StrTable.MAIN_ID.RESULT, 21, 10, 10 ),	// 別IDにしているのでメッセージIDを固定
				fp
			);
			comp.SetText( message );
			// The belt is flagged deletedWithAnimationEnd, and this class keeps no reference to
			// it.
			comp.deletedWithAnimationEnd = true;
		}

		/// <summary>
		/// Click handler that only runs Close, so whether the object is destroyed still depends on
		/// is_close_del.
		/// </summary>
		private void onClickClose(){
			Close();
		}
	}
}
