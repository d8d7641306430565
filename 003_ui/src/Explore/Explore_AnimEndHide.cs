/*
 * Plays the object's animation whenever the object is enabled, and hides the object once the
 * animation stops playing, or at once if there is no animation.
 */
using UnityEngine;
namespace Explore {
	public class Explore_AnimEndHide : INSMonoBehaviour {

		void Update()
		{
			if(animation != null) {
				if(animation.isPlaying == false) {
					gameObject.SetActive(false);
				}
			} else {
				gameObject.SetActive(false);
			}
		}

		void OnEnable()
		{
			if(animation != null) {
				animation.Play();
			}
		}
		void OnDisable()
		{
			if( animation != null ) {
				animation.Stop();
			}
		}
	}
}
