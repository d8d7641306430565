using UnityEngine;
using ui.battle;
using proto;

public class Chat : TSceneBaseBehaviourSingleton<Chat>
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public Chat()
	{
	}

	/// <summary>
	/// チャット購読開始
	/// </summary>
	public void Open()
	{
		if(TMonoBehaviourSingleton<ChatButton>.Instance != null)
		{
			TMonoBehaviourSingleton<ChatButton>.Instance.Open();
		}
	}

	/// <summary>
	/// チャット購読終了
	/// </summary>
	public void Close()
	{
		if(TMonoBehaviourSingleton<ChatButton>.Instance != null)
		{
			TMonoBehaviourSingleton<ChatButton>.Instance.Close();
		}
	}

	/// <summary>
	/// 指定キャラのアクションパネルにチャットを表示する
	/// </summary>
	/// <param name="user">キャラ</param>
	/// <param name="tab">区分</param>
	/// <param name="msg">区分内ID</param>
	private void ShowChat(BATTLE5_MEMBER_TYPE user, int tab, int msg)
	{
		//指定キャラ防の吹き出し設定
		ArthurPanelBase arthur_panel = TMonoBehaviourSingleton<ArthurPanelSet>.Instance.getArthurPanel(user);

		if(arthur_panel == null)
		{
			return;
		}
		arthur_panel.say(tab, msg);
	}

	/// <summary>
	/// チャット送信(自分用)
	/// </summary>
	/// <param name="tab">区分</param>
	/// <param name="msg">区分内ID</param>
	public void SendChat(int tab, int msg)
	{
		BattlesvMgr battlesv_mgr = TSingleton<BattlesvMgr>.getInstance;

		if(battlesv_mgr == null)
		{
			return;
		}

		//送信
		if(battlesv_mgr.mp_battlesv_client.IsConnected() == true)
		{
			// Tab and message are packed into one ID, and msg must be 0 to 9 for the split in
			// RecvChat to undo it. For example, tab 3 and msg 4 give 34.
			int msg_id = tab * 10 + msg;
			battlesv_mgr.mp_battlesv_client.SendChat(msg_id);
		}

		//自分
		ShowChat(battlesv_mgr.mp_member_type_player, tab, msg);
	}

	/// <summary>
	/// チャット受信
	/// </summary>
	/// <param name="user">キャラ</param>
	/// <param name="msg_id">メッセージID</param>
	public void RecvChat(BATTLE5_MEMBER_TYPE user, int msg_id)
	{
		//protocolとの関係上、区分と区分内IDに分ける
		int tab = msg_id / 10;
		// Reverses the packing, so 34 gives tab 3 and message 4.
		int sou = msg_id % 10;

		ShowChat(user, tab, sou);
	}
}
