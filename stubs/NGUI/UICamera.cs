// Stands in for NGUI 2.x UICamera: the UI event camera; keeps the touch state (the stand-in's Input has no touches).
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>
	/// Id of the touch the current event comes from (-1 = left mouse button).
	/// </summary>
	public static int currentTouchID = -1;

	/// <summary>
	/// Object that gets the events no collider caught.
	/// </summary>
	public static GameObject fallThrough;

	public static bool allowMultiTouch = true;

	/// <summary>
	/// Whether the touch just released counts as a click.
	/// </summary>
	public static bool isClick = false;

	static List<UICamera> mList = new List<UICamera>();

	void Awake()
	{
		mList.Add(this);
	}

	void OnDestroy()
	{
		mList.Remove(this);
	}

	/// <summary>
	/// Casts a ray from the screen position through each active UI camera; true with hit filled in when one hits a collider.
	/// </summary>
	public static bool Raycast(Vector3 inPos, ref RaycastHit hit)
	{
		for (int i = 0; i < mList.Count; ++i)
		{
			UICamera uc = mList[i];
			if (uc == null || !uc.enabled || !uc.gameObject.activeInHierarchy) continue;
			Camera cam = uc.camera;
			if (cam == null) continue;
			Vector3 pos = cam.ScreenToViewportPoint(inPos);
			if (pos.x < 0f || pos.x > 1f || pos.y < 0f || pos.y > 1f) continue;
			Ray ray = cam.ScreenPointToRay(inPos);
			if (Physics.Raycast(ray, out hit, cam.farClipPlane - cam.nearClipPlane, cam.cullingMask)) return true;
		}
		return false;
	}
}
