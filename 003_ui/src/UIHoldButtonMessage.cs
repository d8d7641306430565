/*
 * Sends a named message to a target object once a hold condition has lasted holdtime seconds,
 * using NGUI's OnHover, OnPress and OnDrag events. In OnPress mode the message goes out while the
 * press is still held; in OnRelease mode it goes out on release if the press lasted long enough;
 * in OnMouseOver mode it goes out after hovering that long. The event handlers only set the
 * holding and send flags. Update adds up the held time and fires Send once, then resets, so a
 * single hold sends at most one message.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Extention/Interaction/HoldButton Message")]
public class UIHoldButtonMessage : MonoBehaviour
{
    public enum Trigger
    {
        OnMouseOver,
        OnPress,
        OnRelease
    }
    //组件作用的对象
    public GameObject target;

    //要触发的方法
    public string functionName;

    //是否包含子结点
    public bool includeChildren = false;

    /// <summary>
    /// With 0, a send happens on the first Update after the condition is armed.
    /// </summary>
    public float holdtime;//长按时间

    public Trigger trigger = Trigger.OnPress; //触发方法

    private bool mIsHolding = false;//判断是否开始计算时间
   
    private bool mIsSend=false;//判断是否需要发送
    private float mPresstime=0;//当前时间
    private float mHoldtime_ct=0;//计算按住的时长


    void Start()
    {
        mHoldtime_ct = 0f;
        mPresstime = Time.time;
    }

    void Update()
    {
        if(mIsHolding)
        {
            // Adds the time since the previous Update or event; at 60 fps each frame adds about
            // 0.0167 s.
            mHoldtime_ct += Time.time - mPresstime;
            mPresstime = Time.time;
        }
        else if (!mIsSend || mHoldtime_ct < holdtime)
        {
            // The count resets when not holding, unless a send is armed and the count already
            // reached holdtime; in OnRelease mode a short press is discarded here.
            mHoldtime_ct = 0;
        }
        
        //是否开始发送消息
        if (mIsSend && mHoldtime_ct >= holdtime)
        {
            Dbg.Log("HoldTime:" + mHoldtime_ct);
            // Clearing the flags before Send makes the message fire once per hold.
            mIsHolding = false;
            mIsSend = false;
            mHoldtime_ct = 0f;
            Send();
        }
    }

    void OnHover(bool isOver)
    {
        if (enabled)
        {
            if (isOver &&  trigger == Trigger.OnMouseOver)
            {
                mIsHolding = true;
                mIsSend = true;
                Dbg.Log("HoldTime_begin: on_Hover");
            }
            else if(!isOver)
            {
                // Hovering out cancels a pending hold in every trigger mode, including OnPress and
                // OnRelease.
                mIsHolding = false;
                mIsSend = false;
                Dbg.Log("HoldTime_stop: HoverOut");
            }
            mPresstime = Time.time;
            mHoldtime_ct = 0f;
        }
    }

    void OnPress (bool isPressed)
    {
        if (enabled)
        {
            //按键触发时的状态
            if (isPressed && trigger == Trigger.OnPress)
            {
                mIsHolding = true;
                mIsSend = true;
                mHoldtime_ct = 0f;
                Dbg.Log("HoldTime_begin: on_press");
            }
            //释放触发时的状态
            else if(isPressed && trigger==Trigger.OnRelease)
            {
                mIsHolding = true;
                mIsSend = false;//此时不能发送 
                mHoldtime_ct = 0f;
                Dbg.Log("HoldTime_begin: on_release");

            }
            else if(!isPressed && trigger==Trigger.OnRelease)
            {
                // The count from the press is kept, and Update decides whether it reached
                // holdtime.
                mIsHolding = false;
                mIsSend = true;
                Dbg.Log("HoldTime_stop: on_release");
            }
            //非长按触发时，完全释放为不发送
            else if(!isPressed)
            {
                mIsHolding = false;
                mIsSend = false;
                mHoldtime_ct = 0f;
                Dbg.Log("HoldTime_stop: release");
            }
            // Restarting the clock here keeps the time before this event out of the count.
            mPresstime = Time.time;
        }
    }


    void OnDrag(Vector2 delta)
    {
        // Dragging with a positive y delta cancels the hold; other drags leave it running.
        if(delta.y>0)
        {
            mIsHolding = false;
            mIsSend = false;
            mHoldtime_ct = 0f;
            mPresstime = Time.time;
        }
    }

    void Send()
    {
        if (string.IsNullOrEmpty(functionName)) return;
        // A missing target is replaced by this object and stays set afterwards.
        if (target == null) target = gameObject;

        if (includeChildren)
        {
            // GetComponentsInChildren includes the target itself, so the target also receives the
            // message.
            Transform[] transforms = target.GetComponentsInChildren<Transform>();

            for (int i = 0, imax = transforms.Length; i < imax; ++i)
            {
                Transform t = transforms[i];
                // The sender object is passed as the argument, and objects without a matching
                // method are skipped silently.
                t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }
}
