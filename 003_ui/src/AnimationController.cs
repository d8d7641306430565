/*
 * Each frame, once the assigned Animation has stopped playing, stops it and plays the clip named
 * m_idle_name, returning it to idle.
 */
using UnityEngine;

/// <summary>
/// 再生が終わったらアイドルに戻すアニメーション制御
/// </summary>
public class AnimationController : INSMonoBehaviour
{
	//--------------------------------------------
	// SerializeField
	//--------------------------------------------
	[SerializeField]
	private Animation m_anim;

	[SerializeField]
	private string m_idle_name;


	void Update ()
	{
		if( m_anim == null )
			return;

		// 終わったらアイドル
		if( !m_anim.isPlaying )
		{
			m_anim.Stop();
			m_anim.Play( m_idle_name );
		}
	}
}
