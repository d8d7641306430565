// Stands in for NGUI 2.x TweenColor: tweens the colour of the object's widget (or its renderer's material).
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	UIWidget mWidget;
	Material mMat;
	bool mCached = false;

	void Cache()
	{
		if (mCached) return;
		mCached = true;
		mWidget = GetComponentInChildren<UIWidget>();
		if (mWidget == null && renderer != null) mMat = renderer.material;
	}

	/// <summary>
	/// The colour now shown by the widget or material.
	/// </summary>
	public Color color
	{
		get
		{
			Cache();
			if (mWidget != null) return mWidget.color;
			if (mMat != null) return mMat.color;
			return Color.black;
		}
		set
		{
			Cache();
			if (mWidget != null) mWidget.color = value;
			if (mMat != null) mMat.color = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		color = Color.Lerp(from, to, factor);
	}

	/// <summary>
	/// Tweens go from its current colour to color over duration seconds (at once when duration is 0).
	/// </summary>
	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = UITweener.Begin<TweenColor>(go, duration);
		comp.from = comp.color;
		comp.to = color;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
