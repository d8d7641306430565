/*
 * Serialized lookup tables for a model's common motions, indexed by ANIMATION_TYPE: motion
 * numbers, motion names and event motion names, plus a load path used to build ".anim" asset
 * paths.
 */
using UnityEngine;

public class ModelCmnAnimData : MonoBehaviour
{
	public enum ANIMATION_TYPE
	{
		stand,
		run,
		dash,
		brake,
		start_run,
		wait,
		free,
		step_in,
		step_back,
		damage1,
		damage2,
		damage3,
		damage4,
		down,
		down_loop,
		death,
		death_loop,
		revival,
		win,
		win_loop,
		/// <summary>
		/// The number of real entries; both this value and none fall outside the tables.
		/// </summary>
		sizeof_ANIMATION_TYPE,
		none
	}

	[SerializeField]
	private int m_damage_anim_num;

	[SerializeField]
	private int[] m_mot_idx;

	[SerializeField]
	private string[] m_mot;

	[SerializeField]
	private string[] m_ev;

	[SerializeField]
	private string m_load_path = string.Empty;

	public int damage_anim_num
	{
		get
		{
			return this.m_damage_anim_num;
		}
	}

	/// <summary>
	/// Parses the four characters starting at index 4, so "xxxx0012" gives 12. A name shorter than
	/// eight characters throws.
	/// </summary>
	public int GetMotionNum(string name)
	{
		string s = name.Substring(4, 4);
		return int.Parse(s);
	}

	public int GetMotionNum(ModelCmnAnimData.ANIMATION_TYPE type)
	{
		return (type >= ModelCmnAnimData.ANIMATION_TYPE.sizeof_ANIMATION_TYPE) ? -1 : this.m_mot_idx[(int)type];
	}

	public string GetMotionName(ModelCmnAnimData.ANIMATION_TYPE type)
	{
		if (ModelCmnAnimData.ANIMATION_TYPE.sizeof_ANIMATION_TYPE <= type)
		{
			return null;
		}
		return this.m_mot[(int)type];
	}

	public string GetEventMotionName(ModelCmnAnimData.ANIMATION_TYPE type)
	{
		if (ModelCmnAnimData.ANIMATION_TYPE.sizeof_ANIMATION_TYPE <= type)
		{
			return null;
		}
		return this.m_ev[(int)type];
	}

	public string GetMotionPath(string name)
	{
		return this.m_load_path + name + ".anim";
	}

	/// <summary>
	/// An out-of-range type gives a null name, which string concatenation treats as empty, leaving
	/// the load path plus ".anim".
	/// </summary>
	public string GetMotionPath(ModelCmnAnimData.ANIMATION_TYPE type)
	{
		return this.GetMotionPath(this.GetMotionName(type));
	}
}
