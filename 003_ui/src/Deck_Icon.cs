/*
 * Passes an icon click to parentItem.OnClickIcon with the slot index that DeckListItem.Awake set,
 * which is 0 for the leader.
 */
using UnityEngine;

public class Deck_Icon : INSMonoBehaviour
{
	public void onClickIcon(GameObject button)
	{
		this.parentItem.OnClickIcon(this.index);
	}

	public int index
	{
		get;
		set;
	}

	public DeckListItem parentItem
	{
		private get;
		set;
	}
}
