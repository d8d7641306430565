/*
 * A picker row that shows one section of the sub-story type currently chosen in StoryMgr. Awake
 * finds the StSubSl component on the scene object named "Instance", this row's label and base
 * sprite, the SlotNN sprites under StorySlot and the DynamicPicker under StSubSlChrList.
 * updateItem reads StoryMgr.sub_storyinfo.types[substory_main_idx].sections[m_index] to fill the
 * title, the per-story slot sprites and the New/Clear icons. Clicking or selecting writes the row
 * index into StoryMgr.substory_cha_idx before calling back into StSubSl. PanelSelect then
 * highlights whichever row matches the picker's selected index.
 */
using System.Collections.Generic;
using proto;
using ui.common;
using UnityEngine;
public class StSubSl_ChrListItem : DynamicPickerItem
{
	/// <summary>
	/// StSubSl on the scene object named "Instance"; its StSubSlChrList holds the picker that
	/// PanelSelect compares against.
	/// </summary>
	private StSubSl m_instance;

	private UISprite btnBase;

	private UILabel labelChrName;

	public GameObject New_icon;

	public GameObject Clear_icon;

	public GameObject StorySlot;

	private DynamicPicker sChrList;

	/// <summary>
	/// Sprites are added in Slot01..Slot10 order, skipping any that are not found; story j of a
	/// section is drawn on entry j, so a section must not have more stories than entries here.
	/// </summary>
	private List<UISprite> spriteList = new List<UISprite>();

	/// <summary>
	/// Entry 0 is the unselected row base and entry 1 the selected one, as used by PanelSelect.
	/// </summary>
	private List<string> panelList = new List<string>();

	protected override void Awake()
	{
		base.Awake();
		GameObject gameObject = GameObject.Find("Instance");
		this.m_instance = gameObject.GetComponent<StSubSl>();
		Transform transform = null;
		transform = base.gameObject.transform.FindChild("Label_ChrName");
		if (transform != null)
		{
			this.labelChrName = transform.GetComponent<UILabel>();
			transform = null;
		}
		transform = base.gameObject.transform.FindChild("Base");
		if (transform != null)
		{
			this.btnBase = transform.GetComponent<UISprite>();
			transform = null;
		}
		transform = this.StorySlot.transform.FindChild("Slot01");
		if (transform != null)
		{
			this.spriteList.Add(transform.GetComponent<UISprite>());
			transform = null;
		}
		transform = this.StorySlot.transform.FindChild("Slot02");
		if (transform != null)
		{
			this.spriteList.Add(transform.GetComponent<UISprite>());
			transform = null;
		}
		transform = this.StorySlot.transform.FindChild("Slot03");
		if (transform != null)
		{
			this.spriteList.Add(transform.GetComponent<UISprite>());
			transform = null;
		}
		transform = this.StorySlot.transform.FindChild("Slot04");
		if (transform != null)
		{
			this.spriteList.Add(transform.GetComponent<UISprite>());
			transform = null;
		}
		transform = this.StorySlot.transform.FindChild("Slot05");
		if (transform != null)
		{
			this.spriteList.Add(transform.GetComponent<UISprite>());
			transform = null;
		}
		transform = this.StorySlot.transform.FindChild("Slot06");
		if (transform != null)
		{
			this.spriteList.Add(transform.GetComponent<UISprite>());
			transform = null;
		}
		transform = this.StorySlot.transform.FindChild("Slot07");
		if (transform != null)
		{
			this.spriteList.Add(transform.GetComponent<UISprite>());
			transform = null;
		}
		transform = this.StorySlot.transform.FindChild("Slot08");
		if (transform != null)
		{
			this.spriteList.Add(transform.GetComponent<UISprite>());
			transform = null;
		}
		transform = this.StorySlot.transform.FindChild("Slot09");
		if (transform != null)
		{
			this.spriteList.Add(transform.GetComponent<UISprite>());
			transform = null;
		}
		transform = this.StorySlot.transform.FindChild("Slot10");
		if (transform != null)
		{
			this.spriteList.Add(transform.GetComponent<UISprite>());
			transform = null;
		}
		transform = this.m_instance.StSubSlChrList.transform.Find("DynamicPicker");
		if (transform != null)
		{
			this.sChrList = transform.GetComponent<DynamicPicker>();
			transform = null;
		}
		this.panelList.Add("ListBase11_00");
		this.panelList.Add("ListBase11_01");
	}

	public override void notifyClick(bool b)
	{
		base.notifyClick(b);
		if (b)
		{
			// The index is stored before the StSubSl callback so the panel handler can read which
			// section was picked.
			TSingleton<StoryMgr>.getInstance.substory_cha_idx = (int)this.index;
			Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1f);
			this.m_instance.SubStoryChrPanelClick();
		}
		// Runs whether b is true or false, so a row that stops being the picker's selection also
		// drops its highlight.
		this.PanelSelect();
	}

	public override void notifySelect(bool b)
	{
		base.notifySelect(b);
		if (b)
		{
			// Selection updates the same StoryMgr index as a click but plays no sound and calls
			// the select handler instead.
			TSingleton<StoryMgr>.getInstance.substory_cha_idx = (int)this.index;
			this.m_instance.SubStoryChrPanelSelect();
		}
		this.PanelSelect();
	}

	protected override bool updateItem()
	{
		StoryMgr instance = TSingleton<StoryMgr>.getInstance;
		StorySubShowReceiveData storySubShowReceiveData = instance.sub_storyinfo;
		if (storySubShowReceiveData == null)
		{
			return false;
		}
		// Rows beyond the selected type's section count return false; with 3 sections, m_index 3
		// or more is rejected.
		if ((int)this.m_index >= storySubShowReceiveData.types[instance.substory_main_idx].sections.Length)
		{
			return false;
		}
		StorySubTypeInfo storySubTypeInfo = storySubShowReceiveData.types[instance.substory_main_idx];
		string section_title = storySubTypeInfo.sections[(int)this.m_index].section_title;
		this.labelChrName.text = section_title;
		// Every slot is hidden first so a reused row does not keep slots from a section with more
		// stories.
		for (int i = 0; i < this.spriteList.Count; i++)
		{
			this.spriteList[i].gameObject.SetActive(false);
		}
		for (int j = 0; j < storySubTypeInfo.sections[(int)this.m_index].stories.Length; j++)
		{
			StorySubInfo storySubInfo = storySubTypeInfo.sections[(int)this.m_index].stories[j];
			// Only the slots for existing stories are turned back on, each with one of two sprites
			// chosen by Global.bit_and(state_flag, 1).
			if (Global.bit_and(storySubInfo.state_flag, 1))
			{
				this.spriteList[j].gameObject.SetActive(true);
				this.spriteList[j].spriteName = "StSubSl_Clear_01";
			}
			else
			{
				this.spriteList[j].gameObject.SetActive(true);
				this.spriteList[j].spriteName = "StSubSl_Clear_00";
			}
		}
		// A result of 0 shows only the New icon, 1 shows only the Clear icon, and any other value
		// hides both.
		switch (instance.subStoryChrState(storySubTypeInfo.sections[(int)this.m_index]))
		{
		case 0:
			this.New_icon.SetActive(true);
			this.Clear_icon.SetActive(false);
			break;
		case 1:
			this.New_icon.SetActive(false);
			this.Clear_icon.SetActive(true);
			break;
		default:
			this.New_icon.SetActive(false);
			this.Clear_icon.SetActive(false);
			break;
		}
		this.PanelSelect();
		return true;
	}

	private void PanelSelect()
	{
		// The highlight comes from the picker's selected index, not from the click flag, so
		// exactly the picker's chosen row gets panelList[1].
		if (this.m_index == this.sChrList.item_select_index)
		{
			this.btnBase.spriteName = this.panelList[1];
		}
		else
		{
			this.btnBase.spriteName = this.panelList[0];
		}
	}
}
