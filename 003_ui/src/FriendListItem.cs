/*
 * A friend-list row that fills itself from FriendMgr's current show data for its index. The Friend
 * scene's tab picks the source, accepted friends or incoming requests, and which buttons appear.
 * The row then shows level, name, last login age, comment, leader card and PvP rank. The leader
 * card icon is created asynchronously in Awake, so card data may arrive before or after it.
 * SetPlayerCard and the creation callback each apply the card once both are present. Clicks
 * forward the row index to the Friend scene or open the player's profile.
 */
using System;
using UnityEngine;
using ui.common;

public class FriendListItem : DynamicPickerItem
{
	[SerializeField]
	GameObject		m_release_btn;
	[SerializeField]
	GameObject		m_delete_btn;
	[SerializeField]
	GameObject		m_ok_btn;

	[SerializeField]
	UILabel			m_player_lv;
	[SerializeField]
	UILabel			m_player_name;
	[SerializeField]
	UILabel			m_player_time_num;
	[SerializeField]
	UILabel			m_player_comment;
	[SerializeField]
	GameObject		m_player_card_link;
	CardIcon20_00	m_player_card_icon;
	int				m_player_user_id;
	[SerializeField]
	UILabel			m_rank_label;

	int m_player_card_id = -1;
	int m_player_card_lv = -1;

	protected override void OnDestroy()
	{
		if (m_player_card_icon != null)
		{
			// The icon is created separately in Awake, so it is destroyed here with the row.
			Destroy(m_player_card_icon.gameObject);
			m_player_card_icon = null;
		}

		base.OnDestroy();
	}

	protected override void Awake()
	{
		base.Awake();

		UIMgr.create2DAsync(
			"Card/Card20_00",
			m_player_card_link.transform,
			OnCreate2DPlayerCard,
			this
			);
	}

	void OnCreate2DPlayerCard(GameObject obj)
	{
		if (obj == null)
		{
			return;
		}

		// コライダを無効化
		obj.GetComponent<BoxCollider>().enabled = false;

		m_player_card_icon = obj.GetComponent<CardIcon20_00>();
		m_player_card_icon.viewMode = CardIcon20_00.ViewMode.Level;

		// -1 means no card data has arrived yet; otherwise the data stored by SetPlayerCard is
		// applied now.
		if (m_player_card_id != -1)
		{
			OnSetPlayerCard();
		}
	}

	public override void notifyClick(bool b)
	{
		base.notifyClick(b);

		// 押下で詳細画面へ遷移
		if(b)
		{
			OpenProfile();
			return;
		}
	}

	protected override bool updateItem()
	{
		proto.FriendShowReceiveData data = ServiceLocator<FriendMgr>.Instance.show_data;
		if (data == null) { return false; }
		if (TSceneBaseBehaviourSingleton<Friend>.Instance == null) { return false; }

		// 表示情報
		proto.FriendUserInfo info = null;

		// タブによって保持しているリストが異なる.
		switch (TSceneBaseBehaviourSingleton<Friend>.Instance.tab)
		{
		case Friend.TAB.FriendList:
			m_release_btn.gameObject.SetActive(true);
			m_delete_btn.gameObject.SetActive(false);
			m_ok_btn.gameObject.SetActive(false);

			if (data.friends == null) { return false; }
			// An index past the end of the list leaves the row unfilled.
			if (data.friends.Length <= index) { return false; }
			info = data.friends[index];
			break;
		case Friend.TAB.Notification:
			m_release_btn.gameObject.SetActive(false);
			m_delete_btn.gameObject.SetActive(true);
			m_ok_btn.gameObject.SetActive(true);

			if (data.request_users == null) { return false; }
			if (data.request_users.Length <= index) { return false; }
			info = data.request_users[index];
			break;
		}

		// Any other tab leaves info null, so nothing is shown.
		if (info == null) { return false; }

		SetPlayerLv(info.lv);
		SetPlayerName(info.name);
		SetPlayerRequestTime(info.last_login_time);
		SetPlayerComment(info.comment);
		SetPlayerCard(info.leader_cardid, info.leader_card_lv);
		SetPvPPoint(info.pvp_point);
		m_player_user_id = info.userid;

		return true;
	}

	// プレイヤーのレベルを設定します.
	void SetPlayerLv(int lv)
	{
		m_player_lv.text = lv.ToString();
	}

	// プレイヤーの名前を設定します.
	void SetPlayerName(string name)
	{
		m_player_name.text = name;
	}

	// プレイヤーの要求のログイン時間を設定します.
	void SetPlayerRequestTime(int time)
	{
		DateTime date = Global.UnixTime.FromUnixTime(time).ToLocalTime();
		TimeSpan ts = TSingleton<SVTime>.getInstance.GetNow() - date;
		int num = 0;
		int addidx = 0;
		// Only the largest nonzero unit is shown: 2 days 5 hours gives 2 with the days string, 0
		// days 5 hours gives 5 hours, and 0 days 0 hours 40 minutes gives 40 minutes.
		if(0 < ts.Days)
		{
			num = ts.Days;
			addidx = 2; // 日前
		}
		else if(0 < ts.Hours)
		{
			num = ts.Hours;
			addidx = 1; // 時間前
		}
		else
		{
			num = ts.Minutes;
			addidx = 0; // 分前
		}
		// The string is picked from the FRIEND table by addidx and formatted with num.
		m_player_time_num.text = string.Format(StrTable.getString(StrTable.MAIN_ID.FRIEND, 1, addidx), num);
	}

	// プレイヤーのコメントを設定します.
	void SetPlayerComment(string comment)
	{
		m_player_comment.text = comment;
	}

	// Deckのリーダーを設定します.
	void SetPlayerCard(int card_id, int card_lv)
	{
		m_player_card_id = card_id;
		m_player_card_lv = card_lv;

		// When the icon has not loaded yet, the values wait for OnCreate2DPlayerCard to apply
		// them.
		if (m_player_card_icon != null)
		{
			OnSetPlayerCard();
		}
	}

	void OnSetPlayerCard()
	{
		m_player_card_icon.setDataFromID(m_player_card_id);
		m_player_card_icon.setLevel(m_player_card_lv);
	}

	/// <summary>
	/// プロフィール画面を開く.
	/// </summary>
	void OpenProfile()
	{
		if(TSceneBaseBehaviourSingleton<profile.Profile>.Instance != null)
		{
			// Used for any tab other than the two listed.
			profile.Profile.USER mode = profile.Profile.USER.Others_SearchFriend;
			switch(TSceneBaseBehaviourSingleton<Friend>.Instance.tab)
			{
				case Friend.TAB.FriendList:
					mode = profile.Profile.USER.Friend;
					break;
				case Friend.TAB.Notification:
					mode = profile.Profile.USER.Others_NoticeFriend;
					break;
			}
			TSceneBaseBehaviourSingleton<profile.Profile>.Instance.Open(mode, m_player_user_id);
		}
	}

	void SetPvPPoint(int pvp_point)
	{
		if (TSingleton<PvPRankContainer>.getInstance != null)
		{
			PvPRankCsvData rankData = TSingleton<PvPRankContainer>.getInstance.getRankDataByTotalPoint(pvp_point);
			// If no rank matches the points, the label keeps its previous text.
			if (rankData != null && m_rank_label != null)
			{
				m_rank_label.text = rankData.rank.ToString();
			}
		}
		else if (m_rank_label != null)
		{
			m_rank_label.text = string.Empty;
		}
	}

	void onClickRelease()
	{
		if (TSceneBaseBehaviourSingleton<Friend>.Instance != null)
		{
			// These handlers pass the row index, not the user id, to the Friend scene.
			TSceneBaseBehaviourSingleton<Friend>.Instance.RemoveSend(index);
		}
	}

	void onClickDetail()
	{
		OpenProfile();
	}

	void onClickDel()
	{
		if (TSceneBaseBehaviourSingleton<Friend>.Instance != null)
		{
			TSceneBaseBehaviourSingleton<Friend>.Instance.RejectSend(index);
		}
	}

	void onClickOK()
	{
		if (TSceneBaseBehaviourSingleton<Friend>.Instance != null)
		{
			TSceneBaseBehaviourSingleton<Friend>.Instance.AgreeSend(index);
		}
	}
}
