/*
 * Adds outing commands to the script player: a chat window, a treasure box, card, item and
 * item-count reward displays, and control of the item-count display. Each command pops its
 * arguments from the script, gets or creates the object it needs, and stores a wrapper for it
 * under the popped variable name so later script commands can use it. Objects loaded
 * asynchronously are stored from their load callback, which calls onCreateObject. Commands not
 * matched here go to the base Scriptor.
 */
using System;
using UnityEngine;
using Explore;


// =============================================
// お出かけストーリー再生用クラス
// =============================================

public class ExploreScriptor : Scriptor
{
	//! 関数型コマンド実行
	//! 未実装なら-1, 実行中は0, 実行完了時1を返す。
	protected override int execFunctionCommand(String cmd)
	{
		if(cmd.CompareTo("Explore_Talk") == 0)                      //! お出かけ：チャットウィンドウ表示
		{
			// ValueName, Vocal, ActionDesc, Message
			String value_name = m_script.popString();               // ScriptorValueの名前.
			
			const String CHAT_OBJECT_NAME = "Explore_ChrWindow";
			// The window is taken from the stage action if one exists, or otherwise found by name.
			// Only when neither gives an object is it loaded, and the loaded copy is stored and
			// hidden in the callback.
			if(value_name == null)
				return -1;
			GameObject obj = null;
			var stageAction = TSceneBaseBehaviourSingleton<Explore.Explore_StageAction>.Instance;
			if(stageAction != null)
			{
				obj = stageAction.npc_msgwindow.gameObject;
			}
			else
			{
				obj = GameObject.Find(CHAT_OBJECT_NAME);
			}
			if(obj == null)
			{
				create2DObject(CHAT_OBJECT_NAME,                    //! お出かけ：チャットウィンドウ
												Global.getAnchor(Global.ANCHOR.LB).transform, 
												(position)=>
											    {
													onCreateObject();
													if(position == null)
														return;
													setValue(value_name, new ScriptorVariableExploreTalk(position, true));
													position.gameObject.SetActive(false);
											    });
			}else {
				// An existing window is wrapped with false instead of true, and a failed setValue
				// ends the command with -1.
				if(setValue(value_name, new ScriptorVariableExploreTalk(obj, false)) == false)
					return -1;
				obj.gameObject.SetActive(false);
			}
			return 1;
		}else if(cmd.CompareTo("Explore_Treasure") == 0)            //! お出かけ：宝箱開封
		{
			const String TREASURE_NAME = "Treasure Box";            

			String value_name = m_script.popString();               // ScriptorValueの名前
			// Arguments are popped in script order, name then rank, before the name check, so both
			// are consumed even when -1 is returned. A missing rank gives rank 0.
			var tr = this.popScriptValue<ScriptorVariableNumber>();	// 宝箱のランク
			if(value_name == null)
				return -1;
			Int32 rank = 0;
			if(tr != null)
			{
				rank = tr.getInt();
			}
			// ■宝箱の生成
			GameObject treasure = new GameObject(TREASURE_NAME);
			// ○.コンポーネント追加
			Explore_Treasure treasure_compo = treasure.AddComponent<Explore_Treasure>();
			// addWaitAsync is balanced by onCreateObject, either in the Create callback or just
			// below when Create returns false.
			addWaitAsync();
			if(treasure_compo.Create((EXPLORE_TREASURE_RANK)rank,
			                         (explore)=>
									 {
										onCreateObject();           //! 待機カウント減算
										//ScriptorValue追加
										setValue(value_name, new ScriptorVariableExploreTreasure(treasure, true));
										return;
			                         } ) == false)
			{
				onCreateObject();
				return -1;
			}
			return 1;
		}else if(cmd.CompareTo("Explore_CardGet") == 0){            //! お出かけ：カードゲット	
			String value_name = m_script.popString();               // ScriptorValueの名前
			if(value_name == null)
				return -1;

			// ■カードオブジェクトの生成（お出かけ報酬用）
			create2DObject("Card/Card10_00",		                // お出かけのヤツ
									Global.getAnchor(Global.ANCHOR.C).transform.Find("Link_Card"),  //! 親のRecordを指定
									(obj) => 
									{
										onCreateObject();
										setValue(value_name,new ScriptorVariableExploreCardGet(obj, true));
									});
			return 1;
		}else if(cmd.CompareTo("Explore_ItemGet") == 0){            //! お出かけ：アイテムゲット	
			String value_name = m_script.popString();               // ScriptorValueの名前
			if(value_name == null)
				return -1;

			// ■アイテムオブジェクトの生成（お出かけ報酬用）
			create2DObject("Item/Item10_00",		                // お出かけのヤツ"Item10_00",
						   Global.getAnchor(Global.ANCHOR.C).transform.Find("Link_Item"),  //! 親のRecordを指定
						   (obj) =>
						   {
								onCreateObject();
								setValue(value_name,new ScriptorVariableExploreItemGet(obj, true));
						   });
			return 1;
		}else if(cmd.CompareTo("Explore_ItemGetNum") == 0){            //! お出かけ：アイテム入手数	
			String value_name = m_script.popString();               // ScriptorValueの名前
			if(value_name == null)
				return -1;
			
			// ■WindowItemGetオブジェクトの生成（お出かけアイテム入手数用）
			create2DObject("Explore_GetItemNum",					// お出かけアイテム入手数
						   Global.getAnchor(Global.ANCHOR.C).transform, // 親のRecordを指定
						   (obj) =>
						   {
								onCreateObject();
								setValue(value_name,new ScriptorVariableExploreGetItemNum(obj, true));
						   });
			return 1;
		}else if(cmd.CompareTo("Explore_GetItemSet") == 0){            //! お出かけ：アイテム入手数へ指示出し	

			// Both checks run before the kind argument is popped, so a -1 from them leaves that
			// argument unread.
			var stageAction = TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance;
			if(stageAction == null)
			{
				return -1;
			}
			if(stageAction.get_item == null)
			{
				return -1;
			}
			String cmdKind = m_script.popString();
			// Any other kind, including null, reaches default and returns -1.
			switch(cmdKind)
			{
			 case "In":
					stageAction.get_item.uiInOut(true);
					break;
				case "Out":
					stageAction.get_item.uiInOut(false);
					break;
				case "Update":
					stageAction.get_item.update(true);
					break;
				default :
				// 未知のコマンド
					return -1;
			}

			return 1;
		}
		
		return base.execFunctionCommand(cmd);
	}
}
