/*
 * Loads a script-defined effect from binary data, reading three name tables (objects, shaders,
 * textures) and then handing the rest of the stream to the inherited Parse and ParseData. One
 * entry point takes the names and the body as two byte arrays on a single reader; the other takes
 * one base64 string that holds both back to back. Empty input leaves all three tables empty and
 * parses nothing.
 */
using UnityEngine;

namespace weltador {
	//スクリプトローダー用
	public abstract class zenderiaFXScript : zenderiaFXBinary{
		public zenderiaFXScript() {
			m_check_binary = zenderiaFXManager.EnableCheckTimestamp;
			m_script = true;
		}
		/// <summary>
		/// Each entry starts with a byte: 128 or more copies the entry at index byte-128, which
		/// must already be filled; 0 stores null; any other value reads a string. For values 2 to
		/// 13 a fixed prefix is put in the builder before popString is given it.
		/// </summary>
		protected string[] _name(zenderiaMemReader r, int len, System.Text.StringBuilder sb) {
			string[] name_list = new string[len];
			for (int idx = 0; idx < len; idx++) {
				byte i = r.popByte();
				if (i >= 128) {
					name_list[idx] = name_list[i - 128];
					continue;
				}
				// The shared builder is cleared per entry so that no text carries over from the
				// previous name.
				sb.Length = 0;
				switch (i) {
					case 0:
					name_list[idx] = null;
					continue;
					// Value 1, and any value from 14 to 127, adds no prefix.
					case 1:
					break;
					case 2:
					sb.Append("EeL/blend");
					break;
					case 3:
					sb.Append("Particle");
					break;
					case 4:
					sb.Append("Sprite");
					break;
					case 5:
					sb.Append("Trail");
					break;
					case 6:
					sb.Append("Model");
					break;
					case 7:
					sb.Append("Textures/");
					break;
					case 8:
					sb.Append("textures/");
					break;
					case 9:
					sb.Append("Texture/");
					break;
					case 10:
					sb.Append("texture/");
					break;
					case 11:
					sb.Append("Tex/");
					break;
					case 12:
					sb.Append("tex/");
					break;
					case 13:
					sb.Append("eelTextures/");
					break;
				}
				r.popString(sb);
				name_list[idx] = sb.ToString();
			}
			return name_list;
		}
		protected void _init(byte[] r, byte[] d) {
			if (r.Length == 0) {
				m_objcet_names = new string[0];
				m_shader_names = new string[0];
				m_texture_names = new string[0];
				return;
			}
			zenderiaMemReader mr = new zenderiaMemReader(r);
			System.Text.StringBuilder sb = new System.Text.StringBuilder(256);
			// One count, read once, sizes all three tables.
			int nn = mr.popByte();
			m_objcet_names = _name(mr, nn, sb);
			m_shader_names = _name(mr, nn, sb);
			m_texture_names = _name(mr, nn, sb);

			// InitScript runs before parsing, and the reader is then pointed at the body array.
			base.InitScript();
			mr.SetData(d);
			m_plugs = Parse(mr);
			ParseData(mr);
			// Failures are only logged: a null plug list, or bytes left over after ParseData.
			if (m_plugs == null) {
				zenderiaFXManager.LogError("zenderiaFXScript:_init:error! 1");
			}
			if (!mr.IsEnd()) {
				zenderiaFXManager.LogError("zenderiaFXScript:_init:error! 2");
			}
		}
		protected void _init(string base64_str) {
			if (base64_str.Length == 0) {
				m_objcet_names = new string[0];
				m_shader_names = new string[0];
				m_texture_names = new string[0];
				return;
			}
			// Invalid base64 makes FromBase64String throw a FormatException.
			byte[] buf = System.Convert.FromBase64String(base64_str);
			zenderiaMemReader r = new zenderiaMemReader(buf);
			System.Text.StringBuilder sb = new System.Text.StringBuilder(256);
			int nn = r.popByte();
			m_objcet_names = _name(r, nn, sb);
			m_shader_names = _name(r, nn, sb);
			m_texture_names = _name(r, nn, sb);

			base.InitScript();
			m_plugs = Parse(r);
			ParseData(r);
			if (m_plugs == null) {
				zenderiaFXManager.LogError("zenderiaFXScript:_init:error! 1");
			}
			if (!r.IsEnd()) {
				zenderiaFXManager.LogError("zenderiaFXScript:_init:error! 2");
			}
		}
	}
}
