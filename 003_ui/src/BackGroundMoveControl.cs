/*
 * Moves the object's local position away from where it was at Awake, by input times move_range; z
 * never changes.
 */
using UnityEngine;

public class BackGroundMoveControl : BackGroundControlBase {
	Vector3 base_position = Vector3.zero;
	[SerializeField] Vector2 move_range = Vector2.zero;

	protected override void Awake () {
		base.Awake ();
		base_position = transform.localPosition;
	}

	public override void UpdateBackGround (float vartical, float horizonal) {
		// Example: with move_range (10,5), horizontal -1 and vertical 0.5, the offset is (-10,
		// 2.5).
		transform.localPosition = new Vector3(base_position.x + (horizonal * move_range.x), base_position.y + (vartical * move_range.y), base_position.z);
	}
}
