/*
 * Draws a full-screen colour overlay with OnGUI and fades it between colours. SetEndColor or
 * SetEndAlpha starts a fade from the current colour; Update interpolates linearly over the given
 * seconds and calls the end callback once at completion. OnGUI stretches a 1x1 texture holding the
 * current colour over the screen and skips drawing at zero alpha.
 */
using System;
using UnityEngine;

public class GUIFade : INSMonoBehaviour
{
    private Texture2D texture = null;

    private Color m_startColor;
    private Color m_endColor;
    private Color m_currentColor;
    private float m_fadeTime;
    private float m_currentTime;
    private Action end_callback;

    public Color currentColor
    {
        get { return m_currentColor; }
    }

    protected float currentRatio
    {
        get
        {
            // A zero or negative duration counts as complete; Update still runs one completion
            // step for such a fade so the colour reaches the end.
            if (m_fadeTime <= 0f) return 1f;
            if (m_currentTime > m_fadeTime) return 1f;

            return m_currentTime / m_fadeTime;
        }
    }
    #region フェードコントロール
    public void SetColor(Color color)
    {
        // Takes effect immediately but only sticks while no fade is active; during a fade Update
        // overwrites it on the next frame.
        m_currentColor = color;
    }
    public void SetEndColor(Color color, float sec, Action callback)
    {
        m_startColor = m_currentColor;
        m_endColor = color;
        m_fadeTime = sec;
        m_currentTime = 0f;
        end_callback = callback;
    }
    public void SetEndAlpha(float alpha, float sec, Action callback)
    {
        // Keeps the current RGB and changes only alpha, so the fade is a pure transparency change.
        Color col = m_currentColor;
        col.a = alpha;
        SetEndColor(col, sec, callback);
    }

    #endregion フェードコントロール

    #region ライフサイクル
    public void Awake()
    {
        texture = new Texture2D(1, 1);
        m_startColor = Color.clear;
        m_endColor = Color.clear;
        m_currentColor = Color.clear;
        m_fadeTime = 0f;
        m_currentTime = 0f;
        end_callback = null;
    }

    private void Update()
    {
        // Once a fade finishes, start equals end, time equals duration and the callback is
        // cleared, so this block stops running until the next fade.
        if (m_currentTime < m_fadeTime || m_startColor != m_endColor || end_callback != null)
        {
            m_currentTime += Time.deltaTime;
            if (m_currentTime >= m_fadeTime)
            {
                m_currentTime = m_fadeTime;
                m_startColor = m_endColor;

                if (end_callback != null)
                {
                    Action func = end_callback;
                    // Cleared before the call so the callback fires only once.
                    end_callback = null;
                    func();
                }
            }
            Color col = m_endColor - m_startColor;
            // Example: alpha 0 to 1 over 0.5 s gives a ratio of 0.5 and alpha 0.5 after 0.25 s.
            m_currentColor = m_startColor + col * currentRatio;
        }
    }
    private void OnGUI()
    {
        if (texture != null && m_currentColor.a > 0f)
        {
            texture.SetPixel(0, 0, m_currentColor);
            texture.Apply();
            GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), texture);
        }
    }
    protected override void OnDestroy()
    {
        UnityEngine.Object.Destroy(texture);
        base.OnDestroy();
    }
    #endregion ライフサイクル
}
