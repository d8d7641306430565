/*
 * List item that ignores clicks and reports every update as successful.
 */
using UnityEngine;

using ui.battle;
using ui.common;

public class DeckCardListItem : ui.common.DynamicListItem
{
	//!< リリース状態
	public override void notifyClick( bool b )
	{
	}

	protected override bool updateItem()
	{
		return true;
	}
}
