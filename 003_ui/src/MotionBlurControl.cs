/*
 * Ramps the blurAmount of a MotionBlur component linearly over time. StartBlur enables the effect
 * and ramps to a target; EndBlur ramps to zero and passes EndCallback, which disables the effect
 * when the ramp finishes. Update calls the handler registered for the current state, and only
 * change has one, so the none state does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MotionBlurControl : INSMonoBehaviour
{
    private enum UPDATE_TYPE
    {
        change,
        none,
    }

    [SerializeField]
    private MotionBlur motion_blur = null;

    private Action end_callback = null;

    private float start_amount;
    private float end_amount;
    private float change_sec;
    private float update_time;

    private UPDATE_TYPE update_type = UPDATE_TYPE.none;
    private Dictionary<UPDATE_TYPE, Action> updateFunctions = new Dictionary<UPDATE_TYPE, Action>();


    public void StartBlur( float amount, float sec )
    {
        SetEnable(true);
        ChangeAmount(amount, sec, null);
    }
    public void EndBlur( float sec )
    {
        ChangeAmount(0f, sec, EndCallback);
    }
    
    public void Start()
    {
        // Blur starts at zero, and the change handler is registered here, so ramps begin running
        // only after Start.
        SetAmount(0f);
        updateFunctions.Add(UPDATE_TYPE.change, UpdateChange);
    }
    public void Update()
    {
        if( updateFunctions.ContainsKey( update_type ) == true )
        {
            updateFunctions[update_type]();
        }
    }
    private void UpdateChange()
    {
        update_time -= Time.deltaTime;
        // A non-positive duration jumps straight to the target on the next update.
        if( update_time <= 0f || change_sec <= 0f )
        {
            SetAmount( end_amount );
            ChangeUpdate( UPDATE_TYPE.none, null );
        }
        else
        {
            // Counts down from start to end: 0 to 0.8 over 0.5 s gives 0.4 after 0.25 s.
            float amount = (start_amount-end_amount) * (update_time/change_sec) + end_amount;
            SetAmount( amount );
        }
    }
    private void ChangeUpdate(UPDATE_TYPE type, Action callback)
    {
        if( type != update_type )
        {
            // Leaving the change state fires the previous callback; a new ChangeAmount over a
            // running one replaces the old callback without firing it.
            switch (update_type)
            {
                default : 
                    break;
                case UPDATE_TYPE.change : 
                    if( end_callback != null ) end_callback();
                    break;
            }
            update_type = type;
        }
        end_callback = callback;
    }
    private bool ChangeAmount( float amount, float sec, Action callback )
    {
        // Without a MotionBlur assigned, nothing is started and the callback is dropped.
        if( motion_blur == null ) return false;
        // Starts from the current amount, so a new ramp continues from wherever a running one has
        // reached.
        start_amount = motion_blur.blurAmount;
        end_amount = amount;
        change_sec = sec;
        update_time = sec;
        ChangeUpdate( UPDATE_TYPE.change, callback );
        return true;
    }
    private void SetAmount( float amount )
    {
        if( motion_blur != null )
        {
            motion_blur.blurAmount = amount;
        }
    }

    private void SetEnable( bool is_enable )
    {
        if( motion_blur != null )
        {
            motion_blur.enabled = is_enable;
        }
    }

    private void EndCallback()
    {
        SetEnable( false );
    }
}
