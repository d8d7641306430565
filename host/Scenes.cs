// Stand-in for Unity's scene loading (scenes are not written): a scene named X is a root GameObject carrying
// the component whose class is named X, its serialized fields filled as Unity's deserialization leaves them,
// with what 003_ui/Resources/scenes/X.prefab says the real scene holds (and scenes/parts/<class>.prefab what every
// object of a class holds); the game's scenes also hold their UI root.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace host
{
	public static class Scenes
	{
		const int MAX_DEPTH = 3;

		static Dictionary<string, Type> s_types;

		// Scenes whose object carries a class of another name.
		static readonly Dictionary<string, string> s_sceneClass = new Dictionary<string, string>
		{
			{ "Fenvirio", "FenvirioScene" },
			{ "Explore", "Explore_StageAction" },
			{ "GachaRe", "GachaResult" },
			{ "ItemInve", "ItemInventory" },
			{ "CardInfo", "CardDetail" },
			{ "Fusion", "ExpFusion" },
			{ "FusionEv", "EvoFusion" },
			{ "FusionRe", "fusion.FusionResult" },
			{ "CardInve", "CardInventory" },
			{ "TeamRm", "TeamRoom" },
			{ "Download", "Download_Wait" },
		};

		static readonly string[] s_anchors =
		{
			Global.UI_ANCHOR_LT_NAME, Global.UI_ANCHOR_T_NAME, Global.UI_ANCHOR_RT_NAME, Global.UI_ANCHOR_L_NAME, Global.UI_ANCHOR_C_NAME,
			Global.UI_ANCHOR_R_NAME, Global.UI_ANCHOR_LB_NAME, Global.UI_ANCHOR_B_NAME, Global.UI_ANCHOR_RB_NAME,
		};

		// The class of the game (or of a plug-in's stand-in) whose name is the scene's, or null.
		public static Type SceneClass(string name)
		{
			string other;
			if (s_sceneClass.TryGetValue(name, out other)) name = other;
			Type r = ClassNamed(name);
			return r != null && typeof(MonoBehaviour).IsAssignableFrom(r) ? r : null;
		}

		// The component class of the game, the effect parts or the stand-ins with that name (or full name), or null.
		public static Type ClassNamed(string name)
		{
			if (s_types == null)
			{
				s_types = new Dictionary<string, Type>();
				foreach (Assembly a in new[] { typeof(App).Assembly, typeof(CriWare).Assembly, typeof(weltador.zenderiaFXBinary).Assembly, typeof(eel.EeL_Btl_3D_Emt003Sp_03).Assembly })
					foreach (Type t in a.GetTypes())
						if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition)
						{
							if (!s_types.ContainsKey(t.Name)) s_types[t.Name] = t;
							s_types[t.FullName] = t;
						}
			}
			Type r;
			return s_types.TryGetValue(name, out r) ? r : null;
		}

		// Engine.SceneLoader: builds the scene's root, fills it, then wakes it.
		public static void Load(string name)
		{
			GameObject root = new GameObject(name);
			Type t = SceneClass(name);
			// what the real scene holds beyond the controller's fields, in the prefab files' form
			string file = Path.Combine(Engine.ResourcesRoot ?? "", "scenes", name + ".prefab");
			if (t != null || File.Exists(file))
			{
				if (t != null && typeof(SceneBaseBehaviour).IsAssignableFrom(t)) AddUIRoot();
				root.SetActive(false);
				// the scene's class stands where the description's root line names it (a root's components start in their order), else first
				bool placed = t != null && File.Exists(file) && Array.Exists(File.ReadAllLines(file), l => System.Text.RegularExpressions.Regex.IsMatch(l.Split('#')[0], @"^\.\s(.*\s)?" + t.Name + @"(\s|$)"));
				Component c = t != null && !placed ? root.AddComponent(t) : null;
				List<Component> held = File.Exists(file) ? Prefabs.Build(root, file) : new List<Component>();
				if (placed) c = root.GetComponent(t);
				if (c != null) Fill(c, 0);
				foreach (Component h in held) if (h != c) Fill(h, 0);
				root.SetActive(true);
				// an object whose In/Out state the description starts at Out is awake in its Out pose: hidden, as after its Out clip
				foreach (UI_InOut io in root.GetComponentsInChildren<UI_InOut>()) if (io.mp_animation_stat == UI_InOut.ANIMATION.Out) io.gameObject.SetActive(false);
			}
			Debug.Log("[host] scene " + name + (t != null || File.Exists(file) ? "" : " (empty)"));
		}

		// The game's scenes each hold their UI: "UI Root (2D)" > "Camera" (NGUI's 2D camera: orthographic, size 1) > the nine anchors.
		static void AddUIRoot()
		{
			GameObject root = new GameObject(Global.UI_ROOT_NAME);
			root.AddComponent<UIRoot>();
			root.AddComponent<UIPanel>();
			GameObject cam = new GameObject(Global.UI_CAMERA_NAME);
			cam.transform.parent = root.transform;
			Camera c = cam.AddComponent<Camera>();
			c.orthographic = true;
			c.orthographicSize = 1f;
			cam.AddComponent<UICamera>();
			foreach (string a in s_anchors)
			{
				GameObject anchor = new GameObject(a);
				anchor.transform.parent = cam.transform;
				anchor.AddComponent<UIAnchor>();
			}
		}

		// Gives each serialized field of the game's own classes that is empty what Unity's deserialization gives it;
		// a plain [Serializable] object (made here or by an initializer) is filled too, its scene objects beside its holder.
		public static void Fill(object obj, int depth, Component holder = null)
		{
			for (Type t = obj.GetType(); t != null && t != typeof(object) && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))) continue;
					// the scene's data replaces what the constructor put there, where a description names it
					Component owner = (obj as Component) ?? holder;
					bool described = owner != null && (owner.transform.Find(f.Name) != null || owner.transform.Find(f.Name + "[0]") != null);
					object had = f.GetValue(obj);
					if (had != null && IsPlain(had.GetType())) { Fill(had, depth + 1, owner); continue; }
					if (had != null && !described) continue;
					object v = Blank(f.FieldType, f.Name, owner, depth);
					if (v != null) f.SetValue(obj, v);
				}
		}

		// A [Serializable] class of the game's that Unity deserializes in place (no asset, array, list or string).
		static bool IsPlain(Type type)
		{
			return type.IsClass && type.IsSerializable && !typeof(Object).IsAssignableFrom(type) && !type.IsArray && type != typeof(string)
				&& !typeof(IList).IsAssignableFrom(type) && type.Assembly != typeof(GameObject).Assembly && type.Assembly != typeof(object).Assembly;
		}

		static bool IsSceneObject(Type type)
		{
			return typeof(GameObject) == type || typeof(Component).IsAssignableFrom(type);
		}

		static object Blank(Type type, string name, Component owner, int depth)
		{
			if (type == typeof(string)) return "";
			if (type.IsArray && type.GetArrayRank() == 1 && (IsSceneObject(type.GetElementType()) || IsPlain(type.GetElementType())) && owner != null)
			{
				// the elements a description names "field[0]", "field[1]" ... (a plain element takes its line's member=value words)
				List<object> items = new List<object>();
				Transform at;
				while ((at = owner.transform.Find(name + "[" + items.Count + "]")) != null)
				{
					object item = Blank(type.GetElementType(), name + "[" + items.Count + "]", owner, depth);
					if (item != null && !IsSceneObject(type.GetElementType())) Prefabs.SetMembers(at, item);
					items.Add(item);
				}
				Array a = Array.CreateInstance(type.GetElementType(), items.Count);
				for (int i = 0; i < a.Length; i++) a.SetValue(items[i], i);
				return a;
			}
			if (type.IsArray) return type.GetArrayRank() == 1 ? Array.CreateInstance(type.GetElementType(), 0) : null;
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
			// an object a description names is the one behind the field of its name
			Transform named = owner != null && IsSceneObject(type) ? owner.transform.Find(name) : null;
			if (named != null)
			{
				if (type == typeof(GameObject)) return named.gameObject;
				if (type == typeof(Transform)) return named;
				Component had = named.GetComponent(type);
				if (had != null) return had;
			}
			if ((depth >= MAX_DEPTH && named == null) || type.IsAbstract || type.IsInterface || typeof(Delegate).IsAssignableFrom(type)) return null;
			if (typeof(Object).IsAssignableFrom(type))
			{
				if (IsSceneObject(type))
				{
					if (owner == null) return null;
					GameObject child = named != null ? named.gameObject : new GameObject(name);
					child.transform.parent = owner.transform;
					if (type == typeof(GameObject)) return child;
					if (type == typeof(Transform)) return child.transform;
					Component c = child.AddComponent(type);
					if (c == null) return null;
					// what every object of that class holds (scenes/parts/<class>.prefab)
					string part = Path.Combine(Engine.ResourcesRoot ?? "", "scenes", "parts", type.FullName + ".prefab");
					if (File.Exists(part)) foreach (Component h in Prefabs.Build(child, part)) if (h != c) Fill(h, depth + 1);
					Fill(c, depth + 1);
					return c;
				}
				ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				return ctor != null ? ctor.Invoke(null) : null;
			}
			if (type.IsClass && type.IsSerializable && type.GetConstructor(Type.EmptyTypes) != null)
			{
				object o = Activator.CreateInstance(type);
				Fill(o, depth + 1, owner);
				return o;
			}
			return null;
		}
	}
}
