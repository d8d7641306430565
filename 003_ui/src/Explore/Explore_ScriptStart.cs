/*
 * When the start action ends, switches the exploration UI on and plays its In animation, then runs
 * the exploration start script for the leader card in enter_data. The script receives the card's
 * id, start comment and voice id. When the leader id is 0, or once the script finishes, the action
 * event is ended.
 */
using UnityEngine;

namespace Explore
{
	public class Explore_ScriptStart : Explore_ActionStart
	{
		//-------------------------------
		public override void EndCallback()
		{
			//探索UI表示切り替え
			SetInOutActive(IN_OUT_TYPE.Explore, true);
			// The UI is made active before the In animation is requested.
			ChangeInOut(IN_OUT_TYPE.Explore, IN_OUT_ANIMATION.In);
			ScriptStart();
		}
		
		//---------------------
		//フロア開始
		//-------------------------------
		private void ScriptStart()
		{
			
			//カード情報取得
			int card_id = TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance.enter_data.leader_cardid;
			// A leader id of 0 skips the script and ends the event at once.
			if(card_id != 0){
				CardCsvData card_csv = TSingleton<CardDataContainer>.getInstance.getCardCsvData(card_id);
				ExploreScriptor scriptor = TSingleton<ScriptorMgr>.getInstance.createScriptor<ExploreScriptor>("Explore_ScriptStart");
				string script_folder = "script/explore/start";
				scriptor.loadCSV(script_folder, null);
				
				//スクリプト変数設定
				scriptor.setValue(SCRIPT_LEADER_ID, new ScriptorVariableInt(card_id));
				scriptor.setValue(SCRIPT_LEADER_COMMENT, new ScriptorVariableString(card_csv.GetComment(CardCsvData.COMMENT_TYPE.EXPLORE_START)));
				scriptor.setValue(SCRIPT_EVENT_VOICE, new ScriptorVariableInt(card_csv.GetVoiceID(CardCsvData.VOICE_TYPE.EXPLORE_START)));
				
				//スクリプト開始
				scriptor.start(true, ScriptEndCallback);
			}else{
				ChangeActionEventEnd();
			}
		}
		
		//------------------------------------
		//スクリプト終了時のコールバック
		//------------------------------------
		public void ScriptEndCallback(ScriptorBase scriptor)
		{
			// The scriptor argument is not read; finishing any start script ends the event.
			ChangeActionEventEnd();
		}
	}
}
