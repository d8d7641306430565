/*
 * Each frame turns this object to face the main camera's position.
 */
using UnityEngine;

public class LookAtCameraPos : INSMonoBehaviour
{
	void Update()
	{
		this.transform.LookAt(Camera.main.transform.position);
	}
}
