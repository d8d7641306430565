/*
 * Holds buff icon rows and finds the icon for a buff by exact buff, parameter mask and attribute
 * mask, with -1 acting as a wildcard on the four extra parameters. The loader converts enum names
 * in the CSV into single-bit masks, and callers must pass masks in the same form.
 */
using UnityEngine;

//=======================================================
// バフアイコンCSVデータクラス
//=======================================================
public class BuffIconCsvData
{
	public BATTLE_BUFF battle_buff;
	/// <summary>
	/// Mask built by the loader: 0 when parsing yields -1, otherwise 1 shifted by the parameter's
	/// enum value.
	/// </summary>
	public int param_flag = 0;
	/// <summary>
	/// Mask: 1 when parsing yields -1, otherwise 1 shifted by the attribute's enum value, so an
	/// empty cell gives the same mask as attribute value 0.
	/// </summary>
	public int attr_flag = 0;
	/// <summary>
	/// Four extra values read in order; -1 means any value.
	/// </summary>
	public int[] buff_params = new int[4];
	public int icon_id = -1;

	public bool isEqual(BATTLE_BUFF _battle_buff, int _param_flag, int _attr_flag, int[] _buff_params)
	{
		if( _battle_buff != battle_buff ) {
			return (false);
		}
		if( _param_flag != param_flag ) {
			return (false);
		}
		if( _attr_flag != attr_flag ) {
			return (false);
		}
		for( int i = 0; i < _buff_params.Length; i++ ) {
			// A position is compared only when neither side is -1. A caller passing [5, -1, ...]
			// matches a row holding [-1, 7, ...] on those positions.
			if( _buff_params[i] != -1 && buff_params[i] != -1 && _buff_params[i] != buff_params[i] ) {
				return (false);
			}
		}
		return (true);
	}
}

//=======================================================
// バフアイコンCSVデータ管理クラス
//=======================================================
public class BuffIconDataContainer : DataContainerBase<BuffIconDataContainer, BuffIconCsvData>
{
	// BuffIcon CSVファイルパス
	static readonly string BUFF_ICON_DATA_CSV_FILE_PATH = "Container/icon/buff_icon.csv";

	// バフアイコンデータ
	public BuffIconCsvData getBuffIconCsvData(BATTLE_BUFF battle_buff, int param_flag, int attr_flag, int[] buff_params)
	{
		for (int i = 0; i < m_datacontainer.Count; i++)
		{
			BuffIconCsvData data = (BuffIconCsvData)m_datacontainer[i];

			// The first matching row in file order wins, so a row using -1 placed early shadows
			// more specific rows after it.
			if( data.isEqual(battle_buff, param_flag, attr_flag, buff_params) ) {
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
		prevLoadCsvData(BUFF_ICON_DATA_CSV_FILE_PATH);
	}

	//--------------------------------------------------------------------------------------
	// CSVファイルロード処理
	//--------------------------------------------------------------------------------------
	protected override bool loadCsvData(TextAsset text_asset, string file_path)
	{
		CSV csv = new CSV();
		if( !csv.setData(text_asset, ',') ) {
			Dbg.LogWarning("not found buff_icon csv data!! file_path=" + BUFF_ICON_DATA_CSV_FILE_PATH);
			return (false);
		}

		while(!csv.isLineEnd())
		{
			string key = csv.popString("");
			if (key.CompareTo("") != 0 && key[0] != '#') {

				// バフアイコンデータ登録
				BuffIconCsvData data = new BuffIconCsvData();
				data.battle_buff = (BATTLE_BUFF)Global.parseEnum(typeof(BATTLE_BUFF), key, null);
				data.param_flag = Global.parseEnum2Int(typeof(SKILL_ROLE_BATTLE_PARAM), csv.popString(""), -1);
				// A parameter whose enum value is 2 becomes mask 4.
				data.param_flag = (data.param_flag == -1)? 0x00000000 : 1 << data.param_flag;
				data.attr_flag = Global.parseEnum2Int(typeof(ATTR), csv.popString(""), -1);
				data.attr_flag = (data.attr_flag == -1)? 1 : 1 << data.attr_flag;
				for( int i = 0; i < data.buff_params.Length; i++ ) {
					data.buff_params[i] = csv.popInt(-1);
				}
				data.icon_id = csv.popInt(-1);

				m_datacontainer.Add(data);
			}

			csv.nextLine();
		}
		return (true);
	}
}
