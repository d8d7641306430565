/*
 * Checks the current DeckSl selection before confirming it: a locked arthur type, a missing deck
 * or a deck that fails HasCardOfAll shows an error window instead. A valid selection is applied
 * and click_callback is raised. The error window is created once in Awake, kept hidden, and
 * destroyed in OnDestroy.
 */
using System;
using UnityEngine;
using ui.cmn;

public class DeckSlOkBtn : UI_InOutObject
{
	public event Action click_callback;

	protected override void OnDestroy()
	{
		if (this.error_window != null)
		{
			UnityEngine.Object.Destroy(this.error_window.gameObject);
			this.error_window = null;
		}
		base.OnDestroy();
	}

	protected override void Awake()
	{
		base.Awake();
		// The error window is loaded asynchronously and kept hidden. onClick shows no message
		// while error_window is not available.
		UIMgr.create2DAsync("Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N, delegate(GameObject obj)
		{
			if (obj == null)
			{
				return;
			}
			this.error_window = obj.GetComponent<ui.cmn.CmnWindow06>();
			if (this.error_window != null)
			{
				// The title and the single centre button are set once, and the button only closes
				// the window; onClick changes only the body text.
				this.error_window.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 14));
				this.error_window.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12));
				this.error_window.onCenterButtonFunc += delegate
				{
					this.error_window.Close();
				};
			}
			obj.SetActive(false);
		}, this);
	}

	public void onClick()
	{
		DeckSl instance = TSceneBaseBehaviourSingleton<DeckSl>.Instance;
		if (!instance.IsUnlockArthur(instance.selectedArthurType))
		{
			if (this.error_window != null)
			{
				// Each failure shows its own message and returns, so neither ApplySelectData nor
				// the callback runs.
				this.error_window.SetBodyText(StrTable.getString(StrTable.MAIN_ID.DECK, 100, 2));
				this.error_window.Open();
			}
			return;
		}
		proto.DeckInfo deckInfoProxy = instance.GetDeckInfoProxy(instance.selectedArthurType, instance.selectedDeckIndex);
		if (deckInfoProxy == null || !DeckChecker.HasCardOfAll(deckInfoProxy))
		{
			if (this.error_window != null)
			{
				this.error_window.SetBodyText(StrTable.getString(StrTable.MAIN_ID.DECK, 100, 3));
				this.error_window.Open();
			}
			return;
		}
		// The selection is applied before listeners run, so click_callback handlers see the
		// applied data.
		instance.ApplySelectData();
		if (this.click_callback != null)
		{
			this.click_callback();
		}
	}

	private ui.cmn.CmnWindow06 error_window;
}
