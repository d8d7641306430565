/*
 * Owns the single battle direction object, chosen by battle mode, and forwards each battle-flow
 * notification to it. initialize must succeed before any forwarding method is called, because
 * those methods use m_direction without a null check. release tears the direction down, destroys
 * the battle UI singletons and then deletes this manager's own singleton instance. A later battle
 * therefore needs the manager created and initialized again.
 */
using UnityEngine;

public class BattleDirectionMgr : TSingleton<BattleDirectionMgr>
{
	/// <summary>
	/// The active direction: 2D or 3D for explore, team battle and story, a PvP one for PVP, and
	/// null for any other mode.
	/// </summary>
	private BattleDirectionBase m_direction;

	public BattleDirectionMgr()
	{
	}

	public bool initialize(BATTLE5_MODE battle_mode, bool is_2d)
	{
		// Calling initialize again releases the previous direction first, so only one direction
		// exists at a time.
		if (this.m_direction != null)
		{
			this.m_direction.release();
			this.m_direction = null;
		}
		BATTLE5_MODE bATTLE5_MODE = battle_mode;
		switch (bATTLE5_MODE)
		{
		case BATTLE5_MODE.EXPLORE:
		case BATTLE5_MODE.TEAMBATTLE:
		case BATTLE5_MODE.STORY:
			if (is_2d)
			{
				this.m_direction = new BattleDirection2D();
			}
			else
			{
				this.m_direction = new BattleDirection3D();
			}
			break;
		case BATTLE5_MODE.PVP:
			this.m_direction = new BattleDirectionPvP();
			break;
		}
		// A mode not listed in the switch leaves m_direction null, so this returns false without
		// initializing anything.
		return this.m_direction != null && this.m_direction.initialize(battle_mode);
	}

	/// <summary>
	/// The direction is released before the UI panels. HandSet, CostSet and EnemySet each get their
	/// own release call before their game objects are removed.
	/// </summary>
	public void release()
	{
		if (this.m_direction != null)
		{
			this.m_direction.release();
			this.m_direction = null;
		}
		if (ui.cmn.CmnWindowContinue.Instance != null)
		{
			UnityEngine.Object.Destroy(ui.cmn.CmnWindowContinue.Instance.gameObject);
		}
		if (TMonoBehaviourSingleton<ui.battle.SkillInfoPanel>.Instance != null)
		{
			TMonoBehaviourSingleton<ui.battle.SkillInfoPanel>.deleteGameObject();
		}
		if (TMonoBehaviourSingleton<ui.battle.HandSet>.Instance != null)
		{
			TMonoBehaviourSingleton<ui.battle.HandSet>.Instance.release();
			UnityEngine.Object.Destroy(TMonoBehaviourSingleton<ui.battle.HandSet>.Instance.gameObject);
		}
		if (TMonoBehaviourSingleton<ui.battle.CostSet>.Instance != null)
		{
			TMonoBehaviourSingleton<ui.battle.CostSet>.Instance.release();
			UnityEngine.Object.Destroy(TMonoBehaviourSingleton<ui.battle.CostSet>.Instance.gameObject);
		}
		if (TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance != null)
		{
			TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.release();
			TMonoBehaviourSingleton<ui.battle.EnemySet>.deleteGameObject();
		}
		if (TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance != null)
		{
			TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.deleteGameObject();
		}
		// The singleton is deleted last because the steps above still run on this instance.
		TSingleton<BattleDirectionMgr>.delete();
	}

	public GameObject getCameraObj()
	{
		return this.m_direction.getCameraObj();
	}

	public Camera getCamera()
	{
		return this.m_direction.getCamera();
	}

	public void onExecContinue()
	{
		this.m_direction.onExecContinue();
	}

	public void onCancelContinue()
	{
		this.m_direction.onCancelContinue();
	}

	/// <summary>
	/// Unlike the other notifications, this one goes to the battle result command manager rather
	/// than to the direction.
	/// </summary>
	public void notifyDirectionEnd()
	{
		TSingleton<battle.BattleResultCmdMgr>.getInstance.notifyDirectionEnd();
	}

	public void notifyResultCmd(battle.ResultCmdGroup res_cmd_grp)
	{
		this.m_direction.notifyResultCmd(res_cmd_grp);
	}

	public void notifyResultCmdEnd()
	{
		this.m_direction.notifyResultCmdEnd();
	}

	public void notifyBtlActResultCmd(battle.ResultCmdGroup res_cmd_grp)
	{
		this.m_direction.notifyBtlActResultCmd(res_cmd_grp);
	}

	public void notifyBtlActResultCmdEnd()
	{
		this.m_direction.notifyBtlActResultCmdEnd();
	}

	public void notifyBattleStart()
	{
		this.m_direction.notifyBattleStart();
	}

	public void notifyBattleEnd()
	{
		this.m_direction.notifyBattleEnd();
	}

	public void notifyTurnPhase()
	{
		this.m_direction.notifyTurnPhase();
	}

	public void notifyTurnPhaseEnd()
	{
		this.m_direction.notifyTurnPhaseEnd();
	}

	public void notifyUserPhase()
	{
		this.m_direction.notifyUserPhase();
	}

	public void notifyInputStart()
	{
		this.m_direction.notifyInputStart();
	}

	public void notifyInputEnd()
	{
		this.m_direction.notifyInputEnd();
	}

	public void notifyCardPlay()
	{
		this.m_direction.notifyCardPlay();
	}

	public void notifyCardPlayAuto()
	{
		this.m_direction.notifyCardPlayAuto();
	}

	public void notifyCardPlayDirection()
	{
		this.m_direction.notifyCardPlayDirection();
	}

	/// <summary>
	/// User and enemy attacks both map to notifyActionStart on the direction. The user-attack-end
	/// and enemy-phase-end notices both map to notifyActionEnd.
	/// </summary>
	public void notifyUserAttack()
	{
		this.m_direction.notifyActionStart();
	}

	public void notifyUserAttackEnd()
	{
		this.m_direction.notifyActionEnd();
	}

	public void notifyEnemyPhase()
	{
		this.m_direction.notifyEnemyPhase();
	}

	public void notifyEnemyAttack()
	{
		this.m_direction.notifyActionStart();
	}

	public void notifyEnemyPhaseEnd()
	{
		this.m_direction.notifyActionEnd();
	}

	public void notifyContinue()
	{
		this.m_direction.notifyContinue();
	}

	public void notifyContinueEnd()
	{
		this.m_direction.notifyContinueEnd();
	}

	public void notifyDisconnect()
	{
		this.m_direction.notifyDisconnect();
	}

	public void notifyComebackResult()
	{
		this.m_direction.notifyComebackResult();
	}

	public void notifyRoomComeback()
	{
		this.m_direction.notifyRoomComeback();
	}

	public void notifyComebackFailed()
	{
		this.m_direction.notifyComebackFailed();
	}

	public void notifyOpenSynchroWait()
	{
		this.m_direction.notifyOpenSynchroWait();
	}

	public void notifyCloseSynchroWait()
	{
		this.m_direction.notifyCloseSynchroWait();
	}

	public void notifyBtlDebugCmd()
	{
		this.m_direction.notifyBtlDebugCmd();
	}
}
