/*
 * Fills a card status panel: icon, current level with a star placed to its left, maximum level,
 * exp bar, fame and skill cost. setStatusData uses the player's CardInfo. setStatusDataFromCardID
 * shows level-1 defaults built from the CSV data alone.
 */
using UnityEngine;

public class CardInfo_Status : INSMonoBehaviour 
{
	#region 定数の宣言
	#endregion

	#region 静的メンバ変数の宣言
	#endregion

	#region メンバ変数の宣言
	/// <summary>
	/// These inspector references are used without null checks, so each must be assigned for the
	/// setters to work.
	/// </summary>
	[SerializeField]
	private UITexture cardImageTexture = null;

	//レベルの黄色い星マーク
	[SerializeField]
	private UISprite levelIcon = null;

	[SerializeField]
	private ui.common.NumberTipSpriteLong currentLvNumber = null;

	[SerializeField] 
	private UILabel maxLvLabel = null;

	[SerializeField]
	private ui.common.BarBase expBar = null;

	[SerializeField]
	private UILabel fameLabel = null;

	[SerializeField]
	private UILabel costLabel = null;
	#endregion

    #region プロパティの宣言
	#endregion

	#region 静的プロパティの宣言
	#endregion

	#region static privateメンバ変数の宣言
	#endregion

    #region public static メソッド

	#endregion

    #region publicメソッド

	/// <summary>
	/// When arthur_type is NULL, the cost always comes from the normal skill.
	/// </summary>
	public bool setStatusData(proto.CardInfo info, ARTHUR_TYPE arthur_type)
	{
		if (TSingleton<CardDataContainer>.getInstance == null)
		{
			return false;
		}


		// The lambda sets the texture when the load completes, so the image can appear after this
		// method has returned.
		TextureMgr.loadCardIconAsync(info.cardid, 20, false, (texture) =>
		{
			cardImageTexture.mainTexture = texture;
		}, this);

		//Lv数値
		currentLvNumber.paramNum = info.lv;
		// The star's centre is placed half its x scale left of the number's left edge. For
		// example, a left edge at -30 and a scale of 20 give x = -40, so the star ends where the
		// number starts.
		Vector3 iconPos = levelIcon.transform.localPosition;
		Vector3 numberLeftPos = currentLvNumber.getLocalPositionFromPivot(UIWidget.Pivot.Left);
		iconPos.x = numberLeftPos.x - levelIcon.transform.localScale.x * 0.5f;
		levelIcon.transform.localPosition = iconPos;


		// The max level label uses the CSV lv_max, while the exp check below compares against
		// info.lv_max.
		CardCsvData csvdata = TSingleton<CardDataContainer>.getInstance.getCardCsvData(info.cardid);

		//MaxLv数値
		maxLvLabel.text = csvdata.lv_max.ToString();

		//経験値
		if (info.lv < info.lv_max)
		{
			// The bar shows progress within the current level. For example, now_lv_exp 30 and
			// next_lv_exp 70 give 30 / 100 = 0.3.
			expBar.setValue((float)info.now_lv_exp / (info.now_lv_exp + info.next_lv_exp) );
		}
		else
		{
			// At the level cap the bar is shown full.
			expBar.setValue(1.0f);
		}

		//特性レベル
		fameLabel.text = info.fame.ToString();


		//コストラベル
		ARTHUR_TYPE csv_arthur_type = csvdata.GetArthurType();
		// The bonus skill's cost is shown only when a type is given and it matches the card's own
		// type; otherwise the normal skill's cost is shown.
		if (arthur_type != ARTHUR_TYPE.NULL)
		{
			if (csv_arthur_type == arthur_type)
			{
				costLabel.text = 
					TSingleton<SkillDataContainer>.getInstance.getSkillCsvData(CardUtility.GetBonusSkillID(csvdata)).cost.ToString();
			}
			else
			{
				costLabel.text =
					TSingleton<SkillDataContainer>.getInstance.getSkillCsvData(CardUtility.GetNormalSkillID(csvdata)).cost.ToString();
			}
		}
		else
		{
			costLabel.text = TSingleton<SkillDataContainer>.getInstance.getSkillCsvData(CardUtility.GetNormalSkillID(csvdata)).cost.ToString();
		}

		return true;
	}

	// カードIDのテクスチャをロードする
	public bool setStatusDataFromCardID(int cardid)
	{
		if (TSingleton<CardDataContainer>.getInstance == null)
		{
			return false;
		}
		
		CardCsvData csvdata = TSingleton<CardDataContainer>.getInstance.getCardCsvData(cardid);
		
		// Level 1, zero exp and a fame of 1 are fixed values, and the cost always comes from the
		// normal skill.
		TextureMgr.loadCardIconAsync(cardid, 20, false, (texture) =>
		                             {
			cardImageTexture.mainTexture = texture;
		}, this
		                             );
		
		//Lv数値
		currentLvNumber.paramNum = 1;
		
		//MaxLv数値
		maxLvLabel.text = csvdata.lv_max.ToString();
		
		//経験値
		expBar.setValue(0.0f);
		
		//特性レベル
		fameLabel.text = "1"; //情報がないので
		
		
		//コストラベル
		costLabel.text = TSingleton<SkillDataContainer>.getInstance.getSkillCsvData (CardUtility.GetNormalSkillID (csvdata)).cost.ToString ();
		return true;
	}
	#endregion

}
