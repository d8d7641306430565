/*
 * Shows a level-up popup and moves it through a step machine that Update advances each frame. A
 * caller first runs one of the initialize overloads, which all end in the eight-int version. That
 * version returns false when the level is unchanged; otherwise it fills the labels, after the
 * navigator data loads if needed, and sets INIT. play starts the in animation. When that ends, a
 * voice plays and a touch-screen prompt is created asynchronously. A touch or Escape then starts
 * the out animation, after which the object is deactivated and the step becomes END.
 */
using UnityEngine;

namespace ui.cmn
{
	//!< レベルアップポップアップ表示クラス.
	public class CmnLevelUp : INSMonoBehaviour
	{
	#region プライベート変数.
		private const string UI_IN00_ANIM_NAME		= "Cmn_LevelUp_In_00";		//!< 表示アニメーション名.
		private const string UI_OUT00_ANIM_NAME		= "Cmn_LevelUp_Out_00";		//!< 消滅アニメーション名.
		[SerializeField]
		private ui.common.NaviImage			m_navi_img			= null;			//!< ナビ画像.
		[SerializeField]
		private UILabel						m_comment_lbl		= null;			//!< コメントラベル.
		[SerializeField]
		private UILabel						m_lv_num_lbl		= null;			//!< レベルラベル.
		[SerializeField]
		private UILabel						m_lv_upnum_lbl		= null;			//!< 増加レベルラベル.
		[SerializeField]
		private UILabel						m_bp_num_lbl		= null;			//!< BPラベル.
		[SerializeField]
		private UILabel						m_bp_upnum_lbl		= null;			//!< 増加BPラベル.
		[SerializeField]
		private UILabel						m_friend_num_lbl	= null;			//!< フレンドラベル.
		[SerializeField]
		private UILabel						m_friend_upnum_lbl	= null;			//!< 増加フレンドラベル.
		private ui.common.TouchScreen		m_touchscreen		= null;			//!< touchscreen
		/// <summary>
		/// Shared by initialize, play and Update: NONE means not initialized, INIT means the labels
		/// are filled but nothing is playing, and IN through OUT are the steps Update acts on.
		/// </summary>
		private STEP						m_step				= STEP.NONE;	//!< ステップ.

		// ステップ.
		private enum STEP
		{
			NONE	= 0,	//!< NONE.
			INIT,			//!< 初期化.
			IN,				//!< 表示.
			/// <summary>
			/// Update has no case for this step, so the popup idles here until the create callback
			/// moves it to WAIT.
			/// </summary>
			LOAD,			//!< touchscreen load.
			WAIT,			//!< 待機.
			OUT,			//!< 消滅.
			END,			//!< 終了.
		}
		#endregion
			
	#region Function.
		// 起動後、1度だけ通る関数.
		void Awake()
		{
			m_navi_img.initialize(80);
		}

		// 毎フレーム通る関数.
		void Update()
		{
			// isPlay is false for NONE, INIT and END, so nothing advances until play has moved the
			// step to IN.
			if (isPlay() == false) {
				return;
			}
			switch (m_step) {
				case STEP.IN:
				{
					if (isAnimEnd()) {
						if (m_navi_img.data != null) {
							Sound.onShotVoice(m_navi_img.data.GetCommentVoiceID(NaviCommentCsvData.COMMENT_TYPE.LV_UP));
						}

						// Moving to LOAD before the asynchronous create keeps this branch from
						// firing again on later frames while the finished animation still reports
						// not playing.
						m_step = STEP.LOAD;

						UIMgr.create2DAsync(
							"Cmn_TouchScreen",
							Global.ANCHOR.RB,
							Global.LAYER.N,
							(UnityEngine.GameObject touchscreen_obj) => {
								// If creation yields no object, the step stays at LOAD and the
								// popup stays on screen without advancing.
								if (touchscreen_obj == null) {
									return;
								}
								m_touchscreen = touchscreen_obj.GetComponent<ui.common.TouchScreen>();
								if (m_touchscreen != null) {
									m_touchscreen.is_auto_delete = true;
									m_touchscreen.show();
								}
								// WAIT is entered even when the created object has no TouchScreen
								// component.
								m_step = STEP.WAIT;
							},
							this
						);
					}
					break;
				}
				case STEP.WAIT:
				{
					// The out animation starts when the prompt's is_touch_screen is false or
					// Escape is released; a successful playOut switches the step to OUT, so this
					// check stops repeating.
					if (!m_touchscreen.is_touch_screen ||
						UnityEngine.Input.GetKeyUp(UnityEngine.KeyCode.Escape)) {
						playOut();
					}
					break;
				}
				case STEP.OUT:
				{
					if (isAnimEnd()) {
						// Deactivating the object stops Update, and END also makes isPlay false.
						gameObject.SetActive(false);
						m_step = STEP.END;
					}
					break;
				}
			}
		}

		//! 初期化.
		public bool initialize(proto.UserInfo now_user_info, proto.UserInfo old_user_info)
		{
			// Adapts server user info; the hp pair is passed as zero.
			return initialize(
				now_user_info.lv,
				old_user_info.lv,
				0,	//不使用なので、強制0を入れる.
				0,	//不使用なので、強制0を入れる.
				now_user_info.bp_max,
				old_user_info.bp_max,
				now_user_info.friend_max,
				old_user_info.friend_max);
		}

		//! 初期化.
		public bool initialize( ResultMgr.ResultData res_data )
		{
			return initialize(
				res_data.exp.now.lv,
				res_data.exp.old.lv,
				res_data.exp.now.hp,
				res_data.exp.old.hp,
				res_data.exp.now.bp,
				res_data.exp.old.bp,
				res_data.exp.now.friend,
				res_data.exp.old.friend
				);
		}

		//! 初期化.
		public bool initialize(
			int now_lv,
			int old_lv,
			int now_hp,
			int old_hp,
			int now_bp,
			int old_bp,
			int now_friend,
			int old_friend
		)
		{
			// The step is reset first, so a call whose level did not change leaves isValid false
			// and makes play return false.
			m_step = STEP.NONE;

			// レベルが上がっていない.
			if (now_lv == old_lv) {
				// For example, now_lv 12 and old_lv 12 return false here; any difference, in
				// either direction, continues.
				return false;
			}

			if (TSingleton<NaviDataContainer>.getInstance == null ||
				TSingleton<NaviDataContainer>.getInstance.initialized == false) {
				// When navigator data is not loaded yet, the labels are filled in the load
				// callback, so this returns true while the step is still NONE, and play called
				// before the callback returns false.
				TSingleton<NaviDataContainer>.Instance.initialize(
				(bool ret) => {
					_initialize(
						now_lv,
						old_lv,
						now_hp,
						old_hp,
						now_bp,
						old_bp,
						now_friend,
						old_friend
					);
				});
			} else {
				_initialize(
					now_lv,
					old_lv,
					now_hp,
					old_hp,
					now_bp,
					old_bp,
					now_friend,
					old_friend
				);
			}

			// True means a level change was seen, not that the labels are ready.
			return true;
		}

		//! 初期化.
		protected void _initialize(
			int now_lv,
			int old_lv,
			int now_hp,
			int old_hp,
			int now_bp,
			int old_bp,
			int now_friend,
			int old_friend
		)
		{
			GameMgr game_mgr = TSingleton<GameMgr>.getInstance;

			// ナビ.
			m_navi_img.setDataFromID(game_mgr.user_info.navi_type);
			// コメント.
			m_comment_lbl.text = string.Empty;
			// The comment stays empty when the user's navi type yields no data.
			if (m_navi_img.data != null) {
				m_comment_lbl.text	= m_navi_img.data.GetCommentText(NaviCommentCsvData.COMMENT_TYPE.LV_UP);
			}
			// レベルラベル.
			m_lv_num_lbl.text		= StrTable.format(StrTable.MAIN_ID.CMN, 0, 0,	now_lv);
			// Increase labels show the difference, formatted with string 1, while totals use
			// string 0; for example, now_lv 15 and old_lv 12 give 15 and 3.
			m_lv_upnum_lbl.text = StrTable.format(StrTable.MAIN_ID.CMN, 0, 1,	(now_lv-old_lv));
			// BPラベル.
			m_bp_num_lbl.text		= StrTable.format(StrTable.MAIN_ID.CMN, 0, 0,	now_bp);
			m_bp_upnum_lbl.text		= StrTable.format(StrTable.MAIN_ID.CMN, 0, 1,	(now_bp-old_bp));
			// フレンドラベル.
			m_friend_num_lbl.text		= StrTable.format(StrTable.MAIN_ID.CMN, 0, 0,	now_friend);
			m_friend_upnum_lbl.text		= StrTable.format(StrTable.MAIN_ID.CMN, 0, 1,	(now_friend-old_friend));

			// INIT marks the popup ready for play; clearing the prompt reference keeps one from an
			// earlier run from being read.
			m_step = STEP.INIT;
			m_touchscreen = null;

			//Google AcheievementsAPIに通信.
			reportLevelAchievement(now_lv, old_lv);

			//ADBRIX レベル達成トリガーを、コード一覧で押す
			string trigger_code = Global.getAdbrixCode( now_lv, old_lv );
			// An empty code from Global.getAdbrixCode means no trigger for this level range; a
			// non-empty code is logged each time but sent only when GlobalData.isPermission is
			// set.
			if (trigger_code != string.Empty) {
				UnityEngine.Debug.Log("NOVA :: ADBRIX :: 유저가 레벨을 달성했을 때 -> " + trigger_code);
				if (TSingleton<GlobalData>.Instance.isPermission) {
					IgaworksUnityPluginAOS.Adbrix.firstTimeExperience(trigger_code);
				}
			}
		}

		//レベル達成時、googlemPALYにAPI通信で報告.
		void reportLevelAchievement(int now_lv, int old_lv)
		{
			Dbg.Log("NOVA :: Start reportLevelAchievement!!");

			// API通信が必要なレベル番号を取得してくる.
			string AchievementId = Global.getLevelAchieveId(now_lv, old_lv);
			// Reports only when an achievement id exists for the crossed levels and
			// GlobalData.Utype equals 4. Authentication runs on every report, and progress is sent
			// as 100 percent only after it succeeds.
			if (AchievementId != string.Empty &&
				TSingleton<GlobalData>.Instance.Utype == 4)
			{

				UnityEngine.Social.localUser.Authenticate( (bool success) => {
					if (success) {
 						UnityEngine.Social.ReportProgress( AchievementId, 100.0, (bool success_report) => {
							Dbg.Log("NOVA :: RESULT :: now -> "+ now_lv 
									+", old_lv -> "+ old_lv
									+"("+ success_report +")");
						});
					}
				});
			}
		}

		//! 有効か.
		public bool isValid()
		{
			// True for every step but NONE, END included, so this tells whether initialization
			// happened rather than whether the popup is on screen.
			return (m_step == STEP.NONE) ? false : true;
		}

		//! 再生.
		public bool play()
		{
			return playIn();
		}

		//! 再生中か.
		public bool isPlay()
		{
			return (m_step == STEP.NONE || m_step == STEP.INIT || m_step == STEP.END) ? false : true;
		}

		//! 表示を再生.
		private bool playIn()
		{
			if (m_step == STEP.NONE) {
				return false;
			}
			// Stopping first makes isAnimEnd depend only on the clip started here; the step
			// changes only when Play succeeds, so a failed Play leaves the step unchanged.
			animation.Stop();
			if (animation.Play(UI_IN00_ANIM_NAME)) {
				m_step = STEP.IN;
				return true;
			}
			return false;
		}

		//! 消滅を再生.
		private bool playOut()
		{
			if (m_step == STEP.NONE) {
				return false;
			}
			animation.Stop();
			if (animation.Play(UI_OUT00_ANIM_NAME)) {
				m_step = STEP.OUT;
				return true;
			}
			return false;
		}

		//! アニメーションが終了しているか.
		private bool isAnimEnd()
		{
			return (animation.isPlaying == false) ? true : false;
		}
		#endregion
	}
}
