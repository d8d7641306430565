/*
 * List of history entries; any click on it closes the StoryLog panel after the base list handles
 * the click.
 */
using UnityEngine;
using System.Collections;					// IEnumerator
using System.Collections.Generic;			// List<>
using ui.common;

namespace ui.story
{
public class StoryLogList : ui.common.DynamicList
{
    public override void onClick()
    {
        base.onClick();

        TMonoBehaviourSingleton<StoryLog>.Instance.close();
    }
}

}
