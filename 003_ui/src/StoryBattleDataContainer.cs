/*
 * Reads story battle rows into StoryBattleCsvData records and finds them by id. Each row lists
 * battle settings, end conditions, and a help card with one skill flag per turn, in a fixed column
 * order. Repeated ids are not merged; the lookup returns the first match and logs a warning when
 * there is none.
 */
using System;

/// <summary>
/// ストーリーモード戦闘用csvデータ.
/// </summary>
public class StoryBattleCsvData
{
	public class HelpCardInfo
	{
		public int card_id;
		public int card_lv;
		public BATTLE5_HELP_CARD_TARGET_TYPE target;
		/// <summary>
		/// Sized from the same constant the loader uses, so one flag column is read per slot.
		/// </summary>
		public bool[] is_skill_exec_turn = new bool[Const.BATTLE5_HELP_CARD_SKILL_EXEC_TURN_MAX];
	}
	/// <summary>
	/// A struct field of a class, so the loader can set data.endcondition.turn and the others in
	/// place.
	/// </summary>
	public struct EndCondition
	{
		public int turn;				//ターン経過でバトル終了
		public int enemy_hp_per;		//敵がこのHP%を下回るとバトル終了
		public bool is_user_hp_zero;	//本体がHP0になってもバトル終了
	}

	public int id;
	public bool is_3d;
	public int enemyparty_id;
	public int map3d_id;
	public int map2d_id;
	public int cost_initial;
	public int next_part_id;
	public EndCondition endcondition;
	/// <summary>
	/// Created with the record so the loader can set its fields directly.
	/// </summary>
	public HelpCardInfo helpcard_info = new HelpCardInfo();
}

/// <summary>
/// ストーリーモード戦闘用DataContainer.
/// </summary>
public class StoryBattleDataContainer : DataContainerBase<StoryBattleDataContainer, StoryBattleCsvData>
{
	//CSVファイル相対パス
	private static readonly string STORYBATTLE_CSV_FILE_PATH = "Container/story/story_battle.csv";

	//=============================================
	// 公開メソッド
	//=============================================

	public StoryBattleCsvData getStoryBattleCsvData(int id)
	{
		// Linear scan; the first row with the id wins, and a missing id logs a warning and returns
		// null.
		for (int i = 0; i < m_datacontainer.Count; ++i)
		{
			if (m_datacontainer[i].id == id)
				return m_datacontainer[i];
		}

		Dbg.LogWarning("Not Found StoryBattleID!! " + id);
		return null;
	}

	//=============================================
	// 非公開メソッド
	//=============================================
	private BATTLE5_HELP_CARD_TARGET_TYPE convStringToBattleMemberType( string str ) {
		// Any string not listed, a blank one included, gives ENEMY_RANDOM, the same as
		// "ENEMY_RANDOM" itself.
		switch( str ) {
		case "USER_RANDOM":
			return BATTLE5_HELP_CARD_TARGET_TYPE.USER_RANDOM;
		case "USER1":
			return BATTLE5_HELP_CARD_TARGET_TYPE.USER1;
		case "USER2":
			return BATTLE5_HELP_CARD_TARGET_TYPE.USER2;
		case "USER3":
			return BATTLE5_HELP_CARD_TARGET_TYPE.USER3;
		case "USER4":
			return BATTLE5_HELP_CARD_TARGET_TYPE.USER4;
		case "ENEMY_RANDOM":
			return BATTLE5_HELP_CARD_TARGET_TYPE.ENEMY_RANDOM;
		case "ENEMY1":
			return BATTLE5_HELP_CARD_TARGET_TYPE.ENEMY1;
		case "ENEMY2":
			return BATTLE5_HELP_CARD_TARGET_TYPE.ENEMY2;
		case "ENEMY3":
			return BATTLE5_HELP_CARD_TARGET_TYPE.ENEMY3;
		case "ENEMY4":
			return BATTLE5_HELP_CARD_TARGET_TYPE.ENEMY4;
		}
		return BATTLE5_HELP_CARD_TARGET_TYPE.ENEMY_RANDOM;
	}

	//=============================================
	// CSVファイルの読み込み.
	//=============================================
	protected override void prevLoadCsvData()
	{
		prevLoadCsvData(STORYBATTLE_CSV_FILE_PATH);
	}

	protected override bool loadCsvData(UnityEngine.TextAsset textAsset, string file_path)
	{
		CSV csv = new CSV();
		if (!csv.setData(textAsset))
		{
			Dbg.LogWarning("not found story_battle csv data!! file_path=" + STORYBATTLE_CSV_FILE_PATH);
			return false;
		}

		while (!csv.isLineEnd())
		{
			string first_param = csv.popString();
			if (first_param.CompareTo(string.Empty) != 0 && first_param[0] != '#')
			{
				StoryBattleCsvData data = new StoryBattleCsvData();

				// Columns are read strictly in order, so adding one shifts every read after it.
				data.id					= Global.parseInt(first_param);
				data.is_3d				= csv.popBool(true);	// 2
				data.enemyparty_id		= csv.popInt();			// 3
				data.map3d_id			= csv.popInt();			// 4
				data.map2d_id			= csv.popInt();			// 5
				data.cost_initial		= csv.popInt(-1);		// 6

				data.next_part_id		= csv.popInt();			// 7

				data.endcondition.turn				= csv.popInt();			// 8
				data.endcondition.enemy_hp_per		= csv.popInt();			// 9
				data.endcondition.is_user_hp_zero	= csv.popBool(false);	// 10
				
				// Help card columns come right after the end conditions: card id, level, target,
				// then the per-turn flags.
				data.helpcard_info.card_id			= csv.popInt();
				data.helpcard_info.card_lv			= csv.popInt();
				data.helpcard_info.target			= convStringToBattleMemberType(csv.popString());
				for(int i=0; i < Const.BATTLE5_HELP_CARD_SKILL_EXEC_TURN_MAX; ++i) {
					data.helpcard_info.is_skill_exec_turn[i] = csv.popBool(false);
				}

				m_datacontainer.Add(data);
			}

			csv.nextLine();
		}

		return true;
	}
}
