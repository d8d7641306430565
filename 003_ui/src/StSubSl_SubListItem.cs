/*
 * A picker row that shows one story of the section chosen in StoryMgr, with its title, New/Clear
 * state, lock button and reward icon. Awake captures the sub-story data, type and section from
 * StoryMgr's current indices, so one row stays bound to that section for its lifetime. It also
 * starts asynchronous loads of a card icon and an item icon. updateItem and SetReward store the
 * story's reward and show it on whichever icons have finished loading. Load callbacks that arrive
 * later apply the stored reward themselves. onEdit opens a lock info window, which OnDestroy
 * removes along with the icons.
 */
using System;
using System.Collections.Generic;
using ui;
using ui.cmn;
using ui.common;
using ui.home;
using UnityEngine;
using proto;
using UnityEngine.Serialization;
public class StSubSl_SubListItem : DynamicPickerItem
{
	public UISprite base_BtBase;

	public UILabel label_LabelStName;

	public UILabel label_LabelText;

	public UISprite btn_Base;

	public GameObject btn_LockInfoBtn;

	public GameObject New_icon;

	public GameObject Clear_icon;

	public GameObject bonusMark;

	public GameObject bonusGet;

	[SerializeField]
	protected GameObject bonus;

	[SerializeField]
	protected GameObject link_Link_Item;

	[SerializeField]
	protected GameObject link_Link_Card;

	protected ItemIcon10_01 m_item_icon;

	protected CardIcon20_00 m_card_icon;

	private GameObject LockInfoWindow;

	private StSubSl m_instance;

	private DynamicPicker sSubList;

	/// <summary>
	/// These three fields are filled once in Awake; later changes to substory_main_idx or
	/// substory_cha_idx do not update an existing row.
	/// </summary>
	private StorySubShowReceiveData data;

	private StorySubTypeInfo stSubTypeInfo;

	private StorySubSectionInfo stSubSectionInfo;

	/// <summary>
	/// The reward of the story last shown, kept so icon load callbacks that finish after updateItem
	/// can still apply it.
	/// </summary>
	private RewardInfo m_reward_info;

	/// <summary>
	/// Entries 0 to 2 are btn_Base sprites (unselected, selected, and the flag-2 state); entries 3
	/// and 4 are base_BtBase mode sprites.
	/// </summary>
	private List<string> panelList = new List<string>();

	/// <summary>
	/// Removes the icons and the lock info window this row created; the window is made under anchor
	/// C rather than under this row, so it has to be destroyed here.
	/// </summary>
	protected override void OnDestroy()
	{
		if (this.m_card_icon != null)
		{
			UnityEngine.Object.Destroy(this.m_card_icon.gameObject);
			this.m_card_icon = null;
		}
		if (this.m_item_icon != null)
		{
			UnityEngine.Object.Destroy(this.m_item_icon.gameObject);
			this.m_item_icon = null;
		}
		if (this.LockInfoWindow != null)
		{
			UnityEngine.Object.Destroy(this.LockInfoWindow);
			this.LockInfoWindow = null;
		}
		base.OnDestroy();
	}

	protected override void Awake()
	{
		base.Awake();
		StoryMgr instance = TSingleton<StoryMgr>.getInstance;
		GameObject gameObject = GameObject.Find("Instance");
		this.m_instance = gameObject.GetComponent<StSubSl>();
		this.data = instance.sub_storyinfo;
		this.stSubTypeInfo = this.data.types[instance.substory_main_idx];
		this.stSubSectionInfo = this.stSubTypeInfo.sections[instance.substory_cha_idx];
		Transform transform = this.m_instance.StSubSlSubList.transform.Find("DynamicPicker");
		if (transform != null)
		{
			this.sSubList = transform.GetComponent<DynamicPicker>();
			transform = null;
		}
		this.panelList.Add("ListBase04_00");
		this.panelList.Add("ListBase04_01");
		this.panelList.Add("ListBase04_02");
		this.panelList.Add("StSubSl_Mode00");
		this.panelList.Add("StSubSl_Mode01");
		this.label_LabelText.gameObject.SetActive(false);
		if (this.m_card_icon == null)
		{
			// A card icon that finishes loading after one is already held is destroyed, so the row
			// keeps a single card icon.
			UIMgr.create2DAsync("Card/Card20_00", this.link_Link_Card.transform, delegate(GameObject obj)
			{
				if (obj == null)
				{
					return;
				}
				if (this.m_card_icon != null)
				{
					UnityEngine.Object.Destroy(obj);
				}
				else
				{
					this.m_card_icon = obj.GetComponent<CardIcon20_00>();
					this.m_card_icon.collider.enabled = false;
					// Turning the icon object off and on after each load makes Unity run its
					// disable and enable handlers again.
					this.m_card_icon.notifyLoad += delegate
					{
						this.m_card_icon.gameObject.SetActive(false);
						this.m_card_icon.gameObject.SetActive(true);
					};
					// If updateItem already ran while the icons were missing, the stored reward is
					// applied here instead.
					if (this.m_reward_info != null)
					{
						RewardDispSetter.SetCardIcon(this.m_reward_info, this.m_card_icon, false);
					}
				}
			}, this);
		}
		if (this.m_item_icon == null)
		{
			UIMgr.create2DAsync("Item/Item10_01", this.link_Link_Item.transform, new Action<GameObject>(this.onItemComplete), this);
		}
	}

	public override void notifyClick(bool b)
	{
		base.notifyClick(b);
		if (b)
		{
			StoryMgr instance = TSingleton<StoryMgr>.getInstance;
			instance.substory_sub_idx = (int)this.index;
		}
		this.PanelSelect();
	}

	public override void notifySelect(bool b)
	{
		base.notifySelect(b);
		if (b)
		{
			StoryMgr instance = TSingleton<StoryMgr>.getInstance;
			instance.substory_sub_idx = (int)this.index;
		}
		this.PanelSelect();
	}

	protected override bool updateItem()
	{
		StoryMgr instance = TSingleton<StoryMgr>.getInstance;
		// Rows beyond the section's story count return false and are not shown.
		if ((int)this.m_index >= this.stSubSectionInfo.stories.Length)
		{
			return false;
		}
		// Marks and icons are reset on every update because picker rows are reused for different
		// stories.
		this.bonusMark.SetActive(true);
		this.bonusGet.SetActive(false);
		this.New_icon.SetActive(false);
		this.Clear_icon.SetActive(false);
		int state_flag = this.stSubSectionInfo.stories[(int)this.m_index].state_flag;
		this.SetLabelStName(this.stSubSectionInfo.stories[(int)this.m_index].title);
		// When flag test 2 holds, the base is hidden and the lock info button is shown instead,
		// with New and Clear left off.
		if (Global.bit_and(state_flag, 2))
		{
			this.base_BtBase.gameObject.SetActive(false);
			this.btn_LockInfoBtn.gameObject.SetActive(true);
		}
		else
		{
			this.base_BtBase.gameObject.SetActive(true);
			if (Global.bit_and(state_flag, 3))
			{
				this.base_BtBase.spriteName = this.panelList[4];
			}
			else
			{
				this.base_BtBase.spriteName = this.panelList[3];
			}
			this.btn_LockInfoBtn.gameObject.SetActive(false);
			// Flag test 1 shows Clear and swaps bonusMark for bonusGet.
			if (Global.bit_and(state_flag, 1))
			{
				this.Clear_icon.SetActive(true);
				this.bonusMark.SetActive(false);
				this.bonusGet.SetActive(true);
			}
			else if (Global.bit_and(state_flag, 0))
			{
				this.New_icon.SetActive(true);
			}
		}
		// The reward and the highlight are set for locked rows as well.
		this.SetReward();
		this.PanelSelect();
		return true;
	}

	private void SetReward()
	{
		this.m_reward_info = this.stSubSectionInfo.stories[(int)this.m_index].feature_reward;
		// SetRewardDisp runs only once both icons exist; until then, the load callbacks apply
		// m_reward_info.
		if (this.m_item_icon != null && this.m_card_icon != null)
		{
			RewardDispSetter.SetRewardDisp(this.m_reward_info, this.m_item_icon, this.m_card_icon, false);
		}
		// Reward types 6 and 13 show the card link, 8 and 10 show the item link, and other types
		// hide the bonus; for example, type 10 turns on bonus and link_Link_Item and turns off
		// link_Link_Card.
		int type = this.m_reward_info.type;
		if (type != 6)
		{
			if (type != 13)
			{
				if (type != 8)
				{
					if (type != 10)
					{
						this.bonus.SetActive(false);
						this.link_Link_Item.SetActive(false);
						this.link_Link_Card.SetActive(false);
					}
					else
					{
						this.bonus.SetActive(true);
						this.link_Link_Item.SetActive(true);
						this.link_Link_Card.SetActive(false);
					}
				}
				else
				{
					this.bonus.SetActive(true);
					this.link_Link_Item.SetActive(true);
					this.link_Link_Card.SetActive(false);
				}
			}
			else
			{
				this.bonus.SetActive(true);
				this.link_Link_Item.SetActive(false);
				this.link_Link_Card.SetActive(true);
			}
		}
		else
		{
			this.bonus.SetActive(true);
			this.link_Link_Item.SetActive(false);
			this.link_Link_Card.SetActive(true);
		}
	}

	private void onItemComplete(GameObject obj)
	{
		if (obj == null)
		{
			return;
		}
		// A second item icon is destroyed and the held one kept, and the stored reward is still
		// applied to the held icon.
		if (this.m_item_icon != null)
		{
			UnityEngine.Object.Destroy(obj);
		}
		else
		{
			this.m_item_icon = obj.GetComponent<ItemIcon10_01>();
			this.m_item_icon.collider.enabled = false;
		}
		if (this.m_reward_info != null)
		{
			RewardDispSetter.SetItemIcon(this.m_reward_info, this.m_item_icon);
		}
	}

	private void PanelSelect()
	{
		int state_flag = this.stSubSectionInfo.stories[(int)this.m_index].state_flag;
		// The flag-2 check comes before selection, so such a row gets ListBase04_02 even when it
		// is the picker's selected index.
		if (Global.bit_and(state_flag, 2))
		{
			this.btn_Base.spriteName = this.panelList[2];
		}
		else if (this.m_index == this.sSubList.item_select_index)
		{
			this.btn_Base.spriteName = this.panelList[1];
		}
		else
		{
			this.btn_Base.spriteName = this.panelList[0];
		}
	}

	private void SetLabelStName(string name)
	{
		this.label_LabelStName.gameObject.SetActive(true);
		this.label_LabelStName.text = name;
	}

	public void onEdit()
	{
		this.SetLockInfoWindow();
	}

	private void SetLockInfoWindow()
	{
		// A new window is requested on every call and built under anchor C.
		UIMgr.create2DAsync("Cmn_Window06", Global.getAnchor(Global.ANCHOR.C).transform, new Action<GameObject>(this.onLockWindowComplete), this);
	}

	private void onLockWindowComplete(GameObject obj)
	{
		// The window is stored before the null check so OnDestroy can remove it, and a window
		// without CmnWindow06 is destroyed at once.
		this.LockInfoWindow = obj;
		if (this.LockInfoWindow == null)
		{
			return;
		}
		CmnWindow06 component = this.LockInfoWindow.GetComponent<CmnWindow06>();
		if (component == null)
		{
			UnityEngine.Object.Destroy(this.LockInfoWindow);
			return;
		}
		// The center button destroys the whole window object rather than closing it.
		component.onCenterButtonFunc += delegate
		{
			Debug.Log("centerButton");
			UnityEngine.Object.Destroy(this.LockInfoWindow);
		};
		component.SetTitleText(StrTable.getString(111, 10, 20));
		// The body text is the unlock_text of this row's story, passed through convTag.
		component.SetBodyText(StrTable.convTag(this.stSubSectionInfo.stories[(int)this.m_index].unlock_text));
		component.SetCenterButtonText(StrTable.getString(100, 0, 12));
		component.Open();
	}
}
