// Stands in for NGUI 2.x TweenAlpha: tweens the alpha of the object's widget (or its renderer's material).
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIWidget mWidget;
	Material mMat;
	bool mCached = false;

	void Cache()
	{
		if (mCached) return;
		mCached = true;
		mWidget = GetComponent<UIWidget>();
		if (mWidget == null && renderer != null) mMat = renderer.material;
	}

	/// <summary>
	/// The alpha now shown by the widget or material.
	/// </summary>
	public float alpha
	{
		get
		{
			Cache();
			if (mWidget != null) return mWidget.alpha;
			if (mMat != null) return mMat.color.a;
			return 0f;
		}
		set
		{
			Cache();
			if (mWidget != null)
			{
				mWidget.alpha = value;
			}
			else if (mMat != null)
			{
				Color c = mMat.color;
				c.a = value;
				mMat.color = c;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		alpha = Mathf.Lerp(from, to, factor);
	}
}
