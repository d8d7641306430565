/*
 * Computes sine and cosine from a table of 256 samples over one turn, with linear interpolation.
 * Init must run once before Get or Sin.
 */
namespace weltador
{
	using UnityEngine;


	public class zenderiaSinCos
	{
		private static	float[]	ms_tbl0		= null;
		private static	float[]	ms_tbl1		= null;
	
	
		public static void Init()
		{
			if (ms_tbl0 != null)
			{
				return;
			}
			
			ms_tbl0	= new float[256];
			ms_tbl1	= new float[256];
			
			for (int i = 0; i < 256; ++i)
			{
				ms_tbl0[i] = Mathf.Sin((float)i / 256.0f * Mathf.PI * 2);
			}
			
			for (int i = 0; i < 256; ++i)
			{
				// Stores the step to the next sample divided by 65536, so it can be scaled
				// directly by the 16-bit fraction p.
				ms_tbl1[i] = (float)((ms_tbl0[(i + 1) & 255] - ms_tbl0[i]) / 65536.0f);
			}
		}
	
	
		/// <summary>
		/// Takes r in radians. E.g. r = π/2 reduces to 0.25 - 1 = -0.75, which masks to 0x400000,
		/// giving index 64 and p 0, so sin is 1. The cosine index is shifted a quarter turn, 64
		/// entries.
		/// </summary>
		public static void Get(float r, out float sin, out float cos)
		{
			// [0:1] に収める
			r	 = r * 0.159155f - (int)r;	// r / (2.0f * Mathf.PI)
			
			// 16777216 で固定小数化
			int		i	 = (int)(r * 16777216.0f) & 0xffffff;

			float	p	 = i & 0xffff;

			i   >>= 16;

			// 線形補間
			sin	 = ms_tbl0[i] + ms_tbl1[i] * p;
			
			// コサインをサインから求めるために 0x40 足す
			i	 = (i + 0x40) & 0xff;
			
			// 線形補間
			cos	 = ms_tbl0[i] + ms_tbl1[i] * p;
		}
	
	
		public static float Sin(float r)
		{
			// [0:1] に収める
			r	 = r * 0.159155f - (int)r;	// r / (2.0f * Mathf.PI)
			
			// 16777216 で固定小数化
			int		i	 = (int)(r * 16777216.0f) & 0xffffff;

			float	p	 = i & 0xffff;

			i   >>= 16;

			// 線形補間
			return (ms_tbl0[i] + ms_tbl1[i] * p);
		}
	}
}
