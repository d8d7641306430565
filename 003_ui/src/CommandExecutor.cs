/*
 * Maps a command string to a destination and carries it out. GetCommandType picks a TYPE by
 * substring checks in a fixed order, and ExecCommand switches on that TYPE to open a web page
 * through WebMgr or to queue the next scene through SimpleSceneMgr. Team battle commands also read
 * the card count and feature unlock flags from GameMgr, and pass a stage id and mode parsed from
 * the string.
 */
using UnityEngine;
using proto;

// コマンド実行クラス
public static class CommandExecutor {
	public enum TYPE{
		NONE			= 0,
		WEB				= 1,
		QUEST			= 2,
		EXPLORE			= 3,
		TEAM_BATTLE		= 4,
		TEAM_BATTLE_ONE	= 5,
		GACHA			= 6,
		ARENA			= 7,
		MAIN_STORY		= 8,
		SUB_STORY		= 9,
	};

	//-----------------------------------------------------
	/// <summary>
	/// コマンド判定 
	/// </summary>
	//-----------------------------------------------------
	public static TYPE GetCommandType(string command_str){
		// Checks run in order and the first match wins. A string containing "https" is NONE before
		// the "http" test runs, and "teambattleone" must be tested before "teambattle", which it
		// contains.
		if(-1 < command_str.IndexOf("https")){
			return TYPE.NONE;
		}
		if(-1 < command_str.IndexOf("http")){
			return TYPE.WEB;
		}
		if(-1 < command_str.IndexOf("explore")){
			return TYPE.EXPLORE;
		}
		if(-1 < command_str.IndexOf("teambattleone")){
			return TYPE.TEAM_BATTLE_ONE;
		}
		if(-1 < command_str.IndexOf("teambattle")){
			return TYPE.TEAM_BATTLE;
		}
		if(-1 < command_str.IndexOf("gacha")){
			return TYPE.GACHA;
		}
		if(-1 < command_str.IndexOf("arena")){
			return TYPE.ARENA;
		}
		if(-1 < command_str.IndexOf("mainstory")){
			return TYPE.MAIN_STORY;
		}
		if(-1 < command_str.IndexOf("substory")){
			return TYPE.SUB_STORY;
		}
		return TYPE.NONE;
	}
	
	//-----------------------------------------------------
	/// <summary>
	/// コマンド実行 
	/// </summary>
	//-----------------------------------------------------
	public static void ExecCommand(string command_str){
		CommandExecutor.TYPE comm = GetCommandType(command_str);
		
		switch(comm){
		case CommandExecutor.TYPE.WEB:
			TSingleton<WebMgr>.getInstance.openWeb(command_str, true);
			break;
		case CommandExecutor.TYPE.QUEST:
			break;
		case CommandExecutor.TYPE.EXPLORE:
			break;
		case CommandExecutor.TYPE.TEAM_BATTLE:
		case CommandExecutor.TYPE.TEAM_BATTLE_ONE:{
			UserInfo user_info = TSingleton<GameMgr>.getInstance.user_info;
			// A full card inventory, with card_num at or above card_max, stops here with the limit
			// dialog before any parsing.
			if(user_info.card_max <= user_info.card_num){
				//所持枠が満杯
				// カード所持数制限エラーダイアログ
				TSingleton<DialogMgr>.getInstance.openCardLimitErrorDialog();
				break;
			}
			// コマンド文字列からStageIDを抜き取り
			int stage_id = 0;
			int srch_pos = 0;
			int part_len = 0;
			int stage_mode = 1;
			// The stage id is the text after the first colon, up to the next dot or the end. For
			// "teambattle:12.top", part_len is 2, stage_id is 12 and stage_mode is 0, while
			// "teambattle:7" gives 7 with the default mode 1. No colon, or nothing after it,
			// leaves stage_id at 0, and non-numeric text makes int.Parse throw.
			srch_pos = command_str.IndexOf(":");
			if(-1 < srch_pos){
				srch_pos++;
				if(0 < (command_str.Length - srch_pos)){
					int srch_res;
					// 整数部分を探す
					srch_res = command_str.IndexOf(".", srch_pos);
					if(-1 < srch_res){
						part_len = srch_res - srch_pos;
						// TOPまたはIN指定
						if(-1 < command_str.IndexOf("top", srch_pos)){
							stage_mode = 0;
						}
						else if(-1 < command_str.IndexOf("in", srch_pos)){
							stage_mode = 1;
						}
					}
					else{
						part_len = command_str.Length - srch_pos;
					}
					// StageID取得
					string srch_str = command_str.Substring(srch_pos, part_len);
					stage_id = int.Parse(srch_str);

					Dbg.Log("banner.action: stage_id " + stage_id);
				}
			}

			HomeNotificationInfo notification_info = TSingleton<GameMgr>.getInstance.notification_info;
			int scene_id;
			// Each type needs its own feature bit in unlock_feature_flag, found by shifting 1 by
			// the FEATURE_TYPE value; without that bit the break leaves the scene unchanged.
			if(comm == CommandExecutor.TYPE.TEAM_BATTLE && (notification_info.unlock_feature_flag & (1L << (int)FEATURE_TYPE.TEAMBATTLE_MULTI)) != 0){
				scene_id = (int)scene.SCENE_ID.SCENE_TEAMSELECTSTAGE;
			}
			else if(comm == CommandExecutor.TYPE.TEAM_BATTLE_ONE && (notification_info.unlock_feature_flag & (1L << (int)FEATURE_TYPE.TEAMBATTLE_SOLO)) != 0){
				scene_id = (int)scene.SCENE_ID.SCENE_TEAM_START_ONE;
			}
			else{
				break;
			}
			TSingleton<scene.SimpleSceneMgr>.getInstance.setNextSceneID(scene_id, stage_id, stage_mode);
			}break;
		case CommandExecutor.TYPE.GACHA:
			TSingleton<scene.SimpleSceneMgr>.getInstance.setNextSceneID((int)scene.SCENE_ID.SCENE_GACHA);
			break;
		case CommandExecutor.TYPE.ARENA:
			TSingleton<scene.SimpleSceneMgr>.getInstance.setNextSceneID((int)scene.SCENE_ID.SCENE_PVP_START_NPC);
			break;
		case CommandExecutor.TYPE.MAIN_STORY:
			TSingleton<scene.SimpleSceneMgr>.getInstance.setNextSceneID((int)scene.SCENE_ID.SCENE_STORY_SELECT);
			break;
		case CommandExecutor.TYPE.SUB_STORY:
			TSingleton<scene.SimpleSceneMgr>.getInstance.setNextSceneID((int)scene.SCENE_ID.SCENE_SUBSTORY_SELECT);
			break;
		default:	// 無効なので、なにもしない
			break;
		}
	}
}
