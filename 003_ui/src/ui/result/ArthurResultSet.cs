/*
 * Runs the Arthur part of a result screen. initialize fills the labels, image, exp bar and drop
 * list from the result data and sets up a DIRECTION state. updateDirection, called repeatedly,
 * then moves that state from EXP (bar filling) through LV (the level-up effect, when valid) and
 * DROP (drops opened one by one, with new cards shown) to END, which isDirectionEnd reports. A
 * push input skips ahead. The level-up object is created asynchronously, so the step starts at
 * LOAD, which updateDirection ignores, and only the creation callback moves it to EXP.
 */
using UnityEngine;
using ui.common;

namespace ui.result
{
	public class ArthurResultSet : TMonoBehaviourSingleton<ArthurResultSet>
	{
		protected override void OnDestroy()
		{
			if( m_lvup_direct != null ) {
				GameObject.Destroy( m_lvup_direct.gameObject );
				m_lvup_direct = null;
			}
			base.OnDestroy();
		}

		public bool initialize( ResultMgr.ResultData res_data )
		{
			if( res_data == null ) { return false; }

			m_res_data = res_data;

			// アーサー情報設定
			m_arthur_img.initialize(80,30);
			setArthurImage( m_res_data.arthur.select_arthur_type, m_res_data.arthur.costume_id );
			setGetMoney( res_data.money.get_money );
			setGetBP( res_data.bp.get_bp );
			setGetExp( res_data.exp.get_exp );
			setNextLvExp( res_data.exp.now.nextlv_exp );
			m_exp_bar.initialize();
			m_exp_bar.setRange( 0.0f, 100.0f );
			setExpBar( res_data.exp.old.expper );
			// If the level-up object comes back null, the callback returns before setting the
			// step, so the step stays where initDirection left it.
			UIMgr.create2DAsync( "Cmn_LevelUp", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject obj) {
				if( obj == null ) { return; }
				m_lvup_direct = obj.GetComponent<ui.cmn.CmnLevelUp>();
				if( m_lvup_direct != null ) {
					m_lvup_direct.initialize( res_data );
					m_lvup_direct.gameObject.SetActive( false );
				}
				m_direction.step = STEP.EXP;
			}, this );

			// ドロップ情報設定
			m_dropitem_list.setItemCount( res_data.drop.rewards.Length );
			// open_idx is the next drop to open and last_open_idx is the one opened most recently;
			// -1 means none yet.
			m_direction.open_idx = 0;
			m_direction.last_open_idx = -1;
			setDropItemIdx( m_direction.open_idx, false );

			initDirection();

			return true;
		}

		public void updateDirection()
		{
			switch( m_direction.step )
			{
			case STEP.EXP:
				{
					// With no exp left to add, the step waits for the in/out animations. It then
					// goes to LV if the level-up effect is valid, or else to DROP with rest_time
					// still 0, so the first drop opens at once.
					if( m_direction.expper_value <= 0.0f ) {
						if( isAnimEnd() == true ) {
							m_direction.step = STEP.DROP;
							if( m_lvup_direct.isValid() == true ) {
								m_lvup_direct.gameObject.SetActive( true );
								m_lvup_direct.play();
								m_direction.step = STEP.LV;
							}
						}
						break;
					}
					const float EXPPER_ADD_VALUE = 0.01f;
					// Adds at most 0.01 per call. Any amount that pushes expper_now past 1 goes
					// back into the remaining amount; reaching exactly 1 plays the level-up
					// animation and restarts the bar from 0.
					float expper = m_direction.expper_value > EXPPER_ADD_VALUE ? EXPPER_ADD_VALUE : m_direction.expper_value;
					m_direction.expper_now += expper;
					m_direction.expper_value -= expper;
					if( m_direction.expper_now > 1.0f ) {
						m_direction.expper_value += m_direction.expper_now - 1.0f;
						m_direction.expper_now = 1.0f;
					}
					setExpBar( m_direction.expper_now );
					if( m_direction.expper_now == 1.0f ) {
						lvupAnim();
						m_direction.expper_now = 0.0f;
					}
				}
				break;
			case STEP.LV:
				{
					if( m_lvup_direct.isPlay() == false ) {
						// This one-second wait delays the first drop after the level-up effect.
						m_direction.rest_time = 1.0f;
						m_direction.step = STEP.DROP;
					}
				}
				break;
			case STEP.DROP:
				{
					if( m_newcardanim_set.isPlay() == false && isOpenDropItemInfo() == false ) {
						const float OPEN_DROP_INTERVAL = 1.0f;
						// rest_time also serves as the gap between drops: once it has counted
						// down, the drop just opened is checked for a new card, and the next call
						// opens the following drop.
						if( m_direction.rest_time <= 0.0f ) {
							if( openDropItem( false ) == true ) {
								m_direction.rest_time = OPEN_DROP_INTERVAL;
							}
							else {
								m_direction.step = STEP.END;
							}
						}
						else {
							m_direction.rest_time -= Time.deltaTime;
							if( m_direction.rest_time <= 0.0f ) {
								if( isOpenDropItemNew() == true ) {
									proto.ResultRewardInfo drop_info = m_res_data.drop.rewards[m_direction.last_open_idx];
									switch( (REWARD_TYPE)drop_info.reward.type ) {
									case REWARD_TYPE.CARD:
									case REWARD_TYPE.CARD_STACK:
										CardMgr card_mgr = ServiceLocator<CardMgr>.Instance;
										// The card is looked up by the drop's first unique id when
										// one is set and nonzero, and otherwise by its reward type
										// id.
										long cardid = drop_info.uniqid != null && drop_info.uniqid[0] != 0
														? drop_info.uniqid[0]
														: drop_info.reward.reward_typeid;
										m_newcardanim_set.setInfo( card_mgr.GetCardInfoFromID(cardid) );
										m_newcardanim_set.play( cbOpenNewCardInfo );
										break;
									}
								}
							}
						}
					}
				}
				break;
			}

			// Input skips ahead. In EXP the bar jumps to the final percentage without the
			// per-level animations, and then either the level-up effect plays or all drops open
			// and the step ends. In DROP all remaining drops open unless a new-card animation or
			// the detail window is up. Other steps ignore input.
			if( TSingleton<InputMgr>.Instance.isPush() == true ) {
				switch( m_direction.step )
				{
				case STEP.EXP:
					setExpBar( m_res_data.exp.now.expper );
					m_direction.expper_value = 0.0f;
					if( m_lvup_direct.isValid() == true ) {
						m_lvup_direct.gameObject.SetActive( true );
						m_lvup_direct.play();
						m_direction.step = STEP.LV;
					}
					else {
						openDropItem( true );
						m_direction.rest_time = 0.0f;
						m_direction.step = STEP.END;
					}
					break;
				case STEP.DROP:
					if( m_newcardanim_set.isPlay() == false && isOpenDropItemInfo() == false ) {
						openDropItem( true );
						m_direction.rest_time = 0.0f;
						m_direction.step = STEP.END;
					}
					break;
				}
			}
		}

		// 初期インアウト
		public void uiInOut( bool is_in )
		{
			m_arthur_img.animation.Stop();
			m_getpoint_obj.animation.Stop();
			if( is_in == true ) {
				m_arthur_img.animation.Play(CHR_IN_ANIM00_NAME);
				m_getpoint_obj.animation.Play(UI_IN01_ANIM00_NAME);
			}
			else {
				m_arthur_img.animation.Play(CHR_OUT_ANIM00_NAME);
				m_getpoint_obj.animation.Play(UI_OUT01_ANIM00_NAME);
			}
		}

		// 初期インアウトの待ち
		public bool isAnimEnd()
		{
			// True only when none of the Arthur image, get-point and level-up animations is
			// playing.
			return m_arthur_img.animation.isPlaying == true
					|| m_getpoint_obj.animation.isPlaying == true
					|| m_getlevelup_obj.animation.isPlaying == true ? false : true;
		}

		// ステップが全て終了したか
		public bool isDirectionEnd()
		{
			return m_direction.step == STEP.END ? true : false;
		}

		public void cbOpenNewCardInfo()
		{
			// Does nothing while the card detail window is already shown.
			if( TSceneBaseBehaviourSingleton<CardDetail>.Instance.is_hide == false ) { return; }

			proto.ResultRewardInfo drop_info = m_res_data.drop.rewards[m_direction.last_open_idx];
			CardMgr card_mgr = ServiceLocator<CardMgr>.Instance;
			long cardid = drop_info.uniqid != null && drop_info.uniqid[0] != 0
							? drop_info.uniqid[0]
							: drop_info.reward.reward_typeid;
			TSceneBaseBehaviourSingleton<CardDetail>.Instance.setParam( card_mgr.GetCardInfoFromID(cardid), false, ARTHUR_TYPE.NULL, JOB_TYPE.NULL );
			TSceneBaseBehaviourSingleton<CardDetail>.Instance.set_window_close_callback = cbCloseNewCardInfo;
			TSceneBaseBehaviourSingleton<CardDetail>.Instance.openWindow( CardDetail.DecisionButtonType.Ok,true, 1, CardDetail.BackButtonType.None );
			// The screen wall is cleared while the detail window is open and is restored by
			// cbCloseNewCardInfo.
			TSingleton<ScreenEffectMgr>.getInstance.clearWall();
		}

		public void cbCloseNewCardInfo()
		{
			m_newcardanim_set.hide();
			TSingleton<ScreenEffectMgr>.getInstance.wall();
		}



		private void initDirection()
		{
			// LOAD is chosen while the level-up object does not exist yet; the creation callback
			// later sets EXP.
			m_direction.step = m_lvup_direct != null ? STEP.EXP : STEP.LOAD;
			m_direction.rest_time = 0.0f;
			m_direction.open_idx = 0;
			m_direction.last_open_idx = -1;
			m_direction.expper_now = m_res_data.exp.old.expper;
			if( m_res_data.exp.old.lv == m_res_data.exp.now.lv ) {
				// expper_value is how much bar, in whole-bar units, the EXP step still has to
				// fill. Example: old level 5 at 0.6 and new level 7 at 0.3 give 0.4 + 0.3 + 1.0 =
				// 1.7, filled in 170 steps of 0.01 with two level-up animations.
				m_direction.expper_value = m_res_data.exp.now.expper - m_res_data.exp.old.expper;
			}
			else if( m_res_data.exp.old.lv < m_res_data.exp.now.lv ) {
				m_direction.expper_value = 1.0f - m_res_data.exp.old.expper;
				m_direction.expper_value += m_res_data.exp.now.expper;
				m_direction.expper_value += 1.0f * ( m_res_data.exp.now.lv - (m_res_data.exp.old.lv + 1) );
			}
		}

		private void setArthurImage( ARTHUR_TYPE type, int costume_id )
		{
			m_arthur_img.setType( (int)type );
			m_arthur_img.setCostume( costume_id );
		}

		// 獲得MONEY情報設定
		private void setGetMoney( int money )
		{
			m_get_money_lbl.text = StrTable.format( StrTable.MAIN_ID.RESULT, 0, 0, money );
		}

		// 獲得BP情報設定
		private void setGetBP( int bp )
		{
			m_get_bp_lbl.text = StrTable.format( StrTable.MAIN_ID.RESULT, 0, 0, bp );
		}

		// 獲得経験値情報設定
		private void setGetExp( int exp )
		{
			m_get_exp_lbl.text = StrTable.format( StrTable.MAIN_ID.RESULT, 0, 0, exp );
		}

		// 次レベル到達に必要な経験値情報設定
		private void setNextLvExp( int exp )
		{
			m_nextlv_exp_lbl.text = StrTable.format( StrTable.MAIN_ID.RESULT, 10, 0, exp );
		}

		// 経験値量バー情報設定
		private void setExpBar( float exp_per )
		{
			// The bar range is 0 to 100, set in initialize, so the 0-to-1 fraction is scaled up.
			m_exp_bar.setValue( exp_per * 100.0f );
		}

		// ドロップアイテム情報ポジション設定
		private void setDropItemIdx( int idx, bool is_scroll )
		{
			m_dropitem_list.setItemIndex( idx, is_scroll );
		}

		// レベルアップ演出
		private void lvupAnim()
		{
			m_getlevelup_obj.animation.Stop();
			m_getlevelup_obj.animation.Play(LVUP_ANIM00_NAME);
			Sound.onShotSE( Sound.SE_ID.ARTHUR_LVUP, 1f );
		}

		// ドロップアイテム開封
		private bool openDropItem( bool is_all )
		{
			// Returns false when every drop is already open, which is how DROP knows to end.
			if( isOpenDropItemEnd() == true ) { return false; }

			if( is_all == false ) {
				// 一つだけ開封
				m_direction.last_open_idx = m_direction.open_idx;
				m_res_data.drop.is_opens[m_direction.open_idx] = true;
				m_dropitem_list.updateItems();
				setDropItemIdx( m_direction.open_idx, true );
				++m_direction.open_idx;
			}
			else {
				// 全開封
				m_direction.last_open_idx = m_res_data.drop.rewards.Length - 1;
				if( m_direction.last_open_idx < 0 ) {
					m_direction.last_open_idx = 0;
				}
				for( int i=m_direction.open_idx; i<m_res_data.drop.rewards.Length; ++i ) {
					m_res_data.drop.is_opens[i] = true;
				}
				m_dropitem_list.updateItems();
				setDropItemIdx( m_res_data.drop.rewards.Length - 1, false );
				m_direction.open_idx = m_res_data.drop.rewards.Length;
			}

			return true;
		}

		private bool isOpenDropItemEnd()
		{
			return m_direction.open_idx >= m_res_data.drop.rewards.Length ? true : false;
		}

		private bool isOpenDropItemNew()
		{
			// -1 before the first open, or any index outside the rewards, counts as not new.
			if( m_direction.last_open_idx < 0 || m_direction.last_open_idx >= m_res_data.drop.rewards.Length ) {
				return false;
			}
			return m_res_data.drop.is_news[m_direction.last_open_idx] ? true : false;
		}

		private bool isOpenDropItemInfo()
		{
			// True while the card detail window is shown; DROP waits for it to close.
			return TSceneBaseBehaviourSingleton<CardDetail>.Instance.is_hide ? false : true;
		}



		[SerializeField] private ui.common.ArthurImage m_arthur_img = null;
		[SerializeField] private GameObject m_getpoint_obj = null;
		[SerializeField] private GameObject m_getlevelup_obj = null;
		[SerializeField] private UILabel m_get_money_lbl = null;
		[SerializeField] private UILabel m_get_bp_lbl = null;
		[SerializeField] private UILabel m_get_exp_lbl = null;
		[SerializeField] private UILabel m_nextlv_exp_lbl = null;
		[SerializeField] private BarBase m_exp_bar = null;
		[SerializeField] private DynamicList m_dropitem_list = null;
		[SerializeField] private NewCardAnimSet m_newcardanim_set = null;

		private ResultMgr.ResultData m_res_data = null;
		private DIRECTION m_direction;
		private enum STEP
		{
			LOAD = 0,
			EXP,
			LV,
			DROP,
			END
		}
		private struct DIRECTION
		{
			//	演出ステップ
			public STEP	step;
			//	経験値演出残量
			public float expper_value;
			//	経験値演出用計算値
			public float expper_now;
			//	演出に使われる待機時間
			public float rest_time;
			//	開封済みドロップインデックス（次開封すべきアイテム参照用）
			public int open_idx;
			//	最後に開封したドロップインデックス
			public int last_open_idx;
		};
		private ui.cmn.CmnLevelUp m_lvup_direct = null;

		private const string UI_IN01_ANIM00_NAME = "Cmn_Std_In01_00";
		private const string UI_OUT01_ANIM00_NAME = "Cmn_Std_Out01_00";
		private const string CHR_IN_ANIM00_NAME = "Result_SlideChr_In_00";
		private const string CHR_OUT_ANIM00_NAME = "Result_SlideChr_Out_00";
		private const string LVUP_ANIM00_NAME = "Result_LevelUp_Disp_00";
	}

}
