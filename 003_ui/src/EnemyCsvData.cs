/*
 * Plain record of one enemy's stats, appearance and voice ids, with a boss check on its size.
 */
using UnityEngine;

public class EnemyCsvData
{
	public int id;
	public string model_id;
	public float effect_scale;
	public int image_id;
	public string name;
	public ATTR attr;
	public int hp;
	public int atkp;
	public int intp;
	public int mndp;
	public int def;
	public int mdef;
	public int dmg_cut;
	public enum SIZE
	{
		S,
		M,
		L,
		P,
	};
	public SIZE size;
	public string cpk_file_name;

	public enum VOICE_TYPE
	{
		DAMAGE1,
		DAMAGE2,
		DAMAGE3,
		DAMAGE4,
		CONTINUATION,
		sizeof_VOICE_TYPE,
	};
	/// <summary>
	/// sizeof_VOICE_TYPE equals the enum's member count, 5, so there is one slot for each entry
	/// from DAMAGE1 to CONTINUATION.
	/// </summary>
	public int[] voice_ids = new int[(int)VOICE_TYPE.sizeof_VOICE_TYPE];

	public bool isBoss()
	{
		return ( size == SIZE.L );
	}

}
