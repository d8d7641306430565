/*
 * Animates texture UV rectangles over time and applies them to a renderer's materials and to one
 * NGUI widget on the same object. Each Anim entry interpolates a pixel-space rectangle between
 * From and To using its tween's progress. FixedUpdate advances every entry and writes entry i as
 * the offset and scale of material i. Entry 0 also drives the widget that initialize cached: a
 * UITexture, UISlicedSprite or UISprite, checked in that order. For sprites, initialize first
 * moves the widget onto a new atlas holding a copy of its sprite and keeps the original sprite for
 * the rotation, padding and inner rect restored each step.
 */
using UnityEngine;

public class UVAnimator : INSMonoBehaviour
{
	
	[System.Serializable]
	public class Anim
	{
		
		public Rect From;

		public Rect To;

		/// <summary>
		/// Result of the last update call; it stays an all-zero Rect until update first runs.
		/// </summary>
		private Rect m_uv;
		
		public Rect uv
		{
			get
			{
				return this.m_uv;
			}
		}
		
		public TweenBase Tween = new TweenBase();

		/// <summary>
		/// Hands swapFromTo to the tween as its from/to swap callback; UVAnimator.initialize calls
		/// this once for each entry.
		/// </summary>
		public void init()
		{
			this.Tween.setSwapFromToFunc(new TweenBase.SwapFromToFunc(this.swapFromTo));
		}

		/// <summary>
		/// Advances the tween by t (FixedUpdate passes Time.deltaTime), then blends x, y, width and
		/// height with the same progress. Example: From (0,0,64,64), To (64,0,64,64) and progress
		/// 0.5 give (32,0,64,64).
		/// </summary>
		public void update(float t)
		{
			this.Tween.update(t);
			float per = this.Tween.getPer();
			this.m_uv.Set(this.From.xMin + (this.To.xMin - this.From.xMin) * per, this.From.yMin + (this.To.yMin - this.From.yMin) * per, this.From.width + (this.To.width - this.From.width) * per, this.From.height + (this.To.height - this.From.height) * per);
		}

		public bool isValid()
		{
			return this.Tween.isValid();
		}

		/// <summary>
		/// Exchanges the endpoints, so later updates interpolate from the old To back toward the
		/// old From.
		/// </summary>
		public void swapFromTo()
		{
			Rect from = this.From;
			this.From = this.To;
			this.To = from;
		}
	}

	/// <summary>
	/// Entry i pairs with renderer material i, and entry 0 also drives the widget. FixedUpdate
	/// reads anim[0] with no length check, so at least one entry is required.
	/// </summary>
	[SerializeField]
	private Anim[] anim;
	public Anim[] anims
	{
		get { return this.anim; }
		set { this.anim = value; }
	}
	
	/// <summary>
	/// When false, initialize sets the animated textures to Repeat wrap, so offsets past the
	/// texture edge tile instead of clamping.
	/// </summary>
	[SerializeField]
	private bool m_now_tex_mode;
	
	private bool m_initialized = false;

	private UITexture m_tex;

	private UISlicedSprite m_slicedsprite;

	private UISprite m_sprite;

	private UIAtlas m_org_atlas;

	/// <summary>
	/// Sprite as it was before copyAtlasFromUISprite replaced the atlas; FixedUpdate copies its
	/// rotation, padding and (for plain sprites) inner rect back each step.
	/// </summary>
	private UIAtlas.Sprite m_org_sprite;

	private void Start()
	{
		this.initialize();
	}
	
	private void FixedUpdate()
	{
		// Inside FixedUpdate Unity reports the fixed timestep here, so tweens advance at the
		// physics rate.
		float deltaTime = Time.deltaTime;
		for (int i = 0; i < this.anim.Length; i++)
		{
			this.anim[i].update(deltaTime);
		}
		if (base.renderer != null)
		{
			for (int j = 0; j < base.renderer.materials.Length; j++)
			{
				// Materials without a matching entry are left alone; entries without a matching
				// material still tick above.
				if (j >= this.anim.Length)
				{
					break;
				}
				if (!(base.renderer.materials[j] == null) && this.anim[j].isValid())
				{
					Anim anim = this.anim[j];
					Material material = base.renderer.materials[j];
					Texture mainTexture = material.mainTexture;
					// Converts the pixel rect to normalized coordinates: on a 256-wide texture, x
					// 32 and width 64 become an offset of 0.125 and a scale of 0.25.
					Rect rect = NGUIMath.ConvertToTexCoords(anim.uv, (float)mainTexture.width, (float)mainTexture.height);
					material.SetTextureOffset("_MainTex", new Vector2(rect.xMin, rect.yMin));
					material.SetTextureScale("_MainTex", new Vector2(rect.width, rect.height));
				}
			}
		}
		// Only one of the three widget fields is set by initialize, so at most one branch runs.
		if (this.anim[0].isValid())
		{
			if (this.m_tex != null)
			{
				Texture mainTexture2 = this.m_tex.mainTexture;
				this.m_tex.uvRect = NGUIMath.ConvertToTexCoords(this.anim[0].uv, (float)mainTexture2.width, (float)mainTexture2.height);
			}
			else if (this.m_slicedsprite != null)
			{
				UIAtlas.Sprite atlasSprite = this.m_slicedsprite.GetAtlasSprite();
				// A sliced sprite gets the animated rect as both outer and inner; the plain sprite
				// below keeps the original inner rect instead.
				atlasSprite.outer = (atlasSprite.inner = this.anim[0].uv);
				atlasSprite.rotated = this.m_org_sprite.rotated;
				atlasSprite.paddingLeft = this.m_org_sprite.paddingLeft;
				atlasSprite.paddingTop = this.m_org_sprite.paddingTop;
				atlasSprite.paddingRight = this.m_org_sprite.paddingRight;
				atlasSprite.paddingBottom = this.m_org_sprite.paddingBottom;
				// Recomputes the widget's UVs from the edited sprite and flags it so it is
				// redrawn.
				this.m_slicedsprite.UpdateUVs(false);
				this.m_slicedsprite.MarkAsChanged();
			}
			else if (this.m_sprite != null)
			{
				UIAtlas.Sprite atlasSprite2 = this.m_sprite.GetAtlasSprite();
				atlasSprite2.outer = this.anim[0].uv;
				atlasSprite2.inner = this.m_org_sprite.inner;
				atlasSprite2.rotated = this.m_org_sprite.rotated;
				atlasSprite2.paddingLeft = this.m_org_sprite.paddingLeft;
				atlasSprite2.paddingTop = this.m_org_sprite.paddingTop;
				atlasSprite2.paddingRight = this.m_org_sprite.paddingRight;
				atlasSprite2.paddingBottom = this.m_org_sprite.paddingBottom;
				this.m_sprite.UpdateUVs(false);
				this.m_sprite.MarkAsChanged();
			}
		}
	}

	/// <summary>
	/// Guarded by m_initialized, so repeat calls return at once; every path returns true. Start
	/// calls it, and outside callers may call it earlier.
	/// </summary>
	public bool initialize()
	{
		if (this.m_initialized)
		{
			return true;
		}
		for (int i = 0; i < this.anim.Length; i++)
		{
			this.anim[i].init();
		}
		if (!this.m_now_tex_mode && base.renderer != null)
		{
			for (int j = 0; j < base.renderer.materials.Length; j++)
			{
				if (j >= this.anim.Length)
				{
					break;
				}
				if (!(base.renderer.materials[j] == null) && this.anim[j].isValid())
				{
					Texture mainTexture = base.renderer.materials[j].mainTexture;
					mainTexture.wrapMode = TextureWrapMode.Repeat;
				}
			}
		}
		this.m_tex = base.GetComponent<UITexture>();
		if (this.m_tex != null)
		{
			if (!this.m_now_tex_mode)
			{
				Texture mainTexture2 = this.m_tex.mainTexture;
				mainTexture2.wrapMode = TextureWrapMode.Repeat;
			}
		}
		else
		{
			this.m_slicedsprite = base.GetComponent<UISlicedSprite>();
			if (this.m_slicedsprite != null)
			{
				this.copyAtlasFromUISprite<UISlicedSprite>(ref this.m_slicedsprite);
				if (!this.m_now_tex_mode)
				{
					Texture mainTexture3 = this.m_slicedsprite.mainTexture;
					mainTexture3.wrapMode = TextureWrapMode.Repeat;
				}
			}
			else
			{
				this.m_sprite = base.GetComponent<UISprite>();
				if (this.m_sprite != null)
				{
					this.copyAtlasFromUISprite<UISprite>(ref this.m_sprite);
					if (!this.m_now_tex_mode)
					{
						Texture mainTexture4 = this.m_sprite.mainTexture;
						mainTexture4.wrapMode = TextureWrapMode.Repeat;
					}
				}
			}
		}
		this.m_initialized = true;
		return true;
	}

	/// <summary>
	/// Adds a new UIAtlas to the sprite's object that shares the original material, coordinate mode
	/// and pixel size and holds one copy of the current sprite with a _uv_anim suffix. It then
	/// clears the widget's sprite name and points the widget at that atlas.
	/// </summary>
	private void copyAtlasFromUISprite<T>(ref T sprite) where T : UISprite
	{
		this.m_org_atlas = sprite.atlas;
		UIAtlas uIAtlas = null;
		UIAtlas.Sprite sprite2 = new UIAtlas.Sprite();
		this.m_org_sprite = sprite.GetAtlasSprite();
		sprite2.name = this.m_org_sprite.name + "_uv_anim";
		sprite2.outer = this.m_org_sprite.outer;
		sprite2.inner = this.m_org_sprite.inner;
		sprite2.rotated = this.m_org_sprite.rotated;
		sprite2.paddingLeft = this.m_org_sprite.paddingLeft;
		sprite2.paddingTop = this.m_org_sprite.paddingTop;
		sprite2.paddingRight = this.m_org_sprite.paddingRight;
		sprite2.paddingBottom = this.m_org_sprite.paddingBottom;
		uIAtlas = sprite.gameObject.AddComponent<UIAtlas>();
		uIAtlas.name = this.m_org_atlas.name + "_uv_anim";
		uIAtlas.spriteMaterial = this.m_org_atlas.spriteMaterial;
		uIAtlas.spriteList.Add(sprite2);
		uIAtlas.coordinates = this.m_org_atlas.coordinates;
		uIAtlas.pixelSize = this.m_org_atlas.pixelSize;
		sprite.spriteName = string.Empty;
		sprite.atlas = uIAtlas;
	}
}
