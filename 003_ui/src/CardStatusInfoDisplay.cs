/*
 * Passes one card's data to the skill panel and the bonus status panel. Before that it chooses
 * whether the skill panel starts on the bonus skill or the normal skill.
 */
using UnityEngine;


public class CardStatusInfoDisplay : INSMonoBehaviour
{
	#region シリアライズ変数

	[SerializeField]
	private SkillInfoDisplay skillInfoDisplay = null;

	[SerializeField]
	private BonusStatusDisplay bonusStatusDisplay = null;

	#endregion

	#region public メソッド

	/// <summary>
	/// Shows the bonus skill when the card has one and either no Arthur type is given or the card's
	/// type matches it. open_job_type is not read.
	/// </summary>
	public void SetCardStatus(proto.CardInfo card_info,
	                          ARTHUR_TYPE open_arthur_type, JOB_TYPE open_job_type)
	{
		if (TSingleton<CardDataContainer>.getInstance == null)
		{
			return;
		}

		CardCsvData cardData = TSingleton<CardDataContainer>.getInstance.getCardCsvData(card_info.cardid);
		int lv = card_info.lv;

		ARTHUR_TYPE csvArthurType = cardData.GetArthurType();

		//特性スキル
		if (cardData.IsExistBonusSkill() == true)
		{
			//アーサー種別、ジョブ種別によってスキル描画処理が異なる
			// 種別：アーサー専用、キャラ専用、アーサー、0
			if (open_arthur_type == ARTHUR_TYPE.NULL)
			{
				// With no Arthur type given, a card's bonus skill is always shown.
				skillInfoDisplay.SetSkill(cardData, lv, SkillInfoDisplay.DispSkillType.Bonus);
			}
			else
			{
				if (csvArthurType == open_arthur_type)
				{
					skillInfoDisplay.SetSkill(cardData, lv, SkillInfoDisplay.DispSkillType.Bonus);
				}
				else
				{
					skillInfoDisplay.SetSkill(cardData, lv, SkillInfoDisplay.DispSkillType.Normal);
				}
			}
		}
		else // 通常スキル
		{
			skillInfoDisplay.SetSkill(cardData, lv, SkillInfoDisplay.DispSkillType.Normal);
		}


		//基礎HP、基礎攻撃力、起動コスト
		bonusStatusDisplay.SetBonusStatus(card_info);
	}

	/// <summary>
	/// Defaults to level 1 and love 0.
	/// </summary>
	public void SetCardStatus(int card_id)
	{
		SetCardStatus(card_id, 1, 0);
	}

	/// <summary>
	/// An id of 0 or less, or one missing from the container, leaves cardData null. SetSkill then
	/// shows its empty error display, and SetBonusStatus is given null.
	/// </summary>
	public void SetCardStatus(int card_id, int card_lv, int love)
	{
		if (TSingleton<CardDataContainer>.getInstance == null)
		{
			return;
		}

		CardCsvData cardData = null;

		if (card_id > 0)
		{
			cardData = TSingleton<CardDataContainer>.getInstance.getCardCsvData(card_id);
		}

		// 特性スキル

		if (cardData != null && cardData.IsExistBonusSkill() == true)
		{
			// No Arthur-type check is made here, so any bonus skill is shown directly.
			skillInfoDisplay.SetSkill(cardData, card_lv, SkillInfoDisplay.DispSkillType.Bonus);
		}
		else
		{
			skillInfoDisplay.SetSkill(cardData, card_lv, SkillInfoDisplay.DispSkillType.Normal);
		}

		// 基礎HP、基礎攻撃力、起動コスト
		bonusStatusDisplay.SetBonusStatus(cardData, card_lv, love);
	}
	#endregion

}
