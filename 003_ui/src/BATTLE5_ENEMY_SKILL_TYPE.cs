/// <summary>
/// Enemy skill slot; BattlePluginMgr casts the skill_datas index straight to it, so slots count
/// from 0.
/// </summary>
public enum BATTLE5_ENEMY_SKILL_TYPE
{
}
