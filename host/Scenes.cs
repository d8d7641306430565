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

		// The class of the game (or of a plug-in's stand-in) whose name is the scene's, or null.
		public static Type SceneClass(string name)
		{
			if (s_types == null)
			{
				s_types = new Dictionary<string, Type>();
				foreach (Assembly a in new[] { typeof(App).Assembly, typeof(CriWare).Assembly })
					foreach (Type t in a.GetTypes())
						if (typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition && !s_types.ContainsKey(t.Name))
							s_types[t.Name] = t;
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
				root.SetActive(false);
				Fill(root.AddComponent(t), 0);
				root.SetActive(true);
			}
			Debug.Log("[host] scene " + name + (t != null ? "" : " (empty)"));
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
					GameObject child = new GameObject(name);
					child.transform.parent = owner.transform;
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
