// Stands in for NGUI 2.x UIButtonScale: scales its target while hovered or pressed.
using UnityEngine;

/// <summary>
/// Sets the target's scale at once, where NGUI's UIButtonScale tweens it with TweenScale.
/// </summary>
public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);

	Vector3 mScale;
	bool mStarted = false;
	bool mHighlighted = false;

	void Init()
	{
		if (mStarted) return;
		mStarted = true;
		if (tweenTarget == null) tweenTarget = transform;
		mScale = tweenTarget.localScale;
	}

	void OnDisable()
	{
		if (mStarted && tweenTarget != null) tweenTarget.localScale = mScale;
	}

	void OnPress(bool isPressed)
	{
		if (!enabled) return;
		Init();
		tweenTarget.localScale = isPressed ? Vector3.Scale(mScale, pressed) : (mHighlighted ? Vector3.Scale(mScale, hover) : mScale);
	}

	void OnHover(bool isOver)
	{
		if (!enabled) return;
		Init();
		tweenTarget.localScale = isOver ? Vector3.Scale(mScale, hover) : mScale;
		mHighlighted = isOver;
	}
}
