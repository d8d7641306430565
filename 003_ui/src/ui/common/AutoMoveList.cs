/*
 * Adds a timed auto-advance to the looping list. After Play arms it, each Update in which the
 * scroll has come to rest and the deadline has passed calls Play again, which moves the item index
 * one step along the scroll direction. Each advance, and each click, release or double click,
 * pushes the deadline m_update_sec seconds ahead, so touches delay the next step. Stop only clears
 * the flag and leaves the current scroll position alone.
 */
using System;
using UnityEngine;

namespace ui.common
{
  // 動的生成リスト
  public class AutoMoveList :
    DynamicLoopList
  {
    [SerializeField]
    protected float m_update_sec = 1.0f; // スクロールすまでの期間.
    protected DateTime m_scroll_time;

    /// <summary>
    /// The first Play only sets this flag and starts the timer, and later Play calls do the actual
    /// advancing.
    /// </summary>
    protected bool m_auto_move = false;

    public float update_sec { get { return this.m_update_sec; } set { this.m_update_sec = value; } }

    // 更新
    protected override void Update()
    {
      base.Update();
      if (this.isScrollStop() && this.m_auto_move && this.m_scroll_time <= DateTime.Now)
      {
        this.Play();
      }
    }

    // 再生
    public void Play()
    {
      if ((this.m_items == null))
      {
        // アイテムが設定されていなければ停止.
        this.Stop();
        return;
      }
      // With update_sec 1.0, the first Play arms the timer, and about a second later, once the
      // scroll has stopped, Update calls Play again to advance one item.
      if (this.m_auto_move)
      {
        // 方向によってインデックス変更.
        switch (this.scroll)
        {
          case SCROLL.H: this.setItemIndex(this.item_index_x + 1, this.item_index_y, true); break;
          case SCROLL.V: this.setItemIndex(this.item_index_x, this.item_index_y + 1, true); break;
          // Two-way scrolling advances the single combined item_index rather than x or y.
          case SCROLL.HV: this.setItemIndex(this.item_index + 1, true); break;
        }
      }
      else
      {
        // 自動再生のみ.
        this.m_auto_move = true;
      }
      //　次のスクロール時間を設定.
      this.SetNextScrollTime();
    }

    // 停止
    public void Stop()
    {
      // 自動再生のみ.
      this.m_auto_move = false;
    }

    // override callback
    public override void onClick()
    {
      base.onClick();
      //　次のスクロール時間を設定.
      this.SetNextScrollTime();
    }
    public override void onRelease()
    {
      base.onRelease();
      //　次のスクロール時間を設定.
      this.SetNextScrollTime();
    }
    public override void onDoubleClick()
    {
      base.onDoubleClick();
      //　次のスクロール時間を設定.
      this.SetNextScrollTime();
    }

    protected void SetNextScrollTime()
    {
      // While auto move is off, the deadline is left unchanged.
      if (this.m_auto_move)
      {
        // 次のスクロール時間を設定.
        this.m_scroll_time = DateTime.Now.AddSeconds(this.m_update_sec);
      }
    }
  }
}
