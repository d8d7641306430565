/*
 * Rotates the object's world Euler angles away from their Awake values; vertical input tilts x by
 * rotate_range.x and horizontal input turns y by rotate_range.y.
 */
using UnityEngine;

public class BackGroundRotateControl : BackGroundControlBase {
	Vector3 base_rotation = Vector3.zero;
	[SerializeField] Vector2 rotate_range = Vector2.zero;

	protected override void Awake () {
		base.Awake ();
        base_rotation = transform.eulerAngles;
	}

	public override void UpdateBackGround (float vartical, float horizonal) {
		// Z rotation always stays at its base value.
		transform.eulerAngles = new Vector3(base_rotation.x + (vartical * rotate_range.x), base_rotation.y + (horizonal * rotate_range.y), base_rotation.z);
	}
}
