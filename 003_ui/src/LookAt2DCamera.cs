using UnityEngine;

/// <summary>
/// LookAt2DCamera
/// </summary>
public class LookAt2DCamera : INSMonoBehaviour
{
	// ============================================================ //
	/// <summary>
	/// Update
	/// </summary>
	void Update()
	{
		// Resets the world rotation every frame, so the object keeps a fixed orientation whatever
		// its parent does.
		this.transform.eulerAngles = new Vector3( 0, 0, 0 );
	}
}
