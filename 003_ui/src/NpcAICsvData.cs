/// <summary>
/// 敵AI CSVデータ (one row of npc_ai.csv)
/// </summary>
public class NpcAICsvData
{
	public int id;
	public ENEMY_TYPE enemy_type;
	public NPC_AI_SITUATION situation;
	public int[] situation_param = new int[Const.NPC_AI_SITUATION_PARAM_MAX];
	public NPC_AI_SELECT_SKILL select_skill;
	// Slot 0 is not read from the csv; slots 1 to 4 are the four job priorities.
	public int[] priority = new int[5];
}
