/*
 * Builds a battle enemy that is shown as 2D UI parts. initialize has to wait until part creation
 * has finished. It then finds the icon and HP gauge among the children, loads the member data, and
 * picks the object that later position queries follow. Target positions are taken from that
 * object, or from the parent enemy's object when this enemy is a child, and are converted to root
 * 2D coordinates before the per-enemy offset is added. directSpawn runs the spawn script only for
 * a parent. A child just activates itself and plays its animations.
 */
using System;
using UnityEngine;

namespace ui
{
	namespace battle
	{
		// 2Dパーツの敵クラス
		public class Enemy2D : Enemy
		{
			[SerializeField] private GameObject m_link_hpset_obj;

			private ui.common.EnemyIcon50_00 m_icon;

			// 初期化(共通厳禁)
			public override bool initialize( BATTLE5_MEMBER_TYPE member_type, BATTLE5_MEMBER_TYPE parent_member_type, int enemy_id, Action end_cb )
			{
				// Until the parts exist, the same arguments are stored in a callback that reruns
				// initialize, and true is returned at once. end_cb therefore fires only on that
				// later run.
				if( m_parts_create == false )		// パーツ生成の完了を待つ
				{
					m_parts_create_cb = () =>
					{
						initialize( member_type, parent_member_type, enemy_id, end_cb );
					};
					return true;
				}

				// The icon and gauge lookup happens only while both references are still unset, so
				// a repeated initialize does not re-link the gauge.
				if( m_icon == null && m_hpset == null )
				{
					m_icon = GetComponentInChildren<ui.common.EnemyIcon50_00>();
					m_hpset = GetComponentInChildren<EnemyHPSet>();

					if( m_hpset != null && m_link_hpset_obj != null )
					{
						GameObject link_obj = m_hpset.gameObject;
						// The gauge is moved under the link object and given a zero local
						// position, so it sits exactly on that anchor.
						GameObjectMgr.setTransform( ref link_obj, m_link_hpset_obj.transform, true, true );

						m_hpset.transform.localPosition = Vector3.zero;
					}
				}

				release();

				// If the parameter manager instance is missing, or it has no data for member_type,
				// this returns false and end_cb is not called.
				m_member_data = ( TSingleton<global::battle.BattleParamMgr>.getInstance != null ) ? TSingleton<global::battle.BattleParamMgr>.getInstance.getMemberData( member_type ) : null;
				if( m_member_data == null ) return false;

				m_member_type = member_type;
				m_parent_member_type = parent_member_type;

				// m_obj is the object that getTargetPos follows. It is the icon when one exists,
				// otherwise this enemy's own object.
				if( m_icon != null )
				{
					m_icon.setDataFromID( enemy_id );
					m_obj = m_icon.gameObject;
				}
				else
				{
					m_obj = gameObject;
				}

				if( m_hpset != null )
				{
					m_hpset.initialize( m_member_data.hp, m_member_data.param.hp_max, m_member_data.enemy.hp_bar_num );
					m_hpset.setAttr( m_member_data.attr );
				}

				// The enemy's target CSV data supplies the offset that getTargetRevisePos adds.
				m_status.target.target_data = TSingleton<EnemyTargetDataContainer>.getInstance.getEnemyTargetCsvData( enemy_id );

				m_head_path_list.Insert( 0, "script/battle/" );
				// Both inserts go to index 0, so "script/battle/2d/" ends up ahead of
				// "script/battle/" in the list.
				m_head_path_list.Insert( 0, "script/battle/2d/" );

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
				if( m_obj == null )
				{
					// With no tracked object, only the offset is returned, relative to the origin.
					return getTargetRevisePos();
				}

				Vector3 pos;

				GameObject tgt_obj = m_obj;
				// A child enemy aims at its parent's object, looked up by parent_member_type.
				if( is_parent == false )
				{
					Enemy parent = TMonoBehaviourSingleton<EnemySet>.Instance.getEnemyForMemberType( parent_member_type );
					tgt_obj = parent.obj;
				}
				
				// The world position is converted to root 2D coordinates anchored at the left-top.
				// z is zeroed so the offset only shifts x and y.
				pos = Global.convPos3DToRoot2DAnchor( tgt_obj.transform.position, Global.ANCHOR.LT );
				pos.z = 0f;

				return pos + getTargetRevisePos();
			}
			// ターゲット補正位置取得
			public override Vector3 getTargetRevisePos()
			{
				// 2D enemies use entry 0 of the offset table, while the 3D classes use entry 1.
				return ( m_status.target.target_data == null ) ? Vector3.zero : m_status.target.target_data.poss[ 0 ].e;
			}
			// 表示位置を取得
			public override Vector3 getDispPos()
			{
				return new Vector3( 84f, 57f, 1f );
			}

			// スクリプター共通値セット
			public override void setScriptorCommonValue( ScriptorBase scriptor )
			{
				if( scriptor == null ) return;
				if( m_member_data == null ) return;

				// The parent defaults to this enemy, so a failed parent lookup still yields a
				// usable object for the anim-icon value.
				Enemy parent = this;
				if( is_parent == false )
				{
					Enemy p = TMonoBehaviourSingleton<EnemySet>.Instance.getEnemyForMemberType( parent_member_type );
					if( p != null )	parent = p;
				}

				// 1 marks a 2D enemy; Enemy3D sends 0 under the same name.
				scriptor.setValue( DIRECT_IS_2D_VALUE_NAME, new ScriptorVariableInt( 1 ) );
				scriptor.setValue( DIRECT_NAME_VALUE_NAME, new ScriptorVariableString( m_member_data.name ) );
				scriptor.setValue( DIRECT_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt( (int)member_type ) );
				scriptor.setValue( DIRECT_ENEMY_VALUE_NAME, new ScriptorVariableGameObject( gameObject, false ) );
				// The icon value prefers getRootObj() and falls back to obj when that returns
				// null.
				scriptor.setValue( DIRECT_ENEMY_ICON_VALUE_NAME, new ScriptorVariableGameObject( ( getRootObj() != null ) ? getRootObj() : obj, false ) );
				scriptor.setValue( DIRECT_ENEMY_ANIMICON_VALUE_NAME, new ScriptorVariableGameObject( parent.obj, false ) );
				scriptor.setValue( DIRECT_ENEMY_IS_BOSS_VALUE_NAME, new ScriptorVariableInt( ( m_member_data.enemy.is_boss == true ) ? 1 : 0 ) );
				scriptor.setValue( DIRECT_ENEMY_TARGET_POS_VALUE_NAME, new ScriptorVariableVector3( getTargetPos() ) );
				scriptor.setValue( DIRECT_DISP_POS_VALUE_NAME, new ScriptorVariableVector3( getDispPos() ) );
			}

			// 表示から出現までの演出セット
			public override Scriptor directSpawn()
			{
				// 状態セット
				uint flags = Global.convValuesToFlags( new object[]{ STATUS_STATE.SPAWN } );
				uint flags_mask = flags;
				// The SPAWN flag is passed as its own mask in both state words, so the same bit is
				// set in each.
				Global.setFlags( ref status.state_flags, flags, flags_mask );
				Global.setFlags( ref status.statedirect_flags, flags, flags_mask );

				Scriptor scriptor = null;

				// Only a parent loads and starts the spawn script. It also gets its HP gauge
				// object, or null when there is none.
				if( is_parent == true )
				{

					if( _loadScriptor( out scriptor, DIRECT_ENEMY_SPAWN_FILE_PATH ) == true )
					{
						// スクリプター共通値セット
						setScriptorCommonValue( scriptor );
						scriptor.setValue( DIRECT_ENEMY_HPSET_VALUE_NAME, new ScriptorVariableGameObject( ( hpset != null ) ? hpset.gameObject : null, false ) );

						scriptor.start( false );
					}

				}
				else
				{
					// アニメーション再生
					gameObject.SetActive( true );
					// A child gets no script, so null is returned. Instead it is activated and
					// every Animation below it is played.
					Animation[] anims = gameObject.GetComponentsInChildren<Animation>();
					for( int i = 0 ; i < anims.Length ; i++ )
					{
						anims[ i ].Play();
					}
				}

				return scriptor;
			}
		}
	}
}
