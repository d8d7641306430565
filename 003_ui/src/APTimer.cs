/*
 * Keeps a PointTimer in step with the user's ap. Awake subscribes one handler to two GameMgr
 * user-info events and applies the current user_info at once, and UpdateLocalData copies m_now
 * back into user_info.ap.
 */
using UnityEngine;

public class APTimer : PointTimer
{
	protected void Awake () {

		TSingleton<GameMgr>.getInstance.onUserInfoReceiveCallback += OnUserInfoReceiveCallback;
		TSingleton<GameMgr>.getInstance.onUserInfoApReceiveCallback += OnUserInfoReceiveCallback;

		// Applies the user_info already held, so values show before any event fires; a null info
		// is ignored.
		OnUserInfoReceiveCallback(TSingleton<GameMgr>.getInstance.user_info);
	}

	protected override void OnDestroy ()
	{
		if(TSingleton<GameMgr>.getInstance != null)
		{
			TSingleton<GameMgr>.getInstance.onUserInfoReceiveCallback -= OnUserInfoReceiveCallback;
			TSingleton<GameMgr>.getInstance.onUserInfoApReceiveCallback -= OnUserInfoReceiveCallback;
		}
		base.OnDestroy();
	}

	protected override void UpdateLocalData()
    {
        TSingleton<GameMgr>.getInstance.user_info.ap = m_now;
    }


	private void OnUserInfoReceiveCallback(proto.UserInfo info)
	{
		if (info == null)
		{
			return;
		}

		Set(info.ap, info.ap_max);
		SetTimer(info.ap_next_sec, info.ap_heal_sec);
	}
}
