/*
 * Stores a 3x3 rotation matrix that can be filled from a quaternion, from Z-X-Y angles in radians,
 * or from a single Z angle, and offers a vector transform and row accessors. Vectors are treated
 * as rows multiplied on the left, so each output component combines one column. FromZXY and FromZ
 * switch to cheaper fills when their angles lie within 1e-6 of zero.
 */
namespace weltador
{
	using UnityEngine;


	public struct zenderiaMatrix3x3
	{
		public float	m00, m01, m02;
		public float	m10, m11, m12;
		public float	m20, m21, m22;

		
		public void Identity()
		{
			m00 = 1.0f;	m01 = 0.0f;	m02 = 0.0f;
			m10 = 0.0f;	m11 = 1.0f;	m12 = 0.0f;
			m20 = 0.0f;	m21 = 0.0f;	m22 = 1.0f;
		}
		
		
		/// <summary>
		/// Expands a unit quaternion with doubled products. Rows 0 and 1 match
		/// zenderiaUtil.QuaternionRight and QuaternionUp.
		/// </summary>
		public void FromQuaternion(ref Quaternion q)
		{
			float	xx      = 2.0f * q.x * q.x;
			float	xy      = 2.0f * q.x * q.y;
			float	xz      = 2.0f * q.x * q.z;
			float	xw      = 2.0f * q.x * q.w;
			float	yy      = 2.0f * q.y * q.y;
			float	yz      = 2.0f * q.y * q.z;
			float	yw      = 2.0f * q.y * q.w;
			float	zz      = 2.0f * q.z * q.z;
			float	zw      = 2.0f * q.z * q.w;

			m00 = 1.0f - yy - zz;
			m01 = xy + zw;
			m02 = xz - yw;

			m10 = xy - zw;
			m11 = 1.0f - xx - zz;
			m12 = yz + xw;

			m20 = xz + yw;
			m21 = yz - xw;
			m22 = 1.0f - xx - yy;
		}

		
		public void FromZXY(float z, float x, float y)
		{
			if (x > -1e-6f && x < 1e-6f &&
				y > -1e-6f && y < 1e-6f)
			{
				FromZ(z);
				return;
			}

			float	sz      = Mathf.Sin(z);
			float	cz      = Mathf.Cos(z);
			float	sx      = Mathf.Sin(x);
			float	cx      = Mathf.Cos(x);
			float	sy      = Mathf.Sin(y);
			float	cy      = Mathf.Cos(y);
			
			m00 = cz * cy + sz * sx * sy;
			m01 = sz * cx;
			m02 = cz * -sy + sz * sx * cy;

			m10 = -sz * cy + cz * sx * sy;
			m11 = cz * cx;
			m12 = -sz * -sy + cz * sx * cy;

			m20 = cx * sy;
			m21 = -sx;
			m22 = cx * cy;
		}
		
		
		/// <summary>
		/// A z within 1e-6 of zero gives the identity; any other z gives a rotation about Z only.
		/// </summary>
		public void FromZ(float z)
		{
			if (z > -1e-6f && z < 1e-6f)
			{
				Identity();
				return;
			}
			
			float	s       = Mathf.Sin(z);
			float	c       = Mathf.Cos(z);
			
			m00 =  c;	m01 = s;	m02 = 0.0f;
			m10 = -s;	m11 = c;	m12 = 0.0f;
			m20 = 0.0f;	m21 = 0.0f;	m22 = 1.0f;
		}
		
		
		/// <summary>
		/// Computes vec * M. Exact checks of the diagonal for 1.0 pick shorter paths for rotations
		/// about a single axis. Components are held in temporaries until the last write, so out_vec
		/// and vec may be the same variable.
		/// </summary>
		public void GetRotate(out Vector3 out_vec, ref Vector3 vec)
		{
			if (m00 == 1.0f)
			{
				// x軸
				if (m11 == 1.0f)
				{
					// とくに何もしない
					out_vec.x = vec.x;
					out_vec.y = vec.y;
					out_vec.z = vec.z;
				}
				else
				{
					out_vec.x = vec.x;
					float	y = vec.y * m11 + vec.z * m21;
					out_vec.z = vec.y * m12 + vec.z * m22;
					out_vec.y = y;
				}
			}
			else
			if (m11 == 1.0f)
			{
				// y軸
				out_vec.y = vec.y;
				float	x = vec.x * m00 + vec.z * m20;
				out_vec.z = vec.x * m02 + vec.z * m22;
				out_vec.x = x;
			}
			else
			if (m22 == 1.0f)
			{
				// z軸
				out_vec.z = vec.z;
				float	x = vec.x * m00 + vec.y * m10;
				out_vec.y = vec.x * m01 + vec.y * m11;
				out_vec.x = x;
			}
			else
			{
				float	x = vec.x * m00 + vec.y * m10 + vec.z * m20;
				float	y = vec.x * m01 + vec.y * m11 + vec.z * m21;
				out_vec.z = vec.x * m02 + vec.y * m12 + vec.z * m22;
				out_vec.x = x;
				out_vec.y = y;
			}
		}
		
		
		/// <summary>
		/// Returns row 1, the transformed Y axis.
		/// </summary>
		public void Up(out Vector3 vec)
		{
			vec.x = m10;
			vec.y = m11;
			vec.z = m12;
		}
		
		
		/// <summary>
		/// Returns row 2, the transformed Z axis.
		/// </summary>
		public void Forward(out Vector3 vec)
		{
			vec.x = m20;
			vec.y = m21;
			vec.z = m22;
		}
	}
}
