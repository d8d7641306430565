// Stands in for NGUI 2.x NGUIMath: the helpers the game calls.
using UnityEngine;

public static class NGUIMath
{
	/// <summary>
	/// Turns a rectangle in pixels (y down from the texture's top) into 0..1 texture coordinates (y up).
	/// </summary>
	public static Rect ConvertToTexCoords(Rect rect, float width, float height)
	{
		Rect final = rect;
		if (width != 0f && height != 0f)
		{
			final.xMin = rect.xMin / width;
			final.xMax = rect.xMax / width;
			final.yMin = 1f - rect.yMax / height;
			final.yMax = 1f - rect.yMin / height;
		}
		return final;
	}
}
