using System;
using UnityEngine;

/// <summary>
/// Background of the stage selection: the stage map (bg_st) for normal bosses, the enemy picture
/// (bg_en) for event bosses.
/// </summary>
[Serializable]
public class TeamSlStBackground
{
	/// <summary>
	/// Stage map: the group's stage icon is selected; zoom in shows the selected icon close up.
	/// </summary>
	public class Stage : UI_InOutObject
	{
		[SerializeField]
		TeamSlStMapIconMgr	m_icon_mgr		= null;

		[SerializeField]
		Transform			m_map_trans		= null;

		[SerializeField]
		float				m_zoom_scale	= 2.0f;

		[SerializeField]
		float				m_zoom_time		= 0.3f;

		Vector3	m_from_pos;
		Vector3	m_to_pos;
		Vector3	m_from_scale;
		Vector3	m_to_scale;
		float	m_elapsed	= -1.0f;

		// 背景画像IDの地図アイコンを選択 (the icon id is the last two digits).
		public void SetStage(int bg_num)
		{
			m_icon_mgr.SelectIcon(bg_num % 100);
		}

		public void ZoomIn(bool is_anim)
		{
			Vector3 pos = Vector3.zero;
			if (m_icon_mgr.select_icon != null) {
				pos = -m_icon_mgr.select_icon.transform.localPosition * m_zoom_scale;
			}
			Zoom(pos, Vector3.one * m_zoom_scale, is_anim);
		}

		public void ZoomOut(bool is_anim)
		{
			Zoom(Vector3.zero, Vector3.one, is_anim);
		}

		void Zoom(Vector3 pos, Vector3 scale, bool is_anim)
		{
			m_from_pos = m_map_trans.localPosition;
			m_from_scale = m_map_trans.localScale;
			m_to_pos = pos;
			m_to_scale = scale;
			m_elapsed = is_anim ? 0.0f : m_zoom_time;
			Update();
		}

		void Update()
		{
			if (m_elapsed < 0.0f) {
				return;
			}
			m_elapsed += Time.deltaTime;
			float rate = (m_zoom_time <= 0.0f) ? 1.0f : Mathf.Clamp01(m_elapsed / m_zoom_time);
			m_map_trans.localPosition = Vector3.Lerp(m_from_pos, m_to_pos, rate);
			m_map_trans.localScale = Vector3.Lerp(m_from_scale, m_to_scale, rate);
			if (1.0f <= rate) {
				m_elapsed = -1.0f;
			}
		}
	}

	/// <summary>
	/// Enemy picture of an event boss.
	/// </summary>
	public class Enemy : UI_InOutObject
	{
		[SerializeField]
		UITexture	m_texture	= null;

		[SerializeField]
		int			m_size		= 0;

		[SerializeField]
		int			m_pict_kind	= 0;

		public void SetEnemy(int pictid)
		{
			TextureMgr.loadCardIconPictIDAsync(pictid, m_size, m_pict_kind, (Texture2D texture) => {
				// A failed load keeps the picture on screen.
				if (texture != null && m_texture != null) {
					m_texture.mainTexture = texture;
				}
			}, this);
		}
	}

	[SerializeField]
	Stage	m_bg_st	= null;

	[SerializeField]
	Enemy	m_bg_en	= null;

	public Stage bg_st { get { return m_bg_st; } }
	public Enemy bg_en { get { return m_bg_en; } }


	public void Open()
	{
		if (TSingleton<TeamBtMgr>.getInstance.mp_boss_type == TeamBtMgr.BOSS_TYPE.NORMAL) {
			m_bg_st.Open();
		}
		else {
			m_bg_en.Open();
		}
	}

	public void Close()
	{
		if (m_bg_st.is_open) {
			m_bg_st.Close();
		}
		if (m_bg_en.is_open) {
			m_bg_en.Close();
		}
	}

	// ボスタイプに応じて表示する背景を切り替え
	public void SetType()
	{
		bool is_normal = (TSingleton<TeamBtMgr>.getInstance.mp_boss_type == TeamBtMgr.BOSS_TYPE.NORMAL);
		if (is_normal) {
			m_bg_en.Hide();
			m_bg_st.Show();
		}
		else {
			m_bg_st.Hide();
			m_bg_en.Show();
		}
	}
}
