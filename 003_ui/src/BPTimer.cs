/*
 * Keeps a PointTimer in step with the user's bp. Awake subscribes one handler to two GameMgr
 * user-info events and applies the current user_info at once, and UpdateLocalData copies m_now
 * back into user_info.bp.
 */
using UnityEngine;

public class BPTimer : PointTimer
{
	protected void Awake () {

		TSingleton<GameMgr>.getInstance.onUserInfoReceiveCallback += OnUserInfoReceiveCallback;
		TSingleton<GameMgr>.getInstance.onUserInfoBpReceiveCallback += OnUserInfoReceiveCallback;

		// Applies the user_info already held, so values show before any event fires; a null info
		// is ignored.
		OnUserInfoReceiveCallback(TSingleton<GameMgr>.getInstance.user_info);
	}

	protected override void OnDestroy ()
	{
		if(TSingleton<GameMgr>.getInstance != null)
		{
			TSingleton<GameMgr>.getInstance.onUserInfoReceiveCallback -= OnUserInfoReceiveCallback;
			TSingleton<GameMgr>.getInstance.onUserInfoBpReceiveCallback -= OnUserInfoReceiveCallback;
		}
		base.OnDestroy();
	}

	protected override void UpdateLocalData()
    {
        TSingleton<GameMgr>.getInstance.user_info.bp = m_now;
    }


	private void OnUserInfoReceiveCallback(proto.UserInfo info)
	{
		if (info == null)
		{
			return;
		}

		Set(info.bp, info.bp_max);
		SetTimer(info.bp_next_sec, info.bp_heal_sec);
	}
}
