/*
 * Scene singleton that installs a new SDK listener on each Awake, after base setup.
 */
using UnityEngine;
using Fenvirio;

public class FenvirioScene : TSceneBaseBehaviourSingleton<FenvirioScene>
{

	// Use this for initialization
	override protected void Awake () {
		base.Awake ();
		FenvirioSDK.setListener(new FenvirioSDKListener());
	}
}
