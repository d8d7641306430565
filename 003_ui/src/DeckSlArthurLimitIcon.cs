/*
 * An arthur-type badge that sets its sprite for a given type, and only opens once a type other
 * than NULL has been set.
 */
using UnityEngine;
using System;
using ui.cmn;

public class DeckSlArthurLimitIcon : UI_InOutObject
{
	public void SetArthur(ARTHUR_TYPE type)
	{
		if (this.m_arthur_type == type)
		{
			return;
		}
		this.m_arthur_type = type;
		if (type == ARTHUR_TYPE.NULL)
		{
			return;
		}
		// The last two characters of the current sprite name are replaced by the type as two
		// digits; for example, type 3 makes a name ending "07" end in "03".
		this.m_icon_sprite.spriteName = string.Format("{0}{1:D2}", this.m_icon_sprite.spriteName.Substring(0, this.m_icon_sprite.spriteName.Length - 2), (int)type);
	}

	public override void Open(Action callback = null)
	{
		if (this.m_arthur_type == ARTHUR_TYPE.NULL)
		{
			return;
		}
		base.Open(callback);
	}

	private ARTHUR_TYPE m_arthur_type = ARTHUR_TYPE.NULL;

	[SerializeField]
	private UISprite m_icon_sprite;
}
