/*
 * Gives each PvPSt subclass T a static Instance that is set in Awake and cleared in OnDestroy. It
 * is null when the component is not a T.
 */
using UnityEngine;

/// <summary>
/// インスタンス
/// </summary>
public class TPvPStSingleton<T> : PvPSt where T : PvPSt
{
	protected static T m_instance = null;
	public static T Instance
	{
		get { return m_instance; }
	}

	protected override void Awake()
	{
		m_instance = this as T;
		base.Awake();
	}

	protected override void OnDestroy()
	{
		m_instance = null;
		base.OnDestroy();
	}
}
