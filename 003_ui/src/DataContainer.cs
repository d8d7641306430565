/*
 * Loads and clears the game's CSV data tables as a group, timed by the preload manager's
 * notify_preload event. InitializeRequest or ClearRequest subscribes a one-shot handler. When the
 * event fires, the handler unsubscribes itself and then either starts every table's initialize or
 * clears every table. Loads are started back to back without waiting, and each callback only logs
 * the outcome, so tables may finish in any order. The one exception is the NPC AI table, which is
 * started only after its situation rule table reports success.
 */
using UnityEngine;

/// <summary>
/// Used only through its static members. It has no fields of its own, and its only state is the
/// event subscriptions it adds.
/// </summary>
public sealed class DataContainer
{

	public static void InitializeRequest(){
		Dbg.LogWarning("■DataContainer::InitializeRequest");
		// Initialize runs on the next notify_preload rather than now. Each request adds one
		// subscription.
		TSingleton<PreloadAssetsMgr>.getInstance.notify_preload += Initialize;
	}

	public static void ClearRequest(){
		Dbg.LogWarning("■DataContainer::ClearRequest");
		// Clear is deferred in the same way as Initialize.
		TSingleton<PreloadAssetsMgr>.getInstance.notify_preload += Clear;
	}

	/// <summary>
	/// Event handler that removes its own subscription and then starts every table load.
	/// </summary>
	static void Initialize(scene.SCENE_ID scene_id)
	{
		// scene_id is only logged. Which scene raised the event does not change what is loaded.
		Dbg.LogWarning("■DataContainer::Initialize: "+ scene_id);

		// Unsubscribing first makes the handler one-shot, so a later preload does not reload the
		// tables unless InitializeRequest is called again.
		TSingleton<PreloadAssetsMgr>.getInstance.notify_preload -= Initialize;

		// ゲーム開始時に全てロードしていたもの ======================
		// スキルテーブル
		TSingleton<SkillDataContainer>.Instance.initialize( ( ret ) => {
			// Failures are only logged and nothing here retries. Because the base class leaves a
			// failed table uninitialized, a later initialize call attempts the load again.
			if( !ret ) {
				Dbg.LogError("failed! SkillDataContainer::initialize");
			}else {
				Dbg.Log("Success! SkillDataContainer::initialize");
			}
		} );
		
		// アイテムテーブル
		TSingleton<ItemDataContainer>.Instance.initialize( (ret) => {
			if( !ret ) {
				Dbg.LogError("failed! ItemDataContainer::initialize");
			}else {
				Dbg.Log("Success! ItemDataContainer::initialize");
			}
		});

		// カード関連テーブル
		TSingleton<CardDataContainer>.Instance.initialize( ( ret ) => {
			if( !ret ) {
				Dbg.LogError("failed! CardDataContainer::initialize");
			}else {
				Dbg.Log("Success! CardDataContainer::initialize");
			}
		} );
		// Like the others, initialize returns before the CSV is parsed, so CardExpDataContainer
		// lookups are not usable until this callback reports true.
		TSingleton<CardExpDataContainer>.Instance.initialize( ( ret ) => {
			if( !ret ) {
				Dbg.LogError("failed! CardExpDataContainer::initialize");
			}else {
				Dbg.Log("Success! CardExpDataContainer::initialize");
			}
		} );
		TSingleton<CardEvoDataContainer>.Instance.initialize( ( ret ) => {
			if( !ret ) {
				Dbg.LogError("failed! CardEvoDataContainer::initialize");
			}else {
				Dbg.Log("Success! CardEvoDataContainer::initialize");
			}
		});
		// ArthurStatusRankContainer and SkillRankContainer load alongside the card tables, and
		// Clear resets them later in its own status rank block.
		TSingleton<ArthurStatusRankContainer>.Instance.initialize( ( ret ) => {
			if( !ret ) {
				Dbg.LogError("failed! ArthurStatusRankContainer::initialize");
			}else {
				Dbg.Log("Success! ArthurStatusRankContainer::initialize");
			}
		});
		TSingleton<SkillRankContainer>.Instance.initialize( ( ret ) => {
			if( !ret ) {
				Dbg.LogError("failed! SkillRankContainer::initialize");
			}else {
				Dbg.Log("Success! SkillRankContainer::initialize");
			}
		});
		
		// クエスト関連テーブル
		TSingleton<QuestDataContainer>.Instance.initialize( ( ret ) => {
			if( !ret ) {
				Dbg.LogError("failed! QuestDataContainer::initialize");
			}else {
				Dbg.Log("Success! QuestDataContainer::initialize");
			}
		} );

		// バトルボイステーブル
		TSingleton<BattleVoiceCsvDataContainer>.Instance.initialize( null );
		
		// バトル用のデータテーブル
		TSingleton<EnemyDataContainer>.Instance.initialize( (ret) => {
			if( !ret ) {
				Dbg.LogError("failed! EnemyDataContainer::initialize");
			}else {
				Dbg.Log("Success! EnemyDataContainer::initialize");
			}
		} );
		TSingleton<EnemyPartyDataContainer>.Instance.initialize( (ret) => {
			if( !ret ) {
				Dbg.LogError("failed! EnemyPartyDataContainer::initialize");
			}else {
				Dbg.Log("Success! EnemyPartyDataContainer::initialize");
			}
		} );
		TSingleton<EnemyLevelupDataContainer>.Instance.initialize( (ret) => {
			if( !ret ) {
				Dbg.LogError("failed! EnemyLevelupDataContainer::initialize");
			}else {
				Dbg.Log("Success! EnemyLevelupDataContainer::initialize");
			}
		});
				// モブエネミーの行動テーブル
		TSingleton<EnemyAIOrderDataContainer>.Instance.initialize( ( ret ) => {
			if( !ret ) {
				Dbg.LogError("failed! EnemyAIOrderDataContainer::initialize");
			}else {
				Dbg.Log("Success! EnemyAIOrderDataContainer::initialize");
			}
		});

		// エネミーのUI関連
		TSingleton<EnemyUIPosDataContainer>.Instance.initialize( ( ret ) => {
			if( !ret ) {
				Dbg.LogError("failed! EnemyUIPosDataContainer::initialize");
			}else {
				Dbg.Log("Success! EnemyUIPosDataContainer::initialize");
			}
		});

		// バトルのエフェクト情報
		TSingleton<BattleFxDataContainer>.Instance.initialize( (ret) => {
			if( !ret ) {
				Dbg.LogError("failed! BattleFxDataContainer::initialize");
			}else {
				Dbg.Log("Success! BattleFxDataContainer::initialize");
			}
		});

		// The NPC AI table is chained inside this success branch, so it loads only after the
		// situation rule table has loaded. If the rule table fails, NpcAIDataContainer is never
		// initialized here.
		TSingleton<NpcAISituationParamRuleContainer>.Instance.initialize( (_ret) => {
			if( !_ret ) {
				Dbg.LogError("failed! NpcAISituationParamRuleContainer::initialize");
			} else {
				Dbg.Log("Success! NpcAISituationParamRuleContainer::initialize");
				
				TSingleton<NpcAIDataContainer>.Instance.initialize( (ret) => {
					if( !ret ) {
						Dbg.LogError("failed! NpcAIDataContainer::initialize");
					} else {
						Dbg.Log("Success! NpcAIDataContainer::initialize");
					}
				} );
			}
		} );

		// ノーマルガチャイベントのデータを予め作る
		if(!TSingleton<NPCEventMgr>.Instance.initialize()) {
			// NPCEventMgr.initialize runs synchronously and its bool result is checked at once,
			// unlike the callback-based containers.
			Dbg.LogError("failed! NPCEventMgr::initialize");
		}


		// ナビ関連
		TSingleton<NaviDataContainer>.Instance.initialize( ( ret ) => {
			if( !ret ) {
				Dbg.LogError("failed! NaviDataContainer::initialize");
			}else {
				Dbg.Log("Success! NaviDataContainer::initialize");
			}
		});
		TSingleton<NaviCommentDataContainer>.Instance.initialize( ( ret ) => {
			if( !ret ) {
				Dbg.LogError("failed! NaviCommentDataContainer::initialize");
			}else {
				Dbg.Log("Success! NaviCommentDataContainer::initialize");
			}
		});

		//ガチャで使う音ゲームバフ関連のデータテーブル
		TSingleton<UserBuffDataContainer>.Instance.initialize( ( ret ) => {
			if( !ret )
			{
				Dbg.LogError( "failed! UserBuffDataContainer::initialize" );
			}
			else
			{
				Dbg.Log( "Success! UserBuffDataContainer::initialize" );
			}
		} );

		TSingleton<CostumeContainer>.Instance.initialize( ( ret ) => 
		{
			if( !ret )
			{
				Dbg.LogError( "failed! CostumeContainer::initialize" );	
			}
			else
			{
				Dbg.Log( "Success! CostumeContainer::initialize" );
			}
		} );
	}

	/// <summary>
	/// Clears each table synchronously. clear only drops rows and resets the initialized flag, so
	/// the singletons and their scene-change hooks stay in place, and a later initialize reloads
	/// from the CSVs.
	/// </summary>
	static void Clear(scene.SCENE_ID scene_id)
	{
		Dbg.LogWarning("■DataContainer::Clear: "+ scene_id);

		// Unsubscribing first means Clear also runs only once per ClearRequest.
		TSingleton<PreloadAssetsMgr>.getInstance.notify_preload -= Clear;

		//////////////////////////////////////////////////////////////
		// バトルボイステーブル
		TSingleton<BattleVoiceCsvDataContainer>.Instance.clear();
		// Clear starts with the battle voice table. Initialize starts that table with a null
		// callback, so its load result is never logged.
		Dbg.Log("ContainerClear! BattleVoiceCsvDataContainer::clear");

		//////////////////////////////////////////////////////////////
		// スキルテーブル
		TSingleton<SkillDataContainer>.Instance.clear();
		Dbg.Log("ContainerClear! SkillDataContainer::clear");
		
		// アイテムテーブル
		TSingleton<ItemDataContainer>.Instance.clear();
		Dbg.Log("ContainerClear! Success! ItemDataContainer::clear");

		// カード関連テーブル
		TSingleton<CardDataContainer>.Instance.clear();
		Dbg.Log("ContainerClear! CardDataContainer::clear");
		TSingleton<CardExpDataContainer>.Instance.clear();
		Dbg.Log("ContainerClear! CardExpDataContainer::clear");
		TSingleton<CardEvoDataContainer>.Instance.clear();
		Dbg.Log("ContainerClear! CardEvoDataContainer::clear");

		//////////////////////////////////////////////////////////////
		// バトル用のデータテーブル
		TSingleton<EnemyDataContainer>.Instance.clear();
		Dbg.Log("ContainerClear! EnemyDataContainer::clear");
		TSingleton<EnemyPartyDataContainer>.Instance.clear();
		Dbg.Log("ContainerClear! EnemyPartyDataContainer::clear");
		TSingleton<EnemyLevelupDataContainer>.Instance.clear();
		Dbg.Log("ContainerClear! EnemyLevelupDataContainer::clear");
		// モブエネミーの行動テーブル
		TSingleton<EnemyAIOrderDataContainer>.Instance.clear();
		Dbg.Log("ContainerClear! EnemyAIOrderDataContainer::clear");
		// エネミーのUI関連
		TSingleton<EnemyUIPosDataContainer>.Instance.clear();
		Dbg.Log("ContainerClear! EnemyUIPosDataContainer::clear");
		// バトルのエフェクト情報
		TSingleton<BattleFxDataContainer>.Instance.clear();
		Dbg.Log("ContainerClear! BattleFxDataContainer::clear");

		// NpcAIDataContainer is cleared before the rule table it was loaded after, which reverses
		// the load order.
		TSingleton<NpcAIDataContainer>.Instance.clear();
		Dbg.Log("ContainerClear! NpcAIDataContainer::clear");
		TSingleton<NpcAISituationParamRuleContainer>.Instance.clear();
		Dbg.Log("ContainerClear! NpcAISituationParamRuleContainer::clear");

		// ステータスランク系
		TSingleton<ArthurStatusRankContainer>.Instance.clear();
		Dbg.Log("ContainerClear! ArthurStatusRankContainer::clear");
		TSingleton<SkillRankContainer>.Instance.clear();
		Dbg.Log("ContainerClear! SkillRankContainer::clear");	
		
		// クエスト関連テーブル
		TSingleton<QuestDataContainer>.Instance.clear();
		Dbg.Log("ContainerClear! QuestDataContainer::clear");


		// ノーマルガチャイベントのデータを削除
		TSingleton<NPCEventMgr>.Instance.clear();
		Dbg.Log("ContainerClear! NPCEventMgr::clear");

		// ナビ関連
		TSingleton<NaviDataContainer>.Instance.clear();
		Dbg.Log("ContainerClear! NaviDataContainer::clear");
		TSingleton<NaviCommentDataContainer>.Instance.clear();
		Dbg.Log("ContainerClear! NaviCommentDataContainer::clear");


		// UserBuffDataContainer is the last container cleared before the effect manager is
		// reinitialized with no callback.
		TSingleton<UserBuffDataContainer>.Instance.clear();
		Dbg.Log("ContainerClear! UserBuffDataContainer::clear");

		// PJ側のリソースコレクション
		TSingleton<EffectMgr>.Instance.initialize(null);
	}

}
