/*
 * Shows one skill of a card: main name, sub name, description and two tab icons, with the tab for
 * the chosen DispSkillType highlighted. SetSkill keeps the card and level so that the two button
 * handlers can redraw the other skill type from the same data. A null card gives an empty error
 * display.
 */
using UnityEngine;

public class SkillInfoDisplay : INSMonoBehaviour
{
	#region ENUM

	public enum DispSkillType
	{
		Normal,	// 通常ステータスのスキル表示
		Bonus,	// 特性
	}

	#endregion

	#region シリアライズ変数

	[SerializeField]
	private UILabel	skillMainNameLabel = null;
	[SerializeField]
	private UILabel	skillSubNameLabel = null;
	[SerializeField]
	private UILabel	descriptLabel = null;

	[SerializeField]
	private UISprite	normalSkillIcon = null;
	[SerializeField]
	private UISprite	bonusSkillIcon = null;

    #endregion

	#region メンバ変数
    /// <summary>
    /// Kept so that the button handlers can call SetSkill again without the caller.
    /// </summary>
    private CardCsvData cardData = null;
    private int cardLv = 1;

	#endregion

	#region public メソッド

	/// <summary>
	/// 表示を更新
	/// </summary>
	public void SetSkill(CardCsvData card_data, int card_lv,
		SkillInfoDisplay.DispSkillType disp_type )
	{
        //データを保存
        cardData = card_data;
        cardLv = card_lv;

		// データが作れなかった
		if (card_data == null)
		{
			// The card is stored before this check. A tab press after a null card therefore
			// reaches this error display again.
			ErrorDisplay();
			return;
		}

		// スキル情報を取得
		SkillCsvData normalSkillData = TSingleton<SkillDataContainer>.getInstance.getSkillCsvData(
			card_data.skill_id.normal_skillid);
		// The bonus skill is looked up from arthur_skillid. Either lookup may give null, and the
		// labels then fall back to empty text.
		SkillCsvData bonusSkillData = TSingleton<SkillDataContainer>.getInstance.getSkillCsvData(
			card_data.skill_id.arthur_skillid);

		SkillCsvData targetSkillData = null;
		if(disp_type == DispSkillType.Normal)
		{
			targetSkillData = normalSkillData;
		}
		else
		{
			targetSkillData = bonusSkillData;
		}

		// The name labels show the skill of the chosen type.
		skillMainNameLabel.text = (targetSkillData != null) ? targetSkillData.name : string.Empty;
		skillSubNameLabel.text = (targetSkillData != null) ? targetSkillData.sub_name : string.Empty;


		// アーサー種別
		ARTHUR_TYPE arthurType = CardUtility.GetArthurType(card_data);


		// アイコン更新
		normalSkillIcon.spriteName = string.Format("CardInfo_SkillNR_{0:d2}_00", 
			(disp_type == DispSkillType.Normal) ? (1): (0) );
		// The first number is 1 for the selected tab and 0 otherwise, padded to two digits. For
		// example, Bonus with an Arthur type of value 2 gives CardInfo_SkillAR_01_02, and a NULL
		// type uses 99 in place of the type.
		bonusSkillIcon.spriteName = string.Format("CardInfo_SkillAR_{0:d2}_{1:d2}", 
			(disp_type == DispSkillType.Bonus) ? (1) : (0), (arthurType == ARTHUR_TYPE.NULL) ? (99): (int)arthurType );


		// 説明文
		if(targetSkillData == null)
		{
			// 該当するスキル情報が存在しない場合
			descriptLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_INFO, 0, 0);
		}
		else
		{
			// ゲージ回復情報取得
			if(disp_type == DispSkillType.Normal)
			{
				// The normal skill shows the expanded explanation as is. The bonus skill below
				// wraps the same text in a string table format entry.
				descriptLabel.text = 
					TSingleton<battle.BattlePluginMgr>.getInstance.GetSkillInfo2Explan(
						targetSkillData.explan, targetSkillData, card_lv);
			}
			else
			{
				descriptLabel.text = 
					StrTable.format(StrTable.MAIN_ID.CARD_INFO, 0, 1,
					TSingleton<battle.BattlePluginMgr>.getInstance.GetSkillInfo2Explan(
						targetSkillData.explan, targetSkillData, card_lv));
			}
		}
	}

	#endregion

	#region private メソッド

	/// <summary>
	/// Both handlers redraw with the stored card and level, changing only the skill type.
	/// </summary>
	private void OnNormalSkillButton(GameObject button)
	{
        SetSkill(cardData, cardLv, DispSkillType.Normal);
	}

	private void OnBonusSkillButton(GameObject button)
	{
        SetSkill(cardData, cardLv, DispSkillType.Bonus);
	}

	private void ErrorDisplay ()
	{
		// Matches the normal-tab icons of a card with no Arthur type, using 99 in the bonus icon
		// as SetSkill does.
		normalSkillIcon.spriteName = string.Format("CardInfo_SkillNR_{0:d2}_00", 1 );
		bonusSkillIcon.spriteName = string.Format("CardInfo_SkillAR_{0:d2}_{1:d2}", 0, 99 );

		skillMainNameLabel.text = string.Empty;
		skillSubNameLabel.text = string.Empty;

		descriptLabel.text = string.Empty;
	}

	#endregion
}
