/*
 * Tints every MeshRenderer and SkinnedMeshRenderer under the object, except those on objects
 * listed in disableChangeList, through a MaterialPropertyBlock colour override, and mirrors the
 * colour to registered ShadowRGBControl objects. ChangeColor sets a target and duration; Update
 * then runs UpdateChange through the one-slot updateFunctions table until the countdown ends,
 * applying the interpolated colour each frame and firing the end callback at the end. Renderers
 * are collected once in Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapRGBControl : INSMonoBehaviour
{
    public enum UPDATE_TYPE
    {
        Change,
        None,
    }
    
    [SerializeField]
    private Color shadow_color = new Color(0.25f, 0.25f, 0.25f, 1.0f);
    
    public UPDATE_TYPE updateType = UPDATE_TYPE.None;
    private MaterialPropertyBlock materialProperty;

    private List<ShadowRGBControl> shadow_list = new List<ShadowRGBControl>();

    private List<Renderer> rendererlList = new List<Renderer>();
    
    private Color start_color = Color.white;

    private Color update_color = Color.white;

    private Color end_color = Color.white;

    public Color change_color = Color.white;

    public float change_color_sec = 0.3f;

    private float change_sec = 0f;

    private float update_sec = 0f;

    public GameObject[] disableChangeList = null;

    private Action end_callback = null;

    /// <summary>
    /// One slot, filled for Change (index 0) in Awake; None is 1, which is why Update returns
    /// before indexing for it.
    /// </summary>
    private Action[] updateFunctions = new Action[1];

    public bool change_able = false;

    public void EntryShadow(ShadowRGBControl shadow_ctrl)
    {
        if (shadow_ctrl != null && !shadow_list.Contains(shadow_ctrl))
        {
            shadow_list.Add(shadow_ctrl);
            // A shadow registered mid-change starts from the shadow base colour and the current
            // interpolated colour.
            shadow_ctrl.base_color = shadow_color;
            shadow_ctrl.map_color = update_color;
        }
    }

    public void ReleaseShadow(ShadowRGBControl shadow_ctrl)
    {
        if (shadow_ctrl != null && shadow_list.Contains(shadow_ctrl))
        {
            shadow_list.Remove(shadow_ctrl);
        }
    }

    private void ChangeShadowColor(Color color)
    {
        foreach (ShadowRGBControl shadow in shadow_list)
        {
            shadow.map_color = color;
        }
    }
    
    public void ChangeColor(Color color, float sec, Action callback = null)
    {
        // Starts from the colour currently shown, so a new change interrupting a running one
        // continues without a jump.
        start_color = update_color;
        end_color = color;
        change_sec = sec;
        update_sec = sec;
        end_callback = callback;

        // A positive duration waits for Update to apply the first step; zero or less applies
        // end_color, fires the callback and stops at once.
        if (sec > 0f)
        {
            ChangeUpdate(UPDATE_TYPE.Change);
        }
        else
        {
            UpdateColor();
            CalcEndCallback();
            ChangeUpdate(UPDATE_TYPE.None);
        }
    }

    private void UpdateColor()
    {
        if (change_sec > 0f)
        {
            update_sec -= Time.deltaTime;
            update_sec = Mathf.Max(update_sec, 0f);
            Color col = end_color - start_color;
            // Interpolates backwards from the end: start white, end 0.5 grey, 0.3 s; after 0.15 s
            // the ratio is 0.5 and each channel is 0.5 + 0.5 * 0.5 = 0.75.
            update_color = end_color - col * (update_sec / change_sec);
        }
        else
        {
            update_sec = 0f;
            update_color = end_color;
        }

        if (materialProperty == null) materialProperty = new MaterialPropertyBlock();

        foreach (Renderer renderer in rendererlList)
        {
            materialProperty.Clear();
            materialProperty.AddColor("_Color", update_color);
            renderer.SetPropertyBlock(materialProperty);

            // Shadow colour is set inside this loop, so it runs once per renderer and not at all
            // when rendererlList is empty.
            ChangeShadowColor(update_color);
        }
    }

    private bool CheckDisable(GameObject obj)
    {
        if (disableChangeList != null)
        {
            foreach (GameObject o in disableChangeList)
            {
                // Matches only the renderer's own GameObject, so listing a parent does not exclude
                // its children.
                if (obj == o)
                {
                    return true;
                }
            }
        }
        return false;
    }

    private void CalcEndCallback()
    {
        if (end_callback != null)
        {
            Action func = end_callback;
            // Cleared before the call so the callback fires only once.
            end_callback = null;
            func();
        }
    }

    #region ライフサイクル
    private void Awake()
    {
        rendererlList.Clear();
        shadow_list.Clear();

        updateFunctions[(int)UPDATE_TYPE.Change] = UpdateChange;
        updateType = UPDATE_TYPE.None;

    }
    private void Start()
    {
        MeshRenderer[] renderers = gameObject.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer renderer in renderers)
        {
            if (CheckDisable(renderer.gameObject))
            {
                continue;
            }
            if (!rendererlList.Contains(renderer))
            {
                rendererlList.Add(renderer);
            }
        }
        
        SkinnedMeshRenderer[] skiinedRenderers = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer renderer in skiinedRenderers)
        {
            if (CheckDisable(renderer.gameObject))
            {
                continue;
            }
            if (!rendererlList.Contains(renderer))
            {
                rendererlList.Add(renderer);
            }
        }

    }
    private void Update()
    {
        if (updateType == UPDATE_TYPE.None) return;
        if (updateFunctions[(int)updateType] == null) return;
        updateFunctions[(int)updateType]();
    }
    private void UpdateChange()
    {
        UpdateColor();
        if (update_sec <= 0f)
        {
            CalcEndCallback();
            ChangeUpdate(UPDATE_TYPE.None);
        }
    }
    private void ChangeUpdate(UPDATE_TYPE type)
    {
        if (updateType != type)
        {
            updateType = type;
        }
    }
    protected override void OnDestroy()
    {
        foreach (Renderer renderer in rendererlList)
        {
            // Passing null removes the override so renderers fall back to their material colour.
            renderer.SetPropertyBlock(null);
        }
        shadow_list.Clear();
        base.OnDestroy();
    }
    #endregion ライフサイクル
}
