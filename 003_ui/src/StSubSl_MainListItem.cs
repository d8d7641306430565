/*
 * A picker row that shows one sub-story type from StoryMgr.sub_storyinfo.types[m_index]. It labels
 * the row through a string table entry picked by the type number and shows New or Clear icons from
 * StoryMgr.subStoryMainState. A click records the row index in StoryMgr.substory_main_idx, plays
 * the decide sound and calls StSubSl.SubStoryMainPanelClick. PanelSelect highlights the row
 * matching the picker under StSubSlMainList.
 */
using proto;
using System.Collections.Generic;
using ui.common;
using UnityEngine;
public class StSubSl_MainListItem : DynamicPickerItem
{
	private StSubSl m_instance;

	private UISprite btnBase;

	private UILabel labelText;

	public GameObject New_icon;

	public GameObject Clear_icon;

	private DynamicPicker sMainList;

	private List<string> panelList = new List<string>();

	protected override void Awake()
	{
		base.Awake();
		GameObject gameObject = GameObject.Find("Instance");
		this.m_instance = gameObject.GetComponent<StSubSl>();
		Transform transform = base.gameObject.transform.FindChild("Label_Text");
		if (transform != null)
		{
			this.labelText = transform.GetComponent<UILabel>();
			transform = null;
		}
		transform = base.gameObject.transform.FindChild("Base");
		if (transform != null)
		{
			this.btnBase = transform.GetComponent<UISprite>();
			transform = null;
		}
		transform = this.m_instance.StSubSlMainList.transform.Find("DynamicPicker");
		if (transform != null)
		{
			this.sMainList = transform.GetComponent<DynamicPicker>();
			transform = null;
		}
		// Entry 0 is the unselected base sprite and entry 1 the selected one.
		this.panelList.Add("ListBase11_00");
		this.panelList.Add("ListBase11_01");
	}

	public override void notifyClick(bool b)
	{
		base.notifyClick(b);
		if (b)
		{
			TSingleton<StoryMgr>.getInstance.substory_main_idx = (int)this.index;
			Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1f);
			this.m_instance.SubStoryMainPanelClick();
		}
		this.PanelSelect();
	}

	public override void notifySelect(bool b)
	{
		base.notifySelect(b);
		// Selection only records the type index; unlike a click, it plays no sound and makes no
		// StSubSl call.
		if (b)
		{
			TSingleton<StoryMgr>.getInstance.substory_main_idx = (int)this.index;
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
		// Each row maps to one entry of types; with 4 types, m_index 4 or more returns false.
		if ((int)this.m_index >= storySubShowReceiveData.types.Length)
		{
			return false;
		}
		StorySubTypeInfo storySubTypeInfo = storySubShowReceiveData.types[(int)this.m_index];
		string text = string.Empty;
		int type = storySubTypeInfo.type;
		// Types 0 to 3 pick string 0 to 3 of group 111/40, so type 2 reads getString(111, 40, 2),
		// while any other type leaves the label empty.
		if (type != 0)
		{
			if (type != 1)
			{
				if (type != 2)
				{
					if (type == 3)
					{
						text = StrTable.getString(111, 40, 3);
					}
				}
				else
				{
					text = StrTable.getString(111, 40, 2);
				}
			}
			else
			{
				text = StrTable.getString(111, 40, 1);
			}
		}
		else
		{
			text = StrTable.getString(111, 40, 0);
		}
		this.labelText.text = text;
		// State 0 shows only New, 1 only Clear, and anything else hides both.
		switch (instance.subStoryMainState(storySubTypeInfo))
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
		if (this.m_index == this.sMainList.item_select_index)
		{
			this.btnBase.spriteName = this.panelList[1];
		}
		else
		{
			this.btnBase.spriteName = this.panelList[0];
		}
	}
}
