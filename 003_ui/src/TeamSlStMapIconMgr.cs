/*
 * Keeps at most one icon in the serialized array selected, deselecting the previous one before
 * selecting the new one, and can replay every icon's animation.
 */
using UnityEngine;

public class TeamSlStMapIconMgr : INSMonoBehaviour
{
	[SerializeField]
	TeamSlStMapIcon[]	m_icons	= null;			// アイコン

	TeamSlStMapIcon		m_select_icon = null;	// 選択中アイコン


	// アイコン数
	public int					icon_count	{ get { return m_icons.Length; } }

	public TeamSlStMapIcon		select_icon	{ get { return m_select_icon; } }

	
	// 選択
	public void SelectIcon( int icon_id)
	{
		if( m_select_icon != null && m_select_icon.icon_id == icon_id){
			return;
		}

		// The loop does not stop at the first match; if several icons share icon_id, each one is
		// selected in turn and the last match stays selected.
		for( int i = 0; icon_count > i; i++){
			if( m_icons[i].icon_id == icon_id){
				if( m_select_icon != null){
					m_select_icon.Select( false);
				}

				m_select_icon = m_icons[i];
				m_select_icon.Select( true);
			}
		}
	}

	public void Play()
	{
		foreach( var icon in m_icons){
			icon.Play();
		}
	}
}
