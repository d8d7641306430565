/*
 * Loads card evolution routes from CSV and looks them up by pre-evolution card id. Every row that
 * shares that id is grouped into one entry holding an array of evolution options. The parser calls
 * the lookup on the entries already loaded, so the grouping depends on each new entry being
 * appended to the base list as soon as its first row is read.
 */
using UnityEngine;

//=======================================================
// カード進化データCSVクラス
//=======================================================
public class CardEvoCsvData
{
	// 進化前カードID
	public int base_cardid;

	// 進化情報
	public EvoInfo[] evo_infos;

	//=====================================================
	// 進化情報
	//=====================================================
	public class EvoInfo
	{
		// 進化方向
		public EVOLUTION_TYPE type;

		// レベル引継ぎ
		public bool is_lv_takeover;

		// 金
		public int price;

		// 進化後カードID
		public int cardid;

		// 進化素材情報
		public MatInfo[] mat_infos;

		//=====================================================
		// 素材情報
		//=====================================================
		public struct MatInfo
		{
			// カードID
			public int cardid;
			// Fameカウント
			public int fame;
		}
	}
}

//=======================================================
// カード進化データ管理クラス
//=======================================================
public class CardEvoDataContainer : DataContainerBase<CardEvoDataContainer, CardEvoCsvData>
{
	// カード進化CSVファイルパス
	static readonly  string CARD_EVO_CSV_FILE_PATH        = "Container/card/card_evolution.csv";

	//--------------------------------------------------------------------------------------
	// カード_ID特定のCSVデータ返却
	//--------------------------------------------------------------------------------------
	public CardEvoCsvData getCardEvoCsvData(int id)
	{
		// Linear scan by base card id, returning the first match or null. It is also used during
		// loading to find an existing group.
		for (int i = 0; i < m_datacontainer.Count; i++)
		{
			CardEvoCsvData data = (CardEvoCsvData)m_datacontainer[i];

			if (data.base_cardid == id) {
				return (data);
			}
		}

		// 見つからない場合はnull
		return (null);
	}

	//--------------------------------------------------------------------------------------
	// CSV毎の読み込み前処理(CSVファイル読み込み設定)
	//--------------------------------------------------------------------------------------
	protected override void prevLoadCsvData()
	{
		prevLoadCsvData(CARD_EVO_CSV_FILE_PATH);
	}

	//--------------------------------------------------------------------------------------
	// CSVファイルロード処理
	//--------------------------------------------------------------------------------------
	protected override bool loadCsvData(TextAsset text_asset, string file_path)
	{
		CSV.parser(text_asset, new CSV.onCsvParser(onCsvParser), ',');
		return (true);
	}

	//---------------------------------------------------------------------------
	// CardEvoCsvData CSVメソッド
	//---------------------------------------------------------------------------
	protected void onCsvParser(CSV csv)
	{
		string key = csv.popString("");
		if (key.CompareTo("") != 0 && key[0] != '#') {

			int base_cardid = Global.parseInt(key, 0);
			// Rows need not be adjacent: two rows keyed 100 anywhere in the file end up as
			// evo_infos[0] and [1] in file order.
			CardEvoCsvData data = getCardEvoCsvData(base_cardid);

			// 新規追加かチェック
			if( data == null ) {
				// カードデータ登録
				data = new CardEvoCsvData();
				data.base_cardid = base_cardid;
				// A new entry starts with a one-element array filled from this row.
				data.evo_infos = new CardEvoCsvData.EvoInfo[1];
				CardEvoCsvData.EvoInfo evo_info = new CardEvoCsvData.EvoInfo();
				loadEvoInfoParam(csv, evo_info);
				data.evo_infos[0] = evo_info;

				m_datacontainer.Add(data);
			} else {
				// 進化情報追加
				int num = data.evo_infos.Length;
				// Array.Resize copies into a new array one element longer, and the new option goes
				// into the last slot, index num.
				System.Array.Resize<CardEvoCsvData.EvoInfo>(ref data.evo_infos, num + 1);
				CardEvoCsvData.EvoInfo evo_info = new CardEvoCsvData.EvoInfo();
				loadEvoInfoParam(csv, evo_info);
				data.evo_infos[ num ] = evo_info;
			}
		}
	}

	//-----------------------------------------------------
	// 進化情報読み込み
	//-----------------------------------------------------
	private void loadEvoInfoParam(CSV csv, CardEvoCsvData.EvoInfo evo_info)
	{
		// Column order after the key: evolution type (NORMAL fallback), level takeover flag,
		// price, resulting card id, then material pairs.
		evo_info.type = (EVOLUTION_TYPE)Global.parseEnum(typeof(EVOLUTION_TYPE), csv.popString(""), "NORMAL");
		// Any value of 1 or more counts as taking over the level; 0 and negatives do not.
		evo_info.is_lv_takeover = (csv.popInt(0) >= 1)? true : false;
		evo_info.price = csv.popInt(0);
		evo_info.cardid = csv.popInt(0);
		// There are always CARD_EVOLUTION_ADD_CARD_MAX material slots, each a card id and a fame
		// count, and every cell is read with 0 as fallback.
		evo_info.mat_infos = new CardEvoCsvData.EvoInfo.MatInfo[ (int)Const.CARD_EVOLUTION_ADD_CARD_MAX ];
		for( int j = 0; j < evo_info.mat_infos.Length; j++ ) {
			// MatInfo is a struct, so assigning through mat_infos[j] writes into the array element
			// itself.
			evo_info.mat_infos[j].cardid = csv.popInt(0);
			evo_info.mat_infos[j].fame = csv.popInt(0);
		}
	}
}
