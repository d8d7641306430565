/*
 * Confirmation window for retiring from a battle, opened from CmnWindowPause and reachable through
 * the static Instance. DoOpen sets the navi portrait and fills the reward list inherited from
 * CmnWindowDropBase, which CmnWindowRetireListItem rows read. Retiring ends the battle through
 * BattleMgr, while going back reopens the pause window.
 */
using UnityEngine;

namespace ui
{
	namespace cmn
	{
		////////////////////////////////////////////////////////////////////////////////////////
		// クラス
		public class CmnWindowRetire : CmnWindowDropBase
		{
			public enum MODE
			{
				SOLOBATTLE,		// バトルシーン専用
				TEAMBATTLE,		// チームバトル大部屋用
			}

			protected static CmnWindowRetire			m_instance						= null;
		
			//ナビ
			[SerializeField]
			protected ui.common.NaviImage				m_navi_img 						= null;
			
			[SerializeField]
			protected UILabel							m_text_lbl						= null;

			//ステート
			protected MODE 								m_mode							= MODE.SOLOBATTLE;
			//　Get,Set
			static public CmnWindowRetire				Instance		{ get { return m_instance; } }


			// ************************************************************************ //

			// オーバーライドしたアニメーションを返します
			public override string InAnimationName()
			{
				return null;
			}
			
			// オーバーライドしたアニメーションを返します
			public override string OutAnimationName()
			{
				return null;
			}
			
			public void setMode(MODE mode )
			{
				m_mode = mode;
			}

			// リタイアボタン
			public void onRetireClick()
			{
				Close();
				
				switch( m_mode )
				{
				// Solo mode resets both time scales to 1 and unpauses scripts, instead of
				// restoring the values saved by the pause window; team mode changes neither.
				case MODE.SOLOBATTLE:
					UnityEngine.Time.timeScale = 1f;
					TMonoBehaviourSingleton< App >.Instance.timescale_game = 1f;
					
					TSingleton< ScriptorMgr >.getInstance.pause( false );
					break;
				}

				// retire is called in every mode, after Close has been started.
				TSingleton<global::battle.BattleMgr>.getInstance.retire();
			}

			// 戻るボタン
			public void onBackClick()
			{
				Close();
				// Reopening runs the pause window's DoOpen again, and in solo mode its saved
				// scales survive because the protection flag is still set.
				CmnWindowPause.Instance.Open();
			}
			
			// 初期化完了時に呼ばれるコールバック
			protected override bool DoInitialize()
			{
				m_instance = this;
				
				gameObject.SetActive( false );
		
				return true;
			}
			

			// クローズ完了時に呼ばれるコールバック
			protected override void DoDestroy()
			{
				base.DoDestroy();
				m_instance = null;
			}

			// オープン完了時に呼ばれるコールバック
			protected override void DoOpen()
			{
				GameMgr mgr = TSingleton< GameMgr >.getInstance;

				// ナビ
				m_navi_img.initialize( 80 );
				m_navi_img.setDataFromID( mgr.user_info.navi_type);

				updateItemList ();
			}

			// バックボタンが呼ばれた
			protected override void DoNotifyBack()
			{	
				onBackClick();
			}

		}
	}
}
