// Stand-in for Unity's engine API: the player loop the host and tests drive (UnityEngine.Engine is not Unity's; it plays the engine's part).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Engine
	{
		// Seconds one frame lasts (Time.deltaTime = FixedDelta * Time.timeScale).
		public static float FixedDelta = 1f / 30f;
		// Folder Resources.Load reads (like Assets/Resources).
		public static string ResourcesRoot;
		// Builds a scene by name; called after the non-persistent roots are unloaded (not when additive).
		public static Action<string> SceneLoader;
		// Builds the prefab kept in a ".prefab" file under ResourcesRoot (the host's hook); without it such a load gives null.
		public static Func<string, Object> PrefabLoader;
		// Real seconds Step waits at most for HTTP requests started in earlier frames.
		public static float NetWaitSeconds = 10f;

		static string s_workFolder;
		// Application.persistentDataPath, temporaryCachePath and dataPath lie under it (PlayerPrefs too: setting it rereads them).
		public static string WorkFolder
		{
			get
			{
				if (s_workFolder == null) s_workFolder = Path.Combine(Path.GetTempPath(), "unity_standin");
				return s_workFolder;
			}
			set { s_workFolder = value; PlayerPrefs.ResetCache(); }
		}

		// Set by Application.Quit; the host stops running frames.
		public static bool QuitRequested { get; internal set; }

		static List<GameObject> s_objects = new List<GameObject>();
		static List<Behaviour> s_behaviours = new List<Behaviour>();
		static List<Object> s_pendingDestroys = new List<Object>();
		static List<KeyValuePair<Object, float>> s_timedDestroys = new List<KeyValuePair<Object, float>>();
		static List<Coroutine> s_coroutines = new List<Coroutine>();
		static List<InvokeEntry> s_invokes = new List<InvokeEntry>();
		static List<SceneRequest> s_sceneRequests = new List<SceneRequest>();
		static List<Task> s_netTasks = new List<Task>();
		static int s_suspend;
		static long s_tick;
		static bool s_inStep;
		static bool s_paused;

		class InvokeEntry
		{
			public MonoBehaviour owner;
			public string name;
			public float time;
			public float rate;
		}

		class SceneRequest
		{
			public string name;
			public bool additive;
			public AsyncOperation op;
		}

		// ---------------------------------------------------------------- frames

		public static void Run(int frames)
		{
			for (int i = 0; i < frames && !QuitRequested; i++) Step();
		}

		// Runs frames while the given seconds of real time pass, one each FixedDelta of the wall clock, as a device's
		// frames go on while its user waits (a frame that takes longer delays the next).
		public static void RunRealTime(float seconds)
		{
			System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
			int frames = (int)Math.Round(seconds / FixedDelta);
			for (int i = 1; i <= frames && !QuitRequested; i++)
			{
				Step();
				int rest = (int)(i * FixedDelta * 1000f - clock.ElapsedMilliseconds);
				if (rest > 0) Thread.Sleep(rest);
			}
		}

		public static void Step()
		{
			if (s_inStep) throw new InvalidOperationException("Engine.Step called from inside a frame");
			if (s_paused) return;
			s_inStep = true;
			try
			{
				ProcessSceneLoads();
				WaitNetwork();
				Time.Advance(FixedDelta);

				long phase = ++s_tick;
				RunStarts();
				// Unity may call FixedUpdate zero or several times in a frame, on its own fixed
				// timestep. Here it runs exactly once per Step, with the same delta as Update,
				// whenever timeScale is above zero. Coroutines waiting on WaitForFixedUpdate
				// likewise resume once per Step.
				if (Time.timeScale > 0f)
				{
					Time.s_inFixed = true;
					CallAll("FixedUpdate");
					Time.s_inFixed = false;
				}
				ResumeCoroutines(phase, typeof(WaitForFixedUpdate));
				ProcessDestroys();

				phase = ++s_tick;
				RunStarts();
				CallAll("Update");
				RunInvokes();
				TimedDestroys();
				ResumeCoroutines(phase, null);
				ProcessDestroys();

				phase = ++s_tick;
				RunStarts();
				CallAll("LateUpdate");
				ProcessDestroys();

				// OnGUI runs once per frame here. Unity calls it once for each GUI event (layout,
				// repaint and each input event), which is often several times a frame.
				CallAll("OnGUI");
				GUI.s_pressed = null;
				ProcessDestroys();

				phase = ++s_tick;
				ResumeCoroutines(phase, typeof(WaitForEndOfFrame));
				ProcessDestroys();
				ProcessSceneLoads();
			}
			finally
			{
				s_inStep = false;
			}
		}

		// Destroys every object and starts time, scenes and PlayerPrefs afresh (for tests).
		public static void Reset()
		{
			foreach (GameObject go in s_objects.ToArray())
				if ((object)go.m_transform.m_parent == null) DestroyNow(go);
			foreach (GameObject go in s_objects.ToArray()) DestroyNow(go);
			s_objects.Clear();
			s_behaviours.Clear();
			s_pendingDestroys.Clear();
			s_timedDestroys.Clear();
			s_coroutines.Clear();
			s_invokes.Clear();
			s_sceneRequests.Clear();
			s_netTasks.Clear();
			s_suspend = 0;
			s_paused = false;
			Time.ResetTime();
			PlayerPrefs.ResetCache();
			Application.s_loadedLevelName = "";
			Application.s_loadedLevel = 0;
			Input.ResetInput();
			QuitRequested = false;
		}

		// Calls OnApplicationPause(paused) and OnApplicationFocus(!paused) on every active behaviour; a paused
		// application runs no frames until it resumes, as a phone's in the background.
		public static void ApplicationPause(bool paused)
		{
			s_paused = paused;
			foreach (Behaviour b in s_behaviours.ToArray())
			{
				if (b.m_destroyed || !b.m_gameObject.activeInHierarchy) continue;
				CallCallback(b, "OnApplicationPause", paused);
				CallCallback(b, "OnApplicationFocus", !paused);
			}
		}

		// One finger on the screen (at its centre) from the next frame, held for frames, then lifted.
		public static void TouchScreen(int frames = 1)
		{
			Input.Touch(new Vector2(Screen.width / 2f, Screen.height / 2f), frames);
		}

		// One finger put on the screen (at its centre) in the next frame, moved by move (screen pixels) in equal steps
		// over frames, then lifted.
		public static void Swipe(Vector2 move, int frames)
		{
			Input.Touch(new Vector2(Screen.width / 2f, Screen.height / 2f), frames, move);
		}

		// Two fingers put on the screen (200 px apart across its centre) in the next frame, their distance going to ratio times
		// that in equal steps over frames, then lifted.
		public static void Pinch(float ratio, int frames)
		{
			Input.Touch(new Vector2(Screen.width / 2f, Screen.height / 2f), frames, default(Vector2), new Vector2(200f, 0f), ratio);
		}

		// The IMGUI button or toggle with this label is pressed in the next frame's OnGUI.
		public static void PressGUIButton(string label)
		{
			GUI.s_pressed = label;
		}

		// The key is down during the next frame (GetKeyDown) and held until ReleaseKey (GetKeyUp the frame after).
		public static void PressKey(KeyCode key)
		{
			Input.Press(key);
		}

		public static void ReleaseKey(KeyCode key)
		{
			Input.Release(key);
		}

		internal static void Quit()
		{
			foreach (Behaviour b in s_behaviours.ToArray())
				if (!b.m_destroyed && b.m_gameObject.activeInHierarchy) CallCallback(b, "OnApplicationQuit", null);
			PlayerPrefs.Save();
			QuitRequested = true;
		}

		// ---------------------------------------------------------------- registry

		internal static void Register(GameObject go)
		{
			s_objects.Add(go);
		}

		internal static GameObject[] AllGameObjects()
		{
			return s_objects.ToArray();
		}

		internal static List<Object> FindObjects(Type type, bool includeInactive)
		{
			List<Object> r = new List<Object>();
			bool goType = type.IsAssignableFrom(typeof(GameObject));
			foreach (GameObject go in s_objects)
			{
				if (go.m_destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
				if (goType && type == typeof(GameObject)) { r.Add(go); continue; }
				foreach (Component c in go.m_components)
					if (!c.m_destroyed && type.IsInstanceOfType(c)) r.Add(c);
			}
			return r;
		}

		// An array of the given element type (when it can hold T's), seen as T[].
		internal static T[] TypedArray<T>(List<T> items, Type type) where T : class
		{
			if (type == null || type.IsInterface || !typeof(T).IsAssignableFrom(type)) return items.ToArray();
			T[] r = (T[])Array.CreateInstance(type, items.Count);
			for (int i = 0; i < r.Length; i++) r[i] = items[i];
			return r;
		}

		static Dictionary<string, Type> s_typeCache = new Dictionary<string, Type>();

		internal static Type FindType(string name)
		{
			Type t;
			if (s_typeCache.TryGetValue(name, out t)) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type x in types)
					if (x != null && (x.Name == name || x.FullName == name) && typeof(Object).IsAssignableFrom(x)) { t = x; break; }
				if (t != null) break;
			}
			s_typeCache[name] = t;
			return t;
		}

		internal static bool TypeNamed(Type t, string name)
		{
			return t.Name == name || t.FullName == name;
		}

		// ---------------------------------------------------------------- reflection calls

		static Dictionary<Type, Dictionary<string, MethodInfo[]>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		static MethodInfo[] Methods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!s_methods.TryGetValue(type, out byName)) s_methods[type] = byName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] r;
			if (byName.TryGetValue(name, out r)) return r;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
					{
						bool hidden = false;
						foreach (MethodInfo o in list)
							if (o.GetParameters().Length == m.GetParameters().Length) hidden = true;
						if (!hidden) list.Add(m);
					}
			r = list.ToArray();
			byName[name] = r;
			return r;
		}

		static Dictionary<KeyValuePair<Type, string>, MethodInfo> s_noArg = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

		static MethodInfo NoArgMethod(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			MethodInfo m;
			if (s_noArg.TryGetValue(key, out m)) return m;
			foreach (MethodInfo x in Methods(type, name))
				if (x.GetParameters().Length == 0) m = x;
			s_noArg[key] = m;
			return m;
		}

		static MethodInfo Pick(MethodInfo[] ms, bool hasArg)
		{
			MethodInfo zero = null, one = null;
			foreach (MethodInfo m in ms)
				if (m.GetParameters().Length == 0) zero = zero ?? m; else one = one ?? m;
			return hasArg ? (one ?? zero) : (zero ?? one);
		}

		static object Invoke(MethodInfo m, object target, object arg, out bool failed)
		{
			failed = false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				object a = arg;
				if (a == null && ps[0].ParameterType.IsValueType) a = Activator.CreateInstance(ps[0].ParameterType);
				args = new object[] { a };
			}
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				failed = true;
				Debug.LogException(e.InnerException ?? e);
			}
			catch (ArgumentException e)
			{
				failed = true;
				Debug.LogException(e);
			}
			return null;
		}

		// Calls an engine callback if the behaviour has it (without parameters, or with one taking `arg`);
		// a coroutine-shaped callback is started as a coroutine.
		static void CallCallback(Behaviour b, string name, object arg)
		{
			MethodInfo m = null;
			foreach (MethodInfo x in Methods(b.GetType(), name))
			{
				ParameterInfo[] ps = x.GetParameters();
				if (ps.Length == 1 && arg != null && ps[0].ParameterType.IsInstanceOfType(arg)) { m = x; break; }
				if (ps.Length == 0 && m == null) m = x;
			}
			if (m == null) return;
			bool failed;
			object r = Invoke(m, b, arg, out failed);
			// Any callback that returns an IEnumerator is started as a coroutine, including Awake,
			// OnEnable and OnDisable. In Unity, Awake cannot be a coroutine.
			if (r is IEnumerator && b is MonoBehaviour && !b.m_destroyed) StartCoroutine((MonoBehaviour)b, (IEnumerator)r, null);
		}

		// Calls a method by name (any access level); true when the object has one.
		internal static bool CallByName(object target, string name, object arg, bool wantResult, out object result)
		{
			result = null;
			MethodInfo[] ms = Methods(target.GetType(), name);
			if (ms.Length == 0) return false;
			bool failed;
			result = Invoke(Pick(ms, arg != null), target, arg, out failed);
			return true;
		}

		internal static bool SendTo(GameObject go, string name, object value)
		{
			if (go.m_destroyed || !go.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if ((object)b == null || b.m_destroyed) continue;
				object r;
				if (CallByName(b, name, value, false, out r))
				{
					any = true;
					if (r is IEnumerator && !b.m_destroyed) StartCoroutine(b, (IEnumerator)r, null);
				}
			}
			return any;
		}

		// ---------------------------------------------------------------- life cycle

		internal static void ComponentAdded(Component c, bool refresh)
		{
			if (c is ParticleSystem && refresh && s_suspend == 0) ((ParticleSystem)c).ActiveChanged();
			Behaviour b = c as Behaviour;
			if ((object)b == null) return;
			s_behaviours.Add(b);
			if (refresh && s_suspend == 0) RefreshBehaviour(b);
		}

		// Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object's activity.
		internal static void RefreshBehaviour(Behaviour b)
		{
			if (s_suspend > 0 || b.m_destroyed) return;
			GameObject go = b.m_gameObject;
			if ((object)go == null) return;
			if (!go.activeInHierarchy)
			{
				if (b.m_onEnableCalled)
				{
					b.m_onEnableCalled = false;
					CallCallback(b, "OnDisable", null);
				}
				if (b is MonoBehaviour) StopCoroutines((MonoBehaviour)b, co => true);
				return;
			}
			if (!b.m_awoken)
			{
				b.m_awoken = true;
				CallCallback(b, "Awake", null);
				if (b.m_destroyed) return;
			}
			bool want = b.m_enabled && go.activeInHierarchy && !b.m_destroyed;
			if (want && !b.m_onEnableCalled)
			{
				b.m_onEnableCalled = true;
				if (!b.m_started) b.m_startPending = true;
				CallCallback(b, "OnEnable", null);
			}
			else if (!want && b.m_onEnableCalled)
			{
				b.m_onEnableCalled = false;
				CallCallback(b, "OnDisable", null);
			}
		}

		internal static void RefreshActive(GameObject go)
		{
			if (s_suspend > 0 || go.m_destroyed) return;
			foreach (Component c in go.m_components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if ((object)b != null) RefreshBehaviour(b);
				else if (c is ParticleSystem) ((ParticleSystem)c).ActiveChanged();
			}
			foreach (Transform t in go.m_transform.m_children.ToArray())
				RefreshActive(t.gameObject);
		}

		static void RunStarts()
		{
			foreach (Behaviour b in s_behaviours.ToArray())
			{
				if (!b.m_startPending || b.m_started || b.m_destroyed || !b.m_onEnableCalled) continue;
				b.m_startPending = false;
				b.m_started = true;
				CallCallback(b, "Start", null);
			}
		}

		static readonly string[] s_loopNames = { "FixedUpdate", "Update", "LateUpdate", "OnGUI" };

		// Per-behaviour delegates for the frame callbacks (slot: 0 FixedUpdate, 1 Update, 2 LateUpdate, 3 OnGUI).
		static Action LoopCall(Behaviour b, int slot)
		{
			if (b.m_loopCalls == null)
			{
				b.m_loopCalls = new Action[s_loopNames.Length];
				for (int i = 0; i < s_loopNames.Length; i++)
				{
					MethodInfo m = NoArgMethod(b.GetType(), s_loopNames[i]);
					if (m == null) continue;
					if (m.ReturnType == typeof(void)) b.m_loopCalls[i] = (Action)Delegate.CreateDelegate(typeof(Action), b, m);
					else
					{
						MethodInfo mm = m;
						Behaviour bb = b;
						b.m_loopCalls[i] = () => { object r = mm.Invoke(bb, null); };
					}
				}
			}
			return b.m_loopCalls[slot];
		}

		static void CallAll(string name)
		{
			int slot = Array.IndexOf(s_loopNames, name);
			foreach (Behaviour b in s_behaviours.ToArray())
			{
				if (b.m_destroyed || !b.m_onEnableCalled || !b.m_started) continue;
				Action a = LoopCall(b, slot);
				if (a == null) continue;
				try
				{
					a();
				}
				catch (TargetInvocationException e)
				{
					Debug.LogException(e.InnerException ?? e);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		// ---------------------------------------------------------------- destroy

		internal static void DestroyLater(Object obj, float t)
		{
			if ((object)obj == null || obj.m_destroyed) return;
			if (t > 0f) { s_timedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); return; }
			if (!s_pendingDestroys.Contains(obj)) s_pendingDestroys.Add(obj);
		}

		static void TimedDestroys()
		{
			for (int i = 0; i < s_timedDestroys.Count; i++)
			{
				if (s_timedDestroys[i].Value > Time.time) continue;
				DestroyLater(s_timedDestroys[i].Key, 0f);
				s_timedDestroys.RemoveAt(i--);
			}
		}

		static void ProcessDestroys()
		{
			while (s_pendingDestroys.Count > 0)
			{
				Object[] list = s_pendingDestroys.ToArray();
				s_pendingDestroys.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
		}

		static void CollectHierarchy(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform t in go.m_transform.m_children) CollectHierarchy(t.gameObject, list);
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.m_destroyed) return;
			GameObject go = obj as GameObject;
			if ((object)go != null)
			{
				List<GameObject> all = new List<GameObject>();
				CollectHierarchy(go, all);
				foreach (GameObject g in all)
					foreach (Component c in g.m_components.ToArray())
					{
						Behaviour b = c as Behaviour;
						if ((object)b != null && b.m_onEnableCalled && !b.m_destroyed)
						{
							b.m_onEnableCalled = false;
							CallCallback(b, "OnDisable", null);
						}
					}
				foreach (GameObject g in all)
					foreach (Component c in g.m_components.ToArray())
					{
						Behaviour b = c as Behaviour;
						if ((object)b != null && b.m_awoken && !b.m_destroyed) CallCallback(b, "OnDestroy", null);
					}
				if ((object)go.m_transform.m_parent != null) go.m_transform.m_parent.m_children.Remove(go.m_transform);
				foreach (GameObject g in all)
				{
					foreach (Component c in g.m_components) ForgetComponent(c);
					g.m_destroyed = true;
					s_objects.Remove(g);
				}
				return;
			}
			Component comp = obj as Component;
			if ((object)comp != null)
			{
				if (comp is Transform)
				{
					Debug.LogError("Can't destroy Transform component of '" + comp.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
					return;
				}
				Behaviour b = comp as Behaviour;
				if ((object)b != null)
				{
					if (b.m_onEnableCalled)
					{
						b.m_onEnableCalled = false;
						CallCallback(b, "OnDisable", null);
					}
					if (b.m_awoken && !b.m_destroyed) CallCallback(b, "OnDestroy", null);
				}
				if ((object)comp.m_gameObject != null) comp.m_gameObject.m_components.Remove(comp);
				ForgetComponent(comp);
				return;
			}
			obj.m_destroyed = true;
		}

		static void ForgetComponent(Component c)
		{
			c.m_destroyed = true;
			Behaviour b = c as Behaviour;
			if ((object)b == null) return;
			s_behaviours.Remove(b);
			MonoBehaviour mb = b as MonoBehaviour;
			if ((object)mb != null)
			{
				StopCoroutines(mb, co => true);
				s_invokes.RemoveAll(e => e.owner == (object)mb);
			}
		}

		// ---------------------------------------------------------------- instantiate

		internal static Object Clone(Object original, Transform parent, bool setPose, Vector3 pos, Quaternion rot, bool worldStays)
		{
			if ((object)original == null || original.m_destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			if ((object)srcGo == null && original is Component) srcGo = ((Component)original).m_gameObject;
			if ((object)srcGo == null)
			{
				Object copy = original.CloneAsset();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, Object> map = new Dictionary<object, Object>(ReferenceEqualityComparer.Instance);
			GameObject clone;
			s_suspend++;
			try
			{
				clone = CloneHierarchy(srcGo, map);
				foreach (KeyValuePair<object, Object> kv in map)
					if (kv.Key is Component) CopyComponent((Component)kv.Key, (Component)kv.Value, map);
				clone.m_name = srcGo.m_name + "(Clone)";
				Transform ct = clone.m_transform, st = srcGo.m_transform;
				if ((object)parent != null)
				{
					if (worldStays) { ct.SetParent(parent, false); ct.position = st.position; ct.rotation = st.rotation; }
					else ct.SetParent(parent, false);
				}
				else if ((object)st.m_parent != null)
				{
					ct.m_localPosition = st.position;
					ct.m_localRotation = st.rotation;
				}
				if (setPose)
				{
					ct.position = pos;
					ct.rotation = rot;
				}
			}
			finally
			{
				s_suspend--;
			}
			RefreshActive(clone);
			return map[original];
		}

		static GameObject CloneHierarchy(GameObject src, Dictionary<object, Object> map)
		{
			GameObject c = new GameObject(src.m_name);
			c.m_activeSelf = src.m_activeSelf;
			c.tag = src.tag;
			c.layer = src.layer;
			map[src] = c;
			map[src.m_transform] = c.m_transform;
			c.m_transform.m_localPosition = src.m_transform.m_localPosition;
			c.m_transform.m_localRotation = src.m_transform.m_localRotation;
			c.m_transform.m_localScale = src.m_transform.m_localScale;
			foreach (Component sc in src.m_components)
			{
				if (sc is Transform || sc.m_destroyed) continue;
				Component nc = (Component)Activator.CreateInstance(sc.GetType(), true);
				c.AttachComponent(nc);
				ComponentAdded(nc, false);
				map[sc] = nc;
			}
			foreach (Transform child in src.m_transform.m_children)
			{
				GameObject cc = CloneHierarchy(child.gameObject, map);
				cc.m_transform.m_parent = c.m_transform;
				c.m_transform.m_children.Add(cc.m_transform);
			}
			return c;
		}

		static bool IsEngineBase(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(object);
		}

		static void CopyComponent(Component src, Component dst, Dictionary<object, Object> map)
		{
			if (src is Transform) return;
			Behaviour sb = src as Behaviour;
			if ((object)sb != null) ((Behaviour)dst).m_enabled = sb.m_enabled;
			for (Type t = src.GetType(); !IsEngineBase(t); t = t.BaseType)
			{
				bool engineType = t.Namespace == "UnityEngine";
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!engineType && !Serialized(f)) continue;
					bool skip;
					object v = CopyValue(f.GetValue(src), f.FieldType, map, engineType, 0, out skip);
					if (!skip) f.SetValue(dst, v);
				}
			}
			dst.OnCloned();
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsLiteral) return false;
			if (f.IsPublic) return true;
			return f.IsDefined(typeof(SerializeField), true);
		}

		static object CopyValue(object v, Type declared, Dictionary<object, Object> map, bool engineType, int depth, out bool skip)
		{
			skip = false;
			if (v == null) return null;
			Object o = v as Object;
			if ((object)o != null)
			{
				Object m;
				return map.TryGetValue(o, out m) ? m : o;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
			if (depth > 8) { skip = true; return null; }
			Array arr = v as Array;
			if (arr != null)
			{
				if (arr.Rank != 1) return engineType ? arr.Clone() : null;
				Array na = Array.CreateInstance(t.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++)
				{
					bool s;
					object e = CopyValue(arr.GetValue(i), t.GetElementType(), map, engineType, depth + 1, out s);
					if (!s) na.SetValue(e, i);
				}
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList src = (IList)v;
				IList nl = (IList)Activator.CreateInstance(t);
				Type et = t.GetGenericArguments()[0];
				foreach (object e in src)
				{
					bool s;
					object ce = CopyValue(e, et, map, engineType, depth + 1, out s);
					nl.Add(s ? null : ce);
				}
				return nl;
			}
			if (engineType) return v;
			if ((t.Attributes & TypeAttributes.Serializable) != 0 && !(v is Delegate) && !(v is IDictionary) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				object n = Activator.CreateInstance(t, true);
				for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!Serialized(f)) continue;
						bool s;
						object fv = CopyValue(f.GetValue(v), f.FieldType, map, false, depth + 1, out s);
						if (!s) f.SetValue(n, fv);
					}
				return n;
			}
			skip = true;
			return null;
		}

		// ---------------------------------------------------------------- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				Debug.LogError("Coroutine continue failure: routine is null");
				return null;
			}
			if ((object)owner.m_gameObject == null || !owner.m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.m_owner = owner;
			co.m_root = routine;
			co.m_methodName = methodName;
			co.m_stack.Push(routine);
			s_coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			for (int i = 0; i < s_coroutines.Count; i++)
			{
				Coroutine co = s_coroutines[i];
				if (co.m_owner != (object)owner || !which(co)) continue;
				co.m_done = true;
				s_coroutines.RemoveAt(i--);
			}
		}

		static void Advance(Coroutine co)
		{
			while (!co.m_done)
			{
				IEnumerator top = co.m_stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(co);
					return;
				}
				if (co.m_done) return;
				if (!more)
				{
					co.m_stack.Pop();
					if (co.m_stack.Count == 0) { Finish(co); return; }
					continue;
				}
				object y = top.Current;
				co.m_wait = y;
				co.m_waitFrame = Time.frameCount;
				co.m_waitTick = s_tick;
				// a CustomYieldInstruction (WWW, WaitUntil...) runs as a nested routine, as in Unity
				if (y is IEnumerator)
				{
					co.m_stack.Push((IEnumerator)y);
					continue;
				}
				Coroutine other = y as Coroutine;
				if (other != null)
				{
					if (other.m_done) co.m_wait = null;
					else other.m_waiters.Add(co);
					return;
				}
				WaitForSeconds w = y as WaitForSeconds;
				if (w != null) co.m_waitUntil = Time.time + w.m_seconds;
				return;
			}
		}

		static void Finish(Coroutine co)
		{
			co.m_done = true;
			s_coroutines.Remove(co);
			foreach (Coroutine w in co.m_waiters.ToArray())
				if (!w.m_done && w.m_wait == co) { w.m_wait = null; Advance(w); }
		}

		static void ResumeCoroutines(long phase, Type kind)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_done) continue;
				object w = co.m_wait;
				bool ready;
				if (kind != null) ready = w != null && w.GetType() == kind && co.m_waitTick < phase;
				else if (w is WaitForFixedUpdate || w is WaitForEndOfFrame || w is Coroutine) ready = false;
				else if (co.m_waitFrame >= Time.frameCount) ready = false;
				else if (w is WaitForSeconds) ready = Time.time >= co.m_waitUntil;
				else if (w is AsyncOperation) ready = ((AsyncOperation)w).isDone;
				else ready = true;
				if (ready) Advance(co);
			}
		}

		// ---------------------------------------------------------------- invoke

		internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
		{
			InvokeEntry e = new InvokeEntry();
			e.owner = owner;
			e.name = name;
			e.time = Time.time + time;
			e.rate = rate;
			s_invokes.Add(e);
		}

		internal static void CancelInvoke(MonoBehaviour owner, string name)
		{
			s_invokes.RemoveAll(e => e.owner == (object)owner && (name == null || e.name == name));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string name)
		{
			return s_invokes.Exists(e => e.owner == (object)owner && (name == null || e.name == name));
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_invokes.ToArray())
			{
				if (!s_invokes.Contains(e) || e.time > Time.time) continue;
				if (e.owner.m_destroyed) { s_invokes.Remove(e); continue; }
				if (e.rate > 0f) e.time += e.rate;
				else s_invokes.Remove(e);
				object r;
				if (!CallByName(e.owner, e.name, null, false, out r))
					Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called.");
			}
		}

		// ---------------------------------------------------------------- scenes

		internal static AsyncOperation RequestScene(string name, bool additive)
		{
			SceneRequest r = new SceneRequest();
			r.name = name;
			r.additive = additive;
			r.op = new AsyncOperation();
			s_sceneRequests.Add(r);
			return r.op;
		}

		static void ProcessSceneLoads()
		{
			while (s_sceneRequests.Count > 0)
			{
				SceneRequest r = s_sceneRequests[0];
				if (!r.op.allowSceneActivation)
				{
					r.op.m_progress = 0.9f;
					return;
				}
				s_sceneRequests.RemoveAt(0);
				if (!r.additive)
				{
					foreach (GameObject go in s_objects.ToArray())
						if (!go.m_destroyed && (object)go.m_transform.m_parent == null && !go.m_dontDestroy) DestroyNow(go);
					Application.s_loadedLevelName = r.name;
					Application.s_loadedLevel = Application.LevelIndex(r.name);
					Time.s_levelLoadTime = Time.time;
				}
				if (SceneLoader != null)
				{
					try { SceneLoader(r.name); }
					catch (Exception e) { Debug.LogException(e); }
				}
				r.op.Finish();
			}
		}

		// ---------------------------------------------------------------- network

		// A request (WWW, CRIWARE install) started in one frame is answered by the next frame (waits at most NetWaitSeconds).
		internal static void AddNetTask(Task t)
		{
			lock (s_netTasks) s_netTasks.Add(t);
		}

		static void WaitNetwork()
		{
			Task[] tasks;
			lock (s_netTasks)
			{
				tasks = s_netTasks.ToArray();
				s_netTasks.Clear();
			}
			if (tasks.Length == 0) return;
			// Step blocks here on requests from earlier frames, whereas Unity's frame loop keeps
			// running while a request is in flight. A task still unfinished after the wait is
			// dropped from the list and not waited on again. Its failure raises nothing here,
			// because the AggregateException is swallowed.
			try { Task.WaitAll(tasks, TimeSpan.FromSeconds(NetWaitSeconds)); }
			catch (AggregateException) { }
		}
	}
}
