/*
 * Provides static math and scene helpers: a bit-trick square root, quaternion building, rotation
 * and axis extraction, a hash step, a distance check, quadratic curve helpers and recursive
 * GameObject removal. FastSqrt uses the shared zenderiaBitKeep instance, and the quaternion
 * builders read the zenderiaSinCos tables, so zenderiaSinCos.Init must have run first.
 */
namespace weltador
{
	using UnityEngine;


	public class zenderiaUtil
	{
		public static float FastSqrt(float f)
		{
			// Adding the bits of 1.0f and halving halves the exponent. E.g. 4.0 (0x40800000)
			// becomes 0x40000000, exactly 2.0, while 2.0 gives 1.5.
			zenderiaBitKeep.instance.f = f;
			zenderiaBitKeep.instance.ui = (zenderiaBitKeep.instance.ui + 0x3f800000) >> 1;
			return zenderiaBitKeep.instance.f;
		}
		
		
		/// <summary>
		/// Builds the same rotation matrix as zenderiaMatrix3x3.FromZXY using table sin/cos, then
		/// converts it to a quaternion.
		/// </summary>
		public static void QuaternionZXY(out Quaternion q, float z, float x, float y)
		{
			float	rs;
			float	rc;
			zenderiaSinCos.Get(z, out rs, out rc);
		
			float	ps;
			float	pc;
			zenderiaSinCos.Get(x, out ps, out pc);
		
			float	ss;
			float	sc;
			zenderiaSinCos.Get(y, out ss, out sc);
		            
			// These nine terms match m00..m22 of zenderiaMatrix3x3.FromZXY.
			float	xx		= rc * sc + rs * ps * ss;
			float	xy		= rs * pc;
			float	xz		= rc * -ss + rs * ps * sc;

			float	yx		= -rs * sc + rc * ps * ss;
			float	yy		= rc * pc;
			float	yz		= -rs * -ss + rc * ps * sc;

			float	zx		= pc * ss;
			float	zy		= -ps;
			float	zz		= pc * sc;

		    // Branches on the trace, then on the largest diagonal element, so the square root
		    // argument stays well above zero. With all angles 0, t is 4 and q becomes (0, 0, 0,
		    // 1).
		    float   t		= xx + yy + zz + 1.0f;
		    
		    if (t >= 1.0f)
		    {
		        t       = Mathf.Sqrt(t);
		        q.w     = t * 0.5f;
		        t       = 0.5f / t;
		        q.x     = (yz - zy) * t;
		        q.y     = (zx - xz) * t;
		        q.z     = (xy - yx) * t;
		    }
		    else
		    if(xx > yy && xx > zz)
		    {
		        t       = Mathf.Sqrt(xx - yy - zz + 1.0f);
		        q.x     = t * 0.5f;
		        t       = 0.5f / t;
		        q.y     = (yx + xy) * t;
		        q.z     = (zx + xz) * t;
		        q.w     = (yz - zy) * t;
		    }
		    else
		    if(yy > xx && yy > zz)
		    {
		        t       = Mathf.Sqrt(yy - zz - xx + 1.0f);
		        q.y     = t * 0.5f;
		        t       = 0.5f / t;
		        q.z     = (zy + yz) * t;
		        q.x     = (xy + yx) * t;
		        q.w     = (zx - xz) * t;
		    }
		    else
		    {
		        t       = Mathf.Sqrt(zz - xx - yy + 1.0f);
		        q.z     = t * 0.5f;
		        t       = 0.5f / t;
		        q.x     = (xz + zx) * t;
		        q.y     = (yz + zy) * t;
		        q.w     = (xy - yx) * t;
		    }
		}


		public static void QuaternionInit(out Quaternion q, ref Vector3 axis, float rad)
		{
			float	s;
			float	c;
			// Uses the half angle. The axis needs unit length for a unit result.
			zenderiaSinCos.Get(rad * 0.5f, out s, out c);
			
			q.x	= axis.x * s;
			q.y = axis.y * s;
			q.z = axis.z * s;
			q.w	= c;
		}

		
		public static void QuaternionRotate(out Vector3 out_vec, ref Vector3 vec, ref Quaternion q)
		{
			// Forms q * v with v as a pure quaternion, then multiplies by the conjugate of q.
			// Every read of vec happens before out_vec is written, so the two may alias.
			float	rx	= q.w * vec.x + q.y * vec.z - q.z * vec.y;
			float	ry	= q.w * vec.y - q.x * vec.z + q.z * vec.x;
			float	rz	= q.w * vec.z + q.x * vec.y - q.y * vec.x;
			float	rw	= -q.x * vec.x - q.y * vec.y - q.z * vec.z;

			out_vec.x	= rw * -q.x + rx * q.w + ry * -q.z - rz * -q.y;
			out_vec.y	= rw * -q.y - rx * -q.z + ry * q.w + rz * -q.x;
			out_vec.z	= rw * -q.z + rx * -q.y - ry * -q.x + rz * q.w;
		}
		
		
		/// <summary>
		/// Gives row 0 of the matrix from FromQuaternion.
		/// </summary>
		public static void QuaternionRight(out Vector3 vec, ref Quaternion q)
		{
			vec.x	= 1.0f - 2.0f * (q.y * q.y + q.z * q.z);
			vec.y	= 2.0f * (q.x * q.y + q.z * q.w);
			vec.z	= 2.0f * (q.x * q.z - q.y * q.w);
		}


		/// <summary>
		/// Gives row 1 of the matrix from FromQuaternion.
		/// </summary>
		public static void QuaternionUp(out Vector3 vec, ref Quaternion q)
		{
			vec.x	= 2.0f * (q.x * q.y - q.z * q.w);
			vec.y	= 1.0f - 2.0f * (q.x * q.x + q.z * q.z);
			vec.z	= 2.0f * (q.y * q.z + q.x * q.w);
		}


		public static uint GetLCG(uint value)
		{
			// uint arithmetic wraps modulo 2^32, and the two halves are then swapped. E.g. 0 gives
			// 12345, which is returned as 0x30390000.
			uint	uiLCG	= value * 1103515245 + 12345;
			return (uiLCG >> 16) | (uiLCG << 16);
		}


		public static bool NearEqual(ref Vector3 v0, ref Vector3 v1, float r)
		{
			float	dx	= v0.x - v1.x;
			float	dy	= v0.y - v1.y;
			float	dz	= v0.z - v1.z;
			float	d	= dx * dx + dy * dy + dz * dz;
			// Compares the squared distance with r squared, so no square root is needed. The
			// boundary counts as near.
			return d <= r * r;
		}


		/// <summary>
		/// Quadratic Bezier. At t = 0.5 it gives 0.25 begin + 0.5 middle + 0.25 end.
		/// </summary>
		public static void CalcSpline(out Vector3 out_vec, ref Vector3 begin, ref Vector3 middle, ref Vector3 end, float t)
		{
			float	t1	= 1.0f - t;
			float	t1t	= t1 * t1;
			float	mt	= t * 2.0f;
			float	tt	= t * t;
			
			out_vec.x	= t1t * begin.x + mt * t1 * middle.x + tt * end.x;
			out_vec.y	= t1t * begin.y + mt * t1 * middle.y + tt * end.y;
			out_vec.z	= t1t * begin.z + mt * t1 * middle.z + tt * end.z;
		}


		/// <summary>
		/// Returns the control point that makes CalcSpline pass through middle at t = 0.5, which is
		/// 2 middle - (begin + end) / 2.
		/// </summary>
		public static void CalcWayOfSpline(out Vector3 out_vec, ref Vector3 begin, ref Vector3 middle, ref Vector3 end)
		{
			out_vec = begin;
			out_vec += (end - begin) * 0.5f;
			out_vec += (middle - out_vec) * 2.0f;
		}


		public static void DeleteChildren(GameObject game_object)
		{
			// Goes from the last index down, since each deletion removes one child.
			for (int i = game_object.transform.childCount - 1; i >= 0; --i)
			{
				DeleteObjects(game_object.transform.GetChild(i).gameObject);
			}
		}


		public static void DeleteObjects(GameObject game_object)
		{
			DeleteChildren(game_object);
			Object.DestroyImmediate(game_object);
		}
	}
}
