/*
 * Keeps the models and placement tables for a PvP scene in a singleton: one map model, one
 * character model per battle member slot, and a list of named placement tables. loadPlacementData
 * parses a text file into a table and addPlacementData stores it. The table most recently stored
 * or looked up becomes the current placement. createPlayer loads a player model asynchronously,
 * sets it up for battle, then moves it to a slot of the current placement, so placement data
 * should be loaded first. release frees the loaders and deletes the singleton.
 */
using battle;
using System;
using System.Collections.Generic;
using UnityEngine;

//============================================================================
/// <summary>
/// PVPモデル管理クラス
/// </summary>
//============================================================================
public class PvPModelMgr : TSingleton<PvPModelMgr>
{
	//============================================================================
	/// コンポーネント.
	//============================================================================
	public class PlacementData
	{
		/// <summary>
		/// Holds the transform for one slot; every slot starts at the origin with identity
		/// rotation.
		/// </summary>
		public class Data
		{
			public Vector3 position;
			public Quaternion rotation;
		}

		/// <summary>
		/// Position in m_placement_list. It is written only when getPlacementData finds the table,
		/// and addPlacementData relies on it to replace an entry in place.
		/// </summary>
		public int idx;
		public string name;
		public Data[] data = new Data[(int)BATTLE5_MEMBER_TYPE.MAX];

		public PlacementData(string _name)
		{
			name = _name;
			for (int i = 0; i < (int)BATTLE5_MEMBER_TYPE.MAX; ++i) {
				data[i] = new Data();
				data[i].position = Vector3.zero;
				data[i].rotation = Quaternion.identity;
			}
		}

		/// <summary>
		/// Copies one slot's stored world position and rotation onto the given transform;
		/// member_type must be below MAX.
		/// </summary>
		public void output(BATTLE5_MEMBER_TYPE member_type, Transform trans)
		{
			int idx = (int)member_type;
			trans.position = data[idx].position;
			trans.rotation = data[idx].rotation;
		}
	}

	//============================================================================
	/// <summary>
	/// 開放処理
	/// </summary>
	public void release()
	{
		m_placement_list.Clear();

		if (TSingleton<chr.ChrLoader>.getInstance != null)
		{
			TSingleton<chr.ChrLoader>.getInstance.Release();
		}

		if (TSingleton<MapLoader>.getInstance != null)
		{
			TSingleton<MapLoader>.getInstance.Release();
		}

		// 自身の開放.
		TSingleton<PvPModelMgr>.delete();
	}

	//=============================================================
	/// <summary>
	/// マップ作成
	/// </summary>
	/// <param name="map_id">Map identifier.</param>
	/// <param name="res_callback">Res callback.</param>
	public void createMap(int map_id, System.Action<bool> res_callback)
	{
		// 作成済みのマップ?
		if (m_map_model != null) {
			// Asking again for the map already loaded answers true at once, synchronously, without
			// loading.
			if (m_map_model.map_id == map_id) {
				res_callback(true);
				return;
			}
			// 今のマップ(マップIDが違う)は必要ない.
			TSingleton<MapLoader>.Instance.ReleaseMapModel(m_map_model);
			m_map_model = null;
		}
		TSingleton<MapLoader>.Instance.LoadMapModelAsync(map_id,
			(MapModel model) =>
			{
				// The field takes the loaded model even when it is null, and the callback gets
				// false in that case.
				m_map_model = model;
				res_callback(model != null);
			}
		);
	}

	//============================================================================
	/// <summary>
	/// プレイヤー作成
	/// </summary>
	public void createPlayer(BATTLE5_MEMBER_TYPE member_type, BATTLE5_MEMBER_TYPE placement_type, ARTHUR_TYPE arthur_type, int costume_id, System.Action<bool> res_callback)
	{
		TSingleton<chr.ChrLoader>.Instance.LoadPlayerModelAsync(
			arthur_type, costume_id,
			(CharaModel chara_model) =>
			{
				// On a failed load, the slot keeps any model it already had.
				if (chara_model == null)
				{
					res_callback(false);
					return;
				}
				if (m_player_model[(int)member_type] != null)
				{
					// A model already in this member slot is released before the new one replaces
					// it.
					TSingleton<chr.ChrLoader>.Instance.ReleaseChrModel(m_player_model[(int)member_type]);
					m_player_model[(int)member_type] = null;
				}

				m_player_model[(int)member_type] = chara_model;
				chara_model.control.setType(ModelControlBase.TYPE.PLAYER);
				// Positioning waits for BattleSetup's completion callback, so res_callback fires
				// only after the model is named, idle, placed and linked.
				chara_model.BattleSetup(member_type,
					() =>
					{
						chara_model.model.name = member_type.ToString();
						chara_model.control.playWaitAnimation(false);
						if (m_current_placement != null)
						{
							// placement_type picks the placement slot independently of
							// member_type, so a model stored in one slot can stand at another
							// slot's position. Without a current placement, the model keeps the
							// transform left by setup.
							m_current_placement.output(placement_type, chara_model.model.transform);
						}
						var param = TSingleton<BattleParamMgr>.getInstance;
						if (param != null)
						{
							var data = param.getMemberData(member_type);
							// When BattleParamMgr exists, the battle parameters for this member
							// target the model's chr_Spine1 node.
							data.target_transfrom = chara_model.control.modelAnimation.GetNodeTransform("chr_Spine1");
						}
						res_callback(true);
					}
				);
			}
		);
	}

	//============================================================================
	/// <summary>
	/// マップ情報取得
	/// </summary>
	public battle.MapModel getMapModel()
	{
		return m_map_model;
	}

	//============================================================================
	/// <summary>
	/// プレイヤー情報取得
	/// </summary>
	public CharaModel getPlayerModel(BATTLE5_MEMBER_TYPE member_type)
	{
		// Values at or above MAX give null instead of indexing past the array.
		if (member_type < BATTLE5_MEMBER_TYPE.MAX)
		{
			return m_player_model[(int)member_type];
		}
		return null;
	}

	//============================================================================
	/// <summary>
	/// プレースメントデータロード
	/// </summary>
	public void loadPlacementData(string name, System.Action<bool> res_callback)
	{
		// path 作る
		string __path = string.Format("Resources/text/Placement/PvP/Character/{0}.txt", name);
		var loader = ServiceLocator<Loader>.getInstance;
		loader.getFileAsync(AssetBundleDef.RESOURCE_TYPE.Other, __path, __path,
			(UnityEngine.Object obj, string list_path) =>
			{
				if (obj == null)
				{
					if (res_callback != null)
					{
						res_callback(false);
					}
					return;
				}
				PlacementData data = new PlacementData(name);
				TextAsset txt = obj as TextAsset;
				// Splitting on each newline character with empty entries removed handles both LF
				// and CRLF files and skips blank lines.
				string[] result = txt.text.Split(Environment.NewLine.ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
				foreach (string res in result)
				{
					string[] r = res.Split(",".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);

					// Each line holds a tag, an index and seven numbers: x, y and z of the
					// position, then x, y and z of the rotation. Unknown tags are ignored. A line
					// with fewer fields, or text that does not parse, throws.
					switch (r[0])
					{
					case "Player":
						{
							var _id = int.Parse(r[1]);
							if (0 <= _id && _id < 4)
							{ // PLAYER1-4
								// Player index 0 to 3 maps to slots 1 to 4; an index outside that
								// range is skipped.
								var idx = 1 + _id;
								data.data[idx].position = new Vector3(
									float.Parse(r[2], System.Globalization.CultureInfo.InvariantCulture),
									float.Parse(r[3], System.Globalization.CultureInfo.InvariantCulture),
									float.Parse(r[4], System.Globalization.CultureInfo.InvariantCulture));
								// w is always 1.0; only x, y and z come from the file.
								data.data[idx].rotation = new Quaternion(
									float.Parse(r[5], System.Globalization.CultureInfo.InvariantCulture),
									float.Parse(r[6], System.Globalization.CultureInfo.InvariantCulture),
									float.Parse(r[7], System.Globalization.CultureInfo.InvariantCulture),
									1.0f
								);
							}
						}
						break;
					case "Enemy":
						{
							var _id = int.Parse(r[1]);
							if (0 <= _id && _id < 4)
							{ // ENEMY1-4
								// Enemy index 0 to 3 maps to slots 5 to 8; for example, an Enemy
								// line with index 2 fills slot 7.
								var idx = 5 + _id;
								data.data[idx].position = new Vector3(
									float.Parse(r[2], System.Globalization.CultureInfo.InvariantCulture),
									float.Parse(r[3], System.Globalization.CultureInfo.InvariantCulture),
									float.Parse(r[4], System.Globalization.CultureInfo.InvariantCulture));
								data.data[idx].rotation = new Quaternion(
									float.Parse(r[5], System.Globalization.CultureInfo.InvariantCulture),
									float.Parse(r[6], System.Globalization.CultureInfo.InvariantCulture),
									float.Parse(r[7], System.Globalization.CultureInfo.InvariantCulture),
									1.0f
								);
							}
						}
						break;
					}
				}
				// Storing the table also makes it the current placement that createPlayer uses.
				addPlacementData(data);

				if (res_callback != null)
				{
					res_callback(true);
				}
			}, null, false);
	}

	//============================================================================
	/// <summary>
	/// プレースメントデータ追加
	/// </summary>
	public bool addPlacementData(PlacementData data)
	{
		if (data == null)
		{
			return false;
		}
		// Tables are keyed by name, so an unnamed table is refused.
		if (data.name.Length == 0)
		{
			return false;
		}
		// The lookup sets idx on the found table, and the replace below uses it. A table with the
		// same name is swapped out, not duplicated.
		PlacementData exit_data = getPlacementData(data.name);
		if (exit_data != null)
		{ // あったら置き換え
			m_placement_list[exit_data.idx] = data;
		}
		else
		{ // なかったらadd
			m_placement_list.Add(data);
		}
		m_current_placement = data;
		return true;
	}

	//============================================================================
	/// <summary>
	/// プレースメントデータ取得
	/// </summary>
	public PlacementData getPlacementData(string name)
	{
		int iMax = m_placement_list.Count;
		for (int i = 0; i < iMax; ++i)
		{
			// Any hit also makes the found table current, so a lookup alone changes where later
			// players are placed.
			if (m_placement_list[i].name == name)
			{
				m_placement_list[i].idx = i;
				m_current_placement = m_placement_list[i];
				return m_placement_list[i];
			}
		}
		return null;
	}

	//============================================================================
	/// <summary>
	/// 初期化.
	/// </summary>
	public void initialize()
	{
	}

	//============================================================================
	/// メインデータ.
	//============================================================================
	private battle.MapModel m_map_model = null;
	private PlacementData m_current_placement = null;
	private CharaModel[] m_player_model = new CharaModel[(int)BATTLE5_MEMBER_TYPE.MAX];
	private List<PlacementData> m_placement_list = new List<PlacementData>();
}
