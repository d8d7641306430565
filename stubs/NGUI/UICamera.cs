// Stands in for NGUI 2.x UICamera: the UI event camera; keeps the touch state and sends a finger's press and release to the object under it.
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
	/// Object under the finger: the stand-in's casts hit nothing, so it is the one the host names (null: none).
	/// </summary>
	public static GameObject hoveredObject;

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
	/// The first active UI camera sends the object under the finger (if its collider is on, as a cast finds it)
	/// OnPress(true) in the frame the touch begins and OnPress(false) in the frame it ends; the finger then leaves it.
	/// Two fingers are one touch (the game turns NGUI's multi-touch off): the first finger's.
	/// </summary>
	void Update()
	{
		if (mList.Find(c => c.enabled && c.gameObject.activeInHierarchy) != this || hoveredObject == null) return;
		foreach (Touch t in Input.touches)
		{
			GameObject go = hoveredObject;
			if (t.phase == TouchPhase.Began && (go.collider == null || !go.collider.enabled)) { hoveredObject = null; return; }
			if (t.phase != TouchPhase.Began && t.phase != TouchPhase.Ended) continue;
			if (t.phase == TouchPhase.Ended) hoveredObject = null;
			currentTouchID = t.fingerId;
			go.SendMessage("OnPress", t.phase == TouchPhase.Began, SendMessageOptions.DontRequireReceiver);
			currentTouchID = -1;
			return;
		}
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
