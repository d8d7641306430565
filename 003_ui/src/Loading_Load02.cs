/*
 * Holds the state of the loading animation's loop clip. The state is looked up by name once in
 * Awake and exposed read-only through mp_anim_state.
 */
using UnityEngine;

public class Loading_Load02 : INSMonoBehaviour
{
	// ロードアニメ
	#region SERIALIZE
	[SerializeField] private Animation m_loading_anim = null;
	#endregion // SERIALIZE

	#region MEMBER
	private AnimationState m_loading_anim_state;
	#endregion

	#region PROPERTY
	public AnimationState mp_anim_state
	{
		get { return m_loading_anim_state; }
	}
	#endregion // PROPERTY

	// ==============================================================================

	// 最初に一回だけ呼び出される
	#region CALLBACK_UNITY
	protected void Awake()
	{
		m_loading_anim_state = this.m_loading_anim["Loading_Load02_Loop_00"];
	}
	#endregion
}
