/*
 * Keeps full-screen UI overlays as event records in one shared list: timed colour fades,
 * reference-counted colour filters, a four-panel mask around an open rectangle, input-blocking
 * walls (three kinds also load an animation asynchronously), and a textured fill plane. Public
 * methods hand off to private builders. Each builder forms a name key and looks it up with
 * findEvent, then replaces, counts or skips the match before appending the new record. update must
 * be called every frame to advance fades and to drop a finished fade whose colour has reached zero
 * alpha. The clear methods and notifyChangeScene walk the list, destroying matching records'
 * GameObjects and removing the records.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// スクリーンエフェクト
/// </summary>
public sealed class ScreenEffectMgr : TSingleton<ScreenEffectMgr>
{
	/// <summary>
	/// イベント基底クラス
	/// </summary>
	private class EventBase
	{
		/// <summary>
		/// Key that findEvent matches on. The builders make it from a prefix plus layer, colour,
		/// size or position, so this text decides which calls share one record.
		/// </summary>
		public string name;
		/// <summary>
		/// Chooses which clear method removes the record and which branch of update handles it; the
		/// code casts to the subclass according to this value.
		/// </summary>
		public EVENT_TYPE type;
		/// <summary>
		/// Root GameObject that removal destroys; child panels and colliders live on or under it.
		/// </summary>
		public GameObject obj;
	}

	/// <summary>
	/// 時間系
	/// </summary>
	private class TimeEvent : EventBase
	{
		/// <summary>
		/// Fade duration in seconds. At zero, update skips the record and isFade reports false.
		/// </summary>
		public float time;
		/// <summary>
		/// Accumulates real_elapsed_time in update and is clamped to time, so elapsed_time / time
		/// never exceeds 1.
		/// </summary>
		public float elapsed_time;
	}

	/// <summary>
	/// フェード
	/// </summary>
	private class FadeEvent : TimeEvent
	{
		/// <summary>
		/// Its colour is interpolated from s to e as the fade advances.
		/// </summary>
		public UITexture tex;
		/// <summary>
		/// Null when the fade was made with is_collider false; otherwise it blocks input while the
		/// fade is visible.
		/// </summary>
		public BoxCollider collider;
		public Color s;
		public Color e;
		/// <summary>
		/// When set, the object survives scene loads and notifyChangeScene keeps the record.
		/// </summary>
		public bool is_dont_destroy;
	}

	/// <summary>
	/// スイッチ
	/// </summary>
	private class SwitchEvent : EventBase
	{
		/// <summary>
		/// Number of outstanding filterOn calls for one name key; the filter is destroyed once this
		/// reaches zero or below.
		/// </summary>
		public short count;
	}

	/// <summary>
	/// フィルター
	/// </summary>
	private class FilterEvent : SwitchEvent
	{
		public UITexture tex;
		public BoxCollider collider;
	}	

	/// <summary>
	/// アニメーションする壁
	/// </summary>
	private class AnimationWallEvent : EventBase
	{
		/// <summary>
		/// Filled by the asynchronous load callback. While it is still null, clearing cancels the
		/// load request instead of destroying an object.
		/// </summary>
		public GameObject anim_obj;
	}

	/// <summary>
	/// 空間を埋める
	/// </summary>
	private class AlphaFillEvent : EventBase
	{
		/// <summary>
		/// Mesh holder and renderer for the fill plane built in _alphaFill.
		/// </summary>
		public MeshFilter filter;
		public MeshRenderer render;
	}
	
	/// <summary>
	/// イベントの種類
	/// </summary>
	private enum EVENT_TYPE
	{
		/// <summary>
		/// Record kinds; each clear method and the switch statements select records by these
		/// values.
		/// </summary>
		FADE,
		FILTER,
		HOLE,
		WALL,
		CONNECTWALL,
		WEBWALL,
		STOREWALL,
		CREATEWALL,
		WAITWALL,
		ALPHAFILL,
		
		/// <summary>
		/// Count of the kinds above; no record in this code is given this value.
		/// </summary>
		sizeof_EVENT_TYPE
	};

	/// <summary>
	/// Fade length in seconds used when fade is called without a time.
	/// </summary>
	public const float DEFAULT_FADE_TIME = 0.5f;

	/// <summary>
	/// Shared by every method, in insertion order; findEvent returns the earliest record with a
	/// matching name.
	/// </summary>
	private List<EventBase> m_event_list = new List<EventBase>();

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public ScreenEffectMgr () {}

	//-------------------------------------------------------------
	// 変数取得
	//-------------------------------------------------------------
	public float SE_W { get { return Global.UISCREEN_W + 10; } }
	/// <summary>
	/// Screen size plus a 10-unit margin, used with SE_W to scale overlays and colliders so they
	/// cover the whole screen with some slack.
	/// </summary>
	public float SE_H { get { return Global.UISCREEN_H + 10; } }

	/// <summary>
	/// 初期化
	/// </summary>
	public bool initialize()
	{
		// Starts from an empty list, destroying overlays left from earlier use.
		clear();
		return true;
	}

	/// <summary>
	/// 開放
	/// </summary>
	public void release()
	{
		// Destroys every overlay object that clear handles before delete is called.
		clear();
		delete();
	}

	/// <summary>
	/// リセット
	/// </summary>
	public void clear()
	{
		// Alpha-fill records are not touched here; only a new alphaFill call replaces one.
		clearFade();
		clearFilter();
		clearHole() ;
		clearConnectWall();
		clearCreateWall();
		clearStoreWall();
		clearWebWall();
		clearWaitWall();
		clearWall();
	}

	/// <summary>
	/// 更新
	/// </summary>
	public void update(float elapsed_time, float real_elapsed_time)
	{
		// The index advances only when the current record stays; after RemoveAt the next record
		// moves into slot i.
		for (int i=0; i<m_event_list.Count; )
		{
			EventBase evt = m_event_list[i];
			switch (evt.type)
			{
				case EVENT_TYPE.FADE:
				{
					FadeEvent fade = (FadeEvent)evt;
					// A zero-length fade keeps its start colour and is never removed by update.
					if (fade.time == 0.0f)
						break;

					// A finished fade is removed only when its end colour is fully transparent.
					// fade(black, clear) removes itself, while fade(clear, black) stays on screen
					// until it is cleared.
					if (fade.elapsed_time >= fade.time) 
					{
						// フェードアウトが終わっていたら削除
						if (fade.tex.color.a == 0.0f)
						{
							// 削除
							Object.Destroy(fade.obj);
							m_event_list.RemoveAt(i);
							// Skips i++ because the following record has shifted into index i.
							continue;
						}
					}
					else
					{
						// Advances with the second update argument, not the first.
						fade.elapsed_time += real_elapsed_time;
						if (fade.elapsed_time > fade.time)
							fade.elapsed_time = fade.time;
						// Example: time 0.5 and 0.2 s elapsed gives t = 0.4, so the colour is 40%
						// of the way from s to e.
						float t = fade.elapsed_time / fade.time;
						fade.tex.color = Vector4.Lerp(fade.s, fade.e, t);

						// フェード処理中はコライダーをON
						if (fade.collider != null)
							fade.collider.enabled = (fade.elapsed_time == 0.0f || fade.tex.color.a != 0.0f);
					}
				}
				break;
			}
			i++;
		}
	}

	/// <summary>
	/// フェード
	/// </summary>
	public void fade(Color s_color, Color e_color, float time = DEFAULT_FADE_TIME, Global.LAYER layer = Global.LAYER.FADE, bool is_dont_destroy = false, bool is_collider = true)
	{
		// Builds the key "fade_LAYER_" plus the layer, so each layer holds at most one fade.
		_fade("fade", s_color, e_color, time, layer, is_dont_destroy, is_collider);
	}

	/// <summary>
	/// フェード中か
	/// </summary>
	public bool isFade(Global.LAYER layer = Global.LAYER.FADE)
	{
		// Must build the key exactly as _fade does, or the lookup misses and this reports false.
		string name = "fade_LAYER_" + layer;
		FadeEvent fade = (FadeEvent)findEvent(name);
		// True only while elapsed_time is below time; a finished or zero-length fade counts as not
		// fading.
		if (fade != null)
			return fade.elapsed_time < fade.time ? true : false;
		else
			return false;
	}

	/// <summary>
	/// フェードイベント開放
	/// </summary>
	public void clearFade()
	{
		// Removes every fade, including ones made with is_dont_destroy.
		for (int i=0; i<m_event_list.Count; )
		{
			EventBase evt = m_event_list[i];
			switch (evt.type)
			{
				case EVENT_TYPE.FADE:
				{
					// 削除
					Object.Destroy(evt.obj);
					m_event_list.RemoveAt(i);
					continue;
				}
			}
			i++;
		}
	}

	/// <summary>
	/// フィルター ON
	/// </summary>
	public void filterOn(Color color, Global.LAYER layer = Global.LAYER.FADE)
	{
		// A repeated call with the same colour and layer raises the filter's count instead of
		// adding a second overlay.
		_filter("filter", color, layer, true, false);
	}

	/// <summary>
	/// フィルター OFF
	/// </summary>
	public void filterOff(Color color, Global.LAYER layer = Global.LAYER.FADE, bool is_force = false)
	{
		// The colour must match the one given to filterOn, because it is part of the key. is_force
		// drops the count straight to zero.
		_filter("filter", color, layer, false, is_force);
	}

	/// <summary>
	/// フィルターイベントの開放
	/// </summary>
	public void clearFilter()
	{
		for (int i=0; i<m_event_list.Count; )
		{
			EventBase evt = m_event_list[i];
			switch (evt.type)
			{
				case EVENT_TYPE.FILTER:
				{
					// 削除
					Object.Destroy(evt.obj);
					m_event_list.RemoveAt(i);
					continue;
				}
			}
			i++;
		}
	}

	/// <summary>
	/// 穴
	/// </summary>
	public void hole(Global.ANCHOR anchor, Color color, Vector2 size, Vector2 pos)
	{
		// Each call adds another record under the same fixed name; clearHole removes all of them.
		_hole("Hole", anchor, color, size, pos);
	}

	/// <summary>
	/// 穴のイベントクリア
	/// </summary>
	public void clearHole()
	{
		for (int i=0; i<m_event_list.Count; )
		{
			EventBase evt = m_event_list[i];
			switch (evt.type)
			{
				case EVENT_TYPE.HOLE:
				{
					// 削除
					Object.Destroy(evt.obj);
					m_event_list.RemoveAt(i);
					continue;
				}
			}
			i++;
		}
	}

	/// <summary>
	/// 壁
	/// </summary>
	public void wall(Vector2 size, Vector2 pos)
	{
		// The key includes the truncated size and position, so deleteWall must be given the same
		// values.
		_wall("Wall", size, pos);
	}
	public void wall()
	{
		// Full-screen wall at the left-top anchor origin.
		wall(new Vector2(SE_W, SE_H), Vector2.zero);
	}

	/// <summary>
	/// 壁削除
	/// </summary>
	public void deleteWall(Vector2 size, Vector2 pos)
	{
		// Rebuilds the key exactly as _wall does. Only the first match is removed, so a wall added
		// twice needs two calls.
		string name = "Wall";
		string szbuf = ((int)size.x) + "x" + ((int)size.y);
		string posbuf = ((int)pos.x) + "_" + ((int)pos.y);
		name += "_" + szbuf + "_" + posbuf;
		EventBase evt = findEvent(name);
		if (evt != null)
		{
			// 削除
			Object.Destroy(evt.obj);
			m_event_list.Remove(evt);
		}
	}
	public void deleteWall()
	{
		// Removes the wall made by the parameterless wall().
		deleteWall(new Vector2(SE_W, SE_H), Vector2.zero);
	}

	/// <summary>
	/// 壁のイベントクリア
	/// </summary>
	public void clearWall()
	{
		for (int i=0; i<m_event_list.Count; )
		{
			EventBase evt = m_event_list[i];
			switch (evt.type)
			{
				case EVENT_TYPE.WALL:
				{
					// 削除
					Object.Destroy(evt.obj);
					m_event_list.RemoveAt(i);
					continue;
				}
			}
			i++;
		}
	}

	/// <summary>
	/// くっつく壁
	/// </summary>
	public void connectWall()
	{
		// Does nothing if a wall with this name already exists.
		_connectWall("ConnectWall");
	}

	/// <summary>
	/// くっつくの壁のイベントクリア
	/// </summary>
	public void clearConnectWall()
	{
		for (int i=0; i<m_event_list.Count; )
		{
			EventBase evt = m_event_list[i];
			switch (evt.type)
			{
				case EVENT_TYPE.CONNECTWALL:
				{
					// The type check guarantees this record was built by _connectWall.
					AnimationWallEvent connect = (AnimationWallEvent)evt;
					// 削除
					Object.Destroy(evt.obj);
					// If the animation object has arrived it is destroyed. Otherwise the loader is
					// given the same record that was passed as the last argument to create2DAsync.
					if (connect.anim_obj)
						Object.Destroy(connect.anim_obj);
					else
					{
						Loader loader = ServiceLocator<Loader>.getInstance;
						if (loader != null)
							loader.removeRequest(connect);
					}
					m_event_list.RemoveAt(i);
					continue;
				}
			}
			i++;
		}
	}	

	/// <summary>
	/// くっつくWeb壁
	/// </summary>
	public void webWall()
	{
		// Adds a full-screen blocker on the WEB layer with no animation; repeated calls are
		// ignored.
		_webWall("WebWall");
	}

	/// <summary>
	/// くっつくWeb壁のイベントクリア
	/// </summary>
	public void clearWebWall()
	{
		for (int i=0; i<m_event_list.Count; )
		{
			EventBase evt = m_event_list[i];
			switch (evt.type)
			{
				case EVENT_TYPE.WEBWALL:
				{
					// 削除
					Object.Destroy(evt.obj);
					m_event_list.RemoveAt(i);
					continue;
				}
			}
			i++;
		}
	}	
		
	/// <summary>
	/// 店への入店くっつく壁
	/// </summary>
	public void storeWall()
	{
		// Same shape as connectWall but recorded as STOREWALL, so it is cleared separately.
		_storeWall("StoreWall");
	}
		
	/// <summary>
	/// 店への入店くっつく壁のイベントクリア
	/// </summary>
	public void clearStoreWall()
	{
		for (int i=0; i<m_event_list.Count; )
		{
			EventBase evt = m_event_list[i];
			switch (evt.type)
			{
				case EVENT_TYPE.STOREWALL:
				{
					AnimationWallEvent connect = (AnimationWallEvent)evt;
					// 削除
					Object.Destroy(evt.obj);
					if (connect.anim_obj)
						Object.Destroy(connect.anim_obj);
					else
					{
						Loader loader = ServiceLocator<Loader>.getInstance;
						if (loader != null)
							loader.removeRequest(connect);
					}
					m_event_list.RemoveAt(i);
					continue;
				}
			}
			i++;
		}
	}	

	/// <summary>
	/// くっつく壁
	/// </summary>
	public void createWall()
	{
		// Full-screen blocker without animation on the TOP layer; repeated calls are ignored.
		_createWall("CreateWall");
	}

	/// <summary>
	/// くっつくの壁のイベントクリア
	/// </summary>
	public void clearCreateWall()
	{
		for (int i=0; i<m_event_list.Count; )
		{
			EventBase evt = m_event_list[i];
			switch (evt.type)
			{
				case EVENT_TYPE.CREATEWALL:
				{
					// 削除
					Object.Destroy(evt.obj);
					m_event_list.RemoveAt(i);
					continue;
				}
			}
			i++;
		}
	}	
	/// <summary>
	/// 待ち壁（アニメ有り版）
	/// </summary>
	public void waitWall()
	{
		// Recorded as WAITWALL with the same animated blocker setup as connectWall.
		_waitWall("WaitWall");
	}
		
	/// <summary>
	/// 待ち壁（アニメ有り版）の破棄
	/// </summary>
	public void clearWaitWall()
	{
		for (int i=0; i<m_event_list.Count; )
		{
			EventBase evt = m_event_list[i];
			switch (evt.type)
			{
				case EVENT_TYPE.WAITWALL:
				{
					AnimationWallEvent connect = (AnimationWallEvent)evt;
					// 削除
					Object.Destroy(evt.obj);
					if (connect.anim_obj)
						Object.Destroy(connect.anim_obj);
					else
					{
						Loader loader = ServiceLocator<Loader>.getInstance;
						if (loader != null)
							loader.removeRequest(connect);
					}
					m_event_list.RemoveAt(i);
					continue;
				}
			}
			i++;
		}
	}

	/// <summary>
	/// 背景色で塗りつぶす
	/// </summary>
	public void alphaFill()
	{
		// Replaces any existing fill plane with a new one.
		_alphaFill("AlphaFill");
	}
		
	/// <summary>
	/// シーン切り替え時に通知
	/// </summary>
	public void notifyChangeScene()
	{
		// Destroys fades without is_dont_destroy and all filters. Wall records are only removed
		// from the list here, with no Destroy call. Other kinds, whose objects were marked
		// DontDestroyOnLoad, stay.
		for (int i=0; i<m_event_list.Count; )
		{
			EventBase evt = m_event_list[i];
			switch (evt.type)
			{
				case EVENT_TYPE.FADE:
				{
					FadeEvent fade = (FadeEvent)evt;
					if (fade.is_dont_destroy)
						break;
					
					// 削除
					Object.Destroy(fade.obj);
					m_event_list.RemoveAt(i);
					continue;
				}
				case EVENT_TYPE.FILTER:
				{
					// 削除
					Object.Destroy(evt.obj);
					m_event_list.RemoveAt(i);
					continue;
				}
				case EVENT_TYPE.WALL:
				{
					// 削除
					m_event_list.RemoveAt(i);
					continue;
				}
			}
			i++;
		}
	}

	/// <summary>
	/// イベント検索
	/// </summary>
	private EventBase findEvent(string name)
	{
		for (int i=0; i<m_event_list.Count; i++)
		{
			// Returns the first record whose name compares equal; callers cast the result to the
			// subclass their key implies.
			if (m_event_list[i].name.CompareTo(name) == 0)
				return m_event_list[i];
		}
		return null;
	}

	//-------------------------------------------------------------
	// どっかで使う可能性のあるクラス
	//-------------------------------------------------------------
	/// <summary>
	/// 内部フェード
	/// </summary>
	private void _fade(string name, Color s_color, Color e_color, float time, Global.LAYER layer, bool is_dont_destroy, bool is_collider)
	{
		// Example: name "fade" and layer FADE give the key "fade_LAYER_FADE".
		name = name + "_LAYER_" + layer;
		FadeEvent fade = (FadeEvent)findEvent(name);
		// An existing fade on the same layer is destroyed and replaced, so the new fade restarts
		// from s_color whatever colour was showing.
		if (fade != null)
		{
			// 削除
			Object.Destroy(fade.obj);
			m_event_list.Remove(fade);
		}
			
		fade = new FadeEvent();
		fade.name = name;
		fade.type = EVENT_TYPE.FADE;
		fade.time = time;
		fade.elapsed_time = 0.0f;
		fade.s = s_color;
		fade.e = e_color;
		fade.obj = new GameObject();
		fade.obj.name = name;
		fade.tex = fade.obj.AddComponent<UITexture>();
		fade.tex.material = new Material(Shader.Find("Unlit/Transparent Colored"));
		fade.tex.color = fade.s;
		// The top-left pivot plus the later SE_W by SE_H scale stretch the widget right and down
		// from the left-top anchor.
		fade.tex.pivot = UIWidget.Pivot.TopLeft;
		
		if (is_collider)
		{
			fade.collider = fade.obj.AddComponent<BoxCollider>();
			fade.collider.size = new Vector3(1, 1, 0);
			// A unit box centred at (0.5, -0.5) spans the same unit square as the top-left-pivoted
			// widget, so scaling stretches both over the screen alike.
			fade.collider.center = new Vector3(0.5f, -0.5f, 0);
		}
		
		// Places the object at the left-top anchor on the requested layer before its scale and
		// parent are set.
		GameObjectMgr.setTransform(ref fade.obj, Global.ANCHOR.LT, layer, true);
		fade.obj.transform.localScale = new Vector3(SE_W, SE_H, 0);
		fade.obj.transform.parent = Global.getUIRoot().transform;
		fade.is_dont_destroy = is_dont_destroy;
		if (fade.is_dont_destroy)
			Object.DontDestroyOnLoad(fade.obj);
		m_event_list.Add(fade);
	}

	private void _filter(string name, Color color, Global.LAYER layer, bool is_on, bool is_force)
	{
		// Encodes the colour as lowercase hex per channel. Example: (1, 0.5, 0, 1) gives
		// "ff7f00ff", since 0.5 * 255 = 127.5 truncates to 127.
		string colorname = ((int)(color.r * 255.0f)).ToString("x2");
		colorname += ((int)(color.g * 255.0f)).ToString("x2");
		colorname += ((int)(color.b * 255.0f)).ToString("x2");
		colorname += ((int)(color.a * 255.0f)).ToString("x2");
		// Filters with different colours or layers get separate records and counts.
		name = name + "_LAYER_" + layer + "_COLOR_" + colorname;
		FilterEvent filter = (FilterEvent)findEvent(name);
		if (filter != null)
		{
			if (is_on)
				filter.count++;	
			else
			{
				if (is_force)
					filter.count = 0;
				else
					filter.count--;
			}	

			// Example: two filterOn calls then one filterOff leave count 1 and the filter stays. A
			// forced filterOff sets 0 and destroys it.
			if (filter.count <= 0)
			{
				// 削除
				Object.Destroy(filter.obj);
				m_event_list.Remove(filter);
			}
		}
		else
		{
			// filterOff with no matching record does nothing.
			if (is_on)
			{
				filter = new FilterEvent();
				filter.name = name;
				filter.type = EVENT_TYPE.FILTER;
				filter.obj = new GameObject();
				filter.obj.name = name;
				filter.tex = filter.obj.AddComponent<UITexture>();
				filter.tex.material = new Material(Shader.Find("Unlit/Transparent Colored"));
				filter.tex.color = color;
				filter.tex.pivot = UIWidget.Pivot.TopLeft;
				filter.collider = filter.obj.AddComponent<BoxCollider>();
				filter.collider.size = new Vector3(1, 1, 0);
				filter.collider.center = new Vector3(0.5f, -0.5f, 0);
				GameObjectMgr.setTransform(ref filter.obj, Global.ANCHOR.LT, layer, true);
				filter.obj.transform.localScale = new Vector3(SE_W, SE_H, 0);
				filter.obj.transform.parent = Global.getUIRoot().transform;
				// Starts at one for this first filterOn call.
				filter.count = 1;
				m_event_list.Add(filter);
			}			
		}
	}	

	private void _hole(string name, Global.ANCHOR anchor, Color color, Vector2 size, Vector2 pos)
	{
		EventBase evt = new EventBase();
		evt.name = name;
		evt.type = EVENT_TYPE.HOLE;
		evt.obj = new GameObject();
		evt.obj.name = name;
		// Parent for the four mask panels, at the left-top anchor on the N_TOP layer.
		GameObjectMgr.setTransform(ref evt.obj, Global.ANCHOR.LT, Global.LAYER.N_TOP, true);

		GameObject obj = null; 
		float x, y, w, h;

		// Positions are measured from the left-top anchor, so x runs right and y runs down as
		// negative values.
		GameObject lt = Global.getAnchor(Global.ANCHOR.LT);
		GameObject anchor_obj = Global.getAnchor(anchor);

		// 上側
		x = (anchor_obj.transform.localPosition.x + pos.x - lt.transform.localPosition.x);
		// Example: anchor LT, pos (100, -50), size (200, 100) give x = 100, y = -50; the top band
		// is 50 high, the left band 100 by 100, the right band starts at x = 300.
		y = (anchor_obj.transform.localPosition.y + pos.y - lt.transform.localPosition.y);
		obj = new GameObject();
		w = Global.UISCREEN_W;
		h = -y;
		if (h < 0.0f) h = 0;
		// A fractional size is rounded up to the next whole unit and then clamped to the screen.
		// Example: 49.3 becomes 50, so no gap shows at the hole's edge.
		if (h != (int)h) h = (int)h + 1;
		if (h > Global.UISCREEN_H) h = Global.UISCREEN_H;
		UITexture tex0 = obj.AddComponent<UITexture>();
		tex0.material = new Material(Shader.Find("Unlit/Transparent Colored"));
		tex0.color = color;
		tex0.pivot = UIWidget.Pivot.TopLeft;
		BoxCollider collider0 = obj.AddComponent<BoxCollider>();
		collider0.size = new Vector3(1, 1, 0);
		collider0.center = new Vector3(0.5f, -0.5f, 0);
		GameObjectMgr.setTransform(ref obj, evt.obj.transform, true, true);
		obj.transform.localScale = new Vector3(w, h, 1);
		obj.transform.localPosition = new Vector3(0, 0, 0);

		// 下側
		obj = new GameObject();
		w = Global.UISCREEN_W;
		h = Global.UISCREEN_H - (-y + size.y);
		if (h < 0.0f) h = 0;
		if (h != (int)h) h = (int)h + 1;
		if (h > Global.UISCREEN_H) h = Global.UISCREEN_H;
		UITexture tex1 = obj.AddComponent<UITexture>();
		tex1.material = new Material(Shader.Find("Unlit/Transparent Colored"));
		tex1.color = color;
		tex1.pivot = UIWidget.Pivot.TopLeft;
		BoxCollider collider1 = obj.AddComponent<BoxCollider>();
		collider1.size = new Vector3(1, 1, 0);
		collider1.center = new Vector3(0.5f, -0.5f, 0);
		GameObjectMgr.setTransform(ref obj, evt.obj.transform, true, true);
		obj.transform.localScale = new Vector3(w, h, 1);
		// The bottom band starts at the hole's lower edge, y - size.y.
		obj.transform.localPosition = new Vector3(0, y + -size.y, 0);
		
		// 左手側
		obj = new GameObject();
		w = x;
		if (w < 0.0f) w = 0;
		if (w != (int)w) w = (int)w + 1;
		if (w > Global.UISCREEN_W) w = Global.UISCREEN_W;
		h = size.y;
		if (h < 0.0f) h = 0;
		if (h != (int)h) h = (int)h + 1;
		if (h > Global.UISCREEN_H) h = Global.UISCREEN_H;
		UITexture tex2 = obj.AddComponent<UITexture>();
		tex2.material = new Material(Shader.Find("Unlit/Transparent Colored"));
		tex2.color = color;
		tex2.pivot = UIWidget.Pivot.TopLeft;
		BoxCollider collider2 = obj.AddComponent<BoxCollider>();
		collider2.size = new Vector3(1, 1, 0);
		collider2.center = new Vector3(0.5f, -0.5f, 0);
		GameObjectMgr.setTransform(ref obj, evt.obj.transform, true, true);
		obj.transform.localScale = new Vector3(w, h, 1);
		// The left band starts at the screen's left edge, level with the hole's top.
		obj.transform.localPosition = new Vector3(0, y, 0);

		// 右手側
		obj = new GameObject();
		w = Global.UISCREEN_W - (x + size.x);
		if (w < 0.0f) w = 0;
		if (w != (int)w) w = (int)w + 1;
		if (w > Global.UISCREEN_W) w = Global.UISCREEN_W;
		h = size.y;		
		if (h < 0.0f) h = 0;
		if (h != (int)h) h = (int)h + 1;
		if (h > Global.UISCREEN_H) h = Global.UISCREEN_H;
		UITexture tex3 = obj.AddComponent<UITexture>();
		tex3.material = new Material(Shader.Find("Unlit/Transparent Colored"));
		tex3.color = color;
		tex3.pivot = UIWidget.Pivot.TopLeft;
		BoxCollider collider3 = obj.AddComponent<BoxCollider>();
		collider3.size = new Vector3(1, 1, 0);
		collider3.center = new Vector3(0.5f, -0.5f, 0);
		GameObjectMgr.setTransform(ref obj, evt.obj.transform, true, true);
		obj.transform.localScale = new Vector3(w, h, 1);
		// The right band starts at the hole's right edge.
		obj.transform.localPosition = new Vector3(x + size.x, y, 0);
		m_event_list.Add(evt);
	}

	private void _wall(string name, Vector2 size, Vector2 pos)
	{
		// Sizes and positions are truncated, so 100.7 and 100.2 produce the same key.
		string szbuf = ((int)size.x) + "x" + ((int)size.y);
		string posbuf = ((int)pos.x) + "_" + ((int)pos.y);
		name += "_" + szbuf + "_" + posbuf;
		EventBase evt = new EventBase();
		evt.name = name;
		evt.type = EVENT_TYPE.WALL;
		evt.obj = new GameObject();
		evt.obj.name = name;
		GameObjectMgr.setTransform(ref evt.obj, Global.ANCHOR.LT, Global.LAYER.N_TOP, true);
		evt.obj.transform.localScale = Vector3.one;
		// Keeps the z value set by setTransform and moves only x and y.
		evt.obj.transform.localPosition = new Vector3(pos.x, pos.y, evt.obj.transform.localPosition.z);
		BoxCollider collider = evt.obj.AddComponent<BoxCollider>();
		collider.size = new Vector3(size.x, size.y, 0);
		// Offsetting the centre by half the size makes the box extend right and down from pos.
		collider.center = new Vector3(collider.size.x * 0.5f, -(collider.size.y * 0.5f), 0);
		m_event_list.Add(evt);
	}

	/// <summary>
	/// くっつく壁
	/// </summary>
	private void _connectWall(string name)
	{
		// A second call while this wall exists is ignored, so the load is never requested twice.
		EventBase evt = findEvent(name);
		if (evt != null)
			return;

		AnimationWallEvent connect = new AnimationWallEvent();
		connect.name = name;
		connect.type = EVENT_TYPE.CONNECTWALL;
		connect.obj = new GameObject();
		// The blocker survives scene loads, and notifyChangeScene does not remove CONNECTWALL
		// records.
		Object.DontDestroyOnLoad(connect.obj);
		connect.obj.name = name;
		GameObjectMgr.setTransform(ref connect.obj, Global.ANCHOR.LT, Global.LAYER.TOP, true);
		connect.obj.transform.localScale = Vector3.one;
		connect.obj.transform.parent = Global.getUIRoot().transform;
		BoxCollider collider = connect.obj.AddComponent<BoxCollider>();
		collider.size = new Vector3(SE_W, SE_H, 0);
		// The box covers SE_W by SE_H extending right and down from the left-top anchor.
		collider.center = new Vector3(SE_W * 0.5f, -(SE_H * 0.5f), 0);

		// Loads the animation at the right-top anchor. The callback stores the object in anim_obj,
		// and the record is passed as the last argument so clearing can reference the same
		// request.
		UIMgr.create2DAsync("Cmn_Connect", Global.ANCHOR.RT, Global.LAYER.N, delegate(GameObject obj) {
			connect.anim_obj = obj;
		}, connect);
		m_event_list.Add(connect);
	}

	/// <summary>
	/// くっつくWeb壁
	/// </summary>
	private void _webWall(string name)
	{
		EventBase evt = findEvent(name);
		if (evt != null)
			return;
		
		evt = new EventBase();
		evt.name = name;
		evt.type = EVENT_TYPE.WEBWALL;
		evt.obj = new GameObject();
		Object.DontDestroyOnLoad(evt.obj);
		evt.obj.name = name;
		// The WEB layer is used here, unlike the other walls, which use TOP.
		GameObjectMgr.setTransform(ref evt.obj, Global.ANCHOR.LT, Global.LAYER.WEB, true);
		evt.obj.transform.localScale = Vector3.one;
		evt.obj.transform.parent = Global.getUIRoot().transform;
		BoxCollider collider = evt.obj.AddComponent<BoxCollider>();
		collider.size = new Vector3(SE_W, SE_H, 0);
		collider.center = new Vector3(SE_W * 0.5f, -(SE_H * 0.5f), 0);

		m_event_list.Add(evt);
	}

	/// <summary>
	/// 店への入店くっつく壁
	/// </summary>
	private void _storeWall(string name)
	{
		EventBase evt = findEvent(name);
		if (evt != null)
			return;
			
		AnimationWallEvent connect = new AnimationWallEvent();
		connect.name = name;
		connect.type = EVENT_TYPE.STOREWALL;
		connect.obj = new GameObject();
		Object.DontDestroyOnLoad(connect.obj);
		connect.obj.name = name;
		GameObjectMgr.setTransform(ref connect.obj, Global.ANCHOR.LT, Global.LAYER.TOP, true);
		connect.obj.transform.localScale = Vector3.one;
		connect.obj.transform.parent = Global.getUIRoot().transform;
		BoxCollider collider = connect.obj.AddComponent<BoxCollider>();
		collider.size = new Vector3(SE_W, SE_H, 0);
		collider.center = new Vector3(SE_W * 0.5f, -(SE_H * 0.5f), 0);
			
		// Same asynchronous animation load as _connectWall; anim_obj stays null until the callback
		// runs.
		UIMgr.create2DAsync("Cmn_Connect", Global.ANCHOR.RT, Global.LAYER.N, delegate(GameObject obj) {
			connect.anim_obj = obj;
		}, connect);
		m_event_list.Add(connect);
	}

	/// <summary>
	/// くっつく壁
	/// </summary>
	private void _createWall(string name)
	{
		EventBase evt = findEvent(name);
		if (evt != null)
			return;
		// Same full-screen blocker as _webWall but on the TOP layer.
		evt = new EventBase();
		evt.name = name;
		evt.type = EVENT_TYPE.CREATEWALL;
		evt.obj = new GameObject();
		Object.DontDestroyOnLoad(evt.obj);
		evt.obj.name = name;
		GameObjectMgr.setTransform(ref evt.obj, Global.ANCHOR.LT, Global.LAYER.TOP, true);
		evt.obj.transform.localScale = Vector3.one;
		evt.obj.transform.parent = Global.getUIRoot().transform;
		BoxCollider collider = evt.obj.AddComponent<BoxCollider>();
		collider.size = new Vector3(SE_W, SE_H, 0);
		collider.center = new Vector3(SE_W * 0.5f, -(SE_H * 0.5f), 0);
		m_event_list.Add(evt);
	}

	/// <summary>
	/// 待ち壁（アニメ有り版）
	/// </summary>
	private void _waitWall(string name)
	{
		EventBase evt = findEvent(name);
		if (evt != null)
			return;
			
		AnimationWallEvent connect = new AnimationWallEvent();
		connect.name = name;
		connect.type = EVENT_TYPE.WAITWALL;
		connect.obj = new GameObject();
		Object.DontDestroyOnLoad(connect.obj);
		connect.obj.name = name;
		GameObjectMgr.setTransform(ref connect.obj, Global.ANCHOR.LT, Global.LAYER.TOP, true);
		connect.obj.transform.localScale = Vector3.one;
		connect.obj.transform.parent = Global.getUIRoot().transform;
		BoxCollider collider = connect.obj.AddComponent<BoxCollider>();
		collider.size = new Vector3(SE_W, SE_H, 0);
		collider.center = new Vector3(SE_W * 0.5f, -(SE_H * 0.5f), 0);
			
		// The animation arrives later; clearWaitWall handles both the loaded and the pending case.
		UIMgr.create2DAsync("Cmn_Connect", Global.ANCHOR.RT, Global.LAYER.N, delegate(GameObject obj) {
			connect.anim_obj = obj;
		}, connect);
		m_event_list.Add(connect);
	}

	/// <summary>
	/// 背景色で塗りつぶす
	/// </summary>
	private void _alphaFill(string name)
	{
		// Any existing fill plane is destroyed and replaced.
		AlphaFillEvent evt = (AlphaFillEvent)findEvent(name);
		if (evt != null)
		{
			// 削除
			Object.Destroy(evt.obj);
			m_event_list.Remove(evt);
		}
			
		evt = new AlphaFillEvent();
		evt.name = name;
		evt.type = EVENT_TYPE.ALPHAFILL;
		evt.obj = new GameObject();
		evt.obj.name = name;

		// A 1x1 opaque black texture with point filtering and repeat wrap, so every sample returns
		// the same colour.
		Texture2D texture = new Texture2D(1, 1, TextureFormat.RGBA32, false, false);
		texture.SetPixel(0, 0, new Color(0.0f, 0.0f, 0.0f, 1.0f));
		texture.filterMode = FilterMode.Point;
		texture.wrapMode = TextureWrapMode.Repeat;
		texture.Apply();
		
		// Create a mesh
		Mesh mesh = new Mesh();
		// Plane dimensions
		Vector3[] verts = new Vector3[4];
		// Will colour vertices to allow us to fade out texture
		Color[] colors = new Color[verts.Length];
		// Polys
		int[] polys = new int[6];
		// UVs
		Vector2[] uvs = new Vector2[4];

		// Define verticies (four corners of plane)
		verts[0] = new Vector3(0.0f, 0.0f, 0);
		// The vertices span a unit square extending right and down from the origin, matching the
		// top-left placement used by the other overlays.
		verts[1] = new Vector3(1.0f, 0.0f, 0);
		verts[2] = new Vector3(0.0f, -1.0f, 0);
		verts[3] = new Vector3(1.0f, -1.0f, 0);
		
		// White verticies - visible
		for (int i = 0; i < verts.Length; i++) 
			colors[i] = Color.white;

		// Define first triangle
		polys[0] = 0; polys[1] = 1; polys[2] = 2;
		// Define second triangle
		polys[3] = 3; polys[4] = 1; polys[5] = 2;
		
		// Define planar uv coords
		uvs[0] = new Vector2 (0.0f, 0.0f);
		// Vertex 0 at the top-left gets uv (0, 0) and vertex 3 at the bottom-right gets (1, 1).
		uvs[1] = Vector2.right;
		uvs[2] = Vector2.up;
		uvs[3] = Vector2.one;
		
		// Create the mesh
		mesh.name = "plane_1x1";
		mesh.vertices = verts;
		mesh.colors = colors;
		// Triangles (0, 1, 2) and (3, 1, 2) split the square along the diagonal between vertices 1
		// and 2.
		mesh.triangles = polys;
		mesh.uv = uvs;
		mesh.RecalculateNormals();
		// Bounds are recomputed from the assigned vertices.
		mesh.RecalculateBounds();
		
		evt.filter = evt.obj.AddComponent<MeshFilter>();
		evt.filter.mesh = mesh;
		evt.render = evt.obj.AddComponent<MeshRenderer>();
		// The material uses the project's ColorOne shader with the black texture as its main
		// texture.
		evt.render.material = new Material(Shader.Find("project/ColorOne"));
		evt.render.material.mainTexture = texture;
		GameObjectMgr.setTransform(ref evt.obj, Global.ANCHOR.LT, Global.LAYER.TOP, true);
		// Scaling the unit square by SE_W by SE_H makes it cover the screen from the left-top
		// anchor.
		evt.obj.transform.localScale = new Vector3(SE_W, SE_H, 0);
		evt.obj.transform.parent = Global.getUIRoot().transform;
		// Recorded as ALPHAFILL; clear does not remove it, but the next alphaFill call replaces
		// it.
		m_event_list.Add(evt);
	}
}
