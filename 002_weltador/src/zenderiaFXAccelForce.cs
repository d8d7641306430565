/*
 * Adds constant-acceleration displacement to each particle on top of the base force's effect.
 */
using UnityEngine;

namespace weltador
{
    class zenderiaFXAccelForce : zenderiaFXParticleForceBase
    {

        public zenderiaFXAccelForce()
        {
        }

        protected override void Init(int[] ia, float[] fa, ref int ii, ref int fi)
        {
            base.Init(ia, fa, ref ii, ref fi);
        }


        public override void Apply( ApplyParam ap )
        {
            base.Apply(ap);

            float half_frame = ap.frame * 0.5f;
            // Sums the acceleration over frames 1..frame: frame 2 gives 1 * 3 = 3 = 1 + 2.
            float add_frame = half_frame * (ap.frame + 1);

            float accel_x = m_param.x * add_frame;
            float accel_y = m_param.y * add_frame;
            float accel_z = m_param.z * add_frame;

            ap.pos.x += accel_x;
            ap.pos.y += accel_y;
            ap.pos.z += accel_z;
        }
    }
}
