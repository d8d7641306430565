/*
 * Pairs an input field with a separate placeholder label and keeps exactly one of them visible,
 * based on focus and on whether any text has been entered. Update polls the field's selected flag
 * and acts only when it changes: gaining focus shows the typed-text label, and losing focus shows
 * the placeholder again if the text is empty. The input_string setter and SetupActiveText apply
 * the same empty-or-not rule when text is set from code. onSubmit calls NativeUtility.DisableNavUI
 * and then forwards the submitted string to me_submit listeners.
 */
using UnityEngine;
using System;

public class InputLabel : INSMonoBehaviour
{
  [SerializeField]
  protected UIInput m_input = null;
  [SerializeField]
  private  UILabel m_prev_input_label = null;
  /// <summary>
  /// Last selected state seen by Update; comparing against it makes the label swap run once per
  /// focus change rather than every frame.
  /// </summary>
  private  bool    m_input_select = false;

  public event Action<string> me_submit;

  // 入力中文字列
  public string input_string
  {
    get
    {
      return this.m_input.text;
    }
    set
    {
      this.m_input.text = value;
      // Assigning text from code also picks the visible label, so an empty string brings the
      // placeholder back.
      HideDefaultText(0 < this.m_input.text.Length);
    }
  }

  // 入力最大文字数
  public int max_chars
  {
    get
    {
      return this.m_input.maxChars;
    }
    set
    {
      this.m_input.maxChars = value;
    }
  }

  // オブジェクト有効フラグ
  public bool is_active
  {
    get
    {
      return this.m_input.gameObject.activeSelf;
    }
  }

  protected void Awake()
  {
    // 表示更新
    this.SetupActiveText();
  }

  protected void Update()
  {
    // 入力状態変化検出
    if (this.m_input.selected != this.m_input_select)
    {
      if (this.m_input.selected)
      {
        this.HideDefaultText(true);
      }
      else
      {
        HideDefaultText(0 < this.m_input.text.Length);
      }
      this.m_input_select = this.m_input.selected;
    }
  }

  // 入力開始
  public void InputStart()
  {
    this.m_input.selected = true;
  }

    // 制御
    public void SetActive(bool active)
    {
      // UIがタッチできない場合があった為、コライダーのオンオフのみ
      BoxCollider col = this.m_input.GetComponentInChildren<BoxCollider>();
      // Only the child collider is switched, so the input object stays active and is_active is
      // unaffected.
      if (col != null) { col.enabled = active; }
    }

    // リセット
    public void Reset()
    {
      this.HideDefaultText(false);
      // Clearing the cached flag means that if the field is still selected, the next Update sees a
      // change and hides the placeholder again.
      this.m_input_select = false;
      this.m_input.text = string.Empty;
      this.m_input.label.text = string.Empty;
      this.m_input.defaultText = string.Empty;
    }

    // デフォルト名称
    public void SetDefault(string text)
    {
      this.m_prev_input_label.text = text;
    }

    // デフォルト非表示
    public void HideDefaultText(bool b)
    {
      // The two labels always get opposite states: true shows the typed text and false shows the
      // placeholder.
      this.m_prev_input_label.gameObject.SetActive(!b);
      this.m_input.label.gameObject.SetActive(b);
    }

    // 表示状態の初期化
    public void SetupActiveText()
    {
      HideDefaultText(0 < this.m_input.text.Length);
    }

    private void onSubmit(string str)
    {
      NativeUtility.DisableNavUI();

      // The event is null when nobody has subscribed, so it is only invoked after this check.
      if ((this.me_submit != null))
      {
        this.me_submit(str);
      }
    }
}
