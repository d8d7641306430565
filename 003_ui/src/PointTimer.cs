using UnityEngine;

/// <summary>
/// Counts a point (AP / BP) back up: one point every heal_sec seconds until max. The subclass feeds
/// it from the user info (Set / SetTimer) and writes each counted point back (UpdateLocalData).
/// </summary>
public class PointTimer : INSMonoBehaviour
{
	protected int		m_now;
	protected int		m_max;
	protected int		m_heal_sec;		// 1 回復する秒数
	protected float		m_next_sec;		// 次に 1 回復するまでの残り秒数
	protected int		m_min;			// 表示中の残り時間 (分)
	protected int		m_sec;			// 表示中の残り時間 (秒)
	protected System.DateTime	m_max_time;	// 全回復する時刻

	// 値が変わった
	public event System.Action				me_update_callback;
	// 次の回復までの時間 (分, 秒) が変わった
	public event System.Action<int, int>	me_time_update_callback;

	public int mp_now		{ get { return m_now; } }
	public int mp_max		{ get { return m_max; } }
	public int mp_min		{ get { return m_min; } }
	public int mp_sec		{ get { return m_sec; } }
	public int mp_heal_sec	{ get { return m_heal_sec; } }
	public System.DateTime max_time { get { return m_max_time; } }

	public void Set(int now, int max)
	{
		m_now = now;
		m_max = max;
		if (me_update_callback != null) {
			me_update_callback();
		}
	}

	public void SetTimer(int next_sec, int heal_sec)
	{
		m_next_sec = next_sec;
		m_heal_sec = heal_sec;
		// 全回復まで: next_sec + (max - now - 1) * heal_sec
		int full_sec = (m_now < m_max) ? next_sec + (m_max - m_now - 1) * heal_sec : 0;
		m_max_time = System.DateTime.Now.AddSeconds(full_sec);
		UpdateTime();
	}

	protected virtual void Update()
	{
		if (m_now >= m_max) {
			return;
		}
		m_next_sec -= Time.deltaTime;
		while (m_next_sec <= 0 && m_now < m_max) {
			m_now++;
			m_next_sec += m_heal_sec;
			UpdateLocalData();
			if (me_update_callback != null) {
				me_update_callback();
			}
		}
		UpdateTime();
	}

	// 表示用の残り時間を更新
	private void UpdateTime()
	{
		int rest = (m_now < m_max) ? Mathf.CeilToInt(m_next_sec) : 0;
		int min = rest / 60;
		int sec = rest % 60;
		if (min == m_min && sec == m_sec) {
			return;
		}
		m_min = min;
		m_sec = sec;
		if (me_time_update_callback != null) {
			me_time_update_callback(m_min, m_sec);
		}
	}

	// 数えた値をローカルのユーザー情報へ書き戻す
	protected virtual void UpdateLocalData()
	{
	}
}
