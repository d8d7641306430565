/// <summary>
/// How an NPC picks its skill; csv files name it, NULL when missing.
/// </summary>
public enum NPC_AI_SELECT_SKILL
{
	NULL
}
