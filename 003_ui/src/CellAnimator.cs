/*
 * Plays flipbook animation: each Anim steps a tween and maps its progress to one rectangle in a
 * list of cells. Anim i sets the texture offset and scale of the renderer's material i. anim[0]
 * also drives whichever of UITexture, UISlicedSprite or UISprite is found first on this object,
 * checked in that order. For sprites, Start gives the object its own one-sprite atlas built from
 * the current sprite.
 */
using UnityEngine;

public class CellAnimator : INSMonoBehaviour 
{
	
	// セルアニメーションするパラメータの最小値セル名最大値
	[System.Serializable]
	public class Anim
	{
		public TweenBase Tween;
		
		public Rect[] Cell = new Rect[1];		
		
		int m_index;
		int m_last_index = -1;
		
		int m_from;
		int m_to;
		
		
		public Rect cell
		{
			get{ return Cell[m_index]; }
		}
		
		public void init()
		{
			Tween.setSwapFromToFunc( this.swapFromTo );
			
			m_from = 0;
			// m_to is the cell count, not the last index; the clamp in update keeps the index in
			// range.
			m_to = Cell.Length;
		}
		
		public void update( float t )
		{
			Tween.update(t);
			
			float per = Tween.getPer();
			m_last_index = m_index;
			// Example with 4 cells: progress 0.6 gives 0 + 4*0.6 = 2.4, so index 2; progress 1.0
			// gives 4, clamped to 3. After swapFromTo the same progress counts down from 4 toward
			// 0.
			m_index = m_from + (int)( (m_to-m_from) * per );
			if( m_index >= Cell.Length ) m_index = Cell.Length-1;
			if( m_index < 0 ) m_index = 0;
		}
		
		public bool isValid()
		{
			return ( Tween.isValid()==true && Cell.Length>0 )?true:false;
		}
		
		public bool isChangeIndex()
		{
			return ( m_index != m_last_index )?true:false;
		}
		
		/// <summary>
		/// Handed to the tween in init; each call reverses the direction the index runs.
		/// </summary>
		public void swapFromTo()
		{
			int temp = m_from;
			m_from = m_to;
			m_to = temp;
		}
	}
	public Anim[] anim = new Anim[1];
	
	// 対象
	UITexture m_tex;
	UISlicedSprite m_slicedsprite;
	UISprite m_sprite;
	
	UIAtlas m_org_atlas;
	
	// Use this for initialization
	void Start () 
	{
		// init must run before any update, so that from, to and the swap hook are set.
		for( int i=0; i<anim.Length; ++i ) anim[i].init();
		
		m_tex = GetComponent<UITexture>();
		if( m_tex == null )
		{
			m_slicedsprite = GetComponent<UISlicedSprite>();
			if( m_slicedsprite != null ) this.copyAtlasFromUISprite<UISlicedSprite>( ref m_slicedsprite );
			else
			{
				m_sprite = GetComponent<UISprite>();
				if( m_sprite != null ) this.copyAtlasFromUISprite<UISprite>( ref m_sprite );
			}
		}
	}
	
	void FixedUpdate () 
	{	
		float delta = Time.deltaTime;
		for( int i=0; i<anim.Length; ++i ) anim[i].update( delta );	
		
		if( renderer != null )
		{
			for( int i=0; i<renderer.materials.Length && i<anim.Length; ++i )
			{
				if( renderer.materials[i] == null ) continue;
				if( anim[i].isValid() == false ) continue;
				Anim a = anim[i];
				Material m = renderer.materials[i];
				
				Texture tex = m.mainTexture;
				// Cells are pixel rectangles, converted here to UV coordinates for the material's
				// texture size.
				Rect uv = NGUIMath.ConvertToTexCoords( a.cell, tex.width, tex.height );
				m.SetTextureOffset( "_MainTex", new Vector2(uv.xMin,uv.yMin) );
				m.SetTextureScale( "_MainTex", new Vector2(uv.width,uv.height) );
			}
		}
		
		if(anim[0].isValid())
		{
			if( m_tex != null )
			{
				Texture tex = m_tex.mainTexture;
				m_tex.uvRect = NGUIMath.ConvertToTexCoords( anim[0].cell, tex.width, tex.height );
			}
			else if( m_slicedsprite != null )
			{
				// A sliced sprite gets the cell as both its outer and inner rectangle and is then
				// marked changed.
				m_slicedsprite.GetAtlasSprite().outer = m_slicedsprite.GetAtlasSprite().inner = anim[0].cell;
				m_slicedsprite.UpdateUVs( false );
				m_slicedsprite.MarkAsChanged();
			}
			else if( m_sprite != null )
			{
				m_sprite.GetAtlasSprite().outer = anim[0].cell;
				m_sprite.UpdateUVs( false );
			}
		}
	}
	
	void copyAtlasFromUISprite<T>( ref T sprite ) where T : UISprite
	{
		// The new atlas shares the original material, coordinates and pixel size but holds one
		// copied sprite entry, and it replaces the sprite's atlas.
		m_org_atlas = sprite.atlas;
		UIAtlas atlas = null;
		UIAtlas.Sprite new_sprite = new UIAtlas.Sprite();
		new_sprite.name = sprite.GetAtlasSprite().name + "_uv_anim";
		new_sprite.outer = sprite.GetAtlasSprite().outer;
		new_sprite.inner = sprite.GetAtlasSprite().inner;
		new_sprite.rotated = sprite.GetAtlasSprite().rotated;
		new_sprite.paddingLeft = sprite.GetAtlasSprite().paddingLeft;
		new_sprite.paddingTop = sprite.GetAtlasSprite().paddingTop;
		new_sprite.paddingRight = sprite.GetAtlasSprite().paddingRight;
		new_sprite.paddingBottom = sprite.GetAtlasSprite().paddingBottom;
		
		atlas = (UIAtlas)sprite.gameObject.AddComponent( typeof(UIAtlas));
		atlas.name = m_org_atlas.name + "_uv_anim";
		atlas.spriteMaterial = m_org_atlas.spriteMaterial;
		atlas.spriteList.Add( new_sprite );
		atlas.coordinates = m_org_atlas.coordinates;
		atlas.pixelSize = m_org_atlas.pixelSize;
		sprite.atlas = atlas;
	}
}
