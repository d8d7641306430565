/*
 * Turns this object to a target rotation over a given number of seconds, or back to the facing it
 * had at Awake. ChangeRotate records the start facing and sets the mode to rotate; Update calls
 * the action stored for that mode, and UpdateRotate interpolates until time runs out, snaps to the
 * target and sets the mode back to none. The action table is filled in Start, so before then
 * Update does nothing.
 */
using UnityEngine;

public class ModelRotateControl : MonoBehaviour
{
    private enum UPDATE_TYPE
    {
        rotate,
        none,
    };
    private System.Action[] m_updateFunctions = null;
    private UPDATE_TYPE update_type = UPDATE_TYPE.none;
    private float rotate_sec = 0;
    private float update_time = 0;

    private Quaternion forward_front = Quaternion.identity;
    private Quaternion forward_start = Quaternion.identity;
    private Quaternion forward_end = Quaternion.identity;

    private System.Action[] updateFunctions
    {
        get {
            if (m_updateFunctions == null) {
                // The table has (int)none entries, one slot for rotate; none has no slot, which is
                // why Update checks for none before indexing.
                m_updateFunctions = new System.Action[(int)UPDATE_TYPE.none];
                for (int i = 0; i < (int)UPDATE_TYPE.none; ++i) {
                    m_updateFunctions[i] = null;
                }
            }
            return m_updateFunctions;
        }
    }

    // Use this for initialization
    void Awake()
    {
        // LookRotation rebuilds the rotation from forward and world up, so any roll is not kept in
        // the stored front facing.
        forward_front = Quaternion.LookRotation(transform.forward);
    }

    // Use this for initialization
    void Start()
    {
        if (null != updateFunctions) {
            m_updateFunctions[(int)UPDATE_TYPE.rotate] = UpdateRotate;
        }
    }

    void Update()
    {
        if (null != m_updateFunctions)
        {
            if (UPDATE_TYPE.none != update_type)
            {
                if (null != m_updateFunctions[(int)update_type])
                {
                    m_updateFunctions[(int)update_type]();
                }
            }
        }
    }

    // 回転中
    void UpdateRotate()
    {
        update_time += Time.deltaTime;
        if (rotate_sec <= 0 || update_time >= rotate_sec) {
            transform.rotation = forward_end;
            ChangeUpdate(UPDATE_TYPE.none);
            return;
        }
        // With rotate_sec 0.5, after 0.25 s t is 0.5 and the rotation sits halfway between start
        // and end.
        float t = update_time / rotate_sec;
        transform.rotation = Quaternion.Lerp(forward_start, forward_end, t);
    }

    // update関数切り替え
    void ChangeUpdate(UPDATE_TYPE type)
    {
        update_type = type;
    }

    // 回転設定
    public void ChangeRotate(Quaternion q_end, float sec)
    {
        // A zero or negative duration snaps to the target at once and cancels any rotation in
        // progress.
        if (sec <= 0) {
            transform.rotation = q_end;
            ChangeUpdate(UPDATE_TYPE.none);
            return;
        }
        forward_start = Quaternion.LookRotation(transform.forward);
        forward_end = q_end;
        rotate_sec = sec;

        update_time = 0;
        ChangeUpdate(UPDATE_TYPE.rotate);
    }

    // 正面に回転設定
    public void ChangeRotateFront(float sec)
    {
        ChangeRotate(forward_front, sec);
    }
}
