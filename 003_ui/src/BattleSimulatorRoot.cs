/*
 * Sets up a scene that runs a battle simulation from the values held in the shared
 * BattleSimulatorParameter instance. Awake initializes the data containers and the story manager.
 * Start passes the simulator's user and card data to the game and card managers, then initializes
 * the battle manager in story mode. When the display update notification arrives, the seed and
 * admin commands are applied and the battle starts. Log lines are kept in memory, mirrored to a
 * command component, and can be written to a file.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using proto;

/// <summary>
/// バトルシュミレータを実行するSceneのRootScript
/// battleシーンはUIが被ってるので、そこからシーンを分離する
/// </summary>
public class BattleSimulatorRoot : SceneBaseBehaviour
{

	/// <summary>
	/// Created in Start, so AppendLog needs Start to have run first; SaveLog returns without
	/// writing while this is still null.
	/// </summary>
	private ArrayList m_loglist;
	
	/// <summary>
	/// Read on every access through BattleManageBase's shared instance, so callers get whatever
	/// values that instance holds at the time of the call.
	/// </summary>
	protected battle.BattleSimulatorParameter simulatorParameter { 
        get {
	        return battle.BattleManageBase<battle.BattleSimulatorParameter>.instance;
        }
    }
	
	/// <summary>
	/// The containers must be ready before Start, because reading card_show there looks up card
	/// data in CardDataContainer.
	/// </summary>
	protected override void Awake()
	{
	    base.Awake();
		TSingleton<ItemDataContainer>.Instance.initialize(null);
		TSingleton<StoryBattleDataContainer>.Instance.initialize(null);
		TSingleton<CardDataContainer>.Instance.initialize(null);
		TSingleton<SkillDataContainer>.Instance.initialize(null);
		TSingleton<EnemyDataContainer>.Instance.initialize(null);
		TSingleton<EnemyLevelupDataContainer>.Instance.initialize(null);
		TSingleton<EnemyPartyDataContainer>.Instance.initialize(null);
		TSingleton<EnemyAIOrderDataContainer>.Instance.initialize(null);
		TSingleton<NpcAISituationParamRuleContainer>.Instance.initialize(null);
		TSingleton<NpcAIDataContainer>.Instance.initialize(null);
		TSingleton<EnemyUIPosDataContainer>.Instance.initialize(null);
		TSingleton<BattleFxDataContainer>.Instance.initialize(null);
		TSingleton<CpkFileDataContainer>.Instance.initialize(null);
		TSingleton<StoryMgr>.Instance.initialize();
	}
	
	protected override void Start()
	{
		base.Start();
		Debug.Log("battle simulator root start a");
		m_loglist = new ArrayList();
		CommonReceiveData com = new CommonReceiveData();
		// A result code of 0 is passed along with the card data to onCardShow.
		com.res_code = 0;

		GameMgr gameMgr = TSingleton<GameMgr>.getInstance;
		// The user getter builds a new UserInfo on every read; a local copy is taken so it can be
		// passed by ref.
		UserInfo user = simulatorParameter.user;
		gameMgr.setUserInfo(ref user);

		CardMgr cardMgr = ServiceLocator<CardMgr>.Instance;
		// The card_show getter assigns fresh uniqids on every read, so it is read exactly once
		// here and that result is handed to CardMgr.
		CardShowReceiveData card_show = simulatorParameter.card_show;
		cardMgr.onCardShow(ref card_show, com);
		
		// The battle manager is initialized last, after the user and card data have been set.
		TSingleton<battle.BattleMgr>.Instance.initialize(BATTLE5_MODE.STORY, true);
	}
	
	protected override void OnDestroy()
	{
		if( TSingleton<battle.BattleMgr>.getInstance != null )
		{
	        TSingleton<battle.BattleMgr>.getInstance.release();
		}

		base.OnDestroy();
	}

    public override void notifyBeginScene()
    {
    	//プリロード要求リストにバトルのアセットを入れる
        PreloadAssetsMgr preloadAssetsMgr = TSingleton<PreloadAssetsMgr>.getInstance;
        // Preloading only happens when the manager exists and has finished initializing; otherwise
        // the request is skipped.
        if(preloadAssetsMgr != null && preloadAssetsMgr.is_initialized){
            preloadAssetsMgr.preloadSceneAssets(scene.SCENE_ID.SCENE_BATTLE);
        }
    }
	
	public override void notifyUpdateDisplay()
	{
		if( TSingleton<battle.BattlePluginMgr>.getInstance != null )
		{
			// The seed is set before the admin commands and battleStart. This whole block is
			// skipped when there is no plugin manager, but the battle still starts.
			TSingleton<battle.BattleParamMgr>.getInstance.seed = simulatorParameter.seed;
			Debug.Log("battle seed=" + TSingleton<battle.BattleParamMgr>.getInstance.seed);
			// The flags are sent as integer text, e.g. a shuffle value of 1 gives "!shuffle 1".
			TSingleton<battle.BattlePluginMgr>.getInstance.AdminCmd(("!shuffle " + simulatorParameter.shuffle));
			TSingleton<battle.BattlePluginMgr>.getInstance.AdminCmd(("!deck_print " + simulatorParameter.deck_print));
			TSingleton<battle.BattlePluginMgr>.getInstance.UserSet(BATTLE5_MEMBER_TYPE.USER1);
		}
		TSingleton<battle.BattleMgr>.getInstance.battleStart();
		TSingleton<battle.BattleMgr>.getInstance.notifyPreLoadEnd();
	}

	
	protected override void registAddScenes()
	{
		base.registAddScenes();
		// These three scenes are appended after whatever the base class registers.
		m_addscene_list.Add(new SceneBaseBehaviour.AddScene("Party", true));
		m_addscene_list.Add(new SceneBaseBehaviour.AddScene("GetItem", true));
		m_addscene_list.Add(new SceneBaseBehaviour.AddScene("BattleUI", true));
	}
	
	public void AppendLog(string log)
	{
		m_loglist.Add(log);
		// The object named "Instance" is looked up on every call, and the line is appended to its
		// BattleSimulatorCommand as well as to the list.
		GameObject.Find("Instance").GetComponent<BattleSimulatorCommand>().AppendLog(log);
	}
	
	public void SaveLog(string path)
	{
		if(m_loglist == null)
			return;
		
		FileInfo fileInfo = new FileInfo(path);
		StreamWriter streamWriter = fileInfo.CreateText();
		// Lines are written in the order they were appended, one per line, and the file is
		// replaced if it already exists.
		string[] logs = (string[])m_loglist.ToArray(typeof(string));
		for(int i = 0; i < logs.Length; i++){
			streamWriter.WriteLine(logs[i]);
		}
		streamWriter.Flush();
		streamWriter.Close();
	}
}
