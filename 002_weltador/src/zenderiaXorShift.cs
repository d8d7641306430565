// Original source: http://www.jstatsoft.org/v08/i14/paper

namespace weltador
{
	using UnityEngine;


	/// <summary>
	/// Xorshift generator with 128 bits of state in four words. Each Get method advances the state
	/// once.
	/// </summary>
	public class zenderiaXorShift
	{
		private	uint	m_x;
		private	uint	m_y;
		private	uint	m_z;
		private	uint	m_w;


		public zenderiaXorShift()
		{
			SetSeed(88675123);
		}


		public void SetSeed(uint seed)
		{
			// Each word comes from the previous seed value by a multiply-xor step plus 1 to 4, so
			// one seed spreads over all four words.
			m_x		= seed						= 1812433253 * (seed ^ (seed >> 30)) + 1;
			m_y		= seed						= 1812433253 * (seed ^ (seed >> 30)) + 2;
			m_z		= seed						= 1812433253 * (seed ^ (seed >> 30)) + 3;
			m_w		= seed						= 1812433253 * (seed ^ (seed >> 30)) + 4;
		}
		
		
		public uint	GetUIntMax()
		{
			uint		t;
			
			// for XorShift
			t		= m_x ^ (m_x << 11);
			m_x		= m_y;
			m_y		= m_z;
			m_z		= m_w;
			
			return	m_w						= m_w ^ (m_w >> 19) ^ (t ^ (t >> 8));
		}
		
		
		public uint	GetUInt(uint n)
		{
			uint		t;

			// for XorShift
			t		= m_x ^ (m_x << 11);
			m_x		= m_y;
			m_y		= m_z;
			m_z		= m_w;

			m_w		= m_w ^ (m_w >> 19) ^ (t ^ (t >> 8));
				
			// n must not be zero, since uint % 0 throws DivideByZeroException.
			return m_w % n;
		}
		
		
		public float GetFloat()
		{
			uint		t;
			
			// for XorShift
			t		= m_x ^ (m_x << 11);
			m_x		= m_y;
			m_y		= m_z;
			m_z		= m_w;
			
			m_w		        = m_w ^ (m_w >> 19) ^ (t ^ (t >> 8));
			// Putting 23 random mantissa bits under the exponent of 1.0 gives a float in [1, 2);
			// subtracting 1 gives [0, 1).
			zenderiaBitKeep.instance.ui	= (m_w & 0x7FFFFF) | 0x3F800000;
			
			return zenderiaBitKeep.instance.f - 1.0f;
		}
		
		
		public float GetFloat(float n)
		{
			uint		t;
			
			// for XorShift
			t		= m_x ^ (m_x << 11);
			m_x		= m_y;
			m_y		= m_z;
			m_z		= m_w;
			
			m_w		        = m_w ^ (m_w >> 19) ^ (t ^ (t >> 8));
			zenderiaBitKeep.instance.ui	= (m_w & 0x7FFFFF) | 0x3F800000;
			
			// Scales the result to [0, n) for positive n.
			return (zenderiaBitKeep.instance.f - 1.0f) * n;
		}
		
		
		public float GetFloatSymmetry()
		{
			uint		t;
			
			// for XorShift
			t		= m_x ^ (m_x << 11);
			m_x		= m_y;
			m_y		= m_z;
			m_z		= m_w;
			
			m_w		        = m_w ^ (m_w >> 19) ^ (t ^ (t >> 8));
			// The exponent of 2.0 gives [2, 4); subtracting 3 gives [-1, 1). E.g. a zero mantissa
			// yields -1.
			zenderiaBitKeep.instance.ui	= (m_w & 0x7FFFFF) | 0x40000000;
			
			return zenderiaBitKeep.instance.f - 3.0f;
		}

		
		public float GetFloatSymmetry(float n)
		{
			uint		t;
			
			// for XorShift
			t		= m_x ^ (m_x << 11);
			m_x		= m_y;
			m_y		= m_z;
			m_z		= m_w;
			
			m_w		        = m_w ^ (m_w >> 19) ^ (t ^ (t >> 8));
			zenderiaBitKeep.instance.ui	= (m_w & 0x7FFFFF) | 0x40000000;
			
			// Scales the result to [-n, n) for positive n.
			return (zenderiaBitKeep.instance.f - 3.0f) * n;
		}
	}
}
