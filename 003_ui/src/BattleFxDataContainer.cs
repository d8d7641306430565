/*
 * Loads six effect tables from CSV and answers battle lookups that pick a visual effect for a
 * damage number, a heal amount, a buff, a buff removal, a buff effect or a buff's remaining count.
 * prevLoadCsvData registers the six paths, and loadCsvData switches on the same constants to hand
 * each file to its own row parser. Damage rows go to the base class list and the other five kinds
 * go to lists owned here. Every getter walks its list in the order rows were parsed and returns
 * the first row that matches, or null, so row order in each file decides which effect wins. Rows
 * without an fx name are never stored.
 */
using System.Collections.Generic;
using UnityEngine;

//=======================================================
// バトルエフェクトデータコンテナクラス
//=======================================================
public class BattleFxDataContainer : DataContainerBase<BattleFxDataContainer, DamageFxCsvData>
{
	// damage_fx CSVファイルパス
	const string DAMAGE_FX_DATA_CSV_FILE_PATH = "Container/effect/damage_fx.csv";
	// heal_fx CSVファイルパス
	const string HEAL_FX_DATA_CSV_FILE_PATH = "Container/effect/heal_fx.csv";
	// buff_fx CSVファイルパス
	const string BUFF_FX_DATA_CSV_FILE_PATH = "Container/effect/buff_fx.csv";
	// buff_release_fx CSVファイルパス
	const string BUFF_RELEASE_FX_DATA_CSV_FILE_PATH = "Container/effect/buff_release_fx.csv";
	// buff_effect_fx CSVファイルパス
	const string BUFF_EFFECT_FX_DATA_CSV_FILE_PATH = "Container/effect/buff_effect_fx.csv";
	// buff_effect_count_fx CSVファイルパス
	const string BUFF_EFFECT_COUNT_FX_DATA_CSV_FILE_PATH = "Container/effect/buff_effect_count_fx.csv";

	// 回復エフェクト格納データ
	protected List<HealFxCsvData> m_healfx_datacontainer = new List<HealFxCsvData>();

	// バフエフェクト格納データ
	protected List<BuffFxCsvData> m_bufffx_datacontainer = new List<BuffFxCsvData>();

	// バフ解除エフェクト格納データ
	protected List<BuffReleaseFxCsvData> m_buffreleasefx_datacontainer = new List<BuffReleaseFxCsvData>();

	// バフ効果エフェクト格納データ
	protected List<BuffEffectFxCsvData> m_buffeffectfx_datacontainer = new List<BuffEffectFxCsvData>();

	// バフ効果回数エフェクト格納データ
	protected List<BuffEffectCountFxCsvData> m_buffeffectcountfx_datacontainer = new List<BuffEffectCountFxCsvData>();

	//---------------------------------------------------------------------------
	// データクリア
	//---------------------------------------------------------------------------
	public override void clear()
	{
		// These five lists belong to this subclass, so they are emptied here as well as in
		// base.clear. The parsers only append, so a reload without clearing would keep old rows
		// ahead of new ones, and the first-match getters would keep returning the old rows.
		m_healfx_datacontainer.Clear();
		m_bufffx_datacontainer.Clear();
		m_buffreleasefx_datacontainer.Clear();
		m_buffeffectfx_datacontainer.Clear();
		m_buffeffectcountfx_datacontainer.Clear();
		base.clear();
	}

	//---------------------------------------------------------------------------
	// ダメージパラメータからエフェクトを取得
	//---------------------------------------------------------------------------
	public DamageFxCsvData getDamageFxCsvData(int val, int attr)
	{
		// CSV上で降順に並んでいるので、先頭から探す
		for (int i = 0; i < m_datacontainer.Count; i++)
		{
			DamageFxCsvData data = (DamageFxCsvData)m_datacontainer[i];

			// The first row whose threshold does not exceed val wins. With rows 1000, 500 and 0
			// for the same attr and val 700, the 1000 row fails and the 500 row is returned. attr
			// must match exactly, so a row stored with attr -1 only answers a caller that passes
			// -1.
			if( data.val <= val && data.attr == attr ) {
				return (data);
			}
		}

		// 見つからない場合はnull
		return (null);
	}

	//---------------------------------------------------------------------------
	// 回復パラメータからエフェクトを取得
	//---------------------------------------------------------------------------
	public HealFxCsvData getHealFxCsvData(int val)
	{
		// CSV上で降順に並んでいるので、先頭から探す
		for (int i = 0; i < m_healfx_datacontainer.Count; i++)
		{
			HealFxCsvData data = (HealFxCsvData)m_healfx_datacontainer[i];

			// Same threshold rule without an attribute: with rows 300 and 100, val 250 returns the
			// 100 row, and a val below every threshold yields null.
			if( data.val <= val ) {
				return (data);
			}
		}

		// 見つからない場合はnull
		return (null);
	}

	//---------------------------------------------------------------------------
	// バフデータからエフェクトを取得
	//---------------------------------------------------------------------------
	public BuffFxCsvData getBuffFxCsvData(BATTLE_BUFF buff, int param, int attr)
	{
		// CSV上で降順に並んでいるので、先頭から探す
		for (int i = 0; i < m_bufffx_datacontainer.Count; i++)
		{
			BuffFxCsvData data = (BuffFxCsvData)m_bufffx_datacontainer[i];

			// All three keys must match exactly, so order only matters when a file repeats a
			// combination; in that case the earlier row wins.
			if( data.buff == buff && data.param == param && data.attr == attr ) {
				return (data);
			}
		}

		// 見つからない場合はnull
		return (null);
	}

	//---------------------------------------------------------------------------
	// バフ解除データからエフェクトを取得
	//---------------------------------------------------------------------------
	public BuffReleaseFxCsvData getBuffReleaseFxCsvData(int buff_flags, int debuff_flags)
	{
		// CSV上で降順に並んでいるので、先頭から探す
		for (int i = 0; i < m_buffreleasefx_datacontainer.Count; i++)
		{
			BuffReleaseFxCsvData data = (BuffReleaseFxCsvData)m_buffreleasefx_datacontainer[i];

			// && binds tighter than ||, so a row with no buff cells set (is_buff_flags false)
			// matches any buff_flags. A row with flags set needs the whole mask to be equal, not
			// just to overlap.
			if( data.is_buff_flags && data.buff_flags == buff_flags || !data.is_buff_flags ) {
				// Same wildcard rule for the debuff mask. A row with neither mask set matches
				// every call, so it hides any row placed after it.
				if( data.is_debuff_flags && data.debuff_flags == debuff_flags || !data.is_debuff_flags ) {
					return (data);
				}
			}
		}

		// 見つからない場合はnull
		return (null);
	}

	//---------------------------------------------------------------------------
	// バフ効果データからエフェクトを取得
	//---------------------------------------------------------------------------
	public BuffEffectFxCsvData getBuffEffectFxCsvData(BATTLE_BUFF buff, int param, int attr)
	{
		// CSV上で降順に並んでいるので、先頭から探す
		for (int i = 0; i < m_buffeffectfx_datacontainer.Count; i++)
		{
			BuffEffectFxCsvData data = (BuffEffectFxCsvData)m_buffeffectfx_datacontainer[i];

			// Exact match on buff, param and attr, as in getBuffFxCsvData.
			if( data.buff == buff && data.param == param && data.attr == attr ) {
				return (data);
			}
		}

		// 見つからない場合はnull
		return (null);
	}

	//---------------------------------------------------------------------------
	// バフ効果回数データからエフェクトを取得
	//---------------------------------------------------------------------------
	public BuffEffectCountFxCsvData getBuffEffectCountFxCsvData(BATTLE_BUFF buff, int rest_count, int val)
	{
		// CSV上で降順に並んでいるので、先頭から探す
		for (int i = 0; i < m_buffeffectcountfx_datacontainer.Count; i++)
		{
			BuffEffectCountFxCsvData data = (BuffEffectCountFxCsvData)m_buffeffectcountfx_datacontainer[i];

			if( data.buff == buff ) {
				bool is_ok_count = true;
				bool is_ok_val = true;

				// A rest_count of -1 accepts any count; any other value is a minimum, so a row
				// with 3 accepts a remaining count of 3 or more. The parser turns an empty cell
				// into 0, not -1, so an empty cell accepts any count of 0 or more.
				if( data.rest_count != -1 ) {
					is_ok_count = false;
					if( data.rest_count <= rest_count ) {
						is_ok_count = true;
					}
				}

				switch(buff)
				{
				// For ATTACK_BARRIER the comparison is reversed: the row's val is a ceiling, so a
				// row with 500 matches val 500 or less. Here -1 is not a wildcard.
				case BATTLE_BUFF.ATTACK_BARRIER:
					is_ok_val = false;
					if( data.val >= val ) {
						is_ok_val = true;
					}
					break;
				default:
					// For every other buff, -1 means any value; otherwise the row's val is a
					// minimum, so a row with 10 matches val 10 or more.
					if( data.val != -1 ) {
						is_ok_val = false;
						if( data.val <= val ) {
							is_ok_val = true;
						}
					}
					break;
				}

				if( is_ok_count && is_ok_val ) {
					return (data);
				}
			}
		}

		// 見つからない場合はnull
		return (null);
	}

	//---------------------------------------------------------------------------
	// DamageFxCsvData CSVメソッド
	//---------------------------------------------------------------------------
	protected void onCsvParser(CSV csv)
	{
		string key = csv.popString("");
		// The non-empty check must come first, because key[0] on an empty string would throw. Rows
		// starting with '#' are comments.
		if (key.CompareTo("") != 0 && key[0] != '#') {
			// ダメージエフェクト登録
			DamageFxCsvData data = new DamageFxCsvData();

			// 以下登録
			data.val = Global.parseInt(key, 0);
			// Columns are read in order: threshold (the key), attribute, fx name, effect position.
			// The attribute is read with -1 as fallback and the position with TARGET.
			data.attr = Global.parseEnum2Int(typeof(ATTR), csv.popString(""), -1);
			data.fx_name = csv.popString("");
			data.effect_pos = (BUFF_EFFECT_POS)Global.parseEnum(typeof(BUFF_EFFECT_POS), csv.popString(""), "TARGET");

			// FX名がなければ、登録しない
			if( string.IsNullOrEmpty(data.fx_name) ) {
				// The row is fully parsed before it is dropped here, so an empty name discards it
				// even when its other columns are valid.
				return;
			}

			m_datacontainer.Add(data);
		}
	}

	//---------------------------------------------------------------------------
	// HealFxCsvData CSVメソッド
	//---------------------------------------------------------------------------
	protected void onHealFxCsvParser(CSV csv)
	{
		string key = csv.popString("");
		if (key.CompareTo("") != 0 && key[0] != '#') {
			// 回復エフェクト登録
			HealFxCsvData data = new HealFxCsvData();

			// 以下登録
			data.val = Global.parseInt(key, 0);
			data.fx_name = csv.popString("");
			// Heal rows have no attribute column: threshold, fx name, position.
			data.effect_pos = (BUFF_EFFECT_POS)Global.parseEnum(typeof(BUFF_EFFECT_POS), csv.popString(""), "TARGET");

			// FX名がなければ、登録しない
			if( string.IsNullOrEmpty(data.fx_name) ) {
				return;
			}

			m_healfx_datacontainer.Add(data);
		}
	}

	//---------------------------------------------------------------------------
	// BuffFxCsvData CSVメソッド
	//---------------------------------------------------------------------------
	protected void onBuffFxCsvParser(CSV csv)
	{
		string key = csv.popString("");
		if (key.CompareTo("") != 0 && key[0] != '#') {
			// バフエフェクト登録
			BuffFxCsvData data = new BuffFxCsvData();

			// 以下登録
			data.buff = (BATTLE_BUFF)Global.parseEnum(typeof(BATTLE_BUFF), key, null);
			// The key is the buff enum name. param and attr are stored as enum integers with -1 as
			// fallback, and the getters compare them exactly.
			data.param = Global.parseEnum2Int(typeof(SKILL_ROLE_BATTLE_PARAM), csv.popString(""), -1);
			data.attr = Global.parseEnum2Int(typeof(ATTR), csv.popString(""), -1);
			data.fx_name = csv.popString("");
			data.effect_pos = (BUFF_EFFECT_POS)Global.parseEnum(typeof(BUFF_EFFECT_POS), csv.popString(""), "TARGET");

			// FX名がなければ、登録しない
			if( string.IsNullOrEmpty(data.fx_name) ) {
				return;
			}

			m_bufffx_datacontainer.Add(data);
		}
	}

	//---------------------------------------------------------------------------
	// BuffReleaseFxCsvData CSVメソッド
	//---------------------------------------------------------------------------
	protected void onBuffReleaseFxCsvParser(CSV csv)
	{
		string key = csv.getString("");
		// Blank rows and rows whose first cell starts with '#' are skipped, as in the other
		// parsers.
		if (key.CompareTo("") != 0 && key[0] != '#') {
			// バフ解除エフェクト登録
			BuffReleaseFxCsvData data = new BuffReleaseFxCsvData();

			// 以下登録
			for( int i = 0; i < 32; i++ ) {
				// Each of the 32 buff columns sets bit i when its value is above 0; 0, negatives
				// and the -1 fallback leave the bit clear. Positive cells in columns 0 and 2 give
				// buff_flags 5, and any set bit marks the row as checking the buff mask.
				int param = csv.popInt(-1);
				if( param > 0 ) {
					data.is_buff_flags = true;
					data.buff_flags |= (uint)(1<<i);
				}
			}
			for( int i = 0; i < 32; i++ ) {
				// The next 32 columns build the debuff mask in the same way, so the fx name and
				// position come after 64 flag columns.
				int param = csv.popInt(-1);
				if( param > 0 ) {
					data.is_debuff_flags = true;
					data.debuff_flags |= (uint)(1<<i);
				}
			}
			data.fx_name = csv.popString("");
			data.effect_pos = (BUFF_EFFECT_POS)Global.parseEnum(typeof(BUFF_EFFECT_POS), csv.popString(""), "TARGET");

			// FX名がなければ、登録しない
			if( string.IsNullOrEmpty(data.fx_name) ) {
				return;
			}

			m_buffreleasefx_datacontainer.Add(data);
		}
	}

	//---------------------------------------------------------------------------
	// BuffEffectFxCsvData CSVメソッド
	//---------------------------------------------------------------------------
	protected void onBuffEffectFxCsvParser(CSV csv)
	{
		string key = csv.popString("");
		if (key.CompareTo("") != 0 && key[0] != '#') {
			// バフエフェクト登録
			BuffEffectFxCsvData data = new BuffEffectFxCsvData();

			// 以下登録
			data.buff = (BATTLE_BUFF)Global.parseEnum(typeof(BATTLE_BUFF), key, null);
			// Same column layout and fallbacks as the buff fx rows.
			data.param = Global.parseEnum2Int(typeof(SKILL_ROLE_BATTLE_PARAM), csv.popString(""), -1);
			data.attr = Global.parseEnum2Int(typeof(ATTR), csv.popString(""), -1);
			data.fx_name = csv.popString("");
			data.effect_pos = (BUFF_EFFECT_POS)Global.parseEnum(typeof(BUFF_EFFECT_POS), csv.popString(""), "TARGET");

			// FX名がなければ、登録しない
			if( string.IsNullOrEmpty(data.fx_name) ) {
				return;
			}

			m_buffeffectfx_datacontainer.Add(data);
		}
	}

	//---------------------------------------------------------------------------
	// BuffEffectCountFxCsvData CSVメソッド
	//---------------------------------------------------------------------------
	protected void onBuffEffectCountFxCsvParser(CSV csv)
	{
		string key = csv.popString("");
		if (key.CompareTo("") != 0 && key[0] != '#') {
			// バフエフェクト登録
			BuffEffectCountFxCsvData data = new BuffEffectCountFxCsvData();

			// 以下登録
			data.buff = (BATTLE_BUFF)Global.parseEnum(typeof(BATTLE_BUFF), key, null);
			// Count and value are read with 0 as fallback, not -1. Only an explicit -1 in the file
			// makes the getter treat the column as any value.
			data.rest_count = csv.popInt(0);
			data.val = csv.popInt(0);
			data.fx_name = csv.popString("");
			data.effect_pos = (BUFF_EFFECT_POS)Global.parseEnum(typeof(BUFF_EFFECT_POS), csv.popString(""), "TARGET");

			// FX名がなければ、登録しない
			if( string.IsNullOrEmpty(data.fx_name) ) {
				return;
			}

			m_buffeffectcountfx_datacontainer.Add(data);
		}
	}

	//---------------------------------------------------------------------------
	// CSV毎の前処理(ここで、ファイル単位でのCSV処理設定を行う)
	//---------------------------------------------------------------------------
	protected override void prevLoadCsvData()
	{
		// Each path registered here is one of the constants that loadCsvData switches on; a path
		// missing from that switch makes loadCsvData return false.
		prevLoadCsvData(DAMAGE_FX_DATA_CSV_FILE_PATH, null);
		prevLoadCsvData(HEAL_FX_DATA_CSV_FILE_PATH, null);
		prevLoadCsvData(BUFF_FX_DATA_CSV_FILE_PATH, null);
		prevLoadCsvData(BUFF_RELEASE_FX_DATA_CSV_FILE_PATH, null);
		prevLoadCsvData(BUFF_EFFECT_FX_DATA_CSV_FILE_PATH, null);
		prevLoadCsvData(BUFF_EFFECT_COUNT_FX_DATA_CSV_FILE_PATH, null);
	}

	//---------------------------------------------------------------------------
	// データのロード
	//---------------------------------------------------------------------------
	protected override bool loadCsvData(TextAsset text_asset, string file_path)
	{
		bool result = false;

		switch (file_path) {
		case DAMAGE_FX_DATA_CSV_FILE_PATH:
			// Rows of the damage file go to onCsvParser with ',' as separator. The other cases
			// differ only in the callback and so in the target list.
			CSV.parser(text_asset, new CSV.onCsvParser(onCsvParser), ',');
			result = true;
			break;
		case HEAL_FX_DATA_CSV_FILE_PATH:
			CSV.parser(text_asset, new CSV.onCsvParser(onHealFxCsvParser), ',');
			result = true;
			break;
		case BUFF_FX_DATA_CSV_FILE_PATH:
			CSV.parser(text_asset, new CSV.onCsvParser(onBuffFxCsvParser), ',');
			result = true;
			break;
		case BUFF_RELEASE_FX_DATA_CSV_FILE_PATH:
			CSV.parser(text_asset, new CSV.onCsvParser(onBuffReleaseFxCsvParser), ',');
			result = true;
			break;
		case BUFF_EFFECT_FX_DATA_CSV_FILE_PATH:
			CSV.parser(text_asset, new CSV.onCsvParser(onBuffEffectFxCsvParser), ',');
			result = true;
			break;
		case BUFF_EFFECT_COUNT_FX_DATA_CSV_FILE_PATH:
			CSV.parser(text_asset, new CSV.onCsvParser(onBuffEffectCountFxCsvParser), ',');
			result = true;
			break;
		}

		// true means the path was recognised, not that any row was stored; an unknown path returns
		// false.
		return (result);
	}
}
