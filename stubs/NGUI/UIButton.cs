// Stands in for NGUI 2.x UIButton: tints its target widget by state (normal, hover, pressed, disabled) with TweenColor.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover = new Color(0.6f, 1f, 0.2f, 1f);
	public Color pressed = new Color(0.5f, 0.5f, 0.5f, 1f);
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
	public float duration = 0.2f;

	Color mColor;
	bool mStarted = false;
	bool mHighlighted = false;

	/// <summary>
	/// Colour when idle; taken from the target widget the first time it is needed.
	/// </summary>
	public Color defaultColor
	{
		get { Init(); return mColor; }
		set { Init(); mColor = value; }
	}

	/// <summary>
	/// Whether the button takes touches: its collider is on.
	/// </summary>
	public bool isEnabled
	{
		get { Collider col = collider; return col != null && col.enabled; }
		set
		{
			Collider col = collider;
			if (col == null || col.enabled == value) return;
			col.enabled = value;
			UpdateColor(value, false);
		}
	}

	void Init()
	{
		if (mStarted) return;
		mStarted = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget widget = tweenTarget.GetComponent<UIWidget>();
		mColor = widget != null ? widget.color : Color.white;
	}

	void Start()
	{
		Init();
		if (!isEnabled) UpdateColor(false, true);
	}

	void OnHover(bool isOver)
	{
		if (!enabled || !isEnabled) return;
		Init();
		TweenColor.Begin(tweenTarget, duration, isOver ? hover : mColor);
		mHighlighted = isOver;
	}

	void OnPress(bool isPressed)
	{
		if (!enabled || !isEnabled) return;
		Init();
		TweenColor.Begin(tweenTarget, duration, isPressed ? pressed : (mHighlighted ? hover : mColor));
	}

	/// <summary>
	/// Tweens the target to the default or the disabled colour; immediate sets it at once.
	/// </summary>
	public void UpdateColor(bool shouldBeEnabled, bool immediate)
	{
		Init();
		Color c = shouldBeEnabled ? mColor : disabledColor;
		TweenColor tc = TweenColor.Begin(tweenTarget, 0.15f, c);
		if (immediate)
		{
			tc.color = c;
			tc.enabled = false;
		}
	}
}
