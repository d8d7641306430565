/*
 * Persists a resumable game session to files under the app's persistent data folder and restores
 * it later. Each save writes three files in order: a header with the format version and the
 * session kind, a common file with user info, cards, decks and the selected deck, and one file
 * specific to that kind. Every file holds a MiniJSON text that is passed through AES2.EncryptRJ256
 * before it is written. load reads the header first, which fills m_version and m_kind. It rejects
 * versions that are too low, then dispatches on m_kind to restore the common data and the matching
 * kind file, and returns a LOAD_RESULT code. Call initialize before any save, because creating a
 * file in a missing folder throws and the save is then discarded.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using proto;

public sealed class SaveDataMgr : TSingleton<SaveDataMgr>
{
	/// <summary>
	/// Subfolder of Application.persistentDataPath that holds every save file.
	/// </summary>
	static readonly string SAVE_FOLDER_NAME = "save"; 
	/// <summary>
	/// Only the header file decides whether a save exists (see isExistSaveData); the other names
	/// are the common file and one file per session kind.
	/// </summary>
	static readonly string SAVE_HEADER_FILE_NAME = "sh.txt";
	static readonly string SAVE_COMMON_FILE_NAME = "cm.txt";
	static readonly string SAVE_EXPLORE_FILE_NAME = "ex.txt";
	static readonly string SAVE_SOLOBATTLE_FILE_NAME = "sb.txt";
	static readonly string SAVE_TEAMBATTLE_FILE_NAME = "tb.txt";
	static readonly string SAVE_PVP_FILE_NAME = "pv.txt";
	/// <summary>
	/// Written into every header. With both this and SAVE_DATA_LOWVERSION at 100, a stored version
	/// of 99 fails with E_VERSION, while 100 or any higher value passes.
	/// </summary>
	const int SAVE_DATA_VERSION = 100;
	const int SAVE_DATA_LOWVERSION = 100;		// 対応する最低バージョン
	/// <summary>
	/// Kind of session recorded in the header. EXPLORE to PVP share their numbers with the S_ codes
	/// of LOAD_RESULT, and _loadHeader turns the stored value back into this enum through
	/// Global.parseEnum on its string form.
	/// </summary>
	enum SAVE_DATA_KIND
	{
		EXPLORE = 0,
		SOLOBATTLE,
		TEAMBATTLE,
		PVP,
		NONE = -1
	}
	/// <summary>
	/// Holds -1 until _loadHeader has read a header.
	/// </summary>
	int m_version = -1;
	/// <summary>
	/// Set by _loadHeader; load dispatches on it, and NONE or any unlisted value ends in E_KIND.
	/// </summary>
	SAVE_DATA_KIND m_kind = SAVE_DATA_KIND.NONE;
	/// <summary>
	/// Non-negative values report which kind of save was restored; negative values name the step
	/// that failed.
	/// </summary>
	public enum LOAD_RESULT
	{
		S_EXPLORE = 0,
		S_SOLOBATTLE,
		S_TEAMBATTLE,
		S_PVP,
		E_EMPTY	= -1,
		E_HEADER = -2,
		E_VERSION = -3,
		E_KIND = -4,
		E_COMMON = -5,
		E_DATA = -6,
	}

	/// <summary>
	/// CreateDirectory does nothing when the folder already exists. The method returns true unless
	/// CreateDirectory throws.
	/// </summary>
	public bool initialize()
	{
		System.IO.Directory.CreateDirectory(_getDirectoryPath());//フォルダがなかったら作る
		return true;
	}
	
	/// <summary>
	/// Runs header, common and explore writes in that order. An exception from any step is logged,
	/// and the three files of this kind are deleted, so a later load fails with E_HEADER instead of
	/// reading a partial set.
	/// </summary>
	public void saveExplore()
	{
		try
		{
			_saveHeader(SAVE_DATA_KIND.EXPLORE);
			_saveCommon();
			_saveExplore();
		}
		catch (System.Exception e)
		{
			Debug.LogError("saveExplore: " + e.Message);

			string[] files = { SAVE_HEADER_FILE_NAME, SAVE_COMMON_FILE_NAME, SAVE_EXPLORE_FILE_NAME };
			_deleteSaveData(files);
		}
	}
	/// <summary>
	/// Same order and failure cleanup as saveExplore, with the header tagged SOLOBATTLE.
	/// </summary>
	public void saveSoloBattle()
	{
		try
		{
			_saveHeader(SAVE_DATA_KIND.SOLOBATTLE);
			_saveCommon();
			_saveSoloBattle();
		}
		catch (System.Exception e)
		{
			Debug.LogError("saveSoloBattle: " + e.Message);

			string[] files = { SAVE_HEADER_FILE_NAME, SAVE_COMMON_FILE_NAME, SAVE_SOLOBATTLE_FILE_NAME };
			_deleteSaveData(files);
		}
	}
	/// <summary>
	/// Same order and failure cleanup as saveExplore, with the header tagged TEAMBATTLE.
	/// </summary>
	public void saveTeamBattle()
	{
		try
		{
			_saveHeader(SAVE_DATA_KIND.TEAMBATTLE);
			_saveCommon();
			_saveTeamBattle();
		}
		catch (System.Exception e)
		{
			Debug.LogError("saveTeamBattle: " + e.Message);

			string[] files = { SAVE_HEADER_FILE_NAME, SAVE_COMMON_FILE_NAME, SAVE_TEAMBATTLE_FILE_NAME };
			_deleteSaveData(files);
		}
	}
	/// <summary>
	/// Same order and failure cleanup as saveExplore, with the header tagged PVP.
	/// </summary>
	public void savePvP()
	{
		try
		{
			_saveHeader(SAVE_DATA_KIND.PVP);
			_saveCommon();
			_savePvP();
		}
		catch (System.Exception e)
		{
			Debug.LogError("savePvPBattle: " + e.Message);

			string[] files = { SAVE_HEADER_FILE_NAME, SAVE_COMMON_FILE_NAME, SAVE_PVP_FILE_NAME };
			_deleteSaveData(files);
		}
	}
	/// <summary>
	/// The header is read first because m_kind decides which kind file comes next. Common data is
	/// restored before the kind file, so on E_DATA the user, card and deck state has already been
	/// replaced. Example: version 100, kind TEAMBATTLE, a readable common file and a missing kind
	/// file give E_DATA. There is no try block, so an exception raised while reading or converting
	/// reaches the caller.
	/// </summary>
	public LOAD_RESULT load()
	{
		if (!_loadHeader()) return LOAD_RESULT.E_HEADER;
		if (!_isValidVersion()) return LOAD_RESULT.E_VERSION;

		switch (m_kind)
		{
		case SAVE_DATA_KIND.EXPLORE:
			if (!_loadCommon()) return LOAD_RESULT.E_COMMON;
			if (!_loadExplore()) return LOAD_RESULT.E_DATA;
			return LOAD_RESULT.S_EXPLORE;

		case SAVE_DATA_KIND.SOLOBATTLE:
			if (!_loadCommon()) return LOAD_RESULT.E_COMMON;
			if (!_loadSoloBattle()) return LOAD_RESULT.E_DATA;
			return LOAD_RESULT.S_SOLOBATTLE;

		case SAVE_DATA_KIND.TEAMBATTLE:
			if (!_loadCommon()) return LOAD_RESULT.E_COMMON;
			if (!_loadTeamBattle()) return LOAD_RESULT.E_DATA;
			return LOAD_RESULT.S_TEAMBATTLE;

        case SAVE_DATA_KIND.PVP:
			if( !_loadCommon() ) return LOAD_RESULT.E_COMMON;
			if( !_loadPvP() ) return LOAD_RESULT.E_DATA;
			return LOAD_RESULT.S_PVP;
		}
		// Reached when m_kind is NONE or any value the switch does not list.
		return LOAD_RESULT.E_KIND;
	}
    /// <summary>
    /// Deletes each listed file that exists; when none exist it does nothing.
    /// </summary>
    public void deleteSaveData()
    {
        string[] files = { 
			SAVE_HEADER_FILE_NAME, SAVE_COMMON_FILE_NAME, SAVE_EXPLORE_FILE_NAME, 
			SAVE_SOLOBATTLE_FILE_NAME, SAVE_TEAMBATTLE_FILE_NAME 
		};

		for (int i = 0; i < files.Length; i++)
		{
			if (!_isExistSaveData(files[i])) continue;
			FileInfo fi = new FileInfo(_getFilePath(files[i]));
			fi.Delete();
		}
    }
	/// <summary>
	/// Only the header file is checked, so a header without its other files still counts as a save.
	/// </summary>
	public bool isExistSaveData()
	{
		return _isExistSaveData(SAVE_HEADER_FILE_NAME);
	}

	/// <summary>
	/// Passes any version at or above SAVE_DATA_LOWVERSION; there is no upper bound.
	/// </summary>
	private bool _isValidVersion()
	{
		return m_version < SAVE_DATA_LOWVERSION ? false : true;
	}
	private bool _isExistSaveData(string file_name)
	{
		return File.Exists(_getFilePath(file_name)) ? true : false;
	}
    /// <summary>
    /// Builds the path with '/' separators under Application.persistentDataPath.
    /// </summary>
    private string _getDirectoryPath()
    {
		return Application.persistentDataPath + "/" + SAVE_FOLDER_NAME;
    }
    private string _getFilePath(string file_name)
    {
		return _getDirectoryPath() + "/" + file_name;
    }
	/// <summary>
	/// CreateText creates the file or overwrites it from the start, so each save replaces that
	/// file's previous content. The using block closes the writer, so the text is on disk before
	/// the next file is written.
	/// </summary>
	private void _save(string file_name, string str)
	{
		FileInfo fi = new FileInfo(_getFilePath(file_name));
		//ファイルのポインタ作成
		using (StreamWriter sw = fi.CreateText())
		{
			sw.Write(AES2.EncryptRJ256(str));
		}
	}
	/// <summary>
	/// Returns null when the file is missing, and every caller turns that into false. Otherwise it
	/// reads the whole file and applies AES2.DecryptRJ256, the counterpart of the call in _save.
	/// </summary>
	private string _load(string file_name)
	{
		if (!_isExistSaveData(file_name)) return null;

		FileInfo fi = new FileInfo(_getFilePath(file_name));
		string str = string.Empty;
		//ファイルから情報を取得
		using (StreamReader sr = new StreamReader(fi.OpenRead()))
		{
			str = AES2.DecryptRJ256(sr.ReadToEnd());
		}
		return str;
	}

	/// <summary>
	/// The header JSON holds only two values; for example, a solo battle save stores version 100
	/// and kind SOLOBATTLE.
	/// </summary>
	private void _saveHeader(SAVE_DATA_KIND kind)
	{
		Dictionary<string, object> root = new Dictionary<string, object>();
		root.Add("version", SAVE_DATA_VERSION);
		root.Add("kind", kind);

		string json = MiniJSON.Json.Serialize(root);
		_save(SAVE_HEADER_FILE_NAME, json);
	}
	/// <summary>
	/// Returns false only when the header file is missing. On success it overwrites m_version and
	/// m_kind, which load checks right after.
	/// </summary>
	private bool _loadHeader()
	{
		string json = _load(SAVE_HEADER_FILE_NAME);
		if (json == null) return false;

		// The content is read as a JSON object, and both keys are used without checks.
		IDictionary root = MiniJSON.Json.Deserialize(json) as IDictionary;
		m_version 	= System.Convert.ToInt32(root["version"]);
		m_kind		= (SAVE_DATA_KIND)Global.parseEnum(typeof(SAVE_DATA_KIND), root["kind"].ToString(), null);
		return true;
	}
	/// <summary>
	/// Snapshots user info from GameMgr and, when a CardMgr instance exists, its cards, decks and
	/// selected deck into one JSON tree. Arrays that are null or empty are left out entirely rather
	/// than written as empty lists, and _loadCommon treats an absent list the same way.
	/// </summary>
	private void _saveCommon()
	{
		Dictionary<string, object> root = new Dictionary<string, object>();
		GameMgr mgr = TSingleton<GameMgr>.getInstance;
		CardMgr card_mgr = ServiceLocator<CardMgr>.getInstance;

		UserInfo ui	= mgr.user_info;
		Dictionary<string, object> userinfo = new Dictionary<string, object>();
		root.Add("userinfo", userinfo);
		userinfo.Add("userid", ui.userid);
		userinfo.Add("name", ui.name);
		userinfo.Add("first_arthur_type", ui.first_arthur_type);
		userinfo.Add("arthur_rank", ui.arthur_rank);
		userinfo.Add("lv", ui.lv);
		userinfo.Add("exp", ui.exp);
		userinfo.Add("now_lv_exp", ui.now_lv_exp);
		userinfo.Add("next_lv_exp", ui.next_lv_exp);
		userinfo.Add("fame", ui.fame);
		userinfo.Add("leader_card_uniqid", ui.leader_card_uniqid);
		userinfo.Add("leader_cardid", ui.leader_cardid);
		userinfo.Add("comment", ui.comment);
		userinfo.Add("ap", ui.ap);
		userinfo.Add("ap_max", ui.ap_max);
		userinfo.Add("ap_next_sec", ui.ap_next_sec);
		userinfo.Add("ap_heal_sec", ui.ap_heal_sec);
		userinfo.Add("bp", ui.bp);
		userinfo.Add("bp_max", ui.bp_max);
		userinfo.Add("bp_next_sec", ui.bp_next_sec);
		userinfo.Add("bp_heal_sec", ui.bp_heal_sec);
		userinfo.Add("card_max_extend", ui.card_max_extend);
		userinfo.Add("card_num", ui.card_num);
		userinfo.Add("card_max", ui.card_max);
		userinfo.Add("friend_max", ui.friend_max);
		userinfo.Add("friend_max_extend", ui.friend_max_extend);
		userinfo.Add("gold", ui.gold);
		userinfo.Add("fp", ui.fp);
		userinfo.Add("coin", ui.coin);
		userinfo.Add("coin_free", ui.coin_free);
		userinfo.Add("enter_state", ui.enter_state);
		userinfo.Add("navi_type", ui.navi_type);
		userinfo.Add("inviteid", ui.inviteid);
		userinfo.Add("premium_service_grade", ui.premium_service_grade);
		// The jobs key is written only when there is at least one job, and each job keeps its four
		// stats.
		if (ui.jobs != null && ui.jobs.Length > 0)
		{
			List<object> jobInfoList = new List<object>(ui.jobs.Length);
			userinfo.Add("jobs", jobInfoList);
			for (int i = 0; i < ui.jobs.Length; i++)
			{
				JobInfo ji = ui.jobs[i];
				Dictionary<string, object> data = new Dictionary<string, object>();
				jobInfoList.Add(data);
				data.Add("hp", ji.hp);
				data.Add("atkp", ji.atkp);
				data.Add("intp", ji.intp);
				data.Add("mndp", ji.mndp);
			}
		}


		// Without a CardMgr instance, the cardinfo, deckinfo and selectdeck keys are all left out.
		if (card_mgr != null)
		{
			CardInfo[] cards = card_mgr.cards;
			if (cards != null && cards.Length > 0)
			{
				List<object> cardInfoList = new List<object>(cards.Length);
				root.Add("cardinfo", cardInfoList);
				for (int i = 0; i < cards.Length; i++)
				{
					CardInfo ci = cards[i];
					Dictionary<string, object> data = new Dictionary<string, object>();
					cardInfoList.Add(data);
					data.Add("uniqid", ci.uniqid);
					data.Add("cardid", ci.cardid);
					data.Add("lv", ci.lv);
					data.Add("lv_max", ci.lv_max);
					data.Add("exp", ci.exp);
					data.Add("love", ci.love);
					// skill_lv is left out for a card with no skill levels, so on load that card
					// keeps the CardInfo default for the field.
					if (ci.skill_lv != null && ci.skill_lv.Length > 0)
					{
						List<short> skillList = new List<short>(ci.skill_lv.Length);
						data.Add("skill_lv", skillList);
						for (int j = 0; j < ci.skill_lv.Length; j++)
						{
							skillList.Add(ci.skill_lv[j]);
						}
					}
					data.Add("hp", ci.hp);
					data.Add("atkp", ci.atkp);
					data.Add("intp", ci.intp);
					data.Add("mndp", ci.mndp);
					data.Add("next_lv_exp", ci.next_lv_exp);
					data.Add("now_lv_exp", ci.now_lv_exp);
					data.Add("add_exp", ci.add_exp);
					data.Add("base_add_price", ci.base_add_price);
					data.Add("is_lock", ci.is_lock);
					data.Add("create_time", ci.create_time);
					// Only hp and atkp of each passive entry are kept.
					if (ci.passive != null && ci.passive.Length > 0)
					{
						List<object> passiveList = new List<object>(ci.passive.Length);
						data.Add("passive", passiveList);
						for (int j = 0; j < ci.passive.Length; j++)
						{
							PassiveInfo pi = ci.passive[j];
							Dictionary<string, object> passiveData = new Dictionary<string, object>();
							passiveList.Add(passiveData);
							passiveData.Add("hp", pi.hp);
							passiveData.Add("atkp", pi.atkp);
						}
					}
				}
			}

			DeckInfo[] decks = card_mgr.decks;
			if (decks != null && decks.Length > 0)
			{
				List<object> deckInfoList = new List<object>(decks.Length);
				root.Add("deckinfo", deckInfoList);
				for (int i = 0; i < decks.Length; i++)
				{
					DeckInfo di = decks[i];
					Dictionary<string, object> data = new Dictionary<string, object>();
					deckInfoList.Add(data);
					data.Add("arthur_type", di.arthur_type);
					data.Add("idx", di.idx);
					data.Add("job_type", di.job_type);
					data.Add("leader_card_idx", di.leader_card_idx);
					// card_uniqid is left out for a deck with no cards; on load it keeps the
					// DeckInfo default.
					if (di.card_uniqid != null && di.card_uniqid.Length > 0)
					{
						List<long> uniqList = new List<long>(di.card_uniqid.Length);
						data.Add("card_uniqid", uniqList);
						for (int j = 0; j < di.card_uniqid.Length; j++)
						{
							uniqList.Add(di.card_uniqid[j]);
						}
					}
					data.Add("name", di.name);
					data.Add("is_active", di.is_active);
					data.Add("is_rental", di.is_rental);
					data.Add("deck_rank", di.deck_rank);
				}
			}

			// selectdeck is written whenever a CardMgr exists, even with no cards or decks.
			Dictionary<string, object> selectdeck = new Dictionary<string, object>();
			root.Add("selectdeck", selectdeck);
			selectdeck.Add("select_deck_arthur_type", card_mgr.select_deck_arthur_type);
			selectdeck.Add("select_deck_arthur_type_idx", card_mgr.select_deck_arthur_type_idx);
		}

		string json = MiniJSON.Json.Serialize(root);
		_save(SAVE_COMMON_FILE_NAME, json);
	}
	/// <summary>
	/// Rebuilds UserInfo, cards, decks and the selected deck from the common file, then hands them
	/// to GameMgr and CardMgr. All values are parsed before either manager is touched, so a
	/// conversion exception leaves both unchanged.
	/// </summary>
	private bool _loadCommon()
	{
		string json = _load(SAVE_COMMON_FILE_NAME);
		if (json == null) return false;

		IDictionary root = MiniJSON.Json.Deserialize(json) as IDictionary;

		GameMgr mgr = TSingleton<GameMgr>.getInstance;
		CardMgr card_mgr = ServiceLocator<CardMgr>.getInstance;
		UserInfo user_info = null;
		CardInfo[] cards = null;
		DeckInfo[] decks = null;
		// These stay -1 when the file has no selectdeck entry, as when it was saved without a
		// CardMgr.
		sbyte select_arthur_type = -1;
		sbyte select_arthur_idx = -1;

		// _saveCommon always writes userinfo, so it is read here without a null check.
		IDictionary dic = root["userinfo"] as IDictionary;
		user_info 						= new UserInfo();
		user_info.userid				= System.Convert.ToInt32(dic["userid"]);
		user_info.name					= (string)dic["name"];
		user_info.first_arthur_type		= System.Convert.ToSByte(dic["first_arthur_type"]);
		user_info.arthur_rank			= System.Convert.ToInt32(dic["arthur_rank"]);
		user_info.lv					= System.Convert.ToInt32(dic["lv"]);
		user_info.exp					= System.Convert.ToInt32(dic["exp"]);
		user_info.now_lv_exp			= System.Convert.ToInt32(dic["now_lv_exp"]);
		user_info.next_lv_exp			= System.Convert.ToInt32(dic["next_lv_exp"]);
		user_info.fame					= System.Convert.ToInt32(dic["fame"]);
		user_info.leader_card_uniqid	= System.Convert.ToInt64(dic["leader_card_uniqid"]);
		user_info.leader_cardid			= System.Convert.ToInt32(dic["leader_cardid"]);
		user_info.comment				= (string)dic["comment"];
		user_info.ap					= System.Convert.ToInt32(dic["ap"]);
		user_info.ap_max				= System.Convert.ToInt32(dic["ap_max"]);
		user_info.ap_next_sec			= System.Convert.ToInt32(dic["ap_next_sec"]);
		user_info.ap_heal_sec			= System.Convert.ToInt32(dic["ap_heal_sec"]);
		user_info.bp					= System.Convert.ToInt32(dic["bp"]);
		user_info.bp_max				= System.Convert.ToInt32(dic["bp_max"]);
		user_info.bp_next_sec			= System.Convert.ToInt32(dic["bp_next_sec"]);
		user_info.bp_heal_sec			= System.Convert.ToInt32(dic["bp_heal_sec"]);
		user_info.card_max_extend		= System.Convert.ToInt32(dic["card_max_extend"]);
		user_info.card_num				= System.Convert.ToInt32(dic["card_num"]);
		user_info.card_max				= System.Convert.ToInt32(dic["card_max"]);
		user_info.friend_max			= System.Convert.ToInt32(dic["friend_max"]);
		user_info.friend_max_extend		= System.Convert.ToInt32(dic["friend_max_extend"]);
		user_info.gold					= System.Convert.ToInt32(dic["gold"]);
		user_info.fp					= System.Convert.ToInt32(dic["fp"]);
		user_info.coin					= System.Convert.ToInt32(dic["coin"]);
		user_info.coin_free				= System.Convert.ToInt32(dic["coin_free"]);
		user_info.enter_state 			= System.Convert.ToSByte(dic["enter_state"]);
		user_info.navi_type 			= System.Convert.ToSByte(dic["navi_type"]);
		user_info.inviteid				= (string)dic["inviteid"];
		user_info.premium_service_grade	= System.Convert.ToSByte(dic["premium_service_grade"]);
		// An absent or empty jobs list leaves user_info.jobs unset.
		IList list1 = dic["jobs"] as IList;
		if (list1 != null && list1.Count > 0)
		{
			user_info.jobs = new JobInfo[list1.Count];
			for (int i = 0; i < list1.Count; i++)
			{
				IDictionary tmp = (IDictionary)list1[i];
				JobInfo job_info = new JobInfo();
				job_info.hp = System.Convert.ToInt32(tmp["hp"]);
				job_info.atkp = System.Convert.ToInt32(tmp["atkp"]);
				job_info.intp = System.Convert.ToInt32(tmp["intp"]);
				job_info.mndp = System.Convert.ToInt32(tmp["mndp"]);
				user_info.jobs[i] = job_info;
			}
		}

		// cards stays null when the list is absent or empty, and that null is passed on to
		// restoration.
		IList list = root["cardinfo"] as IList;
		if (list != null && list.Count > 0)
		{
			cards = new CardInfo[list.Count];
			for (int i = 0; i < list.Count; i++)
			{
				CardInfo c = new CardInfo();
				IDictionary dic_elem = list[i] as IDictionary;
				c.uniqid 	= System.Convert.ToInt64(dic_elem["uniqid"]);
				c.cardid 	= System.Convert.ToInt32(dic_elem["cardid"]);
				c.lv 		= System.Convert.ToInt32(dic_elem["lv"]);
				c.lv_max 	= System.Convert.ToInt32(dic_elem["lv_max"]);
				c.exp 		= System.Convert.ToInt32(dic_elem["exp"]);
				c.love 		= System.Convert.ToInt32(dic_elem["love"]);
				IList skillList = dic_elem["skill_lv"] as IList;
				if (skillList != null && skillList.Count > 0)
				{
					c.skill_lv = new short[skillList.Count];
					for( int s=0; s < skillList.Count; ++s )
					{
						c.skill_lv[s] = System.Convert.ToInt16( skillList[s] );
					}
				}
				c.hp 				= System.Convert.ToInt32(dic_elem["hp"]);
				c.atkp 				= System.Convert.ToInt32(dic_elem["atkp"]);
				c.intp 				= System.Convert.ToInt32(dic_elem["intp"]);
				c.mndp 				= System.Convert.ToInt32(dic_elem["mndp"]);
				c.next_lv_exp 		= System.Convert.ToInt32(dic_elem["next_lv_exp"]);
				c.now_lv_exp 		= System.Convert.ToInt32(dic_elem["now_lv_exp"]);
				c.add_exp 			= System.Convert.ToInt32(dic_elem["add_exp"]);
				c.base_add_price 	= System.Convert.ToInt32(dic_elem["base_add_price"]);
				c.is_lock 			= System.Convert.ToSByte(dic_elem["is_lock"]);
				c.create_time 		= System.Convert.ToInt32(dic_elem["create_time"]);
				IList passive = dic_elem["passive"] as IList;
				if (passive != null && passive.Count > 0)
				{
					c.passive = new PassiveInfo[passive.Count];
					for (int j = 0; j < passive.Count; j++)
					{
						PassiveInfo pi = new PassiveInfo();
						IDictionary passiveData = passive[j] as IDictionary;
						pi.hp = System.Convert.ToInt32(passiveData["hp"]);
						pi.atkp = System.Convert.ToInt32(passiveData["atkp"]);
						c.passive[j] = pi;
					}
				}
				cards[i] = c;
			}
		}

		// Same rule as cards: decks stays null when the list is missing or empty.
		IList list2 = root["deckinfo"] as IList;
		if (list2 != null && list2.Count > 0)
		{
			decks = new DeckInfo[list2.Count];
			for (int i = 0; i < list2.Count; i++)
			{
				DeckInfo d = new DeckInfo();
				IDictionary dic_elem = list2[i] as IDictionary;
				d.arthur_type = System.Convert.ToSByte(dic_elem["arthur_type"]);
				d.idx = System.Convert.ToSByte(dic_elem["idx"]);
				d.job_type = System.Convert.ToSByte(dic_elem["job_type"]);
				d.leader_card_idx = System.Convert.ToSByte(dic_elem["leader_card_idx"]);
				IList uniqList = dic_elem["card_uniqid"] as IList;
				if (uniqList != null && uniqList.Count > 0)
				{
					d.card_uniqid = new long[uniqList.Count];
					for (int j = 0; j < uniqList.Count; j++)
					{
						d.card_uniqid[j] = System.Convert.ToInt64(uniqList[j]);
					}
				}
				d.name = (string)dic_elem["name"];
				d.is_active = System.Convert.ToSByte(dic_elem["is_active"]);
				d.is_rental = System.Convert.ToSByte(dic_elem["is_rental"]);
				d.deck_rank = System.Convert.ToSByte(dic_elem["deck_rank"]);
				decks[i] = d;
			}
		}

		// A missing selectdeck keeps both selection values at -1.
		IDictionary selectdeck = root["selectdeck"] as IDictionary;
		if (selectdeck != null)
		{
			select_arthur_type = System.Convert.ToSByte(selectdeck["select_deck_arthur_type"]);
			select_arthur_idx = System.Convert.ToSByte(selectdeck["select_deck_arthur_type_idx"]);
		}

		// User info is not applied when GameMgr's getInstance is null. When CardMgr's getInstance
		// is null, the card data goes to the object from ServiceLocator<CardMgr>.Instance instead.
		if (mgr != null) mgr.setUserInfo(ref user_info);
		if (card_mgr != null)
		{
			card_mgr.restoration(ref cards, ref decks, select_arthur_type, select_arthur_idx);
		}
		else
		{
			card_mgr = ServiceLocator<CardMgr>.Instance;
			card_mgr.restoration(ref cards, ref decks, select_arthur_type, select_arthur_idx);
		}

		return true;
	}

	/// <summary>
	/// Stores only the arthur type, stage name and floor name of the current explore run. If
	/// Instance is null, the file holds an empty object.
	/// </summary>
	private void _saveExplore()
	{
		Dictionary<string, object> root = new Dictionary<string, object>();
		ExploreMgr exp = ServiceLocator<ExploreMgr>.Instance;
		if (exp != null)
		{
			ExploreMgr.ExploreExecuteData exec_data = exp.exec_data;
			root.Add("arthur_type", exec_data.enter_data.arthur_type);
			root.Add("stage_name", exec_data.stage_name);
			root.Add("floor_name", exec_data.floor_name);
		}

		string json = MiniJSON.Json.Serialize(root);
		_save(SAVE_EXPLORE_FILE_NAME, json);
	}
	/// <summary>
	/// Builds a fresh ExploreExecuteData instead of patching the current one, fills in the three
	/// saved values, and replaces exp.exec_data.
	/// </summary>
	private bool _loadExplore()
	{
		string json = _load(SAVE_EXPLORE_FILE_NAME);
		if (json == null) return false;

		IDictionary root = MiniJSON.Json.Deserialize(json) as IDictionary;
		ExploreMgr exp = ServiceLocator<ExploreMgr>.Instance;
		ExploreMgr.ExploreExecuteData exec_data = new ExploreMgr.ExploreExecuteData();
		exec_data.enter_data = new ExploreStartReceiveData();
		exec_data.enter_data.stage = new ExploreStageInfo();
		// Floors are allocated first because floors[0] is written below; every other floor keeps
		// its default fields.
		exec_data.enter_data.stage.floors = new ExploreFloorInfo[Const.EXPLORE_STAGE_FLOOR_MAX];
		for (int i = 0; i < Const.EXPLORE_STAGE_FLOOR_MAX; ++i)
		{
			exec_data.enter_data.stage.floors[i] = new ExploreFloorInfo();
		}
		exec_data.enter_data.arthur_type = System.Convert.ToSByte(root["arthur_type"]);
		exec_data.enter_data.stage.stage_name = (string)root["stage_name"];
		// The saved floor name always goes onto the first floor.
		exec_data.enter_data.stage.floors[0].floor_name = (string)root["floor_name"];

		exp.exec_data = exec_data;

		return true;
	}
	/// <summary>
	/// Copies the boss name, progress, input_cmds and enemy_dead_bits from ResultMgr.temp_info.
	/// Both arrays are read for their Length, so they must be non-null whenever ResultMgr exists.
	/// </summary>
	private void _saveSoloBattle()
	{
		Dictionary<string, object> root = new Dictionary<string, object>();
		ResultMgr mgr = TSingleton<ResultMgr>.getInstance;
		if (mgr != null)
		{
			root.Add("boss_name", mgr.temp_info.boss_name);
			root.Add("progress", mgr.temp_info.progress);
			List<string> list = new List<string>(mgr.temp_info.input_cmds.Length);
			root.Add("input_cmds", list);
			for (int i = 0; i < mgr.temp_info.input_cmds.Length; i++)
			{
				list.Add(mgr.temp_info.input_cmds[i]);
			}

			List<int> list2 = new List<int>(mgr.temp_info.enemy_dead_bits.Length);
			root.Add("enemy_dead_bits", list2);
			for (int i = 0; i < mgr.temp_info.enemy_dead_bits.Length; i++)
			{
				list2.Add(mgr.temp_info.enemy_dead_bits[i]);
			}
		}

		string json = MiniJSON.Json.Serialize(root);
		_save(SAVE_TEAMBATTLE_FILE_NAME, json);
	}
	/// <summary>
	/// Overwrites temp_info fields with the saved values. A missing or empty array in the file
	/// leaves the current temp_info array untouched.
	/// </summary>
	private bool _loadSoloBattle()
	{
		string json = _load(SAVE_TEAMBATTLE_FILE_NAME);
		if (json == null) return false;

		// When getInstance is null, the object from Instance is initialized before temp_info is
		// accessed below.
		if (TSingleton<ResultMgr>.getInstance == null) TSingleton<ResultMgr>.Instance.initialize();
		IDictionary root = MiniJSON.Json.Deserialize(json) as IDictionary;

		ResultMgr resMgr = TSingleton<ResultMgr>.getInstance;
		resMgr.temp_info.boss_name = (string)root["boss_name"];
		resMgr.temp_info.progress = System.Convert.ToInt32(root["progress"]);
		IList input_cmds = root["input_cmds"] as IList;
		if (input_cmds != null && input_cmds.Count > 0)
		{
			resMgr.temp_info.input_cmds = new string[input_cmds.Count];
			for (int i = 0; i < input_cmds.Count; i++)
			{
				resMgr.temp_info.input_cmds[i] = (string)input_cmds[i];
			}
		}
		IList enemy_dead_bits = root["enemy_dead_bits"] as IList;
		if (enemy_dead_bits != null && enemy_dead_bits.Count > 0)
		{
			resMgr.temp_info.enemy_dead_bits = new int[enemy_dead_bits.Count];
			for (int i = 0; i < enemy_dead_bits.Count; i++)
			{
				resMgr.temp_info.enemy_dead_bits[i] = System.Convert.ToInt32(enemy_dead_bits[i]);
			}
		}
		return true;
	}


	/// <summary>
	/// Keeps only the room id and boss name from temp_info.
	/// </summary>
	private void _saveTeamBattle()
	{
		Dictionary<string, object> root = new Dictionary<string, object>();
		ResultMgr mgr = TSingleton<ResultMgr>.getInstance;
		if (mgr != null)
		{
			root.Add("room_id", mgr.temp_info.room_id);
			root.Add("boss_name", mgr.temp_info.boss_name);
		}

		string json = MiniJSON.Json.Serialize(root);
		_save(SAVE_TEAMBATTLE_FILE_NAME, json);
	}
	/// <summary>
	/// Uses the same ResultMgr setup as _loadSoloBattle and reads room_id back as a 64-bit value.
	/// </summary>
	private bool _loadTeamBattle()
	{
		string json = _load(SAVE_TEAMBATTLE_FILE_NAME);
		if (json == null) return false;

		if (TSingleton<ResultMgr>.getInstance == null) TSingleton<ResultMgr>.Instance.initialize();
		IDictionary root = MiniJSON.Json.Deserialize(json) as IDictionary;

		ResultMgr resMgr = TSingleton<ResultMgr>.getInstance;
		resMgr.temp_info.room_id = System.Convert.ToInt64(root["room_id"]);
		resMgr.temp_info.boss_name = (string)root["boss_name"];
		return true;
	}

	/// <summary>
	/// Records the battle id, the win flag and the input commands. input_cmds must be non-null
	/// whenever ResultMgr exists.
	/// </summary>
	private void _savePvP()
	{
		Dictionary<string, object> root = new Dictionary<string, object>();
		ResultMgr mgr = TSingleton<ResultMgr>.getInstance;
		if( mgr != null )
		{
			root.Add("battle_id", mgr.temp_info.battle_id);
			root.Add("is_win", mgr.temp_info.is_win);
			List<string> list = new List<string>(mgr.temp_info.input_cmds.Length);
			root.Add("input_cmds", list);
			for (int i = 0; i < mgr.temp_info.input_cmds.Length; i++)
			{
				list.Add(mgr.temp_info.input_cmds[i]);
			}
		}
		string json = MiniJSON.Json.Serialize(root);
		_save(SAVE_PVP_FILE_NAME, json);
	}
	/// <summary>
	/// Uses the same ResultMgr setup as _loadSoloBattle. A missing or empty input_cmds list keeps
	/// the existing array.
	/// </summary>
	private bool _loadPvP()
	{
		string json = _load(SAVE_PVP_FILE_NAME);
		if( json == null ) return false;

		if (TSingleton<ResultMgr>.getInstance == null) TSingleton<ResultMgr>.Instance.initialize();
		IDictionary root = MiniJSON.Json.Deserialize(json) as IDictionary;

		ResultMgr resMgr = TSingleton<ResultMgr>.getInstance;
		resMgr.temp_info.battle_id = System.Convert.ToInt32(root["battle_id"]);
		resMgr.temp_info.is_win = System.Convert.ToBoolean(root["is_win"]);
		IList input_cmds = root["input_cmds"] as IList;
		if (input_cmds != null && input_cmds.Count > 0)
		{
			resMgr.temp_info.input_cmds = new string[input_cmds.Count];
			for (int i = 0; i < input_cmds.Count; i++)
			{
				resMgr.temp_info.input_cmds[i] = (string)input_cmds[i];
			}
		}
		return true;
	}
	/// <summary>
	/// Removes each named file that exists and logs every deletion at error level; missing files
	/// are skipped.
	/// </summary>
	private void _deleteSaveData(string[] files)
	{
		foreach (string file in files)
		{
			if (File.Exists(_getFilePath(file)))
			{
			    Debug.LogError("Delete Save Data: " + file);
			    File.Delete(_getFilePath(file));
			}
		}
	}
}
