/*
 * Loads the card table from CSV into the base list and looks cards up by id. Each row is read
 * strictly by column position, so skipped and obsolete columns are still consumed to keep every
 * later field aligned.
 */
using UnityEngine;

//=======================================================
// カードデータ管理クラス
//=======================================================
public class CardDataContainer : DataContainerBase<CardDataContainer, CardCsvData>
{
	// カードCSVファイルパス
	static readonly  string CARD_CSV_FILE_PATH        = "Container/card/card.csv";

	//--------------------------------------------------------------------------------------
	// カード_ID特定のCSVデータ返却
	//--------------------------------------------------------------------------------------
	public CardCsvData getCardCsvData(int id)
	{
		// Linear scan: the first row with the id wins, and null means the id is absent.
		for (int i = 0; i < m_datacontainer.Count; i++)
		{
			CardCsvData data = (CardCsvData)m_datacontainer[i];

			if (data.id == id) {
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
		prevLoadCsvData(CARD_CSV_FILE_PATH);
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
	// CardCsvData CSVメソッド
	//---------------------------------------------------------------------------
	protected void onCsvParser(CSV csv)
	{
		// Rows with an empty first cell or one starting with '#' are ignored. The first cell is
		// the card id, parsed with 0 as fallback.
		string key = csv.popString("");
		if (key.CompareTo("") != 0 && key[0] != '#') {

			// カードデータ登録
			CardCsvData data = new CardCsvData();

			// 以下登録
			data.id						= Global.parseInt(key, 0);
			data.base_cardid			= csv.popInt(0);
			data.same_cardid			= csv.popInt(0);
			data.eponym					= csv.popString("");
			data.name					= csv.popString("");
			data.sub_name				= csv.popString("");
			data.is_stack				= csv.popInt(0);
			// The column is still present in the file; reading and discarding it keeps rarity on
			// the next column.
			csv.popString("");	// ** OBSOLETE ** is_stackable
			// Rarity is stored as the enum's integer value, with 0 as fallback.
			data.rarity					= Global.parseEnum2Int(typeof(RARITY), csv.popString(""), 0);
			data.cost					= csv.popInt(0);
			// Stats come in triples of initial, max and bonus, in the order hp, atkp, intp, mndp.
			data.param_init.hp			= csv.popInt(0);
			data.param_max.hp			= csv.popInt(0);
			data.param_bonus.hp			= csv.popInt(0);
			data.param_init.atkp		= csv.popInt(0);
			data.param_max.atkp			= csv.popInt(0);
			data.param_bonus.atkp		= csv.popInt(0);
			data.param_init.intp		= csv.popInt(0);
			data.param_max.intp			= csv.popInt(0);
			data.param_bonus.intp		= csv.popInt(0);
			data.param_init.mndp		= csv.popInt(0);
			data.param_max.mndp			= csv.popInt(0);
			data.param_bonus.mndp		= csv.popInt(0);
			data.lv_max					= csv.popInt(0);
			data.love_max				= csv.popInt(0);
			data.fame_max				= csv.popInt(0);
			// リーダースキル設定は読み飛ばす
			for (int i = 0; i < Const.CARD_LEADER_SKILL_MAX; i++) {
				csv.nextParam();
				csv.nextParam();
			}
			data.skill_id.normal_skillid = csv.popInt(0);
			data.skill_id.arthur_skillid = csv.popInt(0);
			// One column between the skill ids and skilllv_max is skipped.
			csv.nextParam();
			data.skill_id.skilllv_max	 = csv.popInt(0);
			data.skill_id.cutin_kind	 = csv.popInt(0);
			data.pict_id.normal			 = csv.popInt(0);
			data.pict_id.normal_kind	 = csv.popInt(0);
			data.pict_id.max			 = csv.popInt(0);
			data.pict_id.max_kind		 = csv.popInt(0);
			data.enlarged_size			 = Global.parseEnum2Int(typeof(ENLARGED_SIZE), csv.popString(""), 0);
			data.exp_table_id			 = csv.popInt(0);
			data.sell					 = csv.popInt (0);
			// Only the value 1 sets is_synthon. By contrast, is_downloading_view at the end is
			// true for any non-zero value.
			data.is_synthon				 = (csv.popInt(0)==1)? true : false;
			// These two cells and the evolution material cells are read and discarded; evolution
			// materials are loaded from card_evolution.csv by CardEvoDataContainer.
			csv.popInt(0);							// Fameカウントタイプ
			csv.popInt(0);							// 1Play当たりの獲得可能Fame
			for (int i = 0; i < Const.CARD_EVOLUTION_ADD_CARD_MAX; i++) {
				csv.popInt (0);						// 進化素材
			}
			data.flavor_text			= csv.popString("");
			data.author					= csv.popString("");
			data.voicer					= csv.popString("");
			// Sex and hand fall back to MALE and RIGHT, and each of the CARD_PROFILE_TAG_MAX tag
			// cells falls back to NULL.
			data.profile.sex			= (SEX)Global.parseEnum(typeof(SEX), csv.popString(""), "MALE");
			data.profile.bust			= csv.popInt(0);
			data.profile.waist			= csv.popInt(0);
			data.profile.hip			= csv.popInt(0);
			data.profile.height			= csv.popInt(0);
			data.profile.weight			= csv.popInt(0);
			data.profile.hand			= (HAND)Global.parseEnum(typeof(HAND), csv.popString(""), "RIGHT");
			for (int i = 0; i < Const.CARD_PROFILE_TAG_MAX; i++) {
				data.profile.tags[i]	= (PROFILE_TAG)Global.parseEnum(typeof(PROFILE_TAG), csv.popString(""), "NULL");
			}
			// One block of display strings is read per entry of disp_profiles: five cells plus
			// CARD_PROFILE_TAG_MAX tag cells each. The column count therefore follows that array's
			// length.
			for (int i = 0; i < data.disp_profiles.Length; i++) {
				data.disp_profiles[i].sex			= csv.popString("");
				data.disp_profiles[i].three_size	= csv.popString("");
				data.disp_profiles[i].height		= csv.popString("");
				data.disp_profiles[i].weight		= csv.popString("");
				data.disp_profiles[i].hand			= csv.popString("");
				for (int j = 0; j < Const.CARD_PROFILE_TAG_MAX; j++) {
					data.disp_profiles[i].tags[j]	= csv.popString("");
				}
			}
			for (int i = 0; i < data.comments.Length; i++) {
				// Comment text passes through StrTable.convTag before it is stored.
				data.comments[i] = StrTable.convTag (csv.popString(""));
			}
			// As with comments, the number of voice columns comes from the array length, and the
			// flag after them is the last column read.
			for (int i = 0; i < data.voices.Length; i++) {
				data.voices[i] = csv.popInt (0);
			}
			data.is_downloading_view		 = (csv.popInt(0)==0)? false : true;
			m_datacontainer.Add(data);
		}
	}
}
