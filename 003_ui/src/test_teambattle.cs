/*
 * Team battle test scene whose Awake initializes the sound manager and the cpk, battle voice and
 * costume data. It then binds the battle-voice and team-battle-voice cpk file lists to the sound
 * manager.
 */
using UnityEngine;
using battle;


/// <summary>
/// バトルテスト
/// </summary>
public class test_teambattle : SceneBaseBehaviour {

	/// <summary>
	/// 追加シーンを登録する
	/// </summary>
	protected override void registAddScenes()
	{
		// 特になし
	}

	/// <summary>
	/// 起動処理
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// サウンドマネージャーの初期化
		ServiceLocator<SoundMgr>.Instance.initialize();

		// データの初期化
		TSingleton<CpkFileDataContainer>.Instance.initialize( null );
		TSingleton<BattleVoiceCsvDataContainer>.Instance.initialize( null );
		TSingleton<CostumeContainer>.Instance.initialize( null );

		// SoundMgrのcpk読み込みに使うデータ
		ServiceLocator<SoundMgr>.Instance.bindCpkFiles( TSingleton<CpkFileDataContainer>.Instance.getCpkFileNameList( CpkFileType.BATTLE_VOICE ), null );
		// Binding comes after CpkFileDataContainer is initialized because both file lists are read
		// from it.
		ServiceLocator<SoundMgr>.Instance.bindCpkFiles( TSingleton<CpkFileDataContainer>.Instance.getCpkFileNameList( CpkFileType.TEAMBATTLE_VOICE ), null );
	}
}
