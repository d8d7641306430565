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
		if (TMonoBehaviourSingleton<App>.Instance.lateinitialize()) Application.LoadLevel(scene.SimpleSceneMgr.SCENE_NAME[0]);
	}
}
