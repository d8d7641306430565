/*
 * Declares a PvP camera control that adds nothing to CameraControlBase.
 */
using UnityEngine;

public class PvPCameraControl : CameraControlBase {
}
