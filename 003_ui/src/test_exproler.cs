using UnityEngine;


/// <summary>
/// 探索テスト
/// </summary>
public class test_exproler : SceneBaseBehaviour {

	/// <summary>
	/// 起動処理
	/// </summary>
	protected override void Start()
	{
		base.Start();

	}

	protected override void Update()
	{
		base.Update();
	}
}
