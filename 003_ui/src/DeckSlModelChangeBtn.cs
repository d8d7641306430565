/*
 * A button that opens the model-change window for the arthur type selected in DeckSl, and only
 * appears when an unlock flag is set. Its first click loads the window asynchronously and keeps
 * it, so later clicks reopen the same window, which OnDestroy destroys.
 */
using System;
using ui.cmn;
using UnityEngine;

public class DeckSlModelChangeBtn : UI_InOutObject
{
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void OnDestroy()
	{
		if (this.m_model_change_window != null)
		{
			UnityEngine.Object.Destroy(this.m_model_change_window.gameObject);
			this.m_model_change_window = null;
		}
		base.OnDestroy();
	}

	public override void Open(Action callback = null)
	{
		proto.HomeNotificationInfo notification_info = TSingleton<GameMgr>.getInstance.notification_info;
		// Open does nothing unless the mask bit is set in the home notification's
		// unlock_feature_flag.
		bool flag = (notification_info.unlock_feature_flag & 536870912L) != 0L;
		if (!flag)
		{
			return;
		}
		base.Open(callback);
	}

	private void onClick()
	{
		if (this.m_model_change_window == null)
		{
			// A wall is created before the load and cleared in the callback, whether or not the
			// load worked.
			TSingleton<ScreenEffectMgr>.getInstance.createWall();
			UIMgr.create2DAsync("Cmn_WindowModelChange", Global.getAnchor(Global.ANCHOR.C).transform, delegate(GameObject obj)
			{
				TSingleton<ScreenEffectMgr>.getInstance.clearCreateWall();
				if (obj == null)
				{
					return;
				}
				// A loaded object that lacks CmnModelChangeWindow is destroyed, so the field stays
				// null and the next click tries the load again.
				obj.SetActive(false);
				this.m_model_change_window = obj.GetComponent<ui.cmn.CmnModelChangeWindow>();
				if (this.m_model_change_window == null)
				{
					UnityEngine.Object.Destroy(obj);
					return;
				}
				this.m_model_change_window.Initialize();
				this.m_model_change_window.open(TSceneBaseBehaviourSingleton<DeckSl>.Instance.selectedArthurType);
			}, this);
			return;
		}
		this.m_model_change_window.open(TSceneBaseBehaviourSingleton<DeckSl>.Instance.selectedArthurType);
	}

	[SerializeField]
	private UITexture m_icon_tex;

	protected CmnModelChangeWindow m_model_change_window;
}
