using UnityEngine;
using AppsFlyerSDK;
using proto;
using SRDebugger.Services;
using sound_android;
using proto_cl;

/// <summary>
/// Empty scene behaviour; it has no members beyond the base class.
/// </summary>
public class DebugLogin: SceneBaseBehaviour
{
}
