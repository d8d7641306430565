// Stands in for NGUI 2.x UIAnchor: keeps the UI camera it anchors to (positions nothing).
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera = null;
}
