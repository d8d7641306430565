/*
 * Sets up the battle mode and then forwards to a mode-specific BattleFunctionBase object.
 * initialize releases any previous function object and creates a new one for the given mode. Every
 * other query and notification is forwarded to that object. While no function object exists, each
 * call does nothing or returns a fixed default.
 */
using UnityEngine;

namespace battle{
	/// <summary>
	/// バトルマネージャー専用作業用クラス
	/// </summary>
	public class BattleMgrWork : MonoBehaviour
	{
	}

	/// <summary>
	/// バトルマネージャー
	/// </summary>
	public class BattleMgr : TSingleton<BattleMgr>
	{
		/// <summary>
		/// The single mode-specific implementation. It is replaced by initialize and set to null by
		/// release.
		/// </summary>
		private BattleFunctionBase m_function;

		public BattleFunctionBase function{
			get{ return m_function; }
		}
		/// <summary>
		/// The fallbacks used when there is no function object are: mode EXPLORE, continue NONE, 2D
		/// true, not in battle, and -1 for both the index and the count.
		/// </summary>
		public BATTLE5_MODE battle_mode{
			get{
				if (function == null) {
					return BATTLE5_MODE.EXPLORE;
				}
				return function.battle_mode;
			}
		}
		public CONTINUE_MODE continue_mode{
			get{
				if (function == null) {
					return CONTINUE_MODE.NONE;
				}
				return function.continue_mode;
			}
		}
		public bool is_2d{
			get{
				if (function == null) {
					return true;
				}
				return function.is_2d;
			}
		}
		public bool is_battle{
			get{
				if (function == null) {
					return false;
				}
				return function.is_battle;
			}
		}
		public int battle_idx{
			get{
				if (function == null) {
					return -1;
				}
				return function.battle_idx;
			}
		}
		public int battle_count{
			get{
				if (function == null) {
					return -1;
				}
				return function.battle_count;
			}
		}

		public bool initialize(BATTLE5_MODE battle_mode, bool is_2d)
		{
			// The old function object is released before a new one is made, so two never exist
			// together.
			if (m_function != null) {
				m_function.release();
				m_function = null;
			}

			// EXPLORE and STORY share the solo implementation. Any mode not listed leaves
			// m_function null, so initialize returns false without initializing anything.
			switch (battle_mode) {
			case BATTLE5_MODE.EXPLORE:
			case BATTLE5_MODE.STORY:
				m_function = new BattleSoloFunction();
				break;
			case BATTLE5_MODE.TEAMBATTLE:
				m_function = new BattleTeamFunction();
				break;
			case BATTLE5_MODE.PVP:
				m_function = new BattlePvPFunction();
				break;
			}

			return (m_function != null) && m_function.initialize(battle_mode, is_2d);
		}

		public void release()
		{
			if (m_function != null) {
				m_function.release();
				m_function = null;
			}

			// The mode object is released first, then this singleton tears itself down through the
			// inherited delete().
			delete();
		}

		public void update(float elapsed_time, float real_elapsed_time)
		{
			if (m_function != null) {
				m_function.update(elapsed_time, real_elapsed_time);
			}
		}

		public void battleStart()
		{
			if (m_function != null) {
				m_function.battleStart();
			}
		}

		public void battleEnd()
		{
			if (m_function != null) {
				m_function.battleEnd();
			}
		}

		public void retire()
		{
			// オンラインバトルならリタイア処理
			if (isOnlineBattle() && BattlesvMgr.getInstance != null) {
				BattlesvMgr.getInstance.retire();
			}

			TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID(1, 0, 0L);
		}

		public bool isOnlineBattle()
		{
			if (m_function == null) {
				return false;
			}
			return m_function.isOnlineBattle();
		}

		public bool isNextBattle()
		{
			if (m_function == null) {
				return false;
			}
			return m_function.isNextBattle();
		}

		public bool isGameEnd()
		{
			if (m_function == null) {
				return false;
			}
			return m_function.isGameEnd();
		}

		public void notifyPreLoadEnd()
		{
			if (m_function != null) {
				m_function.notifyPreLoadEnd();
			}
		}
	}
}
