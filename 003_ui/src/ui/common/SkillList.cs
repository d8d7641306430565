/*
 * Declares SkillList as a CardClCardList with no added members, giving SkillListItem a distinct
 * type to find with FindObjectOfType.
 */
using UnityEngine;

namespace ui.common
{
	public class SkillList : CardClCardList
	{
	}
}
