/*
 * Each frame turns this object toward the main camera, rotating only horizontally.
 */
using UnityEngine;

public class LookAtCameraPosYOnly : INSMonoBehaviour
{
	void Update()
	{
		Vector3 cameraPos = Camera.main.transform.position;
		cameraPos.y = this.transform.position.y;
		this.transform.LookAt(cameraPos);
	}
}
