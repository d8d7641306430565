/*
 * A picker row that shows one room from TeamBtMgr.mp_multi_search_data.rooms[index]. It fills in
 * the host's name, comment, fame, friend mark and leader card, marks each member slot as filled or
 * empty and marks the host slot. It also shows the first boss's difficulty, the entry limits and a
 * stage type sprite. Several sprites are renamed by replacing a fixed-length suffix of their
 * current name, so their names must keep that format. Clicking passes the room index to TeamLo.
 */
using System;
using proto;
using ui;
using ui.common;
using UnityEngine;

public class TeamLoListItem : DynamicPickerItem
{
	[SerializeField]
	private UISprite m_deck_rank_sprite;

	[SerializeField]
	private UISprite m_friend_mark_sprite;

	[SerializeField]
	private UILabel m_comment_label;

	[SerializeField]
	private UILabel m_host_name_label;

	[SerializeField]
	private UILabel m_fame_label;

	[SerializeField]
	private Transform m_link_card_trans;

	private CardIcon20_00 m_card_icon;

	[SerializeField]
	private UISprite[] m_member_sprite;

	[SerializeField]
	private UISprite[] m_host_sprite;

	[SerializeField]
	private UISprite m_stage_type_sprite;

	[SerializeField]
	private GameObject m_limit_deck_rank;

	[SerializeField]
	private UISprite m_limit_deck_rank_sprite;

	[SerializeField]
	private UILabel m_difficulty_label;

	[SerializeField]
	private UILabel m_enemy_label;

	[SerializeField]
	private UILabel m_limit_hp_label;

	[SerializeField]
	private UILabel m_limit_fame_label;

	protected override void OnDestroy()
	{
		if (this.m_card_icon != null)
		{
			UnityEngine.Object.Destroy(this.m_card_icon.gameObject);
			this.m_card_icon = null;
		}
		base.OnDestroy();
	}

	protected override bool updateItem()
	{
		// The row index selects the room directly; the number of rows is set from the same rooms
		// array by TeamLoRoomList.SetItem.
		TeamBattleRoomInfo teamBattleRoomInfo = TSingleton<TeamBtMgr>.getInstance.mp_multi_search_data.rooms[this.index];
		PartnerInfo owner = teamBattleRoomInfo.owner;
		this.m_host_name_label.text = owner.name;
		this.m_comment_label.text = teamBattleRoomInfo.comment;
		this.m_fame_label.text = teamBattleRoomInfo.owner_leader_card_fame.ToString();
		this.m_friend_mark_sprite.enabled = (owner.is_friend != 0);
		string spriteName = this.m_deck_rank_sprite.spriteName;
		// The last two characters of the current name are replaced with the two-digit rank, so a
		// name ending 07 with deck_rank 5 becomes one ending 05, and the next update can strip it
		// the same way.
		this.m_deck_rank_sprite.spriteName = string.Format("{0}{1:D2}", spriteName.Substring(0, spriteName.Length - 2), owner.deck_rank);
		// The first update starts loading the card icon and applies the leader card in the load
		// callback; later updates reuse the loaded icon.
		if (this.m_card_icon == null)
		{
			UIMgr.create2DAsync("Card/Card20_00", this.m_link_card_trans, delegate(GameObject obj)
			{
				if (obj == null)
				{
					return;
				}
				// Disabling the BoxCollider keeps the icon from receiving clicks.
				obj.GetComponent<BoxCollider>().enabled = false;
				this.m_card_icon = obj.GetComponent<CardIcon20_00>();
				this.m_card_icon.viewMode = CardIcon20_00.ViewMode.Level;
				this.SetCardIcon(owner.leader_card);
			}, this);
		}
		else
		{
			this.SetCardIcon(owner.leader_card);
		}
		int arthur_type = teamBattleRoomInfo.owner.arthur_type;
		int member_index = 0;
		// For each slot, the suffix becomes 01 when entry_userids holds a positive id and 00
		// otherwise; the host marker shows where member_index + 1 equals arthur_type, so
		// arthur_type 1 marks slot 0.
		while (member_index < Const.ARTHUR_TYPE_MAX)
		{
			string member_sprite_name = this.m_member_sprite[member_index].spriteName;
			int entry_state = (teamBattleRoomInfo.entry_userids[member_index] <= 0) ? 0 : 1;
			this.m_member_sprite[member_index].spriteName = string.Format("{0}{1:D2}", member_sprite_name.Substring(0, member_sprite_name.Length - 2), entry_state);
			this.m_host_sprite[member_index].gameObject.SetActive(member_index + 1 == arthur_type);
			member_index++;
		}
		TeamBattleBossGroupInfo boss_group = teamBattleRoomInfo.boss_group;
		// Only the first boss in the group supplies the difficulty text.
		TeamBattleBossInfo teamBattleBossInfo = boss_group.bosses[0];
		this.m_enemy_label.text = boss_group.name;
		this.m_difficulty_label.text = teamBattleBossInfo.difficulty;
		string limit_sprite_name = this.m_limit_deck_rank_sprite.spriteName;
		limit_sprite_name = limit_sprite_name.Substring(0, limit_sprite_name.Length - 2);
		this.m_limit_deck_rank_sprite.spriteName = string.Format("{0}{1:D2}", limit_sprite_name, teamBattleRoomInfo.need_deck_rank);
		this.m_limit_hp_label.text = teamBattleRoomInfo.need_hp.ToString();
		this.m_limit_fame_label.text = teamBattleRoomInfo.need_fame.ToString();
		// Five characters are stripped (two digits plus "_01") and the name is rebuilt with the
		// stage number: EVENT gives 03, GUERRILLA 04, NORMAL 01 and any other type 02.
		string stage_sprite_base = this.m_stage_type_sprite.spriteName.Substring(0, this.m_stage_type_sprite.spriteName.Length - 5);
		int stage_index = 0;
		STAGE_TYPE stage_type = (STAGE_TYPE)boss_group.stage_type;
		switch (stage_type)
		{
		case STAGE_TYPE.EVENT:
			stage_index = 3;
			break;
		case STAGE_TYPE.GUERRILLA:
			stage_index = 4;
			break;
		case STAGE_TYPE.NORMAL:
			stage_index = 1;
			break;
		default:
			stage_index = 2;
			break;
		}
		this.m_stage_type_sprite.spriteName = string.Format("{0}{1:D2}_01", stage_sprite_base, stage_index);
		return base.updateItem();
	}

	private void SetCardIcon(PartnerCardInfo card_info)
	{
		this.m_card_icon.setDataFromID(card_info.cardid);
		this.m_card_icon.setLevel(card_info.lv);
	}

	private void OnClick()
	{
		TeamLo.Instance.notifySelectRoom(this.index);
	}
}
