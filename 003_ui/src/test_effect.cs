using UnityEngine;


/// <summary>
/// エフェクトテスト
/// </summary>
public class test_effect : SceneBaseBehaviour {

	/// <summary>
	/// エフェクト名
	/// </summary>
	public string effect_name = null;

	/// <summary>
	/// 初期位置
	/// </summary>
	public Vector3 pos = Vector3.zero;
	/// <summary>
	/// Euler angles in degrees, converted with Quaternion.Euler before each spawn.
	/// </summary>
	public Vector3 rot = Vector3.zero;

	/// <summary>
	/// 親
	/// </summary>
	public Transform parent = null;

	/// <summary>
	/// タイム
	/// </summary>
	public float time = 0f;

	/// <summary>
	/// 2D基準アンカー
	/// </summary>
	public Global.ANCHOR base_anchor = Global.ANCHOR.C;

	/// <summary>
	/// 2D描画レイヤー
	/// </summary>
	public Global.LAYER layer = Global.LAYER.FX_TOP;

	/// <summary>
	/// 3D生成
	/// </summary>
	private void onPlay3D()
	{
		// Uses pos and rot as given, under parent when one is set.
		TSingleton<EffectMgr>.Instance.create3DAsync( effect_name, pos, Quaternion.Euler( rot ), parent, time, null );
	}

	/// <summary>
	/// 3D生成
	/// </summary>
	private void onPlay3DOrigin()
	{
		// Spawns with no explicit position or rotation, so pos and rot are ignored here.
		TSingleton<EffectMgr>.Instance.create3DAsync( effect_name, parent, time, null );
	}

	/// <summary>
	/// 2D生成
	/// </summary>
	private void onPlay2D()
	{
		// pos is placed relative to base_anchor on the chosen 2D layer.
		TSingleton<EffectMgr>.Instance.create2DAsync( effect_name, pos, Quaternion.Euler( rot ), base_anchor, layer, time, null );
	}

	/// <summary>
	/// 2D生成
	/// </summary>
	private void onPlay2DOrigin()
	{
		TSingleton<EffectMgr>.Instance.create2DAsync( effect_name, base_anchor, layer, time, null );
	}
}
