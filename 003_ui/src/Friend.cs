using UnityEngine;
using ui.common;

/// <summary>
/// Friend scene: lists friends or received requests by tab (FriendListItem draws each row) and
/// sends remove / agree / reject through FriendMgr, re-reading the lists after each reply.
/// </summary>
public class Friend : TSceneBaseBehaviourSingleton<Friend>
{
	public enum TAB
	{
		FriendList,
		Notification,
	}

	// フレンド一覧
	[SerializeField]
	private DynamicPicker	m_list;

	private TAB				m_tab = TAB.FriendList;
	public TAB				tab { get { return m_tab; } }

	// プロフィール画面を同じシーンに持つ
	protected override void registAddScenes()
	{
		base.registAddScenes();
		m_addscene_list.Add(new SceneBaseBehaviour.AddScene("Profile", true));
	}

	protected override void Start()
	{
		base.Start();
		ShowSend();
	}

	// 一覧の取り直し
	private void ShowSend()
	{
		ServiceLocator<FriendMgr>.Instance.FriendShowSend(UpdateList);
	}

	// タブ切り替え (タブのボタン: 0 フレンド一覧, 1 申請通知)
	public void onClickTab(int tab)
	{
		m_tab = (TAB)tab;
		UpdateList();
	}

	// 表示中のタブの一覧で更新
	private void UpdateList()
	{
		proto.FriendShowReceiveData data = ServiceLocator<FriendMgr>.Instance.show_data;
		proto.FriendUserInfo[] users = (m_tab == TAB.FriendList) ? data.friends : data.request_users;
		// 空の一覧は null で届く
		m_list.setItemCount((users != null) ? users.Length : 0);
		m_list.updateItems();
	}

	// フレンド解消
	public void RemoveSend(int index)
	{
		proto.FriendShowReceiveData data = ServiceLocator<FriendMgr>.Instance.show_data;
		ServiceLocator<FriendMgr>.Instance.FriendRemoveSend(data.friends[index].userid, ShowSend);
	}

	// フレンド申請を承諾
	public void AgreeSend(int index)
	{
		proto.FriendShowReceiveData data = ServiceLocator<FriendMgr>.Instance.show_data;
		ServiceLocator<FriendMgr>.Instance.FriendAgreeSend(data.request_users[index].userid, ShowSend);
	}

	// フレンド申請を拒否
	public void RejectSend(int index)
	{
		proto.FriendShowReceiveData data = ServiceLocator<FriendMgr>.Instance.show_data;
		ServiceLocator<FriendMgr>.Instance.FriendRejectSend(data.request_users[index].userid, ShowSend);
	}

	// プロフィール画面でつながりが変わった
	public void onNotifyShow()
	{
		ShowSend();
	}

	// プロフィール画面を閉じた: タイトルを戻す
	public void onProfileClose()
	{
		if (!TSceneBaseBehaviourSingleton<menu.Menu>.Instance.is_open) {
			TSceneBaseBehaviourSingleton<menu.Menu>.Instance.title.SetTitle(
				(m_tab == TAB.FriendList) ? menu.Title.Friend_List : menu.Title.Friend_Notice, true);
		}
	}
}
