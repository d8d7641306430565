/*
 * Turns press and release on a skill-list card into a long press that opens CardDetail for the
 * card's CardImage. Two UIButtonMessage components are added lazily and call pressCard and
 * releaseCard by name. pressCard switches the per-frame update to UpdatePress, and releaseCard or
 * a scroll switches it back to none, which has no registered function, so Update then does
 * nothing. Only one of the two messages is enabled at a time, except after notifyScroll, which
 * enables both.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillListCardControl : INSMonoBehaviour
{
	public ui.common.SkillList skill_list
	{
		set
		{
			this.m_skill_list = value;
		}
	}

	/// <summary>
	/// Created on first access, so setEnablePress must read this property before it uses the
	/// backing field.
	/// </summary>
	private UIButtonMessage btn_msg_press
	{
		get
		{
			if (this.m_btn_msg_press == null)
			{
				this.m_btn_msg_press = this.gameObject.AddComponent<UIButtonMessage>();
				if (this.m_btn_msg_press != null)
				{
					this.m_btn_msg_press.target = this.gameObject;
					this.m_btn_msg_press.trigger = UIButtonMessage.Trigger.OnPress;
					this.m_btn_msg_press.functionName = "pressCard";
				}
			}
			return this.m_btn_msg_press;
		}
	}

	private UIButtonMessage btn_msg_release
	{
		get
		{
			if (this.m_btn_msg_release == null)
			{
				this.m_btn_msg_release = this.gameObject.AddComponent<UIButtonMessage>();
				if (this.m_btn_msg_release != null)
				{
					this.m_btn_msg_release.target = this.gameObject;
					this.m_btn_msg_release.trigger = UIButtonMessage.Trigger.OnRelease;
					this.m_btn_msg_release.functionName = "releaseCard";
				}
			}
			return this.m_btn_msg_release;
		}
	}

	private void Start()
	{
		this.setEnablePress(true);
		// Only press mode is registered; Update checks for the key, so none runs nothing.
		this.updateFunctions.Add(UPDATE_TYPE.press, new System.Action(this.UpdatePress));
	}

	private void Update()
	{
		if (this.updateFunctions.ContainsKey(this.update_type))
		{
			this.updateFunctions[this.update_type]();
		}
	}

	private void UpdatePress()
	{
		// Nothing happens until the press has lasted 0.3 seconds, and nothing happens if
		// CardDetail is already showing or the card has no CardImage.
		if (TSingleton<InputMgr>.Instance.getPressTime() < 0.3f)
		{
			return;
		}
		if (!TSceneBaseBehaviourSingleton<CardDetail>.Instance.is_hide)
		{
			return;
		}
		ui.common.CardImage componentInChildren = this.gameObject.GetComponentInChildren<ui.common.CardImage>();
		if (componentInChildren == null)
		{
			return;
		}
		// Closing the detail window refreshes every skill list item.
		TSceneBaseBehaviourSingleton<CardDetail>.Instance.set_window_close_callback = delegate
		{
			this.m_skill_list.updateItems();
		};
		TSceneBaseBehaviourSingleton<CardDetail>.Instance.setParam(componentInChildren.info, false, TSceneBaseBehaviourSingleton<DeckSl>.Instance.selectedArthurType, TSceneBaseBehaviourSingleton<DeckSl>.Instance.selectedJobType);
		TSceneBaseBehaviourSingleton<CardDetail>.Instance.openWindow(CardDetail.DecisionButtonType.None, true, 0, CardDetail.BackButtonType.Return);
		// Releasing right after opening ends press mode, so the detail window opens once per
		// press.
		this.releaseCard();
	}

	private void ChangeUpdate(UPDATE_TYPE type)
	{
		this.update_type = type;
	}

	private void pressCard()
	{
		// Without a skill list the press is ignored and press mode is not entered.
		if (this.m_skill_list == null)
		{
			return;
		}
		this.m_skill_list.sendPressEvent();
		this.setEnablePress(false);
		this.setEnableRelease(true);
		this.ChangeUpdate(UPDATE_TYPE.press);
	}

	private void releaseCard()
	{
		if (this.m_skill_list != null)
		{
			this.m_skill_list.sendReleaseEvent();
		}
		this.setEnablePress(true);
		this.setEnableRelease(false);
		this.ChangeUpdate(UPDATE_TYPE.none);
	}

	private void setEnablePress(bool is_enabled)
	{
		if (this.btn_msg_press == null)
		{
			return;
		}
		this.m_btn_msg_press.enabled = is_enabled;
	}

	private void setEnableRelease(bool is_enabled)
	{
		if (this.btn_msg_release == null)
		{
			return;
		}
		this.m_btn_msg_release.enabled = is_enabled;
	}

	public void notifyScroll()
	{
		// A scroll cancels press mode, so dragging the list never turns into a long press.
		this.setEnablePress(true);
		this.setEnableRelease(true);
		this.ChangeUpdate(UPDATE_TYPE.none);
	}

	private ui.common.SkillList m_skill_list;

	private UIButtonMessage m_btn_msg_press;

	private UIButtonMessage m_btn_msg_release;

	private enum UPDATE_TYPE
	{
		press,
		none
	}

	private SkillListCardControl.UPDATE_TYPE update_type = SkillListCardControl.UPDATE_TYPE.none;

	private Dictionary<SkillListCardControl.UPDATE_TYPE, System.Action> updateFunctions = new Dictionary<SkillListCardControl.UPDATE_TYPE, System.Action>();
}
