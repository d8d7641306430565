using System;
using System.Collections.Generic;
using UnityEngine;

namespace battle
{
	/// <summary>
	/// バトルアクション管理: runs the model/camera actions of the 3D battle and keeps the action
	/// data of every action tag (read from text/BattleAction/&lt;tag&gt;, one command a line:
	/// PlayList,name,key,key... / Action,key,genre,omit_skip / Camera|OmitCamera,key,type,anim,
	/// event_anim,move_time,parent / Player,key,no,anim,event_anim,hide / Enemy,key,anim,event_anim,
	/// hide,placement).
	/// </summary>
	public class BattleActionMgr : TSingleton<BattleActionMgr>
	{
		public enum ACTION_TYPE
		{
			Enemy,
			CardSkill,
			BuffEffect
		}

		public enum ACTION_GENRE
		{
			PlayerAll,
			PlayerOne,
			EnemyOnly
		}

		public class ModelInfo
		{
			public string anim = string.Empty;
			public string event_anim = string.Empty;
			public bool hide;
			public BattlePlacementManage.PLACEMENT_TYPE placement = BattlePlacementManage.PLACEMENT_TYPE.Far;
		}

		/// <summary>
		/// One action: camera, the player models (slot i is USER1 + i, or the acting member in
		/// slot 0 for PlayerOne) and the enemy model.
		/// </summary>
		public class ActionInfo
		{
			public string action_tag;
			public ACTION_GENRE genre = ACTION_GENRE.PlayerAll;
			public bool omit_skip;
			public BattleCameraManage.CameraInfo camera_info = new BattleCameraManage.CameraInfo();
			public BattleCameraManage.CameraInfo camera_omit_info;
			public ModelInfo[] player_infos;
			public ModelInfo enemy_info = new ModelInfo();

			public ActionInfo()
			{
				// Every slot starts with a default ModelInfo, so an action without Player lines
				// still has a model entry for each member.
				player_infos = new ModelInfo[Const.BATTLE5_USER_MAX];
				for(int i = 0;i < player_infos.Length;i++) {
					player_infos[i] = new ModelInfo();
				}
			}
		}

		private class ActionData
		{
			public Dictionary<string, List<string>> play_lists = new Dictionary<string, List<string>>();
			public Dictionary<string, ActionInfo> infos = new Dictionary<string, ActionInfo>();
		}

		/// <summary>
		/// The action is built and given its result command group at registration.
		/// playPreRegistAction starts it later, in order.
		/// </summary>
		private class PreregistInfo
		{
			public ACTION_TYPE type;
			public BattleActionBase action;
			public Action callback;
		}

		private static readonly string DIRECTORY_NAME = "text/BattleAction";

		private Dictionary<BATTLE5_MEMBER_TYPE, string> m_action_tags = new Dictionary<BATTLE5_MEMBER_TYPE, string>();
		private Dictionary<string, ActionData> m_action_datas = new Dictionary<string, ActionData>();
		/// <summary>
		/// Callbacks waiting on a tag whose file is still loading, so each tag is requested only
		/// once at a time.
		/// </summary>
		private Dictionary<string, List<Action<ActionData>>> m_loading = new Dictionary<string, List<Action<ActionData>>>();
		private List<BattleActionBase> m_actions = new List<BattleActionBase>();
		private List<PreregistInfo> m_preregist_list = new List<PreregistInfo>();

		// 行動中のメンバー
		public BATTLE5_MEMBER_TYPE mp_action_member_type { get; set; }
		// 連続再生を省略するか
		public bool mp_omit_play { get; private set; }
		// 連続再生の何回目か(1から)
		public int mp_continuous_play_idx { get; private set; }
		// 連続再生の回数
		public int mp_continuous_play_num { get; private set; }
		// 今の再生が省略されるか
		public bool mp_omit_play_mode
		{
			// True for every card of a run except the last. With a run of 3, idx 1 and 2 are
			// omitted and idx 3 plays in full.
			get { return mp_omit_play && mp_continuous_play_idx < mp_continuous_play_num; }
		}

		public void initialize()
		{
			release();
		}

		public void release()
		{
			CancelAction();
			m_preregist_list.Clear();
			m_action_tags.Clear();
			m_action_datas.Clear();
			m_loading.Clear();
			mp_action_member_type = BATTLE5_MEMBER_TYPE.NONE;
			mp_omit_play = false;
			mp_continuous_play_idx = 0;
			mp_continuous_play_num = 0;
		}

		public void update()
		{
			// Walks a copy because Exec can end an action, whose end callback removes it from
			// m_actions, or start new ones. The Contains check skips actions removed earlier in
			// the same pass. New actions first run on the next update.
			BattleActionBase[] actions = m_actions.ToArray();
			for(int i = 0;i < actions.Length;i++) {
				if(m_actions.Contains(actions[i]) && !actions[i].IsInitWait()) {
					actions[i].Exec();
				}
			}
		}

		//--- アクションタグ ---
		public void SetActionTag(BATTLE5_MEMBER_TYPE member_type, string action_tag)
		{
			m_action_tags[member_type] = action_tag;
		}

		public string GetActionTag(BATTLE5_MEMBER_TYPE member_type)
		{
			string action_tag;
			return m_action_tags.TryGetValue(member_type, out action_tag) ? action_tag : null;
		}

		//--- データ取得 ---
		public void GetPlayList(string tag, string name, Action<List<string>> callback)
		{
			// The callback runs at once for an empty or cached tag, otherwise after the file has
			// loaded.
			LoadActionData(tag, (ActionData data) => {
				List<string> list = null;
				if(data != null && name != null) {
					data.play_lists.TryGetValue(name, out list);
				}
				// null when the tag or name is missing, the file did not load, or it has no such
				// list.
				callback(list);
			});
		}

		public void GetActionInfo(string tag, string key, Action<ActionInfo> callback)
		{
			LoadActionData(tag, (ActionData data) => {
				ActionInfo info = null;
				if(data != null && key != null) {
					data.infos.TryGetValue(key, out info);
				}
				callback(info);
			});
		}

		//--- アクション変更 ---
		public bool ChangeActionInfo(ActionInfo info, Action callback)
		{
			// A null info starts nothing. The end callback then never comes, and the load callback
			// gets false.
			if(info == null) return false;
			BattleActionInfo action = new BattleActionInfo();
			action.SetActionInfo(info);
			StartAction(action, callback);
			return true;
		}

		public void ChangeActionInfo(string tag, string key, Action callback, Action<bool> load_callback)
		{
			GetActionInfo(tag, key, (ActionInfo info) => {
				bool ret = ChangeActionInfo(info, callback);
				if(load_callback != null) load_callback(ret);
			});
		}

		public bool ChangeActionPlayList(string tag, List<string> list, Action callback)
		{
			BattleActionList action = new BattleActionList();
			action.SetActionPlayList(tag, list);
			StartAction(action, callback);
			return true;
		}

		public void ChangeActionPlayList(string tag, string name, Action callback, Action<bool> load_callback)
		{
			GetPlayList(tag, name, (List<string> list) => {
				if(load_callback != null) load_callback(list != null);
				// A missing list still runs (and ends at once), so the end callback always comes.
				ChangeActionPlayList(tag, list, callback);
			});
		}

		public void ChangeActionAllCamera(Action callback = null)
		{
			ChangeActionCamera(BattleCameraManage.CAMERA_TYPE.All, callback);
		}

		public void ChangeActionTargetCamera(Action callback = null)
		{
			ChangeActionCamera(BattleCameraManage.CAMERA_TYPE.Target, callback);
		}

		public void ChangeActionWin(Action callback)
		{
			StartAction(new BattleActionWin(), callback);
		}

		//--- 事前登録 ---
		public void preregistAction(ACTION_TYPE type, ResultCmdGroup res_cmd_grp, Action callback)
		{
			PreregistInfo info = new PreregistInfo();
			info.type = type;
			switch(type) {
			case ACTION_TYPE.Enemy:			info.action = new BattleActionEnemy();		break;
			case ACTION_TYPE.CardSkill:		info.action = new BattleActionCardSkill();	break;
			case ACTION_TYPE.BuffEffect:	info.action = new BattleActionBuffEffect();	break;
			}
			info.action.SetResultCmdGroup(res_cmd_grp);
			info.callback = callback;
			m_preregist_list.Add(info);
		}

		// 事前登録したアクションを登録順に一つ再生
		public void playPreRegistAction()
		{
			if(m_preregist_list.Count <= 0) return;
			PreregistInfo info = m_preregist_list[0];
			// First in, first out: actions play in the order they were registered.
			m_preregist_list.RemoveAt(0);
			if(info.type == ACTION_TYPE.CardSkill) {
				// Only card skills count toward the continuous run.
				mp_continuous_play_idx++;
			}
			StartAction(info.action, info.callback);
		}

		// 同じカードが続く数を連続再生数にする(先頭が今回のカード)
		public void SetContinuousPlay(ref List<int> card_id_list)
		{
			// A run already going keeps its count until its last card has played.
			if(mp_continuous_play_idx < mp_continuous_play_num) return;
			int num = 0;
			// Counts the leading cards equal to the first one. [5,5,5,7] gives 3 and omit is on.
			// [5,7] gives 1 and omit is off. An empty list gives 0.
			while(num < card_id_list.Count && card_id_list[num] == card_id_list[0]) {
				num++;
			}
			mp_continuous_play_num = num;
			mp_continuous_play_idx = 0;
			mp_omit_play = (1 < num);
		}

		//--- 実行中のアクション ---
		public void CancelAction()
		{
			// The list is emptied before Cancel and Exit, so whatever they trigger cannot touch
			// the entries being walked.
			BattleActionBase[] actions = m_actions.ToArray();
			m_actions.Clear();
			for(int i = 0;i < actions.Length;i++) {
				actions[i].Cancel();
				actions[i].Exit();
			}
		}

		public void SkipAction()
		{
			// Walks a copy because Skip may end an action, whose end callback removes it from
			// m_actions.
			BattleActionBase[] actions = m_actions.ToArray();
			for(int i = 0;i < actions.Length;i++) {
				actions[i].Skip();
			}
		}

		public void OnPlayListEnd()
		{
			mp_action_member_type = BATTLE5_MEMBER_TYPE.NONE;
		}

		private void ChangeActionCamera(BattleCameraManage.CAMERA_TYPE type, Action callback)
		{
			BattleCameraManage.CameraInfo info = new BattleCameraManage.CameraInfo();
			info.type = type;
			BattleActionTarget action = new BattleActionTarget();
			action.SetCameraInfo(info);
			StartAction(action, callback);
		}

		private void StartAction(BattleActionBase action, Action callback)
		{
			// Added and given its end callback before Init, so an action that ends inside Init is
			// still removed and exited.
			m_actions.Add(action);
			action.SetEndCallback(() => {
				// Removed and exited before the caller's callback, so that callback can start the
				// next action with this one gone.
				m_actions.Remove(action);
				action.Exit();
				if(callback != null) callback();
			});
			action.Init();
		}

		//--- データ読み込み ---
		private void LoadActionData(string tag, Action<ActionData> callback)
		{
			// A null or empty tag answers null at once and loads nothing.
			if(string.IsNullOrEmpty(tag)) {
				callback(null);
				return;
			}
			ActionData data;
			if(m_action_datas.TryGetValue(tag, out data)) {
				callback(data);
				return;
			}
			List<Action<ActionData>> waits;
			if(m_loading.TryGetValue(tag, out waits)) {
				// A request for a tag already loading waits for the same file.
				waits.Add(callback);
				return;
			}
			waits = new List<Action<ActionData>>();
			waits.Add(callback);
			m_loading[tag] = waits;

			string file_name = DIRECTORY_NAME + "/" + tag;
			ServiceLocator<Loader>.getInstance.getFileAsync(AssetBundleDef.RESOURCE_TYPE.Other, file_name, file_name,
				(UnityEngine.Object obj, string path) => {
				TextAsset file = obj as TextAsset;
				ActionData loaded = (file == null) ? null : ParseActionData(tag, file.text);
				// A failed load is not cached, so a later request tries again. Every waiter gets
				// null.
				if(loaded != null) {
					m_action_datas[tag] = loaded;
				}
				// Removed before the waiters run, so a callback asking for the same tag hits the
				// cache or starts a fresh load instead of joining a finished list.
				m_loading.Remove(tag);
				for(int i = 0;i < waits.Count;i++) {
					waits[i](loaded);
				}
			}, null, false);
		}

		private ActionData ParseActionData(string tag, string text)
		{
			ActionData data = new ActionData();
			string[] lines = text.Split(System.Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			foreach(string line in lines) {
				string[] split = line.Split(',');
				// Fields are trimmed, so "Camera , key" still matches.
				for(int i = 0;i < split.Length;i++) split[i] = split[i].Trim();
				// A line needs at least a command and a key. Lines starting with # are comments.
				if(split.Length < 2 || split[0].StartsWith("#")) continue;

				if(split[0] == "PlayList") {
					List<string> list = new List<string>();
					for(int i = 2;i < split.Length;i++) {
						if(split[i].Length > 0) list.Add(split[i]);
					}
					// A repeated PlayList name replaces the earlier list. Empty fields are
					// dropped.
					data.play_lists[split[1]] = list;
					continue;
				}

				ActionInfo info;
				// Lines with the same key fill one ActionInfo in any order, and a later line of
				// the same command wins. Even an unknown command creates the entry.
				if(!data.infos.TryGetValue(split[1], out info)) {
					info = new ActionInfo();
					info.action_tag = tag;
					data.infos[split[1]] = info;
				}
				switch(split[0]) {
				case "Action":
					info.genre = (ACTION_GENRE)Global.parseEnum(typeof(ACTION_GENRE), Field(split, 2), "PlayerAll");
					info.omit_skip = (Global.parseInt(Field(split, 3), 0) != 0);
					break;
				case "Camera":
					info.camera_info = ParseCameraInfo(split);
					break;
				case "OmitCamera":
					info.camera_omit_info = ParseCameraInfo(split);
					break;
				case "Player":
					{
						// A player number that is out of range, or that gives -1, skips the line.
						int no = Global.parseInt(Field(split, 2), -1);
						if(0 <= no && no < info.player_infos.Length) {
							info.player_infos[no] = ParseModelInfo(split, 3);
						}
					}
					break;
				case "Enemy":
					info.enemy_info = ParseModelInfo(split, 2);
					break;
				}
			}
			// Without its own omit camera an action uses its normal camera when omitted.
			foreach(ActionInfo info in data.infos.Values) {
				// Shares the same CameraInfo object, not a copy.
				if(info.camera_omit_info == null) info.camera_omit_info = info.camera_info;
			}
			return data;
		}

		private BattleCameraManage.CameraInfo ParseCameraInfo(string[] split)
		{
			BattleCameraManage.CameraInfo info = new BattleCameraManage.CameraInfo();
			info.type = BattleCameraManage.ConvertString2CameraType(Field(split, 2));
			info.anim = Field(split, 3);
			info.event_anim = Field(split, 4);
			info.move_time = Global.parseFloat(Field(split, 5), info.move_time);
			info.parent = BattleCameraManage.ConvertString2CameraParent(Field(split, 6));
			return info;
		}

		private ModelInfo ParseModelInfo(string[] split, int top)
		{
			ModelInfo info = new ModelInfo();
			info.anim = Field(split, top);
			info.event_anim = Field(split, top + 1);
			info.hide = (Global.parseInt(Field(split, top + 2), 0) != 0);
			info.placement = BattlePlacementManage.ConvertString2PlacementType(Field(split, top + 3));
			return info;
		}

		private static string Field(string[] split, int idx)
		{
			// Missing trailing fields read as empty strings.
			return (idx < split.Length) ? split[idx] : string.Empty;
		}
	}
}
