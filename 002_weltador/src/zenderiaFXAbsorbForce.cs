/*
 * Pulls particles toward a target point and removes them once they reach it. The target is
 * recomputed on each update from the force's data vector, the rotation and scale, and one of two
 * base positions.
 */
using UnityEngine;

namespace weltador
{
    class zenderiaFXAbsorbForce : zenderiaFXParticleForceBase
    {
        float m_speed;
        float m_accel;

        float m_work_speed;
        float m_work_accel;

        public zenderiaFXAbsorbForce()
        {
        }

        protected override void Init(int[] ia, float[] fa, ref int ii, ref int fi)
        {
            base.Init(ia, fa, ref ii, ref fi);
            m_speed = fa[ fi++ ];
            m_accel = fa[ fi++ ];
        }
        public override void Update(ref UpdateParam up)
        {
            m_param = up.rot * m_data;
            m_param.x *= up.scale.x;
            m_param.y *= up.scale.y;
            m_param.z *= up.scale.z;

            m_work_speed = m_speed;
            m_work_accel = m_accel;
            // Flag 0x2 anchors the target to up.pos and scales speed and acceleration by the mean
            // of the three scale axes. Otherwise the target is offset by up.fx_pos.
            if (( m_flags & 0x2 ) != 0)
            {
                m_param += up.pos;

                float chase = (up.scale.x + up.scale.y + up.scale.z) * 0.33333334f;
                m_work_speed *= chase;
                m_work_accel *= chase;
            }
            else
            {
                m_param += up.fx_pos;
            }
        }

        public override void Apply(ApplyParam ap)
        {
            Vector3 dir = m_param - ap.pos;
            float dist_squared = dir.sqrMagnitude;
            // The particle is already at the target, so it is snapped and deleted; this also
            // avoids dividing by zero below.
            if (dist_squared < float.Epsilon)
            {
                ap.pos = m_param;
                ap.is_delete = true;
                return;
            }
            float inv_dist = 1.0f / Mathf.Sqrt( dist_squared );
            dir *= inv_dist;

            // add is accel summed over frames 1..frame; for example, accel 2 and frame 3 give 3 *
            // 4 = 12 = 2*(1+2+3).
            float accel = m_work_accel * ap.frame * 0.5f;
            float add = accel * (ap.frame + 1);

            float speed = m_work_speed;

            float x = dir.x * speed;
            float y = dir.y * speed;
            float z = dir.z * speed;

            var pos = new Vector3(
                x * ap.frame + dir.x * add,
                y * ap.frame + dir.y * add,
                z * ap.frame + dir.z * add);

            // This step would pass the target, so the particle snaps onto it and is deleted
            // instead of overshooting.
            if (dist_squared < pos.sqrMagnitude)
            {
                ap.pos = m_param;
                ap.is_delete = true;
                return;
            }
            ap.pos += pos;
        }
    }
}
