/// <summary>
/// Script-side constants: the battle animation command numbers a script passes to PlayAnimCast.
/// </summary>
public class ScriptMgr
{
	public enum BATTLE_ANIM_CMD
	{
		ATTACK,		// 攻撃
		WEAPON,		// 武器
		BUFF,		// バフ
		TRANS,		// 変身
	}
}
