/*
 * Builds a battle enemy that is drawn as a 3D model with a linked HP gauge. As in the 2D variant,
 * initialize is deferred until part creation finishes. It then fills the gauge from member data
 * and takes the model's target transform as the object to track. Target positions project that
 * object through the battle camera into NGUI screen space, and the display position is the same
 * point.
 */
using System;
using UnityEngine;

namespace ui
{
	namespace battle
	{
		// 3Dパーツの敵クラス
		public class Enemy3D : Enemy
		{
			[SerializeField] private GameObject m_link_hpset_obj;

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

				// The gauge is searched for only while it is unset, so re-linking happens once.
				if( m_hpset == null )
				{
					m_hpset = GetComponentInChildren<EnemyHPSet>();

					if( m_hpset != null && m_link_hpset_obj != null )
					{
						GameObject link_obj = m_hpset.gameObject;
						GameObjectMgr.setTransform( ref link_obj, m_link_hpset_obj.transform, true, true );

						m_hpset.transform.localPosition = Vector3.zero;
					}
				}

				release();

				m_member_data = ( TSingleton<global::battle.BattleParamMgr>.getInstance != null ) ? TSingleton<global::battle.BattleParamMgr>.getInstance.getMemberData( member_type ) : null;
				if( m_member_data == null ) return false;

				m_member_type = member_type;
				m_parent_member_type = parent_member_type;

				// target_transfrom can be null. In that case m_obj stays null and getTargetPos
				// returns only the offset.
				m_obj = ( m_member_data.target_transfrom != null ) ? m_member_data.target_transfrom.gameObject : null;

				if( m_hpset != null )
				{
					m_hpset.initialize( m_member_data.hp, m_member_data.param.hp_max, m_member_data.enemy.hp_bar_num );
					m_hpset.setAttr( m_member_data.attr );
				}

				m_status.target.target_data = TSingleton<EnemyTargetDataContainer>.getInstance.getEnemyTargetCsvData( enemy_id );

				m_head_path_list.Insert( 0, "script/battle/" );
				// "script/battle/3d/" is inserted last, so it precedes "script/battle/" in the
				// list.
				m_head_path_list.Insert( 0, "script/battle/3d/" );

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
				// Without a tracked object or a battle camera, no projection is possible, so only
				// the offset is returned.
				if( m_obj == null || TSingleton<BattleDirectionMgr>.getInstance.getCamera() == null )
				{
					return getTargetRevisePos();
				}

				// The model's world position is projected through the battle camera to NGUI screen
				// coordinates, and z is cleared before the offset is added.
				Vector3 pos = Global.convPos3DToNGUIScreen( TSingleton<BattleDirectionMgr>.getInstance.getCamera(), m_obj.transform.position );
				pos.z = 0f;

				return pos + getTargetRevisePos();
			}
			// ターゲット補正位置取得
			public override Vector3 getTargetRevisePos()
			{
				// 3D enemies read entry 1 of the offset table.
				return ( m_status.target.target_data == null ) ? Vector3.zero : m_status.target.target_data.poss[ 1 ].e;
			}
			// 表示位置を取得
			public override Vector3 getDispPos()
			{
				// For a 3D enemy the display position is the projected target position itself.
				return getTargetPos();
			}

			// スクリプター共通値セット
			public override void setScriptorCommonValue( ScriptorBase scriptor )
			{
				if( scriptor == null ) return;
				if( m_member_data == null ) return;

				// 0 marks a 3D enemy. Unlike the 2D variant, no enemy, icon or anim-icon objects
				// are passed.
				scriptor.setValue( DIRECT_IS_2D_VALUE_NAME, new ScriptorVariableInt( 0 ) );
				scriptor.setValue( DIRECT_NAME_VALUE_NAME, new ScriptorVariableString( m_member_data.name ) );
				scriptor.setValue( DIRECT_MEMBER_TYPE_VALUE_NAME, new ScriptorVariableInt( (int)member_type ) );
				scriptor.setValue( DIRECT_ENEMY_IS_BOSS_VALUE_NAME, new ScriptorVariableInt( ( m_member_data.enemy.is_boss == true ) ? 1 : 0 ) );
				scriptor.setValue( DIRECT_ENEMY_TARGET_POS_VALUE_NAME, new ScriptorVariableVector3( getTargetPos() ) );
				scriptor.setValue( DIRECT_DISP_POS_VALUE_NAME, new ScriptorVariableVector3( getDispPos() ) );
			}
		}
	}
}
