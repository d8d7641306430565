/*
 * Drives scene and page transitions as a per-frame state machine: a caller asks for a target
 * through setNextSceneID, setNextPageID or the stack helpers, and update() moves m_step through
 * fade-out, a hop to the "Empty" scene, cache clearing, asset preloading, loading the target
 * scene, a second preload and fade-in. A loading indicator lives from MEMORY_RELEASE_WAIT until
 * ASSETBUNDLE2_WAIT, and the preload step will not start until it exists. While idle (STEP.NONE),
 * update() trims caches when the memory sample passes a device-dependent line. A list of StackData
 * records lets callers push the current location and later pop back to it. initialize() must run
 * first, so that the starting scene id is read and the first update() begins the scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace scene
{
	/// <summary>
	/// Singleton reached through TSingleton; update() is expected to be called once per frame.
	/// </summary>
	public sealed class SimpleSceneMgr : TSingleton<SimpleSceneMgr>
	{
		/// <summary>
		/// DEFAULT fades to black and back in; ONEWAY fades out only, because the fade-in and
		/// RENDITIONIN_WAIT check only DEFAULT; NONE does no fade.
		/// </summary>
		public enum RENDITION
		{
			NONE = 0,
			DEFAULT,
			ONEWAY
		}

		/// <summary>
		/// Steps run in declaration order from RENDITIONOUT_WAIT to RENDITIONIN_WAIT and then
		/// return to NONE; ERROR is handled by no case in update(), so the machine stops there.
		/// </summary>
		private enum STEP
		{
			NONE = 0,
			RENDITIONOUT_WAIT,
			MEMORY_RELEASE_WAIT,
			PRELOAD_LIST_WAIT,
			CLEAR_CACHE_WAIT,
			ASSETBUNDLE_WAIT,
			NEXT_SCENE,
			BEGIN_SCENE,
			WAIT,
			ASSETBUNDLE2_WAIT,
			RENDITIONIN_WAIT,
			ERROR,
		}

		private const uint m_highspec_cache_line = 134217728u; //128*1024*1024
		private const uint m_highspec_alloc_line = 0x5000000u; //80*1024*1024

		private const uint m_lowspec_cache_line = 0x5000000u; //80*1024*1024
		private const uint m_lowspec_alloc_line = 0x3200000u; //50*1024*1024

		/// <summary>
		/// A scene id is an index into this array, so reordering the entries changes every id;
		/// index 33 is "Empty", which update() loads between scenes.
		/// </summary>
		public static readonly string[] SCENE_NAME = new string[]{
			"Title",
			"Home",

			"Intro",
			"IntroSlPl",
			"Party",
			"GetItem",

			"Battle",
			"BattleUI",

			"TeamBtUI",

			"StMainSl",
			"StSubSl",
			"Story",

			"Result",

			"Explore",

			"Deck",
			"Fusion",
			"FusionEv",
			"FusionRe",
			"CardSell",
			"GachaRe",

			"TeamRm",
			"Download",
			"Friend",
			"ProfileBG",

			"CardCl",
			"Shop",
			"ItemInve",
			"Present",
			"TeamStOne",
			"TeamStMake",
			"TeamStSearch",
			"PvPStNPC",

			"Mission",

			"Empty",
			"CriWare",

			"Menu",
			"Gacha",
			"DeckSl",
			"TeamSlPl",
			"CardInve",
			"Profile",
			"CardInfo",
			"Chat",
			"TeamSlSt",
			"TeamLo",
		};

		/// <summary>
		/// One saved location; a page_id of -2 marks "no pending page" elsewhere in the class.
		/// </summary>
		public struct StackData
		{
			public int scene_id;
			public int page_id;
			public long page_data;
		}

		private SimpleSceneMgr.STEP m_step;
		private SimpleSceneMgr.RENDITION m_rendition;

		/// <summary>
		/// Navigation history used as a LIFO stack: the end of the list is the top.
		/// </summary>
		private List<SimpleSceneMgr.StackData> m_stack = new List<SimpleSceneMgr.StackData>();

		private SceneBaseBehaviour m_now_scene;
		private int m_now_scene_id;
		private int m_next_scene_id;

		private int m_now_page_id;
		private int m_next_page_id;
		private long m_page_data;

		/// <summary>
		/// Holds the record being popped, and the page fields are reset to -2/0 once it has been
		/// used.
		/// </summary>
		private SimpleSceneMgr.StackData m_change_stack_data;

		public event System.Action rendition_start_callback = null;
		public event System.Action rendition_end_callback = null;

		public event System.Action rendition_out_end_callback = null;

		/// <summary>
		/// Veto hook: returning false cancels the change, and returning true uses up the hook
		/// because it is then set to null.
		/// </summary>
		public event System.Func<int, int, long, SimpleSceneMgr.RENDITION, bool> before_change_scene_callback = null;

		private GameObject m_loading_obj;
		private AsyncOperation m_async_operation;

		private static readonly string LOADING_ANIM_NAME = "Loading_Load01_Loop_00";

		/// <summary>
		/// Looked up lazily and cleared to null on each scene change, so the first access after a
		/// load finds the new scene's behaviour.
		/// </summary>
		public SceneBaseBehaviour now_scene
		{
			get
			{
				if (null == m_now_scene)
				{
					m_now_scene = (SceneBaseBehaviour)UnityEngine.Object.FindObjectOfType(typeof(SceneBaseBehaviour));
				}
				return m_now_scene;
			}
		}

		public int now_scene_id
		{
			get { return m_now_scene_id; }
		}

		public int now_page_id
		{
			get { return m_now_page_id; }
		}

		public long page_data
		{
			get { return m_page_data; }
		}

		public int next_scene_id
		{
			get { return m_next_scene_id; }
		}

		public bool step_none
		{
			get { return m_step == SimpleSceneMgr.STEP.NONE; }
		}

		/// <summary>
		/// Sums Unity allocator, Mono heap and three CriWare pools, in bytes.
		/// </summary>
		public uint sample_used_mem
		{
			get
			{
				uint used_mem = Profiler.GetTotalAllocatedMemory();
				//Mono
				used_mem += Profiler.GetMonoUsedSize();
				//CriWare
				used_mem += CriWare.GetFsMemoryUsage();
				used_mem += CriWare.GetAtomMemoryUsage();
				used_mem += CriWare.GetManaMemoryUsage();
				return used_mem;
			}
		}

		/// <summary>
		/// 0x5000000 is 80 MB for low spec and 0x8000000 is 128 MB for high spec.
		/// </summary>
		public uint sample_overflow_line
		{
			get
			{
				uint overflow_line;
				overflow_line = (!this.is_highspec) ? 0x5000000u: 0x8000000u;
				return overflow_line;
			}
		}

		/// <summary>
		/// systemMemorySize is in MB, so devices over 600 MB count as high spec, and a reading of
		/// zero or less is also treated as high spec.
		/// </summary>
		public bool is_highspec
		{
			get
			{
				if (SystemInfo.systemMemorySize <= 0)
				{
					return true;
				}
				return (SystemInfo.systemMemorySize > 600) ? true : false;
			}
		}

		/// <summary>
		/// 50 MB for low spec and 80 MB for high spec, checked against Unity-allocated memory
		/// alone.
		/// </summary>
		public uint total_alloc_mem_line
		{
			get
			{
				return (uint)((!this.is_highspec) ? 52428800 : 83886080);
			}
		}

		/// <summary>
		/// Starts at BEGIN_SCENE so the first update() notifies the scene that is already loaded.
		/// </summary>
		public bool initialize()
		{
			m_step = SimpleSceneMgr.STEP.BEGIN_SCENE;
			m_rendition = SimpleSceneMgr.RENDITION.NONE;
			m_now_scene	= null;
			m_now_scene_id	= -1;
			m_next_scene_id	= -1;

			// Finds the id of the scene already open by exact name match; if there is no match the
			// id stays -1.
			string current_scene_name = Application.loadedLevelName;
			for (int i = 0, i_max = SCENE_NAME.Length; i < i_max; ++i)
			{
				if ( string.Compare( current_scene_name, SCENE_NAME[i] ) == 0 )
				{
					m_now_scene_id = i;
					break;
				}
			}

			if (m_now_scene_id == -1)
			{
				Dbg.LogError("LowdedLevel_Unknown!!");
				m_page_data = 0;
			}

			return true;
		}

		public void update()
		{
			uint sample_used_mem;
			uint highspec_alloc_line;
			Loader loader;
			bool flag;
			Loader loader2;
			uint highspec_alloc_line_next;
			uint used_mem_before;
			PreloadAssetsMgr preloadAssetsMgr;
			Loader loader3;
			bool can_load;
			int prev_next_scene_id;
			bool flag2;
			PreloadAssetsMgr preloadAssetsMgr2;
			Loader loader4;
			switch (m_step)
			{
				case SimpleSceneMgr.STEP.NONE:
				{
					// Idle trimming: with a high-spec sample of 130 MB against a 128 MB line,
					// clearCache starts, and later frames poll the same operation until isDone.
					sample_used_mem = this.sample_used_mem;
					highspec_alloc_line = this.sample_overflow_line;
					highspec_alloc_line = ((!this.is_highspec) ? 0x5000000u : highspec_alloc_line);
					// Either the full memory sample or Unity-allocated memory alone can trigger
					// the clear, and a second clear is never started while one is pending.
					if (sample_used_mem >= highspec_alloc_line || Profiler.GetTotalAllocatedMemory() >= this.total_alloc_mem_line)
					{
						loader = ServiceLocator<Loader>.getInstance;
						if (loader != null && this.m_async_operation == null)
						{
							Dbg.LogWarning(string.Format("Clear used_mem_before !! " + ((float)this.sample_used_mem / 1048576.0f).ToString("0.00") + " MB", new object[0]));
							this.m_async_operation = loader.clearCache();
						}
					}
					if (this.m_async_operation != null)
					{
						if (!this.m_async_operation.isDone)
						{
							break;
						}
						this.m_async_operation = null;
						Dbg.LogWarning(string.Format("Clear used_mem_after !! " + ((float)this.sample_used_mem / 1048576.0f).ToString("0.00") + " MB", new object[0]));
					}
					break;
				}
				case SimpleSceneMgr.STEP.RENDITIONOUT_WAIT:
					flag = true;
					switch (m_rendition)
					{
						case SimpleSceneMgr.RENDITION.NONE:
						{
							break;
						}
						case SimpleSceneMgr.RENDITION.DEFAULT:
						case SimpleSceneMgr.RENDITION.ONEWAY:
						{
							// ONEWAY also fades out, so both wait here until the fade layer stops
							// fading.
							flag = !TSingleton<ScreenEffectMgr>.getInstance.isFade(Global.LAYER.FADE);
							break;
						}
						default:
						{
							break;
						}
					}
					if (flag)
					{
						// A page-only change stays in the current scene; a real scene change first
						// notifies listeners and then loads "Empty" to release the old scene.
						if (m_next_scene_id != m_now_scene_id)
						{
							notifyChangeScene();
							Application.LoadLevel(SCENE_NAME[33]);
						}
						if (this.rendition_out_end_callback != null)
						{
							this.rendition_out_end_callback();
						}
						m_step = SimpleSceneMgr.STEP.MEMORY_RELEASE_WAIT;
					}
					break;
				case SimpleSceneMgr.STEP.MEMORY_RELEASE_WAIT:
					UnityEngine.Object.Destroy(m_loading_obj);
					// The indicator is created asynchronously and kept across level loads;
					// PRELOAD_LIST_WAIT waits until the callback has stored it.
					UIMgr.create2DAsync("Loading_Load01", Global.getAnchor(Global.ANCHOR.RB).transform, delegate(GameObject obj)
					{
						if (obj == null)
						{
							return;
						}
						this.m_loading_obj = obj;
						UnityEngine.Object.DontDestroyOnLoad(this.m_loading_obj);
						GameObject gameObject = this.m_loading_obj.transform.Find("Anm_Set").gameObject;
						gameObject.animation.Play(LOADING_ANIM_NAME);
					});
					m_step = SimpleSceneMgr.STEP.CLEAR_CACHE_WAIT;
					break;
				case SimpleSceneMgr.STEP.CLEAR_CACHE_WAIT:
					loader2 = ServiceLocator<Loader>.getInstance;
					used_mem_before = this.sample_used_mem;
					// Full cache clear line: 100 MB for high spec and 80 MB for low spec.
					highspec_alloc_line_next = (uint)((!this.is_highspec) ? 0x5000000 : 0x6400000);
					if (this.sample_used_mem >= highspec_alloc_line_next && loader2 != null && this.m_async_operation == null)
					{
						this.m_async_operation = loader2.clearAllCache();
						Dbg.LogWarning(string.Format("Clear used_mem_before !! " + ((float)this.sample_used_mem / 1048576.0f).ToString("0.00") + " MB", new object[0]));
					}
					if (this.m_async_operation != null)
					{
						if (!this.m_async_operation.isDone)
						{
							break;
						}
						this.m_async_operation = null;
						Dbg.LogWarning(string.Format("Clear used_mem_after !! " + ((float)this.sample_used_mem / 1048576.0f).ToString("0.00") + " MB", new object[0]));
					}
					m_step = SimpleSceneMgr.STEP.PRELOAD_LIST_WAIT;
					break;
				// Waits for the loading indicator and for any running preload, then queues the
				// target scene's assets and starts preloading.
				case SimpleSceneMgr.STEP.PRELOAD_LIST_WAIT:
					if (m_loading_obj == null)
					{
						break;
					}
					preloadAssetsMgr = TSingleton<PreloadAssetsMgr>.getInstance;
					if (preloadAssetsMgr != null && preloadAssetsMgr.is_initialized && preloadAssetsMgr.is_loading)
					{
						break;
					}
					if (preloadAssetsMgr != null && preloadAssetsMgr.is_initialized)
					{
						if (!preloadAssetsMgr.is_loading)
						{
							preloadAssetsMgr.preloadSceneAssets((SCENE_ID)this.m_next_scene_id);
						}
						preloadAssetsMgr.preload();
					}
					m_step = SimpleSceneMgr.STEP.ASSETBUNDLE_WAIT;
					return;
				// Stays here until the asset loader is idle, then asks it to collect garbage
				// before the scene loads.
				case SimpleSceneMgr.STEP.ASSETBUNDLE_WAIT:
					loader3 = ServiceLocator<Loader>.getInstance;
					if (loader3 != null && loader3.isLoading)
					{
						break;
					}
					if (loader3 != null)
					{
						loader3._clearGC();
					}
					m_step = SimpleSceneMgr.STEP.NEXT_SCENE;
					break;
				case SimpleSceneMgr.STEP.NEXT_SCENE:
					can_load = true;
					// Ids outside the table, such as -1, skip the streaming check and count as
					// loadable.
					if (0 <= m_next_scene_id && m_next_scene_id < SCENE_NAME.Length)
					{
						can_load = Application.CanStreamedLevelBeLoaded(SCENE_NAME[m_next_scene_id]);
					}
					if (!can_load)
					{
						break;
					}
					if (m_next_scene_id != -1)
					{
						// The current id takes the target before the load, so now_scene_id already
						// reports the new scene.
						if (m_next_scene_id != m_now_scene_id)
						{
							m_now_scene = null;
							m_now_scene_id = -1;
							if (m_next_scene_id != -1)
							{
								prev_next_scene_id = m_next_scene_id;
								m_now_scene_id = m_next_scene_id;
								m_now_page_id = m_next_page_id;
								createScene((SCENE_ID)m_next_scene_id);
								// If createScene led to a new request, the method returns without
								// clearing it, so the next update() handles the new target.
								if (prev_next_scene_id != m_next_scene_id)
								{
									return;
								}
							}
						}
						else if (m_next_page_id != m_now_page_id)
						{
							m_now_page_id = m_next_page_id;
							notifyUpdatePage();
						}
						// Clears the pending request: -1 for the scene and -2 for the page.
						m_next_scene_id = -1;
						m_next_page_id = -2;
					}
					m_step = SimpleSceneMgr.STEP.BEGIN_SCENE;
					break;
				case SimpleSceneMgr.STEP.BEGIN_SCENE:
					notifyBeginScene();
					m_step = SimpleSceneMgr.STEP.WAIT;
					break;
				// The second preload starts only once no HTTP request is busy.
				case SimpleSceneMgr.STEP.WAIT:
					if (!TSingleton<HttpMgr>.Instance.isBusy())
					{
						preloadAssetsMgr2 = TSingleton<PreloadAssetsMgr>.getInstance;
						if (preloadAssetsMgr2 != null && preloadAssetsMgr2.is_initialized)
						{
							preloadAssetsMgr2.preload();
						}
						m_step = SimpleSceneMgr.STEP.ASSETBUNDLE2_WAIT;
					}
					break;
				case SimpleSceneMgr.STEP.ASSETBUNDLE2_WAIT:
					loader4 = ServiceLocator<Loader>.getInstance;
					if (loader4 != null && loader4.isLoading)
					{
						break;
					}
					if (ServiceLocator<SoundMgr>.Instance.is_busy)
					{
						break;
					}
					// The indicator is removed only after asset loading and sound are both idle,
					// and then BGM and the display are updated for the new scene and page.
					UnityEngine.Object.Destroy(m_loading_obj);
					m_loading_obj = null;
					Sound.changeSceneBGM((SCENE_ID)this.now_scene_id, this.now_page_id);
					notifyUpdateDisplay();
					if (m_rendition != SimpleSceneMgr.RENDITION.NONE && m_rendition == SimpleSceneMgr.RENDITION.DEFAULT)
					{
						TSingleton<ScreenEffectMgr>.getInstance.fade(Color.black, Color.clear, 0.5f, Global.LAYER.FADE, true, true);
					}
					m_step = SimpleSceneMgr.STEP.RENDITIONIN_WAIT;
					break;
				// Only DEFAULT waits for the fade-in; NONE and ONEWAY return to idle right away.
				case SimpleSceneMgr.STEP.RENDITIONIN_WAIT:
					flag2 = true;
					switch (m_rendition)
					{
						case SimpleSceneMgr.RENDITION.NONE:
						{
							break;
						}
						case SimpleSceneMgr.RENDITION.DEFAULT:
						{
							flag2 = !TSingleton<ScreenEffectMgr>.getInstance.isFade(Global.LAYER.FADE);
							break;
						}
						default:
						{
							break;
						}
					}
					if (flag2)
					{
						m_step = SimpleSceneMgr.STEP.NONE;
						if (this.rendition_end_callback != null)
						{
							this.rendition_end_callback();
						}
					}
					break;
				default:
				{
					break;
				}
			}
		}

		private void createScene(SCENE_ID scene_id)
		{
			string scene_name = SimpleSceneMgr.SCENE_NAME[(int)scene_id];
			// Keeps only the text after the last '/', so a path-like entry loads by its bare name.
			int pos = scene_name.LastIndexOf('/');
			if (pos != -1)
			{
				scene_name = scene_name.Substring(pos + 1);
			}
			Application.LoadLevel(scene_name);
		}

		public void setNextSceneID(int scene_id, int page_id = 0, long page_data = 0, SimpleSceneMgr.RENDITION rendition = SimpleSceneMgr.RENDITION.DEFAULT)
		{
			if (this.before_change_scene_callback != null)
			{
				if (!this.before_change_scene_callback(scene_id, page_id, page_data, rendition))
				{
					return;
				}
				this.before_change_scene_callback = null;
			}
			// A request for a scene other than the one being popped drops the stored page data.
			if (m_change_stack_data.scene_id != scene_id)
			{
				m_change_stack_data.page_id = -2;
				m_change_stack_data.page_data = 0;
			}
			m_next_scene_id = scene_id;
			m_next_page_id = page_id;
			// A scene id of -1 only records the request: m_step is not changed, so no transition
			// starts.
			if (scene_id == -1)
			{
				return;
			}
			m_page_data = page_data;
			if (this.rendition_start_callback != null)
			{
				this.rendition_start_callback();
			}
			// Entering RENDITIONOUT_WAIT restarts the pipeline even if a transition is already
			// running.
			m_step = SimpleSceneMgr.STEP.RENDITIONOUT_WAIT;
			m_rendition = rendition;
			switch (m_rendition)
			{
				case SimpleSceneMgr.RENDITION.NONE:
				{
					break;
				}
				case SimpleSceneMgr.RENDITION.DEFAULT:
				case SimpleSceneMgr.RENDITION.ONEWAY:
				{
					TSingleton<ScreenEffectMgr>.getInstance.fade(Color.clear, Color.black, 0.5f, Global.LAYER.FADE, true, true);
					break;
				}
				default:
				{
					break;
				}
			}
		}

		/// <summary>
		/// A page change reuses the full scene pipeline with DEFAULT fades, but NEXT_SCENE only
		/// calls notifyUpdatePage.
		/// </summary>
		public void setNextPageID(int page_id = 0, long page_data = 0)
		{
			setNextSceneID(now_scene_id, page_id, page_data, SimpleSceneMgr.RENDITION.DEFAULT);
		}

		/// <summary>
		/// 0 and -1 stand for the current scene and current page, so a scene id of 0 passed here is
		/// stored as the current scene.
		/// </summary>
		private void pushStack(int scene_id = 0, int page_id = -1, long page_data = 0)
		{
			if (scene_id == 0)
			{
				scene_id = m_now_scene_id;
			}
			if (page_id == -1)
			{
				page_id = m_now_page_id;
			}
			m_stack.Add(new SimpleSceneMgr.StackData
			{
				scene_id	= scene_id,
				page_id = page_id,
				page_data = page_data,
			});
		}

		private void popStack(bool change = true, SimpleSceneMgr.RENDITION rendition = SimpleSceneMgr.RENDITION.DEFAULT)
		{
			// Drops the top entry without navigating and does not check for an empty list, where
			// RemoveAt(-1) throws.
			if (!change)
			{
				m_stack.RemoveAt(m_stack.Count - 1);
				return;
			}
			if (!isStack())
			{
				Dbg.LogWarning("ScenesStack_is_zero_size!!");
				return;
			}
			m_change_stack_data = m_stack[m_stack.Count - 1];
			this.m_stack.RemoveAt(this.m_stack.Count - 1);
			// Different scene gives a scene change with the given rendition; same scene and
			// different page gives a page change; same scene and page does nothing.
			if (m_change_stack_data.scene_id != m_now_scene_id)
			{
				setNextSceneID(m_change_stack_data.scene_id, m_change_stack_data.page_id, m_change_stack_data.page_data, rendition);
				m_change_stack_data.scene_id = -1;
				m_change_stack_data.page_id = -2;
				m_change_stack_data.page_data = 0;
				return;
			}
			if (m_change_stack_data.page_id != m_now_page_id)
			{
				setNextPageID(m_change_stack_data.page_id, m_change_stack_data.page_data);
				m_change_stack_data.page_id = -2;
				m_change_stack_data.page_data = 0;
			}
		}

		/// <summary>
		/// Also cancels any pending page target by resetting it to -2.
		/// </summary>
		public void clearStack()
		{
			m_stack.Clear();
			m_next_page_id = -2;
		}

		/// <summary>
		/// Reads the top without removing it; an empty stack gives scene_id -1, page 0 and data 0.
		/// </summary>
		public SimpleSceneMgr.StackData callStackEnd()
		{
			SimpleSceneMgr.StackData result;
			result.scene_id = -1;
			result.page_id = 0;
			result.page_data = 0;
			if (m_stack.Count == 0)
			{
				return result;
			}
			return m_stack[this.m_stack.Count - 1];
		}

		public bool isStack()
		{
			return m_stack.Count > 0;
		}

		public void pushNow(long page_data = 0)
		{
			pushStack(now_scene_id, now_page_id, page_data);
		}

		/// <summary>
		/// Pushes the current location and the target, then pops the target to navigate there.
		/// Example: at scene 1 page 0, pushNowAndChange(5) leaves [(1,0)] on the stack and requests
		/// scene 5.
		/// </summary>
		public void pushNowAndChange(int next_scene_id, int next_page_id = 0, long push_page_data = 0, long next_page_data = 0, SimpleSceneMgr.RENDITION rendition = SimpleSceneMgr.RENDITION.DEFAULT)
		{
			pushNow(push_page_data);
			if (next_scene_id == -1)
			{
				next_scene_id = now_scene_id;
			}
			pushStack(next_scene_id, next_page_id, next_page_data);
			popStack(true, rendition);
		}

		public void push(int scene_id, int page_id, long page_data)
		{
			pushStack(scene_id, page_id, page_data);
		}

		public void pop(bool change = true)
		{
			popStack(change, SimpleSceneMgr.RENDITION.DEFAULT);
		}

		private void notifyBeginScene()
		{
			if (now_scene != null)
			{
				now_scene.notifyBeginScene();
			}
		}

		private void notifyUpdatePage()
		{
			if (now_scene != null)
			{
				now_scene.notifyUpdatePage();
			}
		}

		private void notifyUpdateDisplay()
		{
			if (ServiceLocator<IntroMgr>.getInstance != null)
			{
				ServiceLocator<IntroMgr>.getInstance.notifyUpdateDisplay();
			}
			if (now_scene != null)
			{
				now_scene.notifyUpdateDisplay();
			}
		}

		/// <summary>
		/// Tells the current scene and several global managers before the Empty scene replaces it.
		/// </summary>
		private void notifyChangeScene()
		{
			if (now_scene != null)
			{
				now_scene.notifyChangeScene();
			}
			if (TSingleton<ScriptorMgr>.getInstance != null)
			{
				TSingleton<ScriptorMgr>.getInstance.notifyChangeScene();
			}
			if (TSingleton<ScreenEffectMgr>.getInstance != null)
			{
				TSingleton<ScreenEffectMgr>.getInstance.notifyChangeScene();
			}
			if (TSingleton<WebMgr>.getInstance != null)
			{
				TSingleton<WebMgr>.getInstance.notifyChangeScene();
			}
		}

		public void openErrorDialog(string fmt)
		{
			m_step = SimpleSceneMgr.STEP.ERROR;
			// Marks the current scene as "Empty" (index 33) and the next as "Home" (index 1); with
			// m_step at ERROR, update() does no more work.
			m_now_scene_id = 33;
			m_next_scene_id = 1;
			DialogMgr dlgMgr = TSingleton<DialogMgr>.getInstance;
			if (dlgMgr != null)
			{
				dlgMgr.openErrorDialogDefault(fmt, DialogMgr.ERROR_DIALOG_CB.GOTO_TITLE);
			}
            if (m_loading_obj != null)
            {
            	UnityEngine.Object.Destroy(m_loading_obj);
                m_loading_obj = null;
            }
		}
	}
}
