/*
 * Awake shows the connect object and text if the connect object was hidden, then plays its
 * animation; Start hides it and loads the DebugLogin scene.
 */
using UnityEngine;
using System.Collections;

public class BootBeginScene : MonoBehaviour {
	public GameObject connect;
	public GameObject tex;

	// Use this for initialization
	void Awake () {
		if(connect != null) {
			if(!connect.activeSelf) {
				connect.SetActive(true);
				tex.SetActive(true);
			}
			var anim = connect.GetComponent<Animation>();
			anim.Play();
		}
	}
	
	IEnumerator Start () {
		connect.SetActive(false);
		Application.LoadLevel("DebugLogin");
		yield break;
	}

	void Update() {
	}
}
