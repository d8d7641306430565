/*
 * Forwards an animation event to the explore stage action singleton, doing nothing when that
 * singleton is absent.
 */
using UnityEngine;

public class AnimationExploreEventCall : INSMonoBehaviour {

	public void ExploreChangeAnimation() {
		if(TSceneBaseBehaviourSingleton<Explore.Explore_StageAction>.Instance != null) {
			TSceneBaseBehaviourSingleton<Explore.Explore_StageAction>.Instance.EventChangeAnimation();
		}
	}
}
