/*
 * Reads values one after another from a byte array through a cursor. Reads past the end return
 * zero, and Skip clamps the cursor to the length. Multi-byte numbers are put together through
 * zenderiaBitKeep, so their byte order is whatever that type defines. Strings come either as
 * length-prefixed records with a jump offset or as runs ended by a zero byte.
 */
namespace weltador
{
	using UnityEngine;
	using System.Text;
	
	
	public class zenderiaMemReader
	{
		private	byte[]							m_bytes	= null;
		private	int								m_len;
		private	int								m_cur;
		private	StringBuilder					m_sb	= null;
		
		
		
		
		public zenderiaMemReader(byte[] bytes)
		{
			SetData(bytes);
		}
		
		/// <summary>
		/// Resets the cursor to 0. A null array reads as empty.
		/// </summary>
		public void SetData(byte[] bytes)
		{
			m_bytes	= bytes;
			m_cur	= 0;
			
			if (m_bytes != null)
			{
				m_len	= m_bytes.Length;
			}
			else
			{
				m_len	= 0;
			}
		}
		

		public void Skip(int n)
		{
			m_cur += n;
			if (m_cur > m_len)
			{
				m_cur = m_len;
			}
		}


		public byte popByte()
		{
			if (m_cur >= m_len)
			{
				return 0;
			}
			return m_bytes[m_cur++];
		}
		
		
		public char popChar()
		{
			if (m_cur >= m_len)
			{
				return (char)0;
			}
			// Each byte becomes one char directly, with no text decoding.
			return (char)m_bytes[m_cur++];
		}
		
		
		public ushort popUShort()
		{
			// Multi-byte values are assembled through the shared zenderiaBitKeep instance, so
			// reads must not interleave across threads.
			pop2();
			return zenderiaBitKeep.instance.us;
		}
		
		
		public int popInt()
		{
			pop4();
			return zenderiaBitKeep.instance.i;
		}
		
		
		public uint popUInt()
		{
			pop4();
			return zenderiaBitKeep.instance.ui;
		}
		
		
		public float popFloat()
		{
			pop4();
			return zenderiaBitKeep.instance.f;
		}
		
		
		/// <summary>
		/// Reads a uint count, then that many floats.
		/// </summary>
		public float[] popFloatArray()
		{
			return popFloatArray(popUInt());
		}
		
		
		public float[] popFloatArray(uint len)
		{
			float[]	ret	= new float[len];
			for (uint i = 0; i < len; ++i)
			{
				ret[i] = popFloat();
			}
			return ret;
		}
		
		
		public int[] popIntArray()
		{
			return popIntArray(popUInt());
		}
		
		
		public int[] popIntArray(uint len)
		{
			int[]	ret	= new int[len];
			for (uint i = 0; i < len; ++i)
			{
				ret[i] = popInt();
			}
			return ret;
		}


		public string popString()
		{
			if (m_sb == null)
			{
				m_sb	= new StringBuilder(256);
			}
			else
			{
				m_sb.Length	= 0;
			}

			// m_cur is read before popUShort advances it, so the offset counts from the start of
			// the record. E.g. m_cur 10 and offset 20 give next 30, and the cursor ends there
			// however many characters follow.
			int	next	= m_cur + popUShort();
			int	len		= popUShort();
			if (len == 0)
			{
				// An empty string still moves the cursor to next.
				m_cur	= next;
				return "";
			}
			
			for (int i = 0; i < len; ++i)
			{
				m_sb.Append(popChar());
			}
			
			m_cur	= next;
			
			return m_sb.ToString();
		}
		
		
		/// <summary>
		/// Appends to the caller's builder without clearing it, and stops after a zero byte or at
		/// the end of the data.
		/// </summary>
		public void popString(StringBuilder sb)
		{
			while (!IsEnd())
			{
				char	c	= popChar();
				if (c == '\0')
				{
					return;
				}
				sb.Append(c);
			}
		}
		
		
		public bool IsEnd()
		{
			return m_len <= m_cur;
		}
		
		
		public int GetCur()
		{
			return m_cur;
		}
		
		
		public void SetCur(int cur)
		{
			m_cur	= cur;
		}


		private void pop2()
		{
			zenderiaBitKeep.instance.b0 = popByte();
			zenderiaBitKeep.instance.b1 = popByte();
		}

		
		private void pop4()
		{
			zenderiaBitKeep.instance.b0 = popByte();
			zenderiaBitKeep.instance.b1 = popByte();
			zenderiaBitKeep.instance.b2 = popByte();
			zenderiaBitKeep.instance.b3 = popByte();
		}
	};
}
