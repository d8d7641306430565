/*
 * Builds and drives the battle screen's enemy display. initialize picks a layout row from the 2D
 * flag and the battle mode, creates one anchor object per enemy, and loads each enemy prefab
 * asynchronously under its anchor. A pending-creation counter is decremented once per load,
 * whether it succeeds or fails, and fires the callback registered through getNotifyInitialize when
 * it reaches zero. After that, m_enemy_list is the shared state that the targeting, damage, lookup
 * and notify methods walk. The whole-party target effect is a separate object whose state is
 * re-checked when its asynchronous load completes.
 */
namespace ui.battle
{
	using global::battle;
	using System.Collections.Generic;
	using UnityEngine;

	//	バトル敵
	public class EnemySet : TMonoBehaviourSingleton<EnemySet>
	{
		/// <summary>
		/// Effect shown over all enemies when a skill hits every enemy; clicking it is routed to
		/// onClickAllTarget.
		/// </summary>
		static private readonly string ALLTARGET_FX_NAME = "ef_Btl_Target_02";

		static private readonly string CONNECT_OBJ_NAME = "EnemyPos";
		/// <summary>
		/// Rows are chosen by layout index (0 for 2D, 1 otherwise) and columns by
		/// (int)EnemyCsvData.size in quest modes; row 2 holds the single prefab used for every PVP
		/// slot.
		/// </summary>
		static private readonly string[][] ENEMY_PREFAB_NAME = new string[][]{
			new string[]{"Battle_EnemyS", "Battle_EnemyM", "Battle_EnemyL", "Battle_EnemyPart"},
			new string[]{"TeamBt_EnemyS", "TeamBt_EnemyM", "TeamBt_EnemyL", "TeamBt_EnemyPart"},
			new string[]{"Battle_EnemyArthur"}
		};

		//----------------------------------------------
		//	クエスト＆PVPバトルモード
		//----------------------------------------------
		public List<Enemy> enemy_list { get { return m_enemy_list; } }
		/// <summary>
		/// Filled only from load-completion callbacks, so entries appear in load-completion order,
		/// not slot order.
		/// </summary>
		List<Enemy> m_enemy_list = new List<Enemy>();

		/// <summary>
		/// Latest state passed to setAllTarget, read again by the effect-load callback to drop
		/// effects that arrive after the state changed.
		/// </summary>
		Enemy.TARGET_STATE m_target_state;
		GameObject m_alltarget_fx;

		//	生成待ち
		int m_wait_create_num;
		/// <summary>
		/// Called once by notifyInitialize when the counter reaches zero; getNotifyInitialize calls
		/// it at once if nothing is pending.
		/// </summary>
		System.Action m_wait_create_cb;

		protected override void OnDestroy()
		{
			release();
			base.OnDestroy();
		}

		public bool initialize(bool is_2d)
		{
			// Destroys any enemies and anchors from a previous call before building new ones.
			release();

			gameObject.SetActive(true);

			m_wait_create_num = 0;
			// A mode with no matching case creates nothing and leaves the counter at 0, so
			// getNotifyInitialize then runs its callback immediately.
			switch(TSingleton<BattleMgr>.getInstance.battle_mode){
			case BATTLE5_MODE.EXPLORE:
			case BATTLE5_MODE.STORY:
			case BATTLE5_MODE.TEAMBATTLE:
				EnemyDataContainer enemy_container = TSingleton<EnemyDataContainer>.getInstance;

				//	敵キャラリスト
				List<EnemyCsvData> enemy_data_list = new List<EnemyCsvData>();
				// Slots with no CSV data are skipped, so later enemies move up; in the creation
				// loop below, member types are then assigned by position in this compacted list.
				for(int i=0; i< Const.ENEMY_BATTLE_MAX; ++i){
					BATTLE5_MEMBER_TYPE enemy_type = (BATTLE5_MEMBER_TYPE)(BATTLE5_MEMBER_TYPE.ENEMY1 + i);
					int enemy_id = TSingleton<BattleParamMgr>.getInstance.getEnemyID(enemy_type);
					EnemyCsvData data = enemy_container.getEnemyCsvData(enemy_id);
					if(data == null){
						continue;
					}
					enemy_data_list.Add(data);
				}

				//	敵キャラサイズリスト
				string size_str = string.Empty;
				// The layout key joins each enemy's size enum text in order, so the number and
				// sizes of enemies choose one position table.
				for(int i=0; i< enemy_data_list.Count; ++i){
					EnemyCsvData data = enemy_data_list[i];
					size_str += data.size.ToString();
				}

				EnemyUIPosCsvData enemypos_data = TSingleton<EnemyUIPosDataContainer>.getInstance.getEnemyUIPosCsvData(size_str);
				if(enemypos_data == null){
					// Returns before any creation, with the counter still 0.
					return false;
				}

				int layout_idx = (is_2d)? 0: 1;

				//	敵数だけ処理
				m_wait_create_num = enemy_data_list.Count;
				for(int i=0; i< enemy_data_list.Count; ++i){
					BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)(BATTLE5_MEMBER_TYPE.ENEMY1 + i);
					EnemyCsvData data = enemy_data_list[i];

					//	接続点作成
					GameObject connect_obj = new GameObject(CONNECT_OBJ_NAME + i.ToString("D2"));
					// The anchor is parented to this object; enemy UI is later loaded under it,
					// and release destroys it through enemy.transform.parent.
					GameObjectMgr.setTransform(ref connect_obj, transform, true, true);
					connect_obj.transform.localPosition = enemypos_data.poss[layout_idx][i];

					//	敵UI作成
					string prefab_name = ENEMY_PREFAB_NAME[layout_idx][(int)data.size];
					// Every path through this callback calls notifyInitialize exactly once: null
					// object, missing Enemy component, or after enemy.initialize finishes.
					UIMgr.create2DAsync(prefab_name, connect_obj.transform, (obj)=>{
						if(obj == null){
							notifyInitialize();
							return;
						}
						Enemy enemy = obj.GetComponent<Enemy>();
						if(enemy != null){
							MemberData member = TSingleton<BattleParamMgr>.getInstance.getMemberData(member_type);
							enemy.initialize(member_type, member.enemy.getParentMemberType(), member.enemy.battle_data.data.enemyid, ()=>{
								//	親じゃない時は親子関係を結ぶ.
								if(!enemy.is_parent){
									enemy.setRootObj(this.gameObject);
								}
								
								// The enemy is kept hidden after creation.
								obj.SetActive(false);

								//	分離体のサイズ判定
								foreach(Enemy other_enemy in m_enemy_list){
									if(other_enemy == null){ continue; }

									int other_enemy_id = TSingleton<BattleParamMgr>.getInstance.getEnemyID(other_enemy.member_type);
									EnemyCsvData other_enemy_data = enemy_container.getEnemyCsvData(other_enemy_id);
									if(other_enemy_data == null || other_enemy_data.size != EnemyCsvData.SIZE.P){ continue; }

									{
										Vector3 my_pos = enemy.getTargetPos();
										Vector3 other_pos = other_enemy.getTargetPos();
										if(my_pos.x > other_pos.x){ continue; }

										//	表示入れ替え
										if(other_enemy.transform.parent == null || enemy.transform.parent == null){
											continue;
										}
										Vector3 tmp = other_enemy.transform.parent.localPosition;
										other_enemy.transform.parent.localPosition = enemy.transform.parent.localPosition;
										enemy.transform.parent.localPosition = tmp;
									}
								}

								m_enemy_list.Add(enemy);
								notifyInitialize();
							});
						}else{
							notifyInitialize();
						}
					}, this);
				}
				break;

			case BATTLE5_MODE.PVP:
				// PVP always uses the fixed layout key "AAAA" and fills every slot up to
				// Const.ENEMY_BATTLE_MAX, without reading enemy CSV data.
				EnemyUIPosCsvData enemypospvp_data = TSingleton<EnemyUIPosDataContainer>.getInstance.getEnemyUIPosCsvData("AAAA");
				if(enemypospvp_data == null){
					return false;
				}

				int pvp_idx;
				if(is_2d){
					pvp_idx = 0;
				}else{
					pvp_idx = 1;
				}

				//	敵数だけ処理
				m_wait_create_num = Const.ENEMY_BATTLE_MAX;
				for(int i=0; i< Const.ENEMY_BATTLE_MAX; ++i){
					BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)(BATTLE5_MEMBER_TYPE.ENEMY1 + i);

					//	接続点作成
					GameObject connect_obj = new GameObject(CONNECT_OBJ_NAME + i.ToString("D2"));
					GameObjectMgr.setTransform(ref connect_obj, transform, true, true);
					connect_obj.transform.localPosition = enemypospvp_data.poss[pvp_idx][i];

					//	敵UI作成
					string prefab_name = ENEMY_PREFAB_NAME[2][0];
					UIMgr.create2DAsync(prefab_name, connect_obj.transform, (obj)=>{
						if(obj == null){
							notifyInitialize();
							return;
						}
						Enemy enemy = obj.GetComponent<Enemy>();
						if(enemy != null){
							// PVP enemies are initialized with no parent member and an enemy id of
							// -1.
							enemy.initialize(member_type, BATTLE5_MEMBER_TYPE.NONE, -1, () => {
								m_enemy_list.Add(enemy);
								obj.SetActive(false);
								notifyInitialize();
							});
						}else{
							notifyInitialize();
						}
					}, this);
				}
				break;
			}
			return true;
		}

		public void release()
		{
			// Each entry's parent is its anchor from initialize, so destroying it removes the slot
			// object as well as the enemy.
			foreach(Enemy enemy in enemy_list){
				//	解放
				enemy.release();
				//	接続点削除
				Destroy(enemy.transform.parent.gameObject);
				//	UI削除
				Destroy(enemy.gameObject);
			}
			enemy_list.Clear();

			//	全対象解除
			setAllTarget(Enemy.TARGET_STATE.OFF);
		}
		//	対象指定
		public void setTarget(Enemy.TARGET_STATE target_state)
		{
			for(int i=0; i < m_enemy_list.Count; ++i){
				Enemy enemy = m_enemy_list[i];
				enemy.setTarget(target_state);
			}
		}

		//	全対象指定
		public void setAllTarget(Enemy.TARGET_STATE target_state)
		{
			// The old effect is destroyed before the new state is recorded; only ON starts a new
			// load, so any other state just clears the effect.
			Destroy(m_alltarget_fx);
			m_alltarget_fx = null;
			m_target_state = target_state;
			switch(m_target_state){
			case Enemy.TARGET_STATE.ON:
				TSingleton<EffectMgr>.Instance.create2DAsync(ALLTARGET_FX_NAME, Global.ANCHOR.C, Global.LAYER.N, 0.0f, (fx)=>{
					if(fx == null){ return; }
					// Destroys an effect that may have been stored between the request and this
					// callback.
					Destroy(m_alltarget_fx);
					// Drops this effect if the state changed away from ON while it was loading.
					if(m_target_state != Enemy.TARGET_STATE.ON){
						Destroy(fx);
						return;
					}
					m_alltarget_fx = fx;

					//	インプットを持たせる
					UIButtonMessage msg = m_alltarget_fx.AddComponent<UIButtonMessage>();
					msg.target = this.gameObject;
					msg.trigger = UIButtonMessage.Trigger.OnClick;
					msg.functionName = "onClickAllTarget";
				});
				break;
			}
		}

		//	ダメージ
		public void setDamage(BATTLE5_MEMBER_TYPE member_type, int damage, int hp, ATTR attr, int attr_rate, bool critical)
		{
			// Applies the damage to every entry with a matching member type, not just the first.
			for(int i=0; i< m_enemy_list.Count; ++i){
				Enemy enemy = m_enemy_list[i];
				if(enemy.member_type == member_type){
					enemy.setDamage(damage, hp, attr, attr_rate, critical);
				}
			}
		}
		//	メンバーの敵取得
		public Enemy getEnemyForMemberType(BATTLE5_MEMBER_TYPE member_type)
		{
			Dbg.Log(string.Format("getEnemyForMemberType: {0:D}", member_type));

			for(int i=0; i< m_enemy_list.Count; ++i){
				Enemy enemy = m_enemy_list[i];
				if(enemy.member_type == member_type){
					return enemy;
				}
			}
			return null;
		}

		//	出現演出対象を取得(出現演出中も含む)
		public Enemy getSpawnTarget()
		{
			for(int i=0; i< m_enemy_list.Count; ++i){
				Enemy enemy = m_enemy_list[i];
				// Returns the first enemy that is not directly in SPAWN state, or null if all are.
				if(!enemy.status.isStateDirect(Enemy.STATUS_STATE.SPAWN)){
					return enemy;
				}
			}
			return null;
		}

		//	禁呪演出対象を取得(演出中は取得しない)
		public Enemy getBreakTarget()
		{
			for(int i=0; i< m_enemy_list.Count; ++i){
				Enemy enemy = m_enemy_list[i];
				// Selects the first enemy flagged BREAK whose BREAK state is not yet direct, so an
				// enemy already in that state is skipped.
				if(enemy.status.isState(Enemy.STATUS_STATE.BREAK) && !enemy.status.isStateDirect(Enemy.STATUS_STATE.BREAK)){
					return enemy;
				}
			}
			return null;
		}

		//--------------------------------
		//	手札
		//--------------------------------
		public void resetHand()
		{
			switch(TSingleton<BattleMgr>.getInstance.battle_mode){
			case BATTLE5_MODE.PVP:
				for(int i=0; i< m_enemy_list.Count; ++i){
					// In PVP every entry is expected to be an EnemyArthur; the cast depends on
					// that.
					EnemyArthur enemy = (EnemyArthur)m_enemy_list[i];
					enemy.resetHand();
				}
				break;
			}
		}

		//--------------------------------
		//	通知
		//--------------------------------
		//	初期化通知の登録
		public void getNotifyInitialize(System.Action cb)
		{
			// If creations are still pending, the callback is stored in a single slot and a later
			// registration replaces it; otherwise it runs at once.
			if(0 < m_wait_create_num){
				m_wait_create_cb = cb;
			}else{
				cb.Invoke();
			}
		}

		//	おまかせ対象をクリック
		public void onClickAllTarget()
		{
			//	カード取得
			MemberData member_data = TSingleton<BattleParamMgr>.getInstance.getPlayerMemberData();
			UserHandData.Hand hand = member_data.user.hand_data.getLastSelectHand();
			if(hand == null){
				return;
			}

			//	最初の敵(おまかせなので適用されなくても構わない)
			member_data.user.hand_data.setHandTarget(hand.card_type, BATTLE5_MEMBER_TYPE.ENEMY1);

			//	音
			Sound.onShotSE(Sound.SE_ID.BATTLE_TARGET_DECIDE, 1.0f);

			//	通知
			HandSet.Instance.notifyTargetDecide();
			ArthurPanelSet.Instance.notifyTargetDecide();
			// This set's own notifyTargetDecide drops all enemies to ON_LOW and clears the effect.
			EnemySet.Instance.notifyTargetDecide();
		}

		public void notifyInputStart()
		{
			// Every notify method resets all enemies to ON_LOW or OFF and clears the whole-party
			// effect, so no highlight is left over from the previous step.
			setTarget(Enemy.TARGET_STATE.ON_LOW);
			setAllTarget(Enemy.TARGET_STATE.OFF);
		}
		public void notifyInputEnd()
		{
			for(int i=0; i < m_enemy_list.Count; ++i){
				Enemy enemy = m_enemy_list[i];
				// Each enemy's charge status is reset when input ends.
				enemy.status.charge.initialize();
			}
			setTarget(Enemy.TARGET_STATE.OFF);
			setAllTarget(Enemy.TARGET_STATE.OFF);
		}
		public void notifySelectDecide(SKILL_TARGET skill_target)
		{
			setTarget(Enemy.TARGET_STATE.ON_LOW);
			setAllTarget(Enemy.TARGET_STATE.OFF);

			// One-enemy skills raise every enemy to ON so any of them can be picked; all-enemy
			// skills show the single shared effect instead.
			switch(skill_target){
			case SKILL_TARGET.ENEMY_ONE:
				setTarget(Enemy.TARGET_STATE.ON);
				break;
			case SKILL_TARGET.ENEMY_ALL:
				setAllTarget(Enemy.TARGET_STATE.ON);
				break;
			}
		}
		public void notifySelectCancel()
		{
			setTarget(Enemy.TARGET_STATE.ON_LOW);
			setAllTarget(Enemy.TARGET_STATE.OFF);
		}

		public void notifyTargetDecide()
		{
			setTarget(Enemy.TARGET_STATE.ON_LOW);
			setAllTarget(Enemy.TARGET_STATE.OFF);
		}

		public void notifyComeback()
		{
			for(int i=0; i < m_enemy_list.Count; ++i){
				m_enemy_list[i].notifyComeback();
			}

			setAllTarget(Enemy.TARGET_STATE.OFF);
		}

		public void notifyActionStart()
		{
			switch(TSingleton<BattleMgr>.getInstance.battle_mode){
			case BATTLE5_MODE.PVP:
				for(int i=0; i < m_enemy_list.Count; ++i){
					EnemyArthur enemy = m_enemy_list[i] as EnemyArthur;
					enemy.notifyActionStart();
				}
				break;
			}
		}

		//	デバッグコマンド用
		public void notifyBtlDbgCmd()
		{
			for(int i=0; i < m_enemy_list.Count; ++i){
				m_enemy_list[i].notifyBtlDbgCmd();
			}
		}

		//--------------------------------
		//	内部処理
		//--------------------------------
		//	初期化通知を受け取る.
		protected void notifyInitialize()
		{
			// Every load callback calls this exactly once, so the counter reaches zero after the
			// last enemy's load finishes.
			m_wait_create_num--;
			if(m_wait_create_num <= 0){
				if(m_wait_create_cb != null){
					m_wait_create_cb();
				}
			}
		}
	}
}
