/*
 * Clips a scrollable area. At initialization every existing child is moved under a generated
 * Connect object, and scrolling moves that object's local position toward m_target. Each Update
 * first recomputes the target: it follows the input movement while pressed and is otherwise
 * re-clamped. While the position still differs from the target, runScroll steps toward it, and
 * applyScroll syncs the scrollbar and notifies each CtrlClipItem. Touch events reach the public
 * on* methods through UIButtonMessage components added during initialization. Each handler finds
 * the touched item by raycast and notifies it with true and every other item with false.
 * calcLength derives the scrollable length from the items' extents, and setChild runs it again.
 */
using System;
using UnityEngine;

namespace ui.common
{
  // クリップ制御
  public class CtrlClip :
    INSMonoBehaviour
  {
    public enum CLIP
    {
      NONE,
      HARD,
      ALPHA,
      SOFT,
    }
    public enum SCROLL
    {
      NONE,
      H,
      V,
      HV,
    }
    protected const string CONNECT_OBJ_NAME = "Connect";    // コネクトオブジェクトの名前
    protected const float DECAY_SCALE = 0.9f;               // 減衰係数
    protected const float MOVE_SCALE = 0.15f;               // 移動係数
    protected const float MOVE_ZEROLINE = 1.0f;             // 移動時ゼロとする基準線

    /// <summary>
    /// Guard for initialize. The public entry points call initialize lazily, so they also work when
    /// called before Awake.
    /// </summary>
    protected bool m_initialized = false;

    [SerializeField]
    protected SCROLL m_scroll = SCROLL.NONE;
    [SerializeField]
    protected ScrollBar m_scrollbar = null;
    [SerializeField]
    protected CLIP m_clip;
    public CLIP clip
    {
      get { return this.m_clip; }
      // Before a panel exists only the field is stored; _initialize applies it when it adds its
      // own panel.
      set
      {
        this.m_clip = value;
        if (this.m_panel != null)
        {
          switch (this.m_clip)
          {
          case CLIP.NONE: this.m_panel.clipping = UIDrawCall.Clipping.None; break;
          case CLIP.HARD: this.m_panel.clipping = UIDrawCall.Clipping.HardClip; break;
          case CLIP.ALPHA: this.m_panel.clipping = UIDrawCall.Clipping.AlphaClip; break;
          case CLIP.SOFT: this.m_panel.clipping = UIDrawCall.Clipping.SoftClip; break;
          }
        }
      }
    }

    [SerializeField]
    protected Vector2 m_clipSoftness = new Vector2(40.0f, 40.0f);
    public Vector2 clipSoftness
    {
      get { return this.m_clipSoftness; }
      set
      {
        this.m_clipSoftness.Set(value.x, value.y);
        if (this.m_panel != null)
        {
          this.m_panel.clipSoftness = this.m_clipSoftness;
        }
      }
    }

    /// <summary>
    /// Visible clip size. The area extends right by x and down by y from the pivot, as the collider
    /// and clipRange placement show.
    /// </summary>
    [SerializeField]
    protected Vector2 m_size;
    /// <summary>
    /// When set, _initialize replaces m_size.y so the area reaches down to the screen height
    /// measured from the top-left anchor.
    /// </summary>
    [SerializeField]
    protected bool m_full_height;
    [SerializeField]
    protected float m_full_height_offset;

    /// <summary>
    /// Changing the direction re-clamps the current target for the new axes and immediately runs
    /// one scroll step.
    /// </summary>
    public SCROLL scroll
    {
      get { return this.m_scroll; }
      set
      {
        this.m_scroll = value;
        this.setTarget(this.m_target, true);
        this.updateScroll();
      }
    }
    protected GameObject m_connect_obj;
    /// <summary>
    /// Desired Connect position. Horizontal scrolling uses x from 0 down to -m_length.x, and
    /// vertical scrolling uses y from 0 up to m_length.y, because content lies right of and below
    /// the origin.
    /// </summary>
    protected Vector3 m_target;

    /// <summary>
    /// Total extent per axis: the larger of the visible size and the item extent.
    /// </summary>
    protected Vector2 m_range;
    /// <summary>
    /// Scrollable distance per axis: item extent minus visible size, or 0 when the items fit.
    /// </summary>
    protected Vector2 m_length;
    protected Vector2 m_item_range; // 子アイテムの範囲

    public Vector2 size { get { return this.m_size; } }

    protected BoxCollider m_boxcollider;
    public BoxCollider boxcollider { get { return this.m_boxcollider; } }
    protected UIPanel m_panel;
    public UIPanel panel { get { return this.m_panel; } }

    public Vector2 range { get { return this.m_range; } }
    public Vector2 item_range { get { return this.m_item_range; } }

    protected CtrlClipItem[] m_items;
    /// <summary>
    /// Set by onPress and cleared by onRelease or disablePressFlag. While true, the target follows
    /// the input movement and the position snaps to it.
    /// </summary>
    protected bool m_is_press;
    /// <summary>
    /// Briefly set around updateScroll calls so runScroll jumps straight to the target instead of
    /// easing.
    /// </summary>
    protected bool m_is_skip;
    /// <summary>
    /// When nonzero, caps the length of each easing step; zero disables the cap.
    /// </summary>
    protected float m_speed_limit;

    protected virtual void Awake()
    {
      this.initialize();
    }

    /// <summary>
    /// The target is updated before the scroll step so that this frame's movement uses the new
    /// target.
    /// </summary>
    protected virtual void Update()
    {
      this.updateTarget();
      if (this.isScroll() && !this.isScrollStop())
      {
        this.updateScroll();
      }
    }

    // 初期化
    public bool initialize()
    {
      // If _initialize fails, the flag stays false and the next call tries again.
      if (this.m_initialized) { return true; }

      if (!this._initialize()) { return false; }

      this.m_initialized = true;
      this.updateScroll();

      return true;
    }

    // ターゲット設定, 制限値ありのデフォルトスクロール
    public virtual void setTarget(Vector3 target, bool is_clamp)
    {
      this.setTarget(target, is_clamp, true);
    }

    // ターゲット設定, 切り替え時にスクロールしない
    public virtual void setTarget(Vector3 target, bool is_clamp, bool is_scroll)
    {
      if (!this.m_initialized) { this.initialize(); }

      Vector3 pos = target;
      switch (this.scroll)
      {
      case SCROLL.H:
        // Example with m_length.x 300: a target x of 50 gives -Clamp(-50,0,300) = 0, and a target
        // x of -400 gives -Clamp(400,0,300) = -300.
        if (is_clamp) { pos.x = -Mathf.Clamp(-pos.x, 0.0f, this.m_length.x); }
        // The axis that is not scrolled and z are forced to zero. With SCROLL.NONE the target is
        // stored as given, with no clamping.
        pos.Set(pos.x, 0.0f, 0.0f);
        break;
      case SCROLL.V:
        if (is_clamp) { pos.y = Mathf.Clamp(pos.y, 0.0f, this.m_length.y); }
        pos.Set(0.0f, pos.y, 0.0f);
        break;
      case SCROLL.HV:
        if (is_clamp) {
          pos.x = -Mathf.Clamp(-pos.x, 0.0f, this.m_length.x);
          pos.y = Mathf.Clamp(pos.y, 0.0f, this.m_length.y);
        }
        pos.Set(pos.x, pos.y, 0.0f);
        break;
      }
      this.m_target = pos;
      // With is_scroll false, the position jumps to the target at once through m_is_skip, with no
      // easing.
      if (!is_scroll)
      {
        this.m_is_skip = true;
        this.updateScroll();
        this.m_is_skip = false;
      }
    }

    // 子設定
    public void setChild(ref GameObject child)
    {
      if (!this.m_initialized) { this.initialize(); }

      // The new child may extend the content, so the item list and the lengths are recomputed.
      GameObjectMgr.setTransform(ref child, this.m_connect_obj.transform, true);
      this.calcLength();
    }

    // 子検索
    public GameObject findChild(string name)
    {
      if (!this.m_initialized) { this.initialize(); }

      // The search runs under Connect rather than this transform, because _initialize moved all
      // children there.
      Transform tf = this.m_connect_obj.transform.FindChild(name);
      return (tf == null) ? null : tf.gameObject;
    }

    // スクロール確認
    public bool isScroll()
    {
      return (this.scroll != SCROLL.NONE);
    }
    public bool isScrollH()
    {
      return (this.scroll == SCROLL.H || this.scroll == SCROLL.HV);
    }
    public bool isScrollV()
    {
      return (this.scroll == SCROLL.V || this.scroll == SCROLL.HV);
    }

    // スクロール停止中か
    public bool isScrollStop()
    {
      // Uses Unity's Vector3 equality, which allows a tiny tolerance. runScroll snaps exactly to
      // the target once the remaining step is small, so the two do become equal.
      return this.m_target == this.getScrollPos();
    }

    // スクロールが終端まで行ったか
    public bool isScrollEnd()
    {
      // Without scrolling, the area counts as already at its end.
      if (!this.isScroll())
      {
        return true;
      }

      if (this.isScrollH() && this.isScrollV())
      {
        // x is negated because horizontal scrolling moves Connect toward negative x.
        return (-this.getScrollPos().x >= this.m_length.x && this.getScrollPos().y >= this.m_length.y);
      }
      else if (this.isScrollH())
      {
        return (-this.getScrollPos().x >= this.m_length.x);
      }
      else if (this.isScrollV())
      {
        return (this.getScrollPos().y >= this.m_length.y);
      }

      // ここに至った場合はスクロール方向がよくわからないのでfalseとしておく.
      return false;
    }

    // 制御
    public void disablePressFlag() { this.m_is_press = false; }

    // 触れた
    public virtual void onClick()
    {
      // UIButtonMessage calls the public on* methods by name, and each one forwards to the generic
      // version with the base item type.
      this.onClick<CtrlClipItem>();
    }

    // 触れた
    public virtual void onMouseOver()
    {
      this.onMouseOver<CtrlClipItem>();
    }

    // 離れた
    public virtual void onMouseOut()
    {
      this.onMouseOut<CtrlClipItem>();
    }

    // 押した
    public virtual void onPress()
    {
      this.onPress<CtrlClipItem>();
    }

    // 離した
    public virtual void onRelease()
    {
      this.onRelease<CtrlClipItem>();
    }

    // ダブルクリック
    public virtual void onDoubleClick()
    {
      this.onDoubleClick<CtrlClipItem>();
    }

    // スクロールバー通知
    public virtual void notifyScrollBarEventFunc(ScrollBar scrollbar)
    {
      // Events from any scrollbar other than the one this clip registered with are ignored.
      if ((scrollbar != this.m_scrollbar))
      {
        return;
      }

      if (this.isScroll())
      {
        Vector3 pos = this.m_target;
        if (this.m_scrollbar.isDirH())
        {
          // The scrollbar value is a positive distance, so it is negated for x to match the
          // Connect sign convention and used as is for y.
          pos.x = -this.m_scrollbar.val;
        }
        if (this.m_scrollbar.isDirV())
        {
          pos.y = this.m_scrollbar.val;
        }
        this.setTarget(pos, true);
        // Dragging the bar jumps the content straight to the clamped target instead of easing
        // toward it.
        if (!this.isScrollStop())
        {
          this.m_is_skip = true;
          this.updateScroll();
          this.m_is_skip = false;
        }
      }
    }

    // スクロール座標取得
    public virtual Vector3 getScrollPos()
    {
      return this.m_connect_obj.transform.localPosition;
    }

    //==========
    /** 初期化
    */
    protected virtual bool _initialize()
    {
      float old_size_y = 0.0f;
      if (this.m_full_height)
      {
        old_size_y = this.m_size.y;
        GameObject up_left = Global.getAnchorInverse(this.transform, Global.ANCHOR.LT);
        Vector3 offset = up_left.transform.InverseTransformPoint(this.transform.position);
        // With a screen height of 960, an object sitting 100 units below the top-left anchor
        // (offset.y -100) and an offset field of 0, the height becomes 860.
        this.m_size.y = Global.UISCREEN_H + (offset.y + this.m_full_height_offset);
        if (this.m_scrollbar != null)
        {
          Vector2 size = new Vector2();
          size.x = 0.0f;
          // The scrollbar grows by the same change in height so that it still matches the area.
          size.y = this.m_size.y - old_size_y;
          this.m_scrollbar.addSize(size);
        }
      }

      // コネクトオブジェクトの作成
      this.m_connect_obj = new GameObject(CONNECT_OBJ_NAME);
      this.m_connect_obj.transform.localPosition = Vector3.zero;
      this.m_connect_obj.transform.localEulerAngles = Vector3.zero;
      this.m_connect_obj.transform.localScale = Vector3.one;
      // Each reparent removes child 0 from this transform, so the loop always takes the first
      // child until none are left. Connect itself was created at the scene root and is attached
      // only after the loop, so it is not moved into itself.
      while (0 < this.gameObject.transform.childCount)
      {
        GameObject child = this.gameObject.transform.GetChild(0).gameObject;
        GameObjectMgr.setTransform(ref child, this.m_connect_obj.transform, true);
      }
      // Connect becomes a child only now, after it has collected every original child.
      GameObjectMgr.setTransform(ref this.m_connect_obj, this.transform, true);

      // メッセージ追加
      UIButtonMessage msg;
      // Six messages route the OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease and
      // OnDoubleClick triggers to the same-named public methods of this component.
      msg = this.gameObject.AddComponent<UIButtonMessage>();
      msg.target = this.gameObject;
      msg.trigger = UIButtonMessage.Trigger.OnClick;
      msg.functionName = "onClick";
      msg = this.gameObject.AddComponent<UIButtonMessage>();
      msg.target = this.gameObject;
      msg.trigger = UIButtonMessage.Trigger.OnMouseOver;
      msg.functionName = "onMouseOver";
      msg = this.gameObject.AddComponent<UIButtonMessage>();
      msg.target = this.gameObject;
      msg.trigger = UIButtonMessage.Trigger.OnMouseOut;
      msg.functionName = "onMouseOut";
      msg = this.gameObject.AddComponent<UIButtonMessage>();
      msg.target = this.gameObject;
      msg.trigger = UIButtonMessage.Trigger.OnPress;
      msg.functionName = "onPress";
      msg = this.gameObject.AddComponent<UIButtonMessage>();
      msg.target = this.gameObject;
      msg.trigger = UIButtonMessage.Trigger.OnRelease;
      msg.functionName = "onRelease";
      msg = this.gameObject.AddComponent<UIButtonMessage>();
      msg.target = this.gameObject;
      msg.trigger = UIButtonMessage.Trigger.OnDoubleClick;
      msg.functionName = "onDoubleClick";

      // コライダーの作成
      this.m_boxcollider = this.gameObject.AddComponent<BoxCollider>();
      // The collider covers the visible rectangle right of and below the pivot. A size of
      // (200,300) gives center (100,-150) and size (200,300,1).
      this.m_boxcollider.center = new Vector3(this.size.x * 0.5f, -(this.size.y * 0.5f), 0.0f);
      this.m_boxcollider.size = new Vector3(this.size.x, this.size.y, 1.0f);

      // 埋め込みのPanelを取得
      this.m_panel = this.gameObject.GetComponent<UIPanel>();

      // A panel already on the object wins: its clipping and softness overwrite the serialized
      // fields. Otherwise the serialized values are pushed to a new panel.
      if (this.m_panel == null)
      {
        // 埋め込みのPanelが存在しない場合、m_clipによって生成する
        this.m_panel = this.gameObject.AddComponent<UIPanel>();
        // Assigning through the properties, rather than the fields, applies the values to the
        // panel just created.
        this.clip = this.m_clip;
        this.clipSoftness = this.m_clipSoftness;
        this.m_panel.clipRange = new Vector4(this.size.x * 0.5f, -(this.size.y * 0.5f), this.size.x, this.size.y);
      }
      else
      {
        // 取得したPanelから情報を取得する
        switch(this.m_panel.clipping)
        {
          case UIDrawCall.Clipping.None:       this.m_clip = CLIP.NONE; break;
          case UIDrawCall.Clipping.HardClip:   this.m_clip = CLIP.HARD; break;
          case UIDrawCall.Clipping.AlphaClip:  this.m_clip = CLIP.ALPHA; break;
          case UIDrawCall.Clipping.SoftClip:   this.m_clip = CLIP.SOFT; break;
        }
        this.m_clipSoftness = this.m_panel.clipSoftness;
      }

      // スクロールバーの設定
      if (this.m_scrollbar != null)
      {
        // Registers this clip's callback with the scrollbar, and that callback later filters
        // events by comparing the sender with this scrollbar.
        this.m_scrollbar.setNotifyEventFunc(this.notifyScrollBarEventFunc);
      }

      // 初回長さ演算
      this.calcLength();

      // 座標設定
      this.m_target = this.m_connect_obj.transform.localPosition;

      return true;
    }

    // スクロール座標設定
    protected virtual void setScrollPos(Vector3 pos)
    {
      this.m_connect_obj.transform.localPosition = pos;
    }

    protected virtual void updateTargetPress()
    {
      // While pressed, the target is the current position plus this frame's input movement, left
      // unclamped, so the content can be dragged past either end.
      this.setTarget(this.getScrollPos() + TSingleton<InputMgr>.Instance.getMove(), false);
    }

    protected virtual void updateTarget()
    {
      if (this.isScroll())
      {
        if (this.m_is_press)
        {
          this.updateTargetPress();
        }
        else
        {
          // When not pressed, the target is re-clamped every frame, so any overscroll from
          // dragging eases back into range.
          this.setTarget(this.m_target, true);
        }
      }
    }

    // スクロールバー更新
    protected virtual void updateScrollBar()
    {
      if (this.m_scrollbar == null)
      {
        return;
      }
      if (!this.m_scrollbar.gameObject.activeSelf)
      {
        return;
      }
      Vector3 pos = this.getScrollPos();
      // The scrollbar is given a positive distance: -x when horizontal, otherwise y.
      this.m_scrollbar.setValue(this.m_scrollbar.isDirH() ? -pos.x : pos.y);
    }

    protected virtual void updateScroll()
    {
      this.runScroll();
      this.applyScroll();
    }

    //==========
    // スクロール値
    protected virtual void runScroll()
    {
      // Pressing or skipping snaps straight to the target, so content tracks a finger or a
      // scrollbar jump exactly.
      if (this.m_is_press || this.m_is_skip)
      {
        this.setScrollPos(this.m_target);
      }
      else
      {
        // Easing moves 15% of the remaining distance per call. Example: 100 units away gives a
        // step of 15, then 85 away gives about 12.75.
        Vector3 move = this.m_target - this.getScrollPos();
        move *= MOVE_SCALE;
        if (this.m_speed_limit != 0.0f && move.sqrMagnitude > this.m_speed_limit * this.m_speed_limit)
        {
          // スピード制限
          move.Normalize();
          move *= this.m_speed_limit;
        }
        // Once a step would be no longer than 1 unit, meaning the target is within about 6.7
        // units, the position snaps to the target. This snap is what lets isScrollStop become
        // true.
        if (MOVE_ZEROLINE < move.sqrMagnitude)
        {
          this.setScrollPos(this.getScrollPos() + move);
        }
        else
        {
          this.setScrollPos(this.m_target);
        }
      }
    }
    
    // スクロール反映
    protected virtual void applyScroll()
    {
      this.updateScrollBar();
      // m_items is filled by calcLength during _initialize, which comes before the first
      // updateScroll.
      for (int ii = 0; ii < this.m_items.Length; ++ii)
      {
        this.m_items[ii].notifyScroll();
      }
    }

    protected virtual void calcLength()
    {
      this.m_items = base.GetComponentsInChildren<CtrlClipItem>();
      this.m_item_range = Vector2.zero;
      for (int ii = 0; ii < this.m_items.Length; ++ii)
      {
        CtrlClipItem item = this.m_items[ii];
        // The furthest extent of all children is kept, so the order of children does not
        // matter.
        this.m_item_range.x = Mathf.Max(this.m_item_range.x, item.transform.localPosition.x + item.size.x);
        // y is negated because items are placed below the origin. An item at (0,-250) with size
        // (100,80) reaches 330.
        this.m_item_range.y = Mathf.Max(this.m_item_range.y, -item.transform.localPosition.y + item.size.y);
      }

      // Example: with size.x 400 and an item extent of 1000, range is 1000 and length 600. With an
      // extent of 300, range is 400 and length 0.
      if (this.size.x <= this.item_range.x)
      {
        this.m_range.x = this.item_range.x;
        this.m_length.x = this.item_range.x - this.size.x;
      }
      else
      {
        this.m_range.x = this.size.x;
        this.m_length.x = 0.0f;
      }
      if (this.size.y <= this.item_range.y)
      {
        this.m_range.y = this.item_range.y;
        this.m_length.y = this.item_range.y - this.size.y;
      }
      else
      {
        this.m_range.y = this.size.y;
        this.m_length.y = 0.0f;
      }

      // スクロールバー更新
      if (this.m_scrollbar != null)
      {
        // Only one direction is configured on the scrollbar, and horizontal takes precedence.
        if (this.m_scrollbar.isDirH())
        {
          this.m_scrollbar.setRange(0.0f, this.range.x);
          this.m_scrollbar.setPage(this.size.x);
        }
        else if (this.m_scrollbar.isDirV())
        {
          this.m_scrollbar.setRange(0.0f, this.range.y);
          this.m_scrollbar.setPage(this.size.y);
        }
        // The scrollbar is hidden when its scroll_range is not positive.
        this.m_scrollbar.gameObject.SetActive(0.0f < this.m_scrollbar.scroll_range ? true : false);
      }
    }

    /** タッチ位置からアイテムを探す
    */
    protected virtual T findItem<T>(Vector3 pos) where T : CtrlClipItem
    {
      if (this.m_items == null)
      {
        return null;
      }
      if (this.m_items.Length <= 0)
      {
        return null;
      }

      T ret = null;
      RaycastHit hit = new RaycastHit();
      // This clip's own collider is disabled during the raycast so the ray can hit an item's
      // collider; its previous state is restored afterwards.
      bool enabled = this.m_boxcollider.enabled;
      this.m_boxcollider.enabled = false;
      if (UICamera.Raycast(pos, ref hit))
      {
        // A hit object without a T component yields null.
        ret = hit.collider.gameObject.GetComponent<T>();
      }
      this.m_boxcollider.enabled = enabled;
      return ret;
    }

    protected virtual void onClick<T>() where T : CtrlClipItem
    {
      // While scrolling is enabled, a click is ignored unless isInClickRect(0) holds. With
      // SCROLL.NONE every click is handled.
      if (!TSingleton<InputMgr>.Instance.isInClickRect(0) && this.m_scroll != SCROLL.NONE)
      {
        return;
      }

      // The touch's original position is looked up, by the current touch ID.
      Vector3 touch_pos = TSingleton<InputMgr>.Instance.getOrgPosForFingerID(UICamera.currentTouchID);
      T item = this.findItem<T>(touch_pos);
      if (item != null)
      {
        item.notifyClick(true);
        // The hit item receives true and every other item receives false, so only one item is
        // marked at a time.
        for (int ii = 0; ii < this.m_items.Length; ++ii)
        {
          if (this.m_items[ii] != item)
          {
            this.m_items[ii].notifyClick(false);
          }
        }
      }
    }

    protected virtual void onMouseOver<T>() where T : CtrlClipItem
    {
      Vector3 touch_pos = TSingleton<InputMgr>.Instance.getOrgPosForFingerID(UICamera.currentTouchID);
      T item = this.findItem<T>(touch_pos);
      if (item != null)
      {
        item.notifyMouseOver();
      }
    }

    protected virtual void onMouseOut<T>() where T : CtrlClipItem
    {
      Vector3 touch_pos = TSingleton<InputMgr>.Instance.getOrgPosForFingerID(UICamera.currentTouchID);
      T item = this.findItem<T>(touch_pos);
      if (item != null)
      {
        item.notifyMouseOut();
      }
    }

    protected virtual void onPress<T>() where T : CtrlClipItem
    {
      // The press flag is set even when no item is hit, so dragging works on empty space.
      this.m_is_press = true;
      Vector3 touch_pos = TSingleton<InputMgr>.Instance.getOrgPosForFingerID(UICamera.currentTouchID);
      T item = this.findItem<T>(touch_pos);
      if (item != null)
      {
        item.notifyPress(true);
        for (int ii = 0; ii < this.m_items.Length; ++ii)
        {
          if (this.m_items[ii] != item)
          {
            this.m_items[ii].notifyPress(false);
          }
        }
      }
    }

    protected virtual void onRelease<T>() where T : CtrlClipItem
    {
      // A release with no press is ignored, so calling disablePressFlag before release also
      // suppresses the flick and the notifications.
      if (!this.m_is_press)
      {
        return;
      }
      this.m_is_press = false;
      if (TSingleton<InputMgr>.Instance.isFlick())
      {
        // フリック減衰(キー操作は動き量がばらつくので擬似的に再現する)
        Vector3 move = TSingleton<InputMgr>.Instance.getMove();
        Vector3 flick = Vector3.zero;
        // The flick adds up a decaying series. Each pass adds move, then scales it by 0.9 until
        // its length is 1 or less. A move of 10 adds about 91 units in total.
        while (move != Vector3.zero)
        {
          flick += move;
          if (MOVE_ZEROLINE < move.sqrMagnitude)
          {
            move *= DECAY_SCALE;
          }
          else
          {
            move = Vector3.zero;
          }
        }
        // The flick target is clamped, so a flick stops at either end; Update then eases the
        // content toward it.
        this.setTarget(this.getScrollPos() + flick, true);
      }

      Vector3 touch_pos = TSingleton<InputMgr>.Instance.getOrgPosForFingerID(UICamera.currentTouchID);
      T item = this.findItem<T>(touch_pos);
      if (item != null)
      {
        item.notifyRelease(true);
        for (int ii = 0; ii < this.m_items.Length; ++ii)
        {
          if (this.m_items[ii] != item)
          {
            this.m_items[ii].notifyRelease(false);
          }
        }
      }
    }

    protected virtual void onDoubleClick<T>() where T : CtrlClipItem
    {
      Vector3 touch_pos = TSingleton<InputMgr>.Instance.getOrgPosForFingerID(UICamera.currentTouchID);
      T item = this.findItem<T>(touch_pos);
      if (item != null)
      {
        item.notifyDoubleClick(true);
        for (int ii = 0; ii < this.m_items.Length; ++ii)
        {
          if (this.m_items[ii] != item)
          {
            this.m_items[ii].notifyDoubleClick(false);
          }
        }
      }
    }
  }
}
