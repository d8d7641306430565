/*
 * Drives one map icon whose id, map, icon and variation numbers are parsed from its sprite name in
 * Awake. The icon plays one of three animation clips chosen from its selected and found flags.
 * Select and Found replay the clip only when the flag actually changes.
 */
using System;
using UnityEngine;

public class TeamSlStMapIcon : INSMonoBehaviour
{
	// アニメーション種類
	public enum ANIM
	{
		NotSelection = 0,		// 非選択状態
		Selection,				// 選択状態
		NotOpen,				// 非開放状態
	};

	[SerializeField]
	UISprite	m_icon_sprite	= null;


	public int		id				{ get; private set; }			// アイコンのID
	public int		map_id			{ get; private set; }			// 地図ID
	public int		icon_id			{ get; private set; }			// アイコンID
	public int		variation_id	{ get; private set; }			// バリエーションID

	public bool		is_select		{ get; private set; }			// 選択中か？
	public bool		is_found		{ get; private set; }			// 発見済みか？

	// アニメーション名
	static string	ANIM_NAME_FORMAT	= "Map_Color_{0:D2}";


	// アイコンのサイズ
	public Vector3	icon_size	{ get { return m_icon_sprite.gameObject.transform.localScale; } }


	protected void Awake()
	{
		// アイコンのIDから、必要な情報を取得しておく
		string id_str	= m_icon_sprite.spriteName.Substring( 4, 7);
		// Substring(4, 7) takes characters 4 to 10. For a name like "Map_0103_02" this gives
		// "0103_02": id 103, map 1, icon 3, and variation 2 from characters 5 and 6. Shorter names
		// or non-digits there make Parse throw.
		id		= Int32.Parse( id_str.Substring( 0, 4));
		map_id	= Int32.Parse( id_str.Substring( 0, 2));
		icon_id	= Int32.Parse( id_str.Substring( 2, 2));
		variation_id = Int32.Parse( id_str.Substring( 5, 2));

		is_select = false;
		is_found = false;

		Play();
	}

	// 選択
	public void Select( bool sel)
	{
		if( is_select == sel){
			return;
		}

		is_select = sel;
		Play();
	}

	// 発見
	public void Found( bool found)
	{
		if( is_found == found){
			return;
		}

		is_found = found;
		Play();
	}

	// バリエーションを切り替える
	public void SetVariation( int val)
	{
		// Values outside 0 to 99 are ignored, because D2 formatting would produce more than two
		// digits and break the fixed-width suffix.
		if(val < 0 || 99 < val){
			return;
		}

		string name	= m_icon_sprite.spriteName;
		m_icon_sprite.spriteName = string.Format( "{0}{1:D2}", name.Substring( 0, (name.Length - 2) ), val);
	
		variation_id = val;
	}

	public void Play()
	{
		string anim_name	= string.Empty;

		// Selection takes priority over discovery, so an icon that is selected but not yet found
		// still plays Map_Color_01.
		if( is_select){
			anim_name	= string.Format( ANIM_NAME_FORMAT, (int)ANIM.Selection);		
		}else if(is_found){
			anim_name	= string.Format( ANIM_NAME_FORMAT, (int)ANIM.NotSelection);					
		}else{
			anim_name	= string.Format( ANIM_NAME_FORMAT, (int)ANIM.NotOpen);	
		}

		gameObject.animation.Play( anim_name);
	}
}
