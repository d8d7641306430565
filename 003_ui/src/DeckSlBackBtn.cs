/*
 * A side button that switches its sprite between Back and Home, and raises click_callback when
 * onClick runs.
 */
using System;
using UnityEngine;

public class DeckSlBackBtn : UI_InOutObject
{
    public enum SPRITE
	{
		Back,
		Home
	}

	public void ChangeSprite(SPRITE sprite)
	{
		// For example, Home gives "SideBtn_Home_00".
		this.m_sprite.spriteName = "SideBtn_" + sprite.ToString() + "_00";
	}

	private void onClick()
	{
        if (this.click_callback != null)
		{
			this.click_callback();
		}
	}

	public event Action click_callback;

	[SerializeField]
	private UISprite m_sprite;
}
