/*
 * Test scene that only runs the base Awake and Update and checks the Q and W keys each frame
 * without acting on them.
 */
using UnityEngine;


/// <summary>
/// アニメーションテスト
/// </summary>
public class test_anim : SceneBaseBehaviour {

	/// <summary>
	/// 起動処理
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

	}

	protected override void Update()
	{
		base.Update();

		if( Input.GetKeyDown( KeyCode.Q ) ){
		}

		if( Input.GetKeyDown( KeyCode.W ) ){
		}

	}
}
