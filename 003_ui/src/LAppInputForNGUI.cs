/*
 * Turns press, release and drag messages on this object into events carrying the InputMgr position
 * at index 0. Start sizes the BoxCollider to the UI screen, and Clear drops every subscriber.
 */
using System;
using UnityEngine;

public class LAppInputForNGUI : INSMonoBehaviour {
    public event Action<Vector3> OnPressTouch;
    public event Action<Vector3> OnReleaseTouch;
    public event Action<Vector3> OnMoveTouch;

    private void Start() {
        var collider = base.collider as BoxCollider;
        // Only width and height change; the existing z depth is kept.
        collider.size = new Vector3(Global.UISCREEN_W, Global.UISCREEN_H, collider.size.z);
    }

    /// <summary>
    /// A true flag raises the press event and a false flag raises the release event, each only when
    /// it has a subscriber.
    /// </summary>
    private void OnPress(bool is_pressed) {
        if (is_pressed && OnPressTouch != null) {
            OnPressTouch(TSingleton<InputMgr>.Instance.getOrgPos(0));
        } else if (!is_pressed && OnReleaseTouch != null) {
            OnReleaseTouch(TSingleton<InputMgr>.Instance.getOrgPos(0));
        }
    }

    private void OnDrag() {
        if (OnMoveTouch != null) {
            OnMoveTouch(TSingleton<InputMgr>.Instance.getOrgPos(0));
        }
    }

    public void Clear() {
        OnPressTouch   = null;
        OnReleaseTouch = null;
        OnMoveTouch    = null;
    }
}
