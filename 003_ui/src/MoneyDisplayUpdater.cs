/*
 * Shows a price and the player's gold on fusion or sale screens, with priceType choosing the title
 * and the price format. Start shows a price of zero. Callers set priceType and then call
 * UpdateMoneyDisp with each new price. Nothing is updated while the user info is absent.
 */
using UnityEngine;

/// <summary>
/// 合成、売却のマネー部分の表示を司る
/// </summary>
public class MoneyDisplayUpdater : INSMonoBehaviour
{
	/// <summary>
	/// 消費、獲得の種類
	/// </summary>
	public enum PriceType
	{
		Fusion,		// 消費
		Sell,		// 獲得
	};

	[SerializeField] UILabel priceTitleLabel;	// 値段タイトル
	[SerializeField] UILabel priceLabel;		// 値段ラベル
	[SerializeField] UILabel playerMoneyTitleLabel;	// プレイヤーの所持金のタイトル
	[SerializeField] UILabel playerMoneyLabel;		// プレイヤーの所持金
	// フィールド
	public PriceType priceType { get; set; }



	void Start()
	{
		UpdateMoneyDisp( 0 );
	}

	// 表示を更新する
	public void UpdateMoneyDisp( int price )
	{
		if( TSingleton<GameMgr>.getInstance.user_info == null ) return;

		// A priceType other than the two cases updates only the gold label.
		switch( priceType )
		{
		case PriceType.Fusion:
			// 金が足りないなら、表記の最初に表示するラベル
			if( price > TSingleton<GameMgr>.getInstance.user_info.gold )
			{
				// When the price exceeds the gold held, e.g. 500 against 300, the price goes
				// through a format string instead of plain digits.
				priceLabel.text = StrTable.format( StrTable.MAIN_ID.CARD_FUSION, 0, 21, price );
			}
			else
			{
				priceLabel.text = price.ToString();
			}
			priceTitleLabel.text = StrTable.getString( StrTable.MAIN_ID.CARD_FUSION, 0, 20 ); //!< 必要
			break;
		case PriceType.Sell:
			priceLabel.text = price.ToString();
			priceTitleLabel.text = StrTable.getString( StrTable.MAIN_ID.CARD_FUSION, 50, 20 ); //!< 獲得
			break;
		}
		// プレイヤーの所持金の更新
		playerMoneyLabel.text = TSingleton<GameMgr>.getInstance.user_info.gold.ToString();
	}

}
