/*
 * Interpolates piecewise-linear keyframe tracks of three- or four-component values by a ratio, for
 * subclasses that apply the result to a plug. m_ratios holds one ratio per key, and m_keys holds
 * the components packed key after key. Init must run before GetValue3 or GetValue4, because it
 * fills m_keys either by sharing m_values or by copying it with a random offset per component.
 */
namespace weltador
{
	using UnityEngine;


	public class zenderiaFXWorkLinear : zenderiaFXWork
	{
		protected	float[]	m_ratios;
		/// <summary>
		/// These are the values that are actually interpolated. Only Init sets them, so this stays
		/// null until Init runs.
		/// </summary>
		protected	float[]	m_keys;

		
		public zenderiaFXWorkLinear(float[] ratios, float[] values, float[] rands) : base(values, rands)
		{
			m_ratios = ratios;
		}

		
		/// <summary>
		/// Outside the ratio range it clamps to the first or last key; otherwise the search assumes
		/// m_ratios ascends and blends the two surrounding keys. E.g. ratios {0, 0.5, 1} and ratio
		/// 0.75 give i = 1 and local ratio 0.5, so keys 3..5 and 6..8 are mixed halfway.
		/// </summary>
		protected void GetValue3(out float x, out float y, out float z, float ratio)
		{
			// シークバーが先頭なら
			if (ratio <= m_ratios[0])
			{
				x = m_keys[0];
				y = m_keys[1];
				z = m_keys[2];
				return;
			}
			
			// シークバーが最後尾なら
			int	len    = m_ratios.Length;
			int	len3_1 = m_values.Length;
			if (ratio >= m_ratios[len - 1])
			{
				x = m_keys[len3_1 - 3];
				y = m_keys[len3_1 - 2];
				z = m_keys[len3_1 - 1];  
				return;
			}
			
			// シークバーがどの辺にあるかを求める
			len--;
			int	i;
			for (i = 0; i < len; ++i)
			{
				if (ratio >= m_ratios[i] && ratio < m_ratios[i + 1])
				{
					break;
				}
			}
			
			// シークバーの位置を割合から算出
			ratio = (ratio - m_ratios[i]) / (m_ratios[i + 1] - m_ratios[i]);
			// Turns the segment index into an offset into the packed array, at three floats per
			// key.
			i    *= 3;
			
			// 補間する
			x = (m_keys[i + 3] - m_keys[i]) * ratio + m_keys[i];
			y = (m_keys[i + 4] - m_keys[i + 1]) * ratio + m_keys[i + 1];
			z = (m_keys[i + 5] - m_keys[i + 2]) * ratio + m_keys[i + 2];
		}

		
		protected void GetValue4(out float x, out float y, out float z, out float w, float ratio)
		{
			// シークバーが先頭なら
			if (ratio <= m_ratios[0])
			{
				x = m_keys[0];
				y = m_keys[1];
				z = m_keys[2];
				w = m_keys[3];
				return;
			}
			
			// シークバーが最後尾なら
			int	len    = m_ratios.Length;
			int	len3_1 = m_values.Length;
			if (ratio >= m_ratios[len - 1])
			{
				x = m_keys[len3_1 - 4];
				y = m_keys[len3_1 - 3];
				z = m_keys[len3_1 - 2];
				w = m_keys[len3_1 - 1];
				return;
			}
			
			// シークバーがどの辺にあるかを求める
			len--;
			int	i;
			for (i = 0; i < len; ++i)
			{
				if (ratio >= m_ratios[i] && ratio < m_ratios[i + 1])
				{
					break;
				}
			}
			
			// シークバーの位置を割合から算出
			ratio = (ratio - m_ratios[i]) / (m_ratios[i + 1] - m_ratios[i]);
			// At four floats per key, the offset is i * 4.
			i   <<= 2;
			
			// 補間する
			x = (m_keys[i + 4] - m_keys[i]) * ratio + m_keys[i];
			y = (m_keys[i + 5] - m_keys[i + 1]) * ratio + m_keys[i + 1];
			z = (m_keys[i + 6] - m_keys[i + 2]) * ratio + m_keys[i + 2];
			w = (m_keys[i + 7] - m_keys[i + 3]) * ratio + m_keys[i + 3];
		}


		public override void Init(zenderiaFXPlug plug)
		{
			if (m_values == null)
			{
				return;
			}
			
			// ランダムが無いなら
			if (m_rands == null)
			{
				m_keys = m_values;
				return;
			}
			
			// ランダムを掛ける
			int	len = m_values.Length;
			m_keys = new float[len];
			// The loop steps by three, so m_values and m_rands are read as triplets. Each
			// component is shifted by GetFloatSymmetry scaled by the matching m_rands entry.
			for (int i = 0; i < len; i += 3)
			{
				m_keys[i    ] = m_values[i    ] + plug.rand.GetFloatSymmetry(m_rands[i    ]);
				m_keys[i + 1] = m_values[i + 1] + plug.rand.GetFloatSymmetry(m_rands[i + 1]);
				m_keys[i + 2] = m_values[i + 2] + plug.rand.GetFloatSymmetry(m_rands[i + 2]);
			}
		}
	}
}
