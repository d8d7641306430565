/*
 * Generic singleton base for battle components. Awake publishes the component as the static
 * instance, cast to T, and initializes the Loader service and the EffectMgr singleton only when
 * they report they are not yet initialized. OnDestroy sets the static reference back to null.
 */
using UnityEngine;

namespace battle{
	/// <summary>
	/// バトルマネージ基底クラス
	/// </summary>
	public class BattleManageBase<T> : MonoBehaviour where T : MonoBehaviour
	{
		// ------------------------------------------------
		// static
		// ------------------------------------------------
		private static T m_instance;

		/// <summary>
		/// インスタンス
		/// </summary>
		public static T instance{
			get{ return m_instance; }
		}

		// ------------------------------------------------
		// MonoBehaviour
		// ------------------------------------------------
		/// <summary>
		/// 初期化
		/// </summary>
		protected virtual void Awake()
		{
			// If the concrete component is not a T, the `as` cast yields null, so instance stays
			// null.
			m_instance = this as T;

			if (!ServiceLocator<Loader>.Instance.is_initialized) {
				ServiceLocator<Loader>.Instance.initialize();
			}
			if (!TSingleton<EffectMgr>.Instance.is_initialize) {
				TSingleton<EffectMgr>.Instance.initialize(null);
			}
		}

		/// <summary>
		/// 破棄
		/// </summary>
		protected virtual void OnDestroy()
		{
			m_instance = null;
		}
	}
}
