// Stand-in for Unity's scene loading (scenes are not written): a scene named X is a root GameObject carrying
// the component whose class is named X, its serialized fields filled as Unity's deserialization leaves them.
using System;
using System.Collections;
using System.Collections.Generic;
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
		};

		// Components the real scenes give the objects behind some serialized fields ("Class.field"),
		// where the code relies on them.
		static readonly Dictionary<string, Type[]> s_held = new Dictionary<string, Type[]>
		{
			{ "BootBeginScene.connect", new[] { typeof(Animation) } },
			{ "Title.Title_Logo01", new[] { typeof(Animation) } },
			{ "Title.Title_Logo02", new[] { typeof(Animation), typeof(WidgetChildColorChange) } },
			{ "Title.Title_Logo04", new[] { typeof(Animation), typeof(WidgetChildColorChange) } },
			{ "Title.Title_Logo05", new[] { typeof(Animation) } },
			{ "Title.Title_Logo06", new[] { typeof(Animation) } },
			{ "Title.Title_Logo07", new[] { typeof(Animation) } },
			{ "Title.Title_Connect", new[] { typeof(Animation) } },
			{ "Title.Title_TitleBase", new[] { typeof(Animation) } },
			{ "Title.Title_Touch_Screen", new[] { typeof(Animation) } },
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

		// The component class of the game or of the stand-ins with that name (or full name), or null.
		public static Type ClassNamed(string name)
		{
			if (s_types == null)
			{
				s_types = new Dictionary<string, Type>();
				foreach (Assembly a in new[] { typeof(App).Assembly, typeof(CriWare).Assembly })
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
			if (t != null)
			{
				if (typeof(SceneBaseBehaviour).IsAssignableFrom(t)) AddUIRoot();
				root.SetActive(false);
				Fill(root.AddComponent(t), 0);
				root.SetActive(true);
			}
			Debug.Log("[host] scene " + name + (t != null ? "" : " (empty)"));
		}

		// The game's scenes each hold their UI: "UI Root (2D)" > "Camera" > the nine anchors.
		static void AddUIRoot()
		{
			GameObject root = new GameObject(Global.UI_ROOT_NAME);
			root.AddComponent<UIRoot>();
			root.AddComponent<UIPanel>();
			GameObject cam = new GameObject(Global.UI_CAMERA_NAME);
			cam.transform.parent = root.transform;
			cam.AddComponent<Camera>();
			cam.AddComponent<UICamera>();
			foreach (string a in s_anchors)
			{
				GameObject anchor = new GameObject(a);
				anchor.transform.parent = cam.transform;
				anchor.AddComponent<UIAnchor>();
			}
		}

		// Gives each serialized field of the game's own classes that is empty what Unity's deserialization gives it.
		public static void Fill(object obj, int depth)
		{
			for (Type t = obj.GetType(); t != null && t != typeof(object) && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) || f.GetValue(obj) != null) continue;
					object v = Blank(f.FieldType, f.Name, obj as Component, depth);
					if (v != null) f.SetValue(obj, v);
				}
		}

		static object Blank(Type type, string name, Component owner, int depth)
		{
			if (type == typeof(string)) return "";
			if (type.IsArray) return type.GetArrayRank() == 1 ? Array.CreateInstance(type.GetElementType(), 0) : null;
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
			if (depth >= MAX_DEPTH || type.IsAbstract || type.IsInterface || typeof(Delegate).IsAssignableFrom(type)) return null;
			if (typeof(Object).IsAssignableFrom(type))
			{
				if (typeof(GameObject) == type || typeof(Transform) == type || typeof(Component).IsAssignableFrom(type))
				{
					if (owner == null) return null;
					// an object a prefab file names is the one behind the field of its name
					Transform named = owner.transform.Find(name);
					if (named != null)
					{
						if (type == typeof(GameObject)) return named.gameObject;
						if (type == typeof(Transform)) return named;
						Component had = named.GetComponent(type);
						if (had != null) return had;
					}
					GameObject child = named != null ? named.gameObject : new GameObject(name);
					child.transform.parent = owner.transform;
					Type[] held;
					if (s_held.TryGetValue(owner.GetType().Name + "." + name, out held))
						foreach (Type h in held) child.AddComponent(h);
					if (type == typeof(GameObject)) return child;
					if (type == typeof(Transform)) return child.transform;
					Component c = child.AddComponent(type);
					if (c != null) Fill(c, depth + 1);
					return c;
				}
				ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				return ctor != null ? ctor.Invoke(null) : null;
			}
			if (type.IsClass && type.IsSerializable && type.GetConstructor(Type.EmptyTypes) != null)
			{
				object o = Activator.CreateInstance(type);
				Fill(o, depth + 1);
				return o;
			}
			return null;
		}
	}
}
