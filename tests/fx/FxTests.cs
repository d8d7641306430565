using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using weltador;
using Xunit;

namespace tests.fx
{
	/// <summary>
	/// Effects played through the stand-in player loop: binaries are written under a temporary
	/// Resources root and found by name, as the game finds them.
	/// </summary>
	[Collection("Engine")]
	public class FxTests : IDisposable
	{
		/// <summary>
		/// A new GUID names the directory of each test instance, so one test's files are never
		/// found by another.
		/// </summary>
		readonly string root = Path.Combine(Path.GetTempPath(), "fx_" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// Field initializers run before the constructor body, so this holds the step in force
		/// before the 1/60 is set, which Dispose puts back.
		/// </summary>
		readonly float delta = Engine.FixedDelta;

		public FxTests()
		{
			Engine.Reset();
			Engine.ResourcesRoot = root;
			Engine.FixedDelta = 1f / 60f;			// one effect frame a step
			var cam = new GameObject("camera").AddComponent<Camera>();
			cam.transform.position = new Vector3(0, 0, -10);
			zenderiaFXManager.TargetCamera = cam;
		}

		public void Dispose()
		{
			Engine.Reset();
			Engine.FixedDelta = delta;
			zenderiaFXManager.TargetCamera = null;
			Directory.Delete(root, true);
		}

		void Write(string name, byte[] bin)
		{
			// The name may hold a subfolder (as eelBinary/...), so its directory is created first.
			string path = Path.Combine(root, name + ".bytes");
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, bin);
		}

		zenderiaFXBinary Play(string name, byte[] bin)
		{
			// The file is written before the component is made, so it exists whenever the
			// component looks it up by name.
			Write(name, bin);
			var fx = new GameObject(name).AddComponent<zenderiaFXBinary>();
			fx.BinaryName = name;
			return fx;
		}

		/// <summary>Quads of the first object of the first plug that are not collapsed.</summary>
		static int Quads(zenderiaFX fx)
		{
			var field = typeof(zenderiaFXPlug).GetField("m_objects", BindingFlags.NonPublic | BindingFlags.Instance);
			var verts = ((zenderiaFXObject[])field.GetValue(fx.GetPlugs()[0]))[0].m_verts;
			int n = 0;
			// m_verts holds four vertices a quad; a quad whose first and last vertices are both
			// zero is counted as an unused slot.
			for (int i = 0; i < verts.Length; i += 4)
				if (verts[i] != Vector3.zero || verts[i + 3] != Vector3.zero) n++;
			return n;
		}

		[Fact]
		public void Eel_effect_loads_its_binary_plays_and_removes_itself_at_the_end()
		{
			// 40 frames, one plug over the whole span, y keyed 0 to 8 and colour keyed from
			// 1,1,1,1 to 1,0,0,0; at frame 20 the ratio is 0.5, giving y 4 and g and a 0.5.
			Write("eelBinary/bin_EeL_Btl_3D_Emt003Sp_03", new FxBin().Begin(40).Plug(0, 1)
				.Tag(11000, 2)
				.Linear(11200, new[] { 0f, 1f }, new[] { 0f, 0, 0, 0, 8, 0 })
				.Linear(11230, new[] { 0f, 1f }, new[] { 1f, 1, 1, 1, 1, 0, 0, 0 })
				.Tag(12000, 1).Particle(1, 1, 10, 64)
				.PlugEnd().End());
			var go = new GameObject("effect");
			var fx = go.AddComponent<eel.EeL_Btl_3D_Emt003Sp_03>();
			fx.AutoDelete = true;

			Engine.Run(20);
			var plug = fx.GetPlugs()[0];
			Assert.Equal(20f, fx.GetCurFrame(), 2);
			Assert.Equal(4f, plug.transform.localPosition.y, 2);
			Assert.Equal(0.5f, plug.color.g, 2);
			Assert.Equal(0.5f, plug.color.a, 2);
			Assert.True(Quads(fx) > 0);
			Assert.False(fx.IsEnd());

			// 45 frames in all pass the end frame 40; with AutoDelete the object is destroyed, and
			// Unity's == reports a destroyed object as null.
			Engine.Run(25);
			Assert.True(fx.IsEnd());
			Assert.True(go == null);
		}

		[Fact]
		public void Keys_interpolate_linearly_and_fixed_works_hold()
		{
			// Plug 0 keys y 0, 10, 0 at ratios 0, 0.25, 1: frame 10 is ratio 0.25, so 10; frame 25
			// is 0.625, halfway from 0.25 to 1, so 5.
			var fx = Play("keys", new FxBin().Begin(40, plugs: 2)
				.Plug(0, 1).Tag(11000, 1).Linear(11200, new[] { 0f, 0.25f, 1f }, new[] { 0f, 0, 0, 0, 10, 0, 0, 0, 0 }).PlugEnd()
				.Plug(0, 1).Tag(11000, 2).Tag(11101, 0).F(1, 2, 3, 2, 3, 4).Tag(11130, 0).F(0.5f, 0.25f, 1, 1).PlugEnd()
				.End());
			Engine.Run(10);
			Assert.Equal(10f, fx.GetPlugs()[0].transform.localPosition.y, 2);
			Vector3 fixed_pos = fx.GetPlugs()[1].transform.localPosition;
			Assert.InRange(fixed_pos.x, 1f, 2f);
			Assert.InRange(fixed_pos.z, 3f, 4f);

			Engine.Run(15);
			Assert.Equal(5f, fx.GetPlugs()[0].transform.localPosition.y, 2);
			Assert.Equal(fixed_pos, fx.GetPlugs()[1].transform.localPosition);
			Assert.Equal(0.25f, fx.GetPlugs()[1].real_color.g, 3);
		}

		[Fact]
		public void Looping_effect_wraps_between_loop_top_and_last_until_told_to_end()
		{
			// Loop top 10, last 20, end 30: from the 21st step the frame stays within 10..20, and
			// after LoopEnd it runs on to 30 and stops there.
			var fx = Play("loop", new FxBin().Begin(30, 10, 20, loop: true).Plug(0, 1).PlugEnd().End());
			for (int i = 0; i < 60; i++)
			{
				Engine.Step();
				if (i > 20) Assert.InRange(fx.GetCurFrame(), 10f, 20.01f);
			}
			Assert.False(fx.IsEnd());

			fx.LoopEnd = true;
			Engine.Run(30);
			Assert.True(fx.IsEnd());
			Assert.Equal(30f, fx.GetCurFrame());
		}

		[Fact]
		public void Particles_emitted_each_span_accumulate_while_they_live()
		{
			// One particle a frame living 30 frames: the 10 further frames add about 10 quads and
			// none has died yet.
			var fx = Play("emit", new FxBin().Begin(60).Plug(0, 1).Tag(12000, 1).Particle(1, 1, 30, 64).PlugEnd().End());
			Engine.Run(3);
			int early = Quads(fx);
			Engine.Run(10);
			Assert.True(early > 0);
			Assert.InRange(Quads(fx), early + 9, early + 11);
		}

		[Fact]
		public void Trail_joins_the_points_it_left_while_they_live()
		{
			var fx = Play("trail", new FxBin().Begin(40).Plug(0, 1)
				.Tag(11000, 1).Linear(11200, new[] { 0f, 1f }, new[] { 0f, 0, 0, 40, 0, 0 })
				.Tag(12000, 1).Tag(12300, 0).U32(0).U32(8).F(5.5f, 1)
				.PlugEnd().End());
			Engine.Run(3);
			Assert.Equal(2, Quads(fx));
			Engine.Run(17);
			Assert.Equal(5, Quads(fx));
		}

		[Fact]
		public void Effect_not_inheriting_rotation_keeps_its_placed_rotation_when_the_parent_turns()
		{
			byte[] bin = new FxBin().Begin(40).Plug(0, 1).PlugEnd().End();
			// Offset 64 is 32 header bytes, 16 of frame, loop and flag words and 16 of cull
			// sphere, so the low byte of the extend flags; 0xA clears the 0x4 bit.
			bin[64] = 0xA;							// extend pos and scale, not rot
			var parent = new GameObject("parent");
			var fx = Play("norot", bin);
			fx.transform.parent = parent.transform;
			parent.transform.rotation = Quaternion.Euler(0, 90, 0);
			Engine.Run(3);
			parent.transform.rotation = Quaternion.identity;
			Engine.Run(3);
			Assert.Equal(90f, fx.transform.eulerAngles.y, 1);
		}

		[Fact]
		public void Binary_with_a_bad_signature_is_refused()
		{
			byte[] bin = new FxBin().Begin(30).Plug(0, 1).PlugEnd().End();
			bin[0] = 0x46;
			var fx = Play("bad", bin);
			Engine.Run(3);
			Assert.Null(fx.GetPlugs());
		}
	}
}
