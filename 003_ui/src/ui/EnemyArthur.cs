/*
 * Builds a PvP opponent enemy that owns a hand of card slots as well as a 3D model and HP gauge.
 * initialize creates one card UI per link object asynchronously, and each card reports clicks back
 * here. setHand fills the first empty slot with a card type, counts the play and starts the
 * card-play script. resetHand empties every slot and restarts the count. Clicking a card toggles
 * the card panel open or closed, and the start of an action closes it.
 */
using System;
using UnityEngine;

namespace ui
{
	namespace battle
	{
		// アーサーの敵クラス
		public class EnemyArthur : Enemy
		{
			[SerializeField] private GameObject		m_link_hpset_obj;
			/// <summary>
			/// Card panel whose open state gates hover details on the cards.
			/// </summary>
			[SerializeField] private UI_InOutObject	m_link_card_parent_obj;
			[SerializeField] private GameObject[]	m_link_card_obj;

			/// <summary>
			/// One entry per m_link_card_obj. Each entry is filled when its asynchronous creation
			/// completes, and stays null if creation returns no object.
			/// </summary>
			private EnemyArthurCard[] m_select_card = null;
			/// <summary>
			/// Counts card plays since the last resetHand, so the script can tell the first play
			/// apart.
			/// </summary>
			private int m_cardplay_num = 0;

			// アクセサ
			public bool is_card_open
			{
				// EnemyArthurCard reads this so it shows skill info only while the panel is open.
				get { return m_link_card_parent_obj.is_open; }
			}

			// Scriptorファイルパス
			protected static readonly string DIRECT_ENEMY_CARDPLAY_FILE_PATH = "enemy_cardplay";
			// Scriptor変数
			protected static readonly string DIRECT_MODEL_VALUE_NAME			= "model";
			/// <summary>
			/// Script variable names used only by this class: the played card's object and whether
			/// it is the first play.
			/// </summary>
			protected static readonly string DIRECT_CARD_ICON_VALUE_NAME		= "card_icon";
			protected static readonly string DIRECT_IS_CARD_FIRST_PLAY_NAME		= "is_card_first_play";

			// 初期化(共通厳禁)
			public override bool initialize( BATTLE5_MEMBER_TYPE member_type, BATTLE5_MEMBER_TYPE parent_member_type, int enemy_id, Action end_cb )
			{
				if( m_parts_create == false )		// パーツ生成の完了を待つ
				{
					m_parts_create_cb = () =>
					{
						initialize( member_type, parent_member_type, enemy_id, end_cb );
					};
					return true;
				}

				if( m_hpset == null )
				{
					// Here the gauge comes from the first created part, not from a child search.
					m_hpset = m_parts[ 0 ].GetComponent<EnemyHPSet>();

					if( m_hpset != null && m_link_hpset_obj != null )
					{
						GameObject link_obj = m_hpset.gameObject;
						GameObjectMgr.setTransform( ref link_obj, m_link_hpset_obj.transform, true, true );

						m_hpset.transform.localPosition = Vector3.zero;
					}
				}

				// The card slots are built only once; later initialize calls reuse them.
				if( m_select_card == null )
				{
					// カードリスト作成
					m_select_card = new EnemyArthurCard[ m_link_card_obj.Length ];
					for( int i = 0 ; i < m_select_card.Length ; i++ )
					{
						// idx copies the loop value so each callback writes to its own slot.
						int idx = i;
						// Each card is created under its link object. When ready, it is told its
						// owner and index and hidden until a card type is set.
						UIMgr.create2DAsync( "Battle_EnArthurCard", m_link_card_obj[ i ].transform, ( GameObject obj ) =>
						{
							if( obj == null ) return;
							m_select_card[ idx ] = obj.GetComponent<EnemyArthurCard>();
							if( m_select_card[ idx ] != null )
							{
								m_select_card[ idx ].initialize( this, idx );
								m_select_card[ idx ].gameObject.SetActive( false );
							}
						}, this );
					}

					// オートVisibleを禁止
					m_link_card_parent_obj.SetAutoVisible( false );
				}

				release();

				m_member_data = ( TSingleton<global::battle.BattleParamMgr>.getInstance != null ) ? TSingleton<global::battle.BattleParamMgr>.getInstance.getMemberData( member_type ) : null;
				if( m_member_data == null ) return false;

				m_member_type = member_type;
				m_obj = ( m_member_data.target_transfrom != null ) ? m_member_data.target_transfrom.gameObject : null;

				if( m_hpset != null )
				{
					// A single bar count is used, so the gauge never splits HP into several bars.
					m_hpset.initialize( m_member_data.hp, m_member_data.param.hp_max, 1 );
					m_hpset.setAttr( m_member_data.attr );
					m_hpset.setJob( m_member_data.arthur.user_data.job_type );
				}

				m_head_path_list.Insert( 0, "script/battle/" );
				m_head_path_list.Insert( 0, "script/battle/3d/" );
				// Inserted last, "script/battle/3d/pvp/" ends up first, ahead of the 3D and common
				// paths.
				m_head_path_list.Insert( 0, "script/battle/3d/pvp/" );

				// 終了コールバック
				if( end_cb != null )
				{
					end_cb();
				}

				return true;
			}

			// ターゲットポジション取得
			public override Vector3 getTargetPos()
			{
				if( m_obj == null || TSingleton<BattleDirectionMgr>.getInstance.getCamera() == null )
				{
					return getTargetRevisePos();
				}

				Vector3 pos = Global.convPos3DToNGUIScreen( TSingleton<BattleDirectionMgr>.getInstance.getCamera(), m_obj.transform.position );
				pos.z = 0f;

				return pos + getTargetRevisePos();
			}
			// ターゲット補正位置取得
			public override Vector3 getTargetRevisePos()
			{
				return ( m_status.target.target_data == null ) ? Vector3.zero : m_status.target.target_data.poss[ 1 ].e;
			}
			// 表示位置を取得
			public override Vector3 getDispPos()
			{
				return getTargetPos();
			}

			// スクリプター共通値セット
			public override void setScriptorCommonValue( ScriptorBase scriptor )
			{
				if( scriptor == null ) return;
				if( m_member_data == null ) return;

				// The model may be absent; the model value is then simply not set.
				global::battle.CharaModel model = TSingleton<PvPModelMgr>.getInstance.getPlayerModel( member_type );

				scriptor.setValue( DIRECT_IS_2D_VALUE_NAME, new ScriptorVariableInt( 0 ) );
				scriptor.setValue( DIRECT_NAME_VALUE_NAME, new ScriptorVariableString( m_member_data.name ) );
				scriptor.setValue( DIRECT_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt( (int)member_type ) );
				scriptor.setValue( DIRECT_ENEMY_VALUE_NAME, new ScriptorVariableGameObject( gameObject, false ) );
				// Always 0 here, so this enemy never reports itself as a boss.
				scriptor.setValue( DIRECT_ENEMY_IS_BOSS_VALUE_NAME, new ScriptorVariableInt( 0 ) );
				scriptor.setValue( DIRECT_ENEMY_TARGET_POS_VALUE_NAME, new ScriptorVariableVector3( getTargetPos() ) );
				scriptor.setValue( DIRECT_DISP_POS_VALUE_NAME, new ScriptorVariableVector3( getDispPos() ) );

				if( model != null && model.control != null )
				{
					scriptor.setValue( DIRECT_MODEL_VALUE_NAME, new ScriptorVariableBattleModel( model.control.gameObject, false ) );
				}
			}

			// ダメージ演出
			public override Scriptor directDamage( int num, int hp, ATTR attr, int attr_rate, bool critical, int cnt, int physics )
			{
				// setDamage is applied before the script loads, so state is updated even if no
				// script is found.
				setDamage( num, hp, attr, attr_rate, critical );

				uint flags;
				uint flags_mask;

				// At zero HP or below, the BREAK bit is set in the direct state flags before the
				// damage script reads state.
				if( hp <= 0 )	// 破壊
				{
					flags = Global.convValuesToFlags( new object[]{ STATUS_STATE.BREAK } );
					flags_mask = flags;
					Global.setFlags( ref status.statedirect_flags, flags, flags_mask );
				}

				Scriptor scriptor = null;

				// スクリプター取得
				if( _loadScriptor( out scriptor, DIRECT_ENEMY_DAMAGE_FILE_PATH ) == true )
				{
					// スクリプター共通値セット
					setScriptorCommonValue( scriptor );

					scriptor.setValue( DIRECT_TARGET_COUNT_VALUE_NAME, new ScriptorVariableInt( cnt ) );
					scriptor.setValue( DIRECT_DAMAGE_VALUE_NAME, new ScriptorVariableInt( num ) );
					scriptor.setValue( DIRECT_HP_VALUE_NAME, new ScriptorVariableInt( hp ) );
					scriptor.setValue( DIRECT_ATTR_VALUE_NAME, new ScriptorVariableInt( (int)attr ) );
					scriptor.setValue( DIRECT_ATTR_RATE_VALUE_NAME, new ScriptorVariableInt( attr_rate ) );
					scriptor.setValue( DIRECT_CRITICAL_VALUE_NAME, new ScriptorVariableInt( ( critical == true ) ? 1 : 0 ) );
					scriptor.setValue( DIRECT_PHYSICS_VALUE_NAME, new ScriptorVariableInt( physics ) );

					// 開始
					scriptor.start( false );
				}

				return scriptor;
			}

			// 手札選択
			public Scriptor setHand( BATTLE5_CARD_TYPE card_type )
			{
				// カードリストから空きを取得
				EnemyArthurCard card = null;
				int i = 0;
				// The scan stops at the first slot whose type is NONE, fills it with card_type,
				// and keeps that card.
				for( ; i < m_select_card.Length ; i++ )
				{
					if( m_select_card[ i ].mp_card_type == BATTLE5_CARD_TYPE.NONE )
					{
						card = m_select_card[ i ];
						m_select_card[ i ].setCardType( m_member_type, card_type );
						break;
					}
				}
				// When every slot is filled, nothing is counted and null is returned.
				if( card == null )
				{
					return null;
				}

				// 選択回数
				m_cardplay_num++;

				Scriptor scriptor = null;

				// スクリプター取得
				if( _loadScriptor( out scriptor, DIRECT_ENEMY_CARDPLAY_FILE_PATH ) == true )
				{
					// カード非表示
					card.gameObject.SetActive( false );

					// スクリプター共通値セット
					setScriptorCommonValue( scriptor );
					scriptor.setValue( DIRECT_CARD_ICON_VALUE_NAME, new ScriptorVariableGameObject( card.gameObject, false ) );
					// The flag is 1 only for the first play since the last reset. For example,
					// after resetHand and two setHand calls, the first sends 1 and the second
					// sends 0.
					scriptor.setValue( DIRECT_IS_CARD_FIRST_PLAY_NAME, new ScriptorVariableInt( ( m_cardplay_num == 1 ) ? 1 : 0 ) );

					// 開始
					scriptor.start( false );
				}

				return scriptor;				
			}
			// 手札選択リセット
			public void resetHand()
			{
				// Clears the play count, hides every card and sets each slot back to NONE, making
				// all slots free for setHand.
				m_cardplay_num = 0;
				for( int i = 0 ; i < m_select_card.Length ; i++ )
				{
					EnemyArthurCard card = m_select_card[ i ];
					card.gameObject.SetActive( false );
					m_select_card[ i ].setCardType( m_member_type, BATTLE5_CARD_TYPE.NONE );
				}
			}
			// 選択カード取得
			public EnemyArthurCard getSelectCard( BATTLE5_CARD_TYPE card_type )
			{
				// Returns the first slot whose type matches. Asking for NONE therefore returns the
				// first free slot.
				for( int i = 0 ; i < m_select_card.Length ; i++ )
				{
					EnemyArthurCard card = m_select_card[ i ];
					if( card.mp_card_type == card_type )
					{
						return card;
					}
				}
				return null;
			}

			// 選択中カード数取得
			public int getActiveCardNum()
			{
				int n = 0;
				for( int i = 0 ; i < m_select_card.Length ; i++ )
				{
					// Only slots that hold a card type and whose card object is active are
					// counted.
					if( m_select_card[ i ].mp_card_type == BATTLE5_CARD_TYPE.NONE ) continue;
					if( m_select_card[ i ].gameObject.activeSelf == true ) n++;
				}
				return n;
			}

			// 選択カードがクリックされた時の処理
			public void notifySelectCardClick()
			{
				if( m_link_card_parent_obj.is_open == true )	// オープン時ならクローズ
				{
					m_link_card_parent_obj.Close();
				}
				else if( m_link_card_parent_obj.is_playing == false )// クローズ時ならオープン
				{
					m_link_card_parent_obj.Open();
				}
			}

			// アクション開始の通知
			public void notifyActionStart()
			{
				// An action closes an open panel but never opens one.
				if( m_link_card_parent_obj.is_open == true )	// オープン時ならクローズ
				{
					m_link_card_parent_obj.Close();
				}
			}
		}
	}
}
