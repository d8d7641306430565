/*
 * Shakes the camera only for rendering. Before culling each frame, MovePosition tilts the view to
 * a random side and saves the pose. After rendering, ReturnPosition restores that pose, so other
 * code still sees the unshaken transform. ChangeShake starts the effect, Update counts its time
 * down, and the shake switches itself off once that time runs out.
 */
using UnityEngine;
using System;

public class CameraShake : MonoBehaviour {
	private enum PRECULL_TYPE
	{
		shake,
		none,
	};

	/// <summary>
	/// Indexed by PRECULL_TYPE; none doubles as the array length and as the idle state that calls
	/// nothing.
	/// </summary>
	private Action[] m_preCullFunctions;
	private Action[] preCullFunctions
	{
		get
		{
			if (m_preCullFunctions == null)
			{
				m_preCullFunctions = new Action[(int)(PRECULL_TYPE.none)];
				for (int i = 0; i < 1; ++i)
				{
					m_preCullFunctions[i] = null;
				}
			}
			return m_preCullFunctions;
		}
	}
	PRECULL_TYPE preCullType = PRECULL_TYPE.none;

	Action post_render_call = null;

	Vector3 backup_position = Vector3.zero;
	Quaternion backup_rotation = Quaternion.identity;

	float shake_dist = 0.2f;

	float update_time = 0;
	float convergence_time = 0;

	public void ChangeShake( float dist, float sec )
	{
		shake_dist = dist;
		update_time = sec;
		// The last half of the shake fades out; e.g. sec 1 gives 0.5, so with 0.25 s left the tilt
		// is half of dist.
		convergence_time = sec * 0.5f;
		ChangePreCull (PRECULL_TYPE.shake);
	}

	void Start () {
		if (preCullFunctions != null)
		{
			preCullFunctions[(int)(PRECULL_TYPE.shake)] = MovePosition;
		}
	}

	void Update () {
		if (update_time > 0)
		{
			update_time -= Time.deltaTime;
		}
	}

	void ChangePreCull( PRECULL_TYPE type )
	{
		preCullType = type;
	}

	void OnPreCull()
	{
		if (m_preCullFunctions != null
		&& (int)(preCullType) < (int)(PRECULL_TYPE.none)
		&& m_preCullFunctions[(int)(preCullType)] != null)
		{
			// Runs before this camera culls; MovePosition is the only handler registered.
			m_preCullFunctions[(int)(preCullType)]();
		}
	}

	void OnPostRender()
	{
		if (post_render_call != null)
		{
			post_render_call();
			// Cleared so the restore runs once per shaken frame and not on later frames.
			post_render_call = null;
		}
	}

	void MovePosition()
	{
		if (update_time <= 0)
		{
			ChangePreCull( PRECULL_TYPE.none );
			return;
		}

		backup_position = transform.position;
		backup_rotation = transform.rotation;

		float dist = shake_dist;
		if (convergence_time > 0
		&& convergence_time > update_time)
		{
			dist *= update_time / convergence_time;
		}

		Vector3 forward = transform.forward;
		Vector3 up = transform.up;
		Quaternion q = Quaternion.AngleAxis(UnityEngine.Random.Range(0f, 360f), forward);
		// Adds an offset of length dist to forward, turned to a random angle about forward, so the
		// view leans sideways by an amount set by dist.
		Vector3 v = forward + q * up * dist;
		transform.rotation = Quaternion.LookRotation(v);

		post_render_call = ReturnPosition;
	}

	void ReturnPosition()
	{
		transform.position = backup_position;
		transform.rotation = backup_rotation;
	}
}
