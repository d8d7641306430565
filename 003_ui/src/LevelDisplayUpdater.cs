/*
 * Shows a card's current level, an arrow, the level it would reach after gaining extra experience,
 * and the amount added. Start puts the labels in the unselected state, and callers pass the card
 * info and the added experience each time the selection changes. The reachable level comes from
 * the card's experience table applied to its total experience, capped at the card's max level. A
 * card already at max, or one that would reach it, shows the max string instead of a number.
 */
using UnityEngine;

/// <summary>
/// 変化するレベルを管理します
/// </summary>
public class LevelDisplayUpdater : INSMonoBehaviour
{
	[SerializeField] UILabel beforeLevelLabel;	// 変更前レベル
	[SerializeField] UILabel afterLevelLabel;	// 変更後レベル
	[SerializeField] UILabel arrowLabel;		// 矢印
	[SerializeField] UILabel addExpLabel;


	void Start()
	{
		UpdateLevelDisplay( null, 0 );
	}


	// カードの情報を元に、レベル部分を更新する
	public void UpdateLevelDisplay( proto.CardInfo card_info, int add_exp )
	{
		addExpLabel.text = StrTable.format( StrTable.MAIN_ID.CARD_FUSION, 0, 40, add_exp ); 
		// With no card, both level labels show the same placeholder string.
		if( card_info == null )
		{
			// 選択されていない
			beforeLevelLabel.gameObject.SetActive( true );
			arrowLabel.gameObject.SetActive( true );
			beforeLevelLabel.text = StrTable.getString( StrTable.MAIN_ID.COMMON, 10, 10 );
			afterLevelLabel.text = StrTable.getString( StrTable.MAIN_ID.COMMON, 10, 10 );
		}
		else if( card_info.lv >= card_info.lv_max )
		{
			// 最大レベルなので、経験値無視
			beforeLevelLabel.gameObject.SetActive( false );
			arrowLabel.gameObject.SetActive( false );
			// Only the after label stays visible at max level, so added experience has no visible
			// effect.
			afterLevelLabel.text = StrTable.getString( StrTable.MAIN_ID.CARD_FUSION, 0, 4 );
		}
		else {
			beforeLevelLabel.gameObject.SetActive( true );
			arrowLabel.gameObject.SetActive( true );

			beforeLevelLabel.text = card_info.lv.ToString();
			
			// 変化するレベルを取得
			var card = TSingleton<CardDataContainer>.getInstance.getCardCsvData( card_info.cardid );
			// The level comes from the summed experience, e.g. exp 100 plus add_exp 50 looks up
			// 150 in the card's table, with lv_max passed as the cap.
			int afterLevel = CardUtility.GetLevelFromTotalExp( card.exp_table_id, card_info.exp + add_exp, card_info.lv_max );

			// 生贄で増えた経験値分のレベルが最大を超える場合は、最大レベルにする
			if( afterLevel >= card_info.lv_max )
			{
				// Reaching lv_max shows the same max string as a card that is already maxed.
				afterLevelLabel.text = StrTable.getString( StrTable.MAIN_ID.CARD_FUSION, 0, 4 );
			}
			else
			{
				afterLevelLabel.text = afterLevel.ToString();
			}
		}
	}
}
