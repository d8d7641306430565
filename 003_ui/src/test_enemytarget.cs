using UnityEngine;
using battle;


/// <summary>
/// エネミーテスト
/// </summary>
public class test_enemytarget : SceneBaseBehaviour {

	/// <summary>
	/// テスト用エネミーパーティID
	/// </summary>
	public int enemy_party_id = 0;

	/// <summary>
	/// 2Dか
	/// </summary>
	public bool is_2d = true;

	/// <summary>
	/// 遅延開始
	/// </summary>
	protected override void Start()
	{
		// 継承元の開始処理を実行
		base.Start();

		// All four enemy tables must be loaded before onUpdate builds the target display from
		// enemy_party_id.
		TSingleton<EnemyDataContainer>.Instance.initialize( null );
		TSingleton<EnemyPartyDataContainer>.Instance.initialize( null );
		TSingleton<EnemyUIPosDataContainer>.Instance.initialize( null );
		TSingleton<EnemyTargetDataContainer>.Instance.initialize( null );
	}

	/// <summary>
	/// 普通に更新
	/// </summary>
	private void onUpdate()
	{
		// 表示初期化
		TMonoBehaviourSingleton<ui.battle.EnemyTargetSet>.Instance.initialize( enemy_party_id, is_2d, BATTLE5_MODE.EXPLORE );
	}
}
