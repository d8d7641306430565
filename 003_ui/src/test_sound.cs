using UnityEngine;


/// <summary>
/// サウンドテスト
/// </summary>
public class test_sound : SceneBaseBehaviour {

	/// <summary>
	/// BGMのID
	/// </summary>
	public int bgm_id = 0;

	/// <summary>
	/// SEのID
	/// </summary>
	public int se_id = 0;

	/// <summary>
	/// ボイスのID
	/// </summary>
	public int voice_id = 0;

	/// <summary>
	/// BGMのボリューム
	/// </summary>
	public float bgm_category_vol = 1f;

	/// <summary>
	/// SEのボリューム
	/// </summary>
	public float se_category_vol = 1f;

	/// <summary>
	/// SEのボリューム
	/// </summary>
	public float se_vol = 1f;

	/// <summary>
	/// ボイスのボリューム
	/// </summary>
	public float voice_category_vol = 1f;

	/// <summary>
	/// ボイスのボリューム
	/// </summary>
	public float voice_vol = 1f;

	/// <summary>
	/// 音量反映
	/// </summary>
	private void onApplyCategoryVolume()
	{
		// Category volumes scale each whole channel; se_vol and voice_vol apply only to a single
		// shot.
		Sound.setVolumeBGM( bgm_category_vol );
		Sound.setVolumeSE( se_category_vol );
		Sound.setVolumeVoice( voice_category_vol );
	}

	/// <summary>
	/// BGM再生
	/// </summary>
	private void onPlayBGM()
	{
		// Crossfades over 2 seconds.
		Sound.changeBGM( bgm_id, 2f );
	}

	/// <summary>
	/// BGM停止
	/// </summary>
	private void onStopBGM()
	{
		// An ID of -1 fades the current BGM out over 2 seconds without starting another.
		Sound.changeBGM( -1, 2f );
	}

	/// <summary>
	/// SE再生
	/// </summary>
	private void onPlaySE()
	{
		Sound.onShotSE( se_id , se_vol );
	}

	/// <summary>
	/// ボイス再生
	/// </summary>
	private void onPlayVoice()
	{
		Sound.onShotVoice( voice_id, voice_vol );
	}
}
