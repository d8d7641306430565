using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace tests.fx
{
	/// <summary>
	/// Writes effect binaries (little-endian) in the layout zenderiaFXBinary reads: 32-byte header,
	/// 48-byte settings, plug records (10000 ... 19990), then the data section (name tables, 30000).
	/// </summary>
	public class FxBin
	{
		readonly BinaryWriter w = new BinaryWriter(new MemoryStream());

		public FxBin Tag(ushort tag, int size) { w.Write(tag); w.Write((ushort)size); return this; }
		public FxBin U32(uint v) { w.Write(v); return this; }
		public FxBin F(params float[] v) { foreach (float f in v) w.Write(f); return this; }
		public FxBin Bytes(params byte[] b) { w.Write(b); return this; }

		/// <summary>Header and settings: end frame, loop top/last, flags (bit0 loop), one top plug.</summary>
		public FxBin Begin(uint end_frame, int loop_top = 0, int loop_last = 0, bool loop = false, int plugs = 1)
		{
			U32(0x004c6545).U32(1).U32(1).U32(1).U32(0).U32(0).U32(0).U32(0);		// data offset patched in End
			U32(end_frame); w.Write(loop_top); w.Write(loop_last); U32(loop ? 1u : 0u);
			F(0, 0, 0, 100);			// cull sphere
			U32(0xE);					// extend pos/rot/scale
			w.Write(-1);				// render queue
			Bytes(0, 0, 0, 0, 0, 0);
			w.Write((ushort)plugs);
			return this;
		}

		/// <summary>Plug record head: start/end ratio of the parent span, loop flag, billboard type 0.</summary>
		public FxBin Plug(float start, float end, bool loop = false)
		{
			return Tag(10000, 0).F(start, end).U32(loop ? 1u : 0u).Bytes(0, 0, 0, 0);
		}

		/// <summary>Linear key track (11200 pos: 3 floats a key, 11230 colour: 4).</summary>
		public FxBin Linear(ushort tag, float[] times, float[] values)
		{
			return Tag(tag, 0).U32((uint)times.Length).F(times).F(values);
		}

		/// <summary>4-key animated value with a single key and no randomness.</summary>
		public FxBin Const(params float[] values)
		{
			U32(0).U32((uint)values.Length).F(0, 0).Bytes(0, 0, 0, (byte)values.Length, 1, 0, 0, 0);
			return F(values);
		}

		/// <summary>Particle (12200) at the emitter: count a burst, every span frames, living life frames.</summary>
		public FxBin Particle(float count, float span, float life, uint max)
		{
			Tag(12200, 0).U32(0);										// resource id
			U32(0).F(0, 0, 1, 1, 0.5f, 0.5f, 0, 0, 0, 0);				// flags, skip, uv rate, pivot, dir, dir rand
			Bytes(0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0, 0);					// uv/addr modes, billboard, dir, point area, tex anim
			U32(0).U32(0).F(1, 1, 1).Bytes(0, 0).Bytes(new byte[14]);	// ta loop, emit count, colour 2, align
			Const(0, 0, 0, 0, 0).Const(0, 0, 0).Const(count).Const(span).Const(life);
			Const(0).Const(0, 0, 0).Const(1, 1, 1).Const(1).Const(0, 0, 0).Const(1, 1, 1);
			Const(1, 1, 1).Const(1).Const(0, 0).Const(0);				// colour, alpha, uv move, uv rot
			return U32(max).U32(0).U32(0);								// max, forces, children
		}

		public FxBin PlugEnd() { return Tag(19990, 0); }

		/// <summary>Data section (one object named obj, its shader and texture), end marks; returns the bytes.</summary>
		public byte[] End()
		{
			int data = (int)w.BaseStream.Position;
			foreach (var t in new[] { (20100, "Particle"), (20200, "EeL/blend"), (20300, "tex/fx") })
			{
				Tag((ushort)t.Item1, 1);
				w.Write((ushort)(4 + t.Item2.Length)); w.Write((ushort)t.Item2.Length); w.Write(Encoding.ASCII.GetBytes(t.Item2));
			}
			Tag(20400, 0).Tag(30000, 0);
			byte[] b = ((MemoryStream)w.BaseStream).ToArray();
			BitConverter.GetBytes(data).CopyTo(b, 16);
			return b;
		}
	}
}
