/*
 * Parameter kinds on the skill detail screen, from NULL at 0 to PER_SUCCESS at 10.
 */
using UnityEngine;

/// <summary>
/// スキル詳細画面で表示するパラメータの種類
/// </summary>
public enum SKILL_INFO_PARAM_SHOW_TYPE {
	NULL,
	ATTACK,
	HEAL,
	REGENERATE,
	PARAM_UP,
	PARAM_DOWN,
	DEF_UP,
	POISON,
	PER_UP,
	PER_DOWN,
	PER_SUCCESS,
}
