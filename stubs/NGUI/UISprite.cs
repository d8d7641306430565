// Stands in for NGUI 2.x UISprite: a widget showing one sprite of a UIAtlas; keeps atlas, sprite name and UVs.
using UnityEngine;

public class UISprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
		Tiled,
		Filled,
	}

	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName = "";

	UIAtlas.Sprite mSprite;
	Rect mOuterUV = new Rect();
	Rect mInnerUV = new Rect();

	public virtual Type type { get { return Type.Simple; } }

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set
		{
			if (mAtlas != value)
			{
				mAtlas = value;
				mSprite = null;
				// A sprite without a name takes the atlas's first sprite.
				if (string.IsNullOrEmpty(mSpriteName) && mAtlas != null && mAtlas.spriteList.Count > 0)
				{
					mSprite = mAtlas.spriteList[0];
					mSpriteName = mSprite.name;
				}
				UpdateUVs(true);
				MarkAsChanged();
			}
		}
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			if (value == null) value = "";
			if (mSpriteName != value)
			{
				mSpriteName = value;
				mSprite = null;
				MarkAsChanged();
			}
		}
	}

	public override Material material
	{
		get { return mAtlas != null ? mAtlas.spriteMaterial : null; }
	}

	/// <summary>
	/// The atlas entry the widget shows: the one named spriteName, or the atlas's first when the name is empty.
	/// </summary>
	public UIAtlas.Sprite GetAtlasSprite()
	{
		if (mSprite == null && mAtlas != null)
		{
			if (!string.IsNullOrEmpty(mSpriteName))
			{
				mSprite = mAtlas.GetSprite(mSpriteName);
			}
			else if (mAtlas.spriteList.Count > 0)
			{
				mSprite = mAtlas.spriteList[0];
				mSpriteName = mSprite.name;
			}
		}
		return mSprite;
	}

	/// <summary>
	/// Recomputes the sprite's outer and inner rectangles in texture coordinates; marks the widget changed when they moved.
	/// </summary>
	public virtual void UpdateUVs(bool force)
	{
		UIAtlas.Sprite sp = GetAtlasSprite();
		if (sp == null) return;
		Rect outer = sp.outer;
		Rect inner = sp.inner;
		Texture tex = mainTexture;
		if (mAtlas.coordinates == UIAtlas.Coordinates.Pixels && tex != null)
		{
			outer = NGUIMath.ConvertToTexCoords(outer, tex.width, tex.height);
			inner = NGUIMath.ConvertToTexCoords(inner, tex.width, tex.height);
		}
		if (force || mOuterUV != outer || mInnerUV != inner)
		{
			mOuterUV = outer;
			mInnerUV = inner;
			MarkAsChanged();
		}
	}
}
