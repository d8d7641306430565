/*
 * Pre-checks for experience fusion and evolution fusion: whether a card can still be raised or
 * evolved, whether a selection is complete and affordable, and which warnings to show before
 * running. Card records come from CardMgr via ServiceLocator, and master data from the CSV
 * container singletons. The current evolution selection comes from the shared CardFusionDataPool:
 * base unique ID, chosen future index, selected material slot and the card ID arrays. That pool
 * must be filled before the one-argument IsUsableEvoMaterial, IsUsableEvoMaterialCardNum and
 * FameCheckFunc run. Material slots arrive as parallel arrays, where a non-zero unique ID is
 * preferred and the card ID at the same index is the fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using proto;


namespace fusion
{
	public static class FusionChecker
	{
		/// <summary>
		/// カードリストの強化値からカードが強化可能かどうかをチェックする
		/// </summary>
		/// <returns><c>true</c> 強化可能
		///          <c>false</c> 強化不可</returns>
		public static bool IsPowerupPossible(long id)
		{
			// Synthon cards can never be powered up; any other card can while its level is below
			// lv_max or its fame is below the CSV fame_max.
			CardMgr			card_mgr	= ServiceLocator<CardMgr>.Instance;
			proto.CardInfo	card_info	= card_mgr.GetCardInfoFromID(id);
			
			CardCsvData		csv_data	= TSingleton<CardDataContainer>.getInstance.getCardCsvData(card_info.cardid);
			
			if(csv_data.is_synthon)
			{
				return false;
			}
			
			return card_info.lv < card_info.lv_max || card_info.fame < csv_data.fame_max;
		}
		
		/// <summary>
		/// 合成する前のチェック
		/// </summary>
		/// <returns>
		/// 最低条件が満たされていない場合の種類
		/// </returns>
		/// <param name="base_uid">
		/// Base uniq identifier.
		/// </param>
		/// <param name="material_uids">
		/// Material uniq identifiers.
		/// </param>
		public static ErrorType IsExpFusionable(long base_uid, long[] material_uids)
		{
			// The type count check comes first, so a count below 10 reports LessTenType even if
			// the base is missing or the array is empty. The gold check compares against
			// CalcExpPrice, which charges per array slot.
			if(CardUtility.GetCardTypeNum(material_uids) < 10)
			{
				return ErrorType.LessTenType;
			}
			
			if(base_uid == 0)
			{
				return ErrorType.NoBase;
			}
			
			if(material_uids.Length == 0)
			{
				return ErrorType.NoMaterial;
			}
			
			if(TSingleton<GameMgr>.getInstance.user_info.gold < FusionCalculator.CalcExpPrice(base_uid, material_uids))
			{
				return ErrorType.NoMoney;
			}
			
			return ErrorType.None;
		}
		
		/// <summary>
		/// 進化先カードが存在するかどうか
		/// </summary>
		/// <returns>
		/// <c>true</c> 存在する
		/// <c>false</c> 存在しない
		/// </returns>
		/// <param name="id">
		/// 進化させたいカードのID
		/// </param>
		public static bool IsExistFutureEvolutionCard(long id)
		{
			// Any missing step (card, evolution data, or an empty evo_infos) answers false.
			// Otherwise a single future entry with a non-zero cardid is enough, and entries whose
			// cardid is zero do not count.
			CardMgr			card_mgr	= ServiceLocator<CardMgr>.Instance;
			
			proto.CardInfo	card_info	= card_mgr.GetCardInfoFromID(id);
			
			if(card_info == null)
				return false;
			
			CardEvoCsvData	card_csv	= TSingleton<CardEvoDataContainer>.getInstance.getCardEvoCsvData(card_info.cardid);
			
			if(card_csv == null)
			{
				return false;
			}
			
			if(card_csv.evo_infos == null)
			{
				return false;
			}
			
			if(card_csv.evo_infos.Length == 0)
			{
				return false;
			}
			
			return card_csv.evo_infos.Any((info) => info.cardid != 0);
		}
		
		/// <summary>
		/// 進化素材として使えるかどうか
		/// </summary>
		/// <returns><c>true</c> 使える
		/// 		 <c>false</c> 使えない</returns>
		public static bool IsUsableEvoMaterial(long id)
		{
			CardFusionDataPool	card_fusion_data_pool	= ServiceLocator<CardFusionDataPool>.Instance;
			
			// Takes the base from the pool's evoBaseUniqueID and delegates to the two-argument
			// overload.
			return IsUsableEvoMaterial(card_fusion_data_pool.evoBaseUniqueID, id);
		}
		
		public static bool IsUsableEvoMaterial(long base_uniq_id, long id)
		{
			// base==mat
			if(base_uniq_id == id && ServiceLocator<CardMgr>.Instance.isStackCardFromID(id))
				return false;
			
			// 選択されている進化候補
			CardFusionDataPool				card_fusion_data_pool	= ServiceLocator<CardFusionDataPool>.Instance;
		
			// A stack card passed as its own base was rejected above. The requirement comes from
			// the pool's chosen future index and selected material slot, and both must index
			// within the CSV arrays.
			CardMgr							card_mgr				= ServiceLocator<CardMgr>.Instance;
			proto.CardInfo					base_info				= card_mgr.GetCardInfoFromUniqID(base_uniq_id);
			CardEvoCsvData.EvoInfo.MatInfo[]	mat_array			= CardUtility.GetEvolutionMaterialInfos(base_info.cardid, card_fusion_data_pool.selectEvoFutureIndex);
			
			CardEvoCsvData.EvoInfo.MatInfo	mat_csv					= mat_array[card_fusion_data_pool.evoMaterialSelectIndex];
		
			return IsUsableEvoMaterial(mat_csv, id);
		}
		
		/// <summary>
		/// 進化素材として使えるかどうか
		/// 素材の情報で判定するようにしたメソッド
		/// ベースカード情報を元に素材カード情報を取得できない時に使用する
		/// </summary>
		/// <returns><c>true</c> 使える
		/// 		 <c>false</c> 使えない</returns>
		public static bool IsUsableEvoMaterial(CardEvoCsvData.EvoInfo.MatInfo mat_info, long id)
		{
			// A card that cannot be found is never usable. Otherwise the cardid must match and the
			// fame must be at least the required one, so fame 3 against a requirement of 2 passes.
			proto.CardInfo mat_info2 = ServiceLocator<CardMgr>.Instance.GetCardInfoFromID(id);
			if(mat_info2 == null)
				return false;
				
			//if the cardid is same, then fame condition is supplied
			if(mat_info2.cardid == mat_info.cardid && mat_info2.fame >= mat_info.fame)
			{
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// カードIDを元に合成に使える枚数を取得する
		/// ただ単にuniq_idでやればベースカード、デッキ入りカード、ロックされているカードも含めて
		/// カウントしてしまう
		/// </summary>
		/// <returns>The usable material number.</returns>
		/// <param name="mat_card_id">Mat card identifier.</param>
		public static int GetUsableMaterialNum(int mat_card_id)
		{
			CardMgr card_mgr = ServiceLocator<CardMgr>.Instance;
			// Each owned copy is tested against the pool's current base and slot. For stack cards
			// the card ID is passed instead of the unique ID, so every copy gets the same answer
			// and the count is either zero or all of them.
			proto.CardInfo[] array  = card_mgr.GetCardInfoArray(mat_card_id);
			
			if(array == null)
				return 0;
			
			return array.Where((info) => IsUsableEvoMaterial((card_mgr.isStackCardFromID(mat_card_id)) ? info.cardid : info.uniqid)).Count();
		}
		
		/// <summary>
		/// カードIDを元に合成に使える枚数を足りているかを取得する
		/// 
		/// 条件１グループ
		/// - 所有しているカードがその進化に必要な枚数以上ならOK。
		/// 
		/// 条件２グループ
		/// - 少なくとも一つのカードは所持
		/// - 所有しているカードとその進化に必要な枚数を比べて多い方がOK
		/// 
		/// グループ２をグループ１にあわながら計算する
		/// </summary>
		/// <returns>足りていればTrue, いなければFalse</returns>
		/// <param name="mat_card_id">カードID</param>
		public static bool IsUsableEvoMaterialCardNum(int mat_card_id)
		{
			CardMgr					card_mgr		= ServiceLocator<CardMgr>.getInstance;
			CardFusionDataPool		fusion_pool		= ServiceLocator<CardFusionDataPool>.getInstance;
			
			// If the selected slot already holds this card ID, the answer is true at once.
			int mat_cardid_index					= fusion_pool.evoMaterialSelectIndex;
			
			if(fusion_pool.evoMaterialSelectCardIDArray[mat_cardid_index] == mat_card_id)
				return true;
			
			// Example: owning 2 copies while one slot already holds this ID passes, since 2 > 1.
			// Owning 1 with one selected fails that test and then passes only if the evolution
			// needs at most 1.
			int	cardid_base_mat_count		 		= fusion_pool.evoMaterialCardIDArray.Count((info) => info == mat_card_id );
			int	cardid_base_mat_select_count 		= fusion_pool.evoMaterialSelectCardIDArray.Count((info) => info == mat_card_id );
			int owner_card_count				 		= card_mgr.GetCardNum(mat_card_id);
			
			
			if(owner_card_count > cardid_base_mat_select_count)
				return true;
			
			return owner_card_count >= cardid_base_mat_count;
		}
		
		/// <summary>
		/// 進化実行のチェック
		/// </summary>
		/// <returns><c>true</c> if is evolution possible; otherwise, <c>false</c>.</returns>
		/// <param name="base_uniq_id">Base uniq identifier.</param>
		public static bool IsEvolutionPossible(long base_uniq_id)
		{
			// 進化先カードが無い
			if(!IsExistFutureEvolutionCard(base_uniq_id))
			{
				return false;
			}
			
			// Each future evolution is tried in turn; the first that is complete, meets its fame
			// rules and is affordable returns true, and if none does the result is false.
			CardMgr						card_mgr	= ServiceLocator<CardMgr>.Instance;
			proto.CardInfo						base_card	= card_mgr.GetCardInfoFromUniqID(base_uniq_id);
			
			CardEvoCsvData				evo_info	= TSingleton<CardEvoDataContainer>.getInstance.getCardEvoCsvData(base_card.cardid);
			
			proto.UserInfo						user_info	= TSingleton<GameMgr>.getInstance.user_info;
			
			for(int i = 0; i < evo_info.evo_infos.Length; ++i)
			{
				CardEvoCsvData.EvoInfo			evo_data	= evo_info.evo_infos[i];
				CardEvoCsvData.EvoInfo.MatInfo[]	mat_info	= CardUtility.GetEvolutionMaterialInfos(base_card.cardid, i);
				long[]							mat_ids		= CardUtility.GetEvoMatUniqueIDs(mat_info, new long[]{base_uniq_id});
				// mat_ids and mat_cardids are read with the same index j as mat_info, so both are
				// expected to match its length.
				int[]							mat_cardids	= CardUtility.GetEvoMatCardIDs(mat_info);
				
				// 必要な素材が全部揃っていなかったらNG
				bool	is_material_fill	= true;

				for(int j = 0; j < mat_info.Length; ++j)
				{
					// A required slot counts as missing only when neither a unique ID nor a card
					// ID was found for it.
					if((mat_info[j].cardid != 0) && (mat_ids[j] == 0 && mat_cardids[j] == 0))
					{
						is_material_fill	= false;
					}
				}

				bool	is_material_condition_satisfy	= true;
				
				// Fame limits apply only to GOD evolutions and only to slots filled by unique ID;
				// card-ID-only slots and unknown cards are skipped.
				if(evo_data.type == EVOLUTION_TYPE.GOD)
				{
					for(int j = 0; j < mat_info.Length; ++j)
					{
						if(mat_ids[j] == 0)
							continue;

						proto.CardInfo	material_card_info	= card_mgr.GetCardInfoFromUniqID(mat_ids[j]);
						
						if(material_card_info == null)
							continue;
						
						if(material_card_info.fame < mat_info[j].fame)
						{
							is_material_condition_satisfy	= false;
						}
					}
				}
				
				// 素材が揃っていてかつ必要ゴールトが手持ちのゴールドより小さかったらＯＫ！
				if(is_material_fill && is_material_condition_satisfy)
				{
					// Gold equal to the price is enough.
					if(evo_data.price <= user_info.gold)
					{
						return true;
					}
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// 進化を行う前のチェック
		/// </summary>
		/// <returns>
		/// 最低条件が満たされていない場合の種類
		/// </returns>
		/// <param name="base_uid">
		/// Base uniq identifier.
		/// </param>
		/// <param name="material_uids">
		/// Material uniq identifiers.
		/// </param>
		public static ErrorType IsEvoFusionable(long base_uid, long[] material_uids, int[] material_cardids, int future_index)
		{
			//ベースが入っていない
			if(base_uid == 0)
			{
				return ErrorType.NoBase;
			}
			
			// 素材に入っている属性数が10以上か
			if(CardUtility.GetCardTypeNum(material_uids) < 10)
			{
				return ErrorType.LessTenType;
			}
			
			CardMgr			card_mgr		= ServiceLocator<CardMgr>.Instance;
			proto.CardInfo			card_info		= card_mgr.GetCardInfoFromUniqID(base_uid);
			
			// 進化素材は足りているか
			CardEvoCsvData.EvoInfo.MatInfo[]	mat_info		= CardUtility.GetEvolutionMaterialInfos(card_info.cardid, future_index);
			
			EVOLUTION_TYPE	type			= CardUtility.GetEvolutionType(card_info.cardid, future_index);
			
			long			select_uniq_id	= 0;
			// For each required slot the unique ID is preferred, with the card ID at the same
			// index as fallback, so both input arrays must be at least as long as mat_info.
			for(int i = 0; i < mat_info.Length; ++i)
			{
				CardEvoCsvData.EvoInfo.MatInfo mat	= mat_info[i];
				
				select_uniq_id	= (material_uids[i] != 0) ? material_uids[i] : material_cardids[i];
				
				// Slots whose cardid is zero require nothing and skip the checks.
				if(mat.cardid == 0)
				{
					continue;
				}
				
				if(mat.cardid != 0 && select_uniq_id == 0)
				{
					return ErrorType.NoMaterial;
				}
				
				proto.CardInfo	select_card_info	= card_mgr.GetCardInfoFromID(select_uniq_id);
				
				// A selected ID that does not resolve to a card reports NoMaterial, just like an
				// empty slot.
				if(select_card_info == null) 
				{
					return ErrorType.NoMaterial;
				}
				
				// 神進化の場合はフォーム値を確認する
				if(type == EVOLUTION_TYPE.GOD && select_card_info.fame < mat.fame)
				{
					return ErrorType.MaterialNotCondition;
				}
				
				// Lock is checked after fame, so a locked low-fame material in a GOD evolution
				// reports MaterialNotCondition first.
				if(select_card_info.is_lock != 0)
				{
					return ErrorType.MaterialLock;
				}
			}
			
			// Even when no slot is required, at least one unique ID or card ID must be non-zero.
			if(material_uids.Where((uid)=> (uid != 0)).Count() == 0)
			{
				// 成長素材として使うカードは仕方が無いからOKとしているが
				// 素材無しで進化できないのは実はおかしいと思う
				if(material_cardids.Where((cardid)=> (cardid != 0)).Count() == 0)
				{
					return ErrorType.NoMaterial;
				}
			}
			
			// The base must be at lv_max before any evolution is allowed.
			if(card_info.lv < card_info.lv_max)
			{
				return ErrorType.NoLvMax;
			}
			
			// 実行料金が足りているか
			if(TSingleton<GameMgr>.getInstance.user_info.gold < FusionCalculator.CalcEvoPrice(base_uid, future_index))
			{
				return ErrorType.NoMoney;
			}
			
			// 進化先のカードがデッキ内にある場合はエラー
			proto.DeckInfo[]	deck_list	= DeckUtility.GetDeckArrayContainUniqueID(card_mgr.decks, base_uid);
			// Only decks holding the base are searched for the evolved card's ID; a match in any
			// of them blocks the evolution.
			foreach(proto.DeckInfo deck_info in deck_list)
			{
				proto.CardInfo[]	card_info_array	= DeckUtility.GetDeckCardInfoArray(deck_info);
				if(DeckChecker.IsSameCardIDFromCardID(card_info_array, CardUtility.GetEvoCardIDFromUniqID(base_uid, future_index)))
				{
					return ErrorType.SameEvolutionCard;
				}
			}
			
			return ErrorType.None;
		}
		
		/// <summary>
		/// 成長合成で表示する警告文の種類を取得する
		/// </summary>
		/// <returns>表示する警告の種類のリスト</returns>
		public static List<WarningType> GetExpFusionWarningList(long[] material_uids, int[] material_cardids)
		{
			// Each check scans the slots and adds its warning once if any slot trips it, in the
			// order Rarity, Level, UseDeck.
			List<WarningType> result = new List<WarningType>();
			
			if(IsFusionCheck(material_uids, material_cardids, RarityCheckFunc))
				result.Add(WarningType.Rarity);
			
			if(IsFusionCheck(material_uids, material_cardids, LevelCheckFunc))
				result.Add(WarningType.Level);
			
			if(IsFusionCheck(material_uids, material_cardids, UseDeckCheckFunc))
				result.Add(WarningType.UseDeck);
			
			return result;
		}
		
		/// <summary>
		/// 進化合成で表示する警告文の種類を取得する
		/// </summary>
		/// <returns>表示する警告の種類のリスト</returns>
		public static List<WarningType> GetEvoFusionWarningList(long[] material_uids, int[] material_cardids)
		{
			List<WarningType> result = new List<WarningType>();
			
			// Evolution warns only on excess fame and deck use.
			if(IsFusionCheck(material_uids, material_cardids, FameCheckFunc))
				result.Add(WarningType.OverFame);
			
			if(IsFusionCheck(material_uids, material_cardids, UseDeckCheckFunc))
				result.Add(WarningType.UseDeck);

			return result;
		}
		
		public static string CreateExpFusionCautionText(List<WarningType> warning_list)
		{
			string fusion_caution_text = string.Empty;
			
			// Rarity text comes first, then Level; UseDeck adds no text here.
			if(warning_list.Contains(WarningType.Rarity))
				fusion_caution_text += StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 0, 10));
			
			if(warning_list.Contains(WarningType.Level))
				fusion_caution_text += StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 0, 12));
			
			return fusion_caution_text;
		}
		
		public static string CreateEvoFusionCautionText(List<WarningType> warning_list)
		{
			string fusion_caution_text = string.Empty;
			
			// Only OverFame produces text; a list without it yields an empty string.
			if(warning_list.Contains(WarningType.OverFame))
				fusion_caution_text += StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 10, 10));
			
			return fusion_caution_text;
		}
		
		private static bool IsFusionCheck(long[] material_uids, int[] material_cardids, Func<long, int, bool> check_func)
		{
			// Walks the length of material_uids, falling back per slot to the card ID, and passes
			// the slot index so a check can look up that slot's requirement; it stops at the first
			// hit.
			for(int i = 0; i < material_uids.Length; ++i)
			{
				if(check_func(((material_uids[i] != 0) ? material_uids[i] : material_cardids[i]), i))
					return true;
			}
			
			return false;
		}
		
		private static bool RarityCheckFunc(long id, int index)
		{
			CardMgr					card_mgr	= ServiceLocator<CardMgr>.Instance;
			CardDataContainer		container	= TSingleton<CardDataContainer>.getInstance;
			
			proto.CardInfo			card_info	= card_mgr.GetCardInfoFromID(id);
			
			if(card_info == null)
				return false;
			
			CardCsvData				csv_data	= container.getCardCsvData(card_info.cardid);
			
			// Rarity 3 or higher triggers the warning.
			if(csv_data.rarity >= 3)
				return true;
			
			return false;
		}
		
		private static bool SkillLevelCheckFunc(long id, int index)
		{
			CardMgr					card_mgr	= ServiceLocator<CardMgr>.Instance;
			
			proto.CardInfo			card_info	= card_mgr.GetCardInfoFromID(id);
			
			// Warns when the first skill level is above 1.
			if(card_info.skill_lv[0] > 1)
				return true;
			
			return false;
		}
		
		private static bool LevelCheckFunc(long id, int index)
		{
			CardMgr					card_mgr	= ServiceLocator<CardMgr>.Instance;
			
			proto.CardInfo			card_info	= card_mgr.GetCardInfoFromID(id);
			
			if(card_info == null)
				return false;
			
			// Any material above level 1 triggers the warning.
			if(card_info.lv > 1)
				return true;
			
			return false;
		}
		
		private static bool FameCheckFunc(long id, int index)
		{
			CardMgr							card_mgr		= ServiceLocator<CardMgr>.Instance;
			CardFusionDataPool				card_data_pool	= ServiceLocator<CardFusionDataPool>.Instance;
			
			proto.CardInfo					base_info		= card_mgr.GetCardInfoFromUniqID(card_data_pool.evoBaseUniqueID);
			
			EVOLUTION_TYPE					type			= CardUtility.GetEvolutionType(base_info.cardid, card_data_pool.selectEvoFutureIndex);
			
			// NORMAL evolutions never warn. Otherwise a material warns when its fame exceeds the
			// requirement of its own slot, for example fame 4 against 3.
			if(type == EVOLUTION_TYPE.NORMAL)
				return false;
			
			proto.CardInfo					mat_info		= card_mgr.GetCardInfoFromID(id);
			
			if(mat_info == null)
				return false;
			
			CardEvoCsvData.EvoInfo.MatInfo[]	mat_csv			= CardUtility.GetEvolutionMaterialInfos(base_info.cardid, card_data_pool.selectEvoFutureIndex);
			
			if(mat_info.fame > mat_csv[index].fame)
				return true;
			
			return false;
		}
		
		private static bool UseDeckCheckFunc(long id, int index)
		{
			CardMgr					card_mgr		= ServiceLocator<CardMgr>.Instance;
			
			return card_mgr.isUseCard(id);
		}
	}
}
