/*
 * Turns a held press on a deck card into a card-detail popup. Two UIButtonMessage components on
 * this GameObject send pressCard on press and releaseCard on release, and pressCard and
 * releaseCard swap which one is enabled. pressCard forwards the press to the deck list and
 * switches Update into polling mode. Once input has been held 0.3 seconds, with the deck screen
 * open and no detail window showing, that mode opens the detail window for the child card image
 * and then runs the release path itself. notifyScroll returns to the idle mode.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DeckListCardControl : INSMonoBehaviour
{
	private ui.common.DeckList m_deck_list;

	enum UPDATE_TYPE
	{
		press,
		none,
	}

	private UIButtonMessage m_btn_msg_press;
	private UIButtonMessage m_btn_msg_release;

	private UPDATE_TYPE update_type = UPDATE_TYPE.none;
	/// <summary>
	/// Maps a mode to its per-frame handler. The none mode has no entry, so Update does nothing in
	/// it.
	/// </summary>
	Dictionary<UPDATE_TYPE, Action> updateFunctions = new Dictionary<UPDATE_TYPE, Action>();

	public ui.common.DeckList deck_list
	{
		set
		{
			m_deck_list = value;
		}
	}

	private UIButtonMessage btn_msg_press
	{
		get
		{
			// Created on first access, so the press message only exists after setEnablePress is
			// first called from Start.
			if(m_btn_msg_press == null)
			{
				m_btn_msg_press = gameObject.AddComponent<UIButtonMessage>();
				if(m_btn_msg_press != null)
				{
					m_btn_msg_press.target = gameObject;
					m_btn_msg_press.trigger = UIButtonMessage.Trigger.OnPress;
					m_btn_msg_press.functionName = "pressCard";
				}
			}
			return m_btn_msg_press;
		}
	}


	private UIButtonMessage btn_msg_release
	{
		get
		{
			// Also created lazily; the first setEnableRelease call adds it.
			if(m_btn_msg_release == null)
			{
				m_btn_msg_release = gameObject.AddComponent<UIButtonMessage>();
				if(m_btn_msg_release != null)
				{
					m_btn_msg_release.target = gameObject;
					m_btn_msg_release.trigger = UIButtonMessage.Trigger.OnRelease;
					m_btn_msg_release.functionName = "releaseCard";
				}
			}
			return m_btn_msg_release;
		}
	}

	void Start()
	{
		setEnablePress( true );
		// Until this entry is added, entering press mode has no per-frame effect.
		updateFunctions.Add( UPDATE_TYPE.press, UpdatePress );
	}

	void Update()
	{
		if(updateFunctions.ContainsKey(update_type))
		{
			updateFunctions[update_type]();
		}
	}

	void UpdatePress()
	{
		// The hold time is checked every frame while in press mode; shorter holds leave the
		// release message to end the mode.
		if(TSingleton<InputMgr>.Instance.getPressTime() >= 0.3f)
		{

			if(!TSceneBaseBehaviourSingleton<DeckSl>.Instance.isOpen)
				return;
			if(!TSceneBaseBehaviourSingleton<CardDetail>.Instance.is_hide)
				return;
            // Without a card image under this object there is no card to show, so the hold keeps
            // polling.
            var component = gameObject.GetComponentInChildren<ui.common.CardImage>();
			if(component == null)
			{
				return;
			}
			// Closing the detail window makes the deck list redraw its items, picking up any
			// change made in the window.
			TSceneBaseBehaviourSingleton<CardDetail>.Instance.set_window_close_callback = ()=> 
            {
                m_deck_list.updateItems();
            };
			TSceneBaseBehaviourSingleton<CardDetail>.Instance.setParam( component.info, false, TSceneBaseBehaviourSingleton<DeckSl>.Instance.selectedArthurType, TSceneBaseBehaviourSingleton<DeckSl>.Instance.selectedJobType );
			TSceneBaseBehaviourSingleton<CardDetail>.Instance.openWindow(CardDetail.DecisionButtonType.None, true, 0, CardDetail.BackButtonType.Return);
			// Running the release path here resets both messages and leaves press mode, so one
			// hold opens the popup only once.
			releaseCard();
		}
	}

	void ChangeUpdate( UPDATE_TYPE type )
	{
		update_type = type;
	}

	/// <summary>
	/// Disabling the press message stops repeated presses, and enabling release lets the lift end
	/// the hold. Nothing happens if no deck list was assigned.
	/// </summary>
	void pressCard() 
	{
		if(m_deck_list != null)
		{
			m_deck_list.sendPressEvent();
			setEnablePress(false);
			setEnableRelease(true);
			ChangeUpdate( UPDATE_TYPE.press );
		}
	}

	void releaseCard()
	{
		// The release event goes out only when a deck list exists, but the buttons and mode are
		// always reset.
		if(m_deck_list != null)
		{
			m_deck_list.sendReleaseEvent();
		}
		setEnablePress( true );
		setEnableRelease( false );
		ChangeUpdate( UPDATE_TYPE.none );
	}


	void setEnablePress(bool is_enabled)
	{
		if(btn_msg_press != null)
		{
			btn_msg_press.enabled = is_enabled;
		}
	}

	void setEnableRelease( bool is_enabled )
	{
		if(btn_msg_release != null)
		{
			btn_msg_release.enabled = is_enabled;
		}
	}

	public void notifyScroll()
	{
		// After a scroll both messages stay enabled and the long-press polling stops, so a scroll
		// never opens the popup.
		setEnablePress( true );
		setEnableRelease( true );
		ChangeUpdate( UPDATE_TYPE.none );
	}
}
