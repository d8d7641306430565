using UnityEngine;
using proto;
using proto_cl;

/// <summary>
/// First scene behaviour: once App is fully initialized (sound included), it moves on to the title.
/// </summary>
public class DebugLogin: SceneBaseBehaviour
{
	protected override void Update()
	{
		if (TMonoBehaviourSingleton<App>.Instance.lateinitialize() && TSingleton<scene.SimpleSceneMgr>.Instance.step_none)
		{
			TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID((int)scene.SCENE_ID.SCENE_TITLE);
		}
	}
}
