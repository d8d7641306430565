/*
 * Loads label and format pairs from the battle voice CSV. It turns a label plus a character, or a
 * costume's voice, into a numeric voice ID by filling the format with a cast id and parsing the
 * result.
 */
using UnityEngine;

//=======================================================
// バトルボイスCSVデータクラス
//=======================================================
public class BattleVoiceCsvData
{
	// ラベル
	public string label = null;
	// フォーマット
	public string format = null;
}

//=======================================================
// バトルボイスCSVデータ管理クラス
//=======================================================
public class BattleVoiceCsvDataContainer : DataContainerBase<BattleVoiceCsvDataContainer, BattleVoiceCsvData>
{
	// バトルボイスCSVファイルパス
	static readonly  string BATTLE_VOICE_CSV_FILE_PATH        = "Container/sound/battle_voice.csv";

	//--------------------------------------------------------------------------------------
	// CSV毎の読み込み前処理(CSVファイル読み込み設定)
	//--------------------------------------------------------------------------------------
	protected override void prevLoadCsvData()
	{
		prevLoadCsvData(BATTLE_VOICE_CSV_FILE_PATH);
	}

	//--------------------------------------------------------------------------------------
	// CSVファイルロード処理
	//--------------------------------------------------------------------------------------
	protected override bool loadCsvData(TextAsset text_asset, string file_path)
	{
		CSV csv = new CSV();
		// A failed setData stops the load and reports false.
		if( !csv.setData(text_asset, ',') ) {
			Dbg.LogWarning("not found card csv data!! file_path=" + BATTLE_VOICE_CSV_FILE_PATH);
			return (false);
		}

		// nextLine runs for every line, including skipped comment and blank lines, so the loop
		// keeps advancing.
		while(!csv.isLineEnd())
		{
			string key = csv.popString("");
			if (key.CompareTo("") != 0 && key[0] != '#') {

				// バトルボイスデータ登録
				BattleVoiceCsvData data = new BattleVoiceCsvData();
				data.label					= key;
				data.format					= csv.popString("");
				m_datacontainer.Add(data);
			}

			csv.nextLine();
		}
		return (true);
	}

	//--------------------------------------------------------------------------------------
	// ラベルからバトルボイスIDを取得
	//--------------------------------------------------------------------------------------
	public int getBattleVoiceID(string label, ARTHUR_TYPE arthur_type, int costume_id)
	{
		if( label == null ) {
			return (0);
		}

		int cast_id = (int)arthur_type;
		// A non-zero costume_id replaces the character's enum value with the costume's voice_id,
		// but only when the costume container exists and knows the id.
		if( costume_id != 0 && TSingleton<CostumeContainer>.getInstance != null ) {
			CostumeCsvData costume_data = TSingleton<CostumeContainer>.getInstance.getData(costume_id);
			if( costume_data != null ) {
				cast_id = costume_data.voice_id;
			}
		}

		for( int i = 0; i < m_datacontainer.Count; i++ ) {
			if( m_datacontainer[i].label == label ) {
				// The first matching label wins. Its format gets cast_id as {0} and is parsed as
				// an int, so format "10{0}01" with cast_id 3 gives 10301. A result that is not an
				// integer makes int.Parse throw.
				return (int.Parse(string.Format(m_datacontainer[i].format, cast_id)));
			}
		}

		Dbg.LogWarning("Not Found BattleVoice ID !! " + label);
		// 0 is also returned for a null label, so callers cannot tell the two cases apart from the
		// value.
		return (0);
	}
}
