/*
 * Scene singleton that drives the exploration stage as a state machine of actions indexed by
 * EXPLORE_STAGE_ACTION. Start hides UI and fills the action slots. It then loads the map, player
 * and voices and sets up the camera before entering Tutorial. Each frame, Update checks touch
 * input and runs Exec on the current action, while ChangeAction calls Exit on the old action and
 * Init on the new one. Event data comes from ExploreMgr's exec_data through eventCount, which the
 * actions advance. While ExploreMgr is missing or busy, those accessors fall back to null, zero or
 * a default.
 */
using UnityEngine;
using System;
namespace Explore {
	public class Explore_StageAction : TSceneBaseBehaviourSingleton<Explore_StageAction> {
		/// <summary>
		/// Fixed pose for the player model, also given to reward effects in LinkPlayerEffect; the
		/// rotation is 270 degrees about the up axis.
		/// </summary>
		readonly Vector3 PLAYER_POS = new Vector3(-2.5f, 0.2f, 6.3f);
		readonly Vector3 PLAYER_SCALE = new Vector3(1f, 1f, 1f);
		readonly Quaternion PLAYER_ROT = Quaternion.AngleAxis(270, Vector3.up);

		[SerializeField]
		Explore_NPCMsgWindow m_npc_msgwindow;
		public Explore_NPCMsgWindow npc_msgwindow
		{
			get { return m_npc_msgwindow; }
		}

		[SerializeField]
		Explore_EventMark m_event_mark;
		public Explore_EventMark event_mark
		{
			get { return m_event_mark; }
		}

		[SerializeField]
		Explore_GetItemSet m_get_item;
		public Explore_GetItemSet get_item
		{
			get { return m_get_item; }
		}

		ModelControlBase m_player;

		EXPLORE_STAGE_ACTION m_action_type;
		EXPLORE_STAGE_ACTION m_old_action_type;
		public EXPLORE_STAGE_ACTION old_action_type
		{
			get { return m_old_action_type; }
		}
		/// <summary>
		/// One slot per action type. The array length is the numeric value of
		/// EXPLORE_STAGE_ACTION.None, so None has no slot, and each lookup by m_action_type checks
		/// for it.
		/// </summary>
		Explore_ActionBase[] m_actionList;
		Explore_ActionBase[] actionList
		{
			get
			{
				if(m_actionList == null) {
					m_actionList = new Explore_ActionBase[(int)EXPLORE_STAGE_ACTION.None];
					for(int i = 0; i < (int)EXPLORE_STAGE_ACTION.None; i++)
						m_actionList[i] = null;
				}
				return m_actionList;
			}
		}

		AnimationRateControl m_animationRate;
		public AnimationRateControl animationRate
		{
			get
			{
				// Found in the scene on first use and cached; a failed search is retried on the
				// next access.
				if(m_animationRate == null) {
					m_animationRate = FindObjectOfType(typeof(AnimationRateControl)) as AnimationRateControl;
				}
				return m_animationRate;
			}
		}

		Explore_InOut[] m_inoutList;
		public Explore_InOut[] inoutList
		{
			get
			{
				if(m_inoutList == null) {
					// Cached once found; SetInOutActive and ChangeInOut act on the objects found
					// here.
					m_inoutList = FindObjectsOfType(typeof(Explore_InOut)) as Explore_InOut[];
				}
				return m_inoutList;
			}
		}

		ui.common.TouchScreen m_touch_screen;
		public ui.common.TouchScreen touch_screen
		{
			get
			{
				if(m_touch_screen == null) {
					m_touch_screen = FindObjectOfType(typeof(ui.common.TouchScreen)) as ui.common.TouchScreen;
				}
				return m_touch_screen;
			}
		}

		System.Action m_touch_callback;
		/// <summary>
		/// Setting a callback shows the touch screen and clearing it closes the screen; TouchNext
		/// runs the callback on the next press.
		/// </summary>
		public System.Action touch_callback
		{
			set
			{
				m_touch_callback = value;
				if(touch_screen != null) {
					if(m_touch_callback != null) {
						m_touch_screen.show();
					} else {
						m_touch_screen.close();
					}
				}
			}
		}

		System.Action m_input_callback;
		public System.Action input_callback
		{
			set { m_input_callback = value; }
		}

		/// <summary>
		/// Null while ExploreMgr is busy as well as when it is absent, so the properties below give
		/// their defaults during that time.
		/// </summary>
		ExploreMgr exploreMgr
		{
			get
			{
				ExploreMgr obj = ServiceLocator<ExploreMgr>.Instance;
				if(obj != null && obj.is_busy == false) {
					return obj;
				}
				return null;
			}
		}

		public proto.ExploreStartReceiveData enter_data
		{
			get
			{
				if(exploreMgr != null) {
					return exploreMgr.exec_data.enter_data;
				}
				return null;
			}
		}
		ARTHUR_TYPE arther_type
		{
			get
			{
				if(exploreMgr != null) {
					// Defaults to MERCENARY without a usable ExploreMgr.
					return (ARTHUR_TYPE)exploreMgr.exec_data.enter_data.arthur_type;
				}
				return ARTHUR_TYPE.MERCENARY;
			}
		}
		int costume_id
		{
			get
			{
				if(exploreMgr != null) {
					return exploreMgr.exec_data.enter_data.avatar.costumeid;
				}
				return 0;
			}
		}

		/// <summary>
		/// Index of the current event, kept in ExploreMgr's exec_data; writes are dropped while
		/// there is no usable ExploreMgr.
		/// </summary>
		public int eventCount
		{
			get
			{
				if(exploreMgr != null) {
					return exploreMgr.exec_data.event_count;
				}
				return 0;
			}
			set
			{
				if(exploreMgr != null) {
					exploreMgr.exec_data.event_count = value;
				}
			}
		}
		public int eventCountMax
		{
			get
			{
				if(exploreMgr != null) {
					return exploreMgr.exec_data.event_count_max;
				}
				return 0;
			}
		}
		public proto.ExploreEventInfo eventInfo
		{
			get
			{
				// Bounded by eventCountMax, not by the length of events; with no usable ExploreMgr
				// both are 0, so this gives null.
				if(eventCount < eventCountMax) {
					return enter_data.events[eventCount];
				}
				return null;
			}
		}
		public EXPLORE_EVENT_TYPE eventType
		{
			get
			{
				return GetEventType(eventInfo);
			}
		}
		public proto.ExploreEventInfo nextEventInfo
		{
			get
			{
				if(enter_data != null) {
					if(enter_data.events != null) {
						// Looks one past eventCount and is bounded by the events array length,
						// e.g. with 3 events and eventCount 2 this is null and nextEventType is
						// NONE.
						int next_count = this.eventCount + 1;
						if(next_count < enter_data.events.Length) {
							return enter_data.events[next_count];
						}
					}
				}
				return null;
			}
		}
		public EXPLORE_EVENT_TYPE nextEventType
		{
			get
			{
				return GetEventType(nextEventInfo);
			}
		}

		protected override void Awake()
		{
			base.Awake();
			m_player = null;
			m_action_type = EXPLORE_STAGE_ACTION.None;
			m_old_action_type = m_action_type;
			Application.targetFrameRate = Global.FRAME_RATE;
			// RewardMgr is initialized here only when getInstance finds none, and OnDestroy
			// releases it.
			if(TSingleton<RewardMgr>.getInstance == null) {
				TSingleton<RewardMgr>.Instance.initialize();
			}
		}
		protected override void Start()
		{
			base.Start();

			if(npc_msgwindow != null) {
				npc_msgwindow.SetActive(false);
			}
			if(event_mark != null) {
				event_mark.SetActive(false);
			}
			if(get_item != null) {
				get_item.initialize();
			}
			SetInOutActive(IN_OUT_TYPE.Explore, false);

			// The actionList getter allocates the slot array. Any slot left unfilled here stays
			// null, and Update and ChangeAction skip it.
			if(actionList != null) {
				m_actionList[(int)EXPLORE_STAGE_ACTION.Tutorial] = new Explore_ScriptTutorial();
				m_actionList[(int)EXPLORE_STAGE_ACTION.Start] = new Explore_ScriptStart();
				m_actionList[(int)EXPLORE_STAGE_ACTION.Run] = new Explore_ActionRun();
				m_actionList[(int)EXPLORE_STAGE_ACTION.Dash] = new Explore_ActionDash();
				m_actionList[(int)EXPLORE_STAGE_ACTION.Treasure] = new Explore_ScriptTreasure();
				m_actionList[(int)EXPLORE_STAGE_ACTION.End] = new Explore_ActionEnd();
				m_actionList[(int)EXPLORE_STAGE_ACTION.Result] = new Explore_ActionResult();
			}

			UIMgr.create2DAsync("Explore_GetItemNum", null, (obj) =>
			{
				GameObject.Destroy(obj);
			}, this);

			// Tutorial is entered only after map, player, voice and camera setup finish.
			SettingStart(() =>
			{
				ChangeAction(EXPLORE_STAGE_ACTION.Tutorial);
			});
		}

		protected override void Update()
		{
			base.Update();
			// Touch handling comes before Exec, so if a touch callback changes the action, the new
			// action's Exec runs in the same frame.
			TouchNext();
			if(m_actionList != null && m_action_type != EXPLORE_STAGE_ACTION.None && m_actionList[(int)m_action_type] != null) {
				m_actionList[(int)m_action_type].Exec();
			}
		}

		protected override void OnDestroy()
		{
			if(TSingleton<RewardMgr>.getInstance != null) {
				TSingleton<RewardMgr>.getInstance.release();
			}
			m_actionList = null;
			if(m_player != null) {
				m_player = null;
			}
			// Unbinds every voice file bound by SettingVoice.
			foreach(string cpk_file_name in m_bind_list) {
				ServiceLocator<SoundMgr>.Instance.unbindCpkFile(cpk_file_name);
			}
			base.OnDestroy();
		}

		public EXPLORE_EVENT_TYPE GetEventType(proto.ExploreEventInfo info)
		{
			// Symbols take precedence over treasure boxes when both are set; null info, or
			// neither, gives NONE.
			if( info != null ) {
				if( info.symbols != null ) {
					return EXPLORE_EVENT_TYPE.SYMBOL;
				}
				else if( info.treasureboxes != null ) {
					return EXPLORE_EVENT_TYPE.TREASUREBOX;
				}
			}
			return EXPLORE_EVENT_TYPE.NONE;
		}

		public void ChangeAction( EXPLORE_STAGE_ACTION type )
		{
			// Switching to the current type does nothing. Exit on the old action runs before
			// m_action_type changes, and Init on the new one runs after, with the previous type
			// kept in old_action_type.
			if( m_action_type != type && m_actionList != null ) {
				if( m_action_type != EXPLORE_STAGE_ACTION.None && m_actionList[(int)m_action_type] != null ) {
					m_actionList[(int)m_action_type].Exit();
				}
				m_old_action_type = m_action_type;
				m_action_type = type;
				if(m_action_type != EXPLORE_STAGE_ACTION.None && m_actionList[(int)m_action_type] != null ) {
					m_actionList[(int)m_action_type].Init();
				}
			}
		}

		public ModelCmnAnimData.ANIMATION_TYPE GetPlayerAnimation()
		{
			if(m_player == null)
				return ModelCmnAnimData.ANIMATION_TYPE.none;
			return m_player.now_anim;
		}
		public void ChangePlayerAnimation(ModelCmnAnimData.ANIMATION_TYPE anim, Action<bool> start_callback, Action callback, float fade_time)
		{
			// Without a player model, start_callback gets false at once and callback is never
			// called.
			if(m_player == null) {
				if(start_callback != null)
					start_callback(false);
				return;
			}
			m_player.playBaseAnimation(anim, start_callback, callback, fade_time, false);
		}
		public void StopPlayerAnimation()
		{
			if(m_player != null) {
				m_player.StopAnimation();
			}
		}

		public void LinkPlayerEffect(GameObject effect)
		{
			// Puts an effect at the same fixed pose as the player model.
			effect.transform.position = PLAYER_POS;
			effect.transform.localScale = PLAYER_SCALE;
			effect.transform.rotation = PLAYER_ROT;
		}

		public void SetInOutActive(IN_OUT_TYPE type, bool is_active)
		{
			if(inoutList != null) {
				foreach(Explore_InOut inout in inoutList) {
					// Only objects that report the type as enabled are shown or hidden, whereas
					// ChangeInOut passes the type to every object.
					if(inout.CheckEnable(type)) {
						inout.gameObject.SetActive(is_active);
					}
				}
			}
		}
		public void ChangeInOut(IN_OUT_TYPE type, IN_OUT_ANIMATION anim)
		{
			if(inoutList != null) {
				foreach(Explore_InOut inout in inoutList) {
					inout.ChangeInOut(type, anim);
				}
			}
		}

		public void TouchNext()
		{
			if(m_touch_callback != null) {
				if(TSingleton<InputMgr>.Instance.isPress() == false)
					return;

				// The callback is cleared through the setter, which closes the touch screen,
				// before it runs, so it can set a new callback without that one being wiped.
				Action callback = m_touch_callback;
				touch_callback = null;
				callback();
			}
		}
		public void InputNext()
		{
			if(m_input_callback != null) {
				// Cleared before it runs so the callback may set a new one; unlike TouchNext, this
				// needs no press.
				Action callback = m_input_callback;
				m_input_callback = null;
				callback();
			}
		}

		public void EventChangeAnimation()
		{
			// Forwards to the current action's EventChangeAnimation, if an action is active.
			if(m_actionList != null && m_action_type != EXPLORE_STAGE_ACTION.None && m_actionList[(int)m_action_type] != null) {
				m_actionList[(int)m_action_type].EventChangeAnimation();
			}
		}
		protected override void registAddScenes()
		{
			base.registAddScenes();
		}

		void CreateMap(System.Action end_callback)
		{
			// Map 1000 is used without stage map data. Otherwise floor_rarity indexes map_id, e.g.
			// rarity 2 selects map_id[2], and rarity 0 is used when enter_data is null.
			int map_id = 1000;
			ExploreStageMapCsvData data = exploreMgr.select_stage_map_data;
			proto.ExploreStartReceiveData data2 = exploreMgr.exec_data.enter_data;
			if(data != null) {
				int rarity = 0;
				if(data2 != null) {
					rarity = data2.floor_rarity;
				}
				map_id = data.map_id[rarity];
			}

			TSingleton<battle.MapLoader>.Instance.LoadFieldMapModelAsync(map_id, (battle.FieldMapModel model) => {
				end_callback();
			});
		}

		void CreatePlayer(System.Action<bool> res_callback)
		{
			proto.ExploreStartReceiveData data = exploreMgr.exec_data.enter_data;
			int costumeId = 0;
			if (data != null) {
				costumeId = data.avatar.costumeid;
			}
			// A null model gives res_callback false. Otherwise, after ExploreSetup, the control is
			// kept as m_player and the model is placed at the fixed pose. Voices are then bound
			// before res_callback gets true.
			TSingleton<chr.ChrLoader>.Instance.LoadPlayerModelAsync(arther_type,costumeId, (battle.CharaModel chara_model) => {
					if(chara_model == null) {
						if(res_callback != null)
							res_callback(false);
						return;
					}
					chara_model.ExploreSetup(() => {
						m_player = chara_model.control;
						chara_model.model.transform.position = PLAYER_POS;
						chara_model.model.transform.localScale = PLAYER_SCALE;
						chara_model.model.transform.rotation = PLAYER_ROT;
						SettingVoice(() =>
						{
							if(res_callback != null) {
								res_callback(true);
							}
						});
					});
				});
		}

		void SettingCamera()
		{
			GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
			if(camera != null) {
				Explore_Camera com = camera.GetComponent<Explore_Camera>();
				if(com == null) {
					camera.AddComponent<Explore_Camera>();
				}
			}
		}

		void SettingVoice(System.Action callback)
		{
			m_bind_list.Clear();
			// Costume 0 picks the voice file by the arthur type number, and any other costume by
			// its id; the card voice files are added after it.
			if(costume_id == 0) {
				m_bind_list.Add(string.Format(SoundMgr.ARTHUR_VOICE_FILE_NAME_FORMAT, (int)arther_type));
			} else {
				m_bind_list.Add(string.Format(SoundMgr.ARTHUR_VOICE_FILE_NAME_FORMAT, costume_id));
			}
			m_bind_list.AddRange(TSingleton<CpkFileDataContainer>.getInstance.getCpkFileNameList(CpkFileType.CARD_VOICE));
			ServiceLocator<SoundMgr>.Instance.bindCpkFiles(m_bind_list, callback);
		}
		System.Collections.Generic.List<string> m_bind_list = new System.Collections.Generic.List<string>();

		void SettingStart(System.Action end_callback)
		{
			// Runs map, then player, then camera, in that order; the player load result is not
			// checked, so end_callback runs either way.
			CreateMap(() =>
			{
				CreatePlayer((bool res) =>
				{
					SettingCamera();
					end_callback();
				});
			});
		}
	}
}
