/*
 * Region-name banner that sets its label text and exposes a sprite Transform for other code to
 * move.
 */
using UnityEngine;

public class TeamSlStStageName : UI_InOutObject
{
	[SerializeField]
	UILabel		m_name_label		= null;

	[SerializeField]
	Transform	m_sprite_trans		= null;


	// スプライトのTransform
	public Transform sprite_trans{ get { return m_sprite_trans; } }

	// 地域名を設定
	public void SetName(string name)
	{
		m_name_label.text = name;
	}
}
