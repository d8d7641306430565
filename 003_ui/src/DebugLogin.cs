using UnityEngine;
using proto;
using proto_cl;

/// <summary>
/// Empty scene behaviour; it has no members beyond the base class.
/// </summary>
public class DebugLogin: SceneBaseBehaviour
{
}
