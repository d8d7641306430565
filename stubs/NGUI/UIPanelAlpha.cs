// Stands in for NGUI's UIPanelAlpha: fades every widget under its object to one alpha.
using UnityEngine;

public class UIPanelAlpha : MonoBehaviour
{
	[SerializeField] float mAlpha = 1f;

	public float alpha
	{
		get { return mAlpha; }
		set
		{
			mAlpha = Mathf.Clamp01(value);
			UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
			for (int i = 0; i < widgets.Length; ++i) widgets[i].alpha = mAlpha;
		}
	}
}
