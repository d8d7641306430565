/*
 * Fills one row of the gacha results picker with a card's icon, name, rarity and stats. Awake
 * reuses a CardIcon20_00 already under the item or requests one asynchronously under cardLink, and
 * until it arrives updateItem returns false. updateItem asks the static OnGetResultCardInfo
 * handler for the card at this item's index, then either shows stats from CardMgr or hides them
 * and shows the present-box label. The detail button forwards the index to the GachaResult through
 * SendMessage.
 */
using UnityEngine;

/// <summary>
///	ガチャで取得したカードのリストアイテム
/// </summary>
public class GachaGetCardListItem : ui.common.DynamicPickerItem {

	//	エディタ側の設定項目

	[SerializeField] UILabel cardNameLabel = null;
	[SerializeField] UILabel hpTitleLabel = null;
	[SerializeField] UILabel hpLabel = null;
	[SerializeField] UILabel atkTitleLabel = null;
	[SerializeField] UILabel atkLabel = null;
	[SerializeField] UILabel intTitleLabel = null;
	[SerializeField] UILabel intLabel = null;
	[SerializeField] UILabel mndTitleLabel = null;
	[SerializeField] UILabel mndLabel = null;
	[SerializeField] UILabel presentBoxSendLabel = null;
	[SerializeField] UISprite raritySprite = null;
	[SerializeField] ui.common.SlashSegmentNumber2 cardLevel = null;

	[SerializeField] Transform cardLink = null;	//!< カードのLink
	ui.common.CardIcon20_00	cardIcon	= null;	//!< カードアイコン
	/// <summary>
	/// Set only by the async creation callback, so OnDestroy destroys an icon this item created and
	/// leaves one that came with the prefab.
	/// </summary>
	bool	loadCardIcon	= false;            //!< カードアイコンのプレハブを読み込んだか
	
	[SerializeField] GachaResult resultInstance = null;
	[SerializeField] GameObject detailButton = null;

	/// <summary>
	/// カード情報取得コールバック
	/// </summary>
	public static event System.Func<int, GachaResult.ResultCardInfo> OnGetResultCardInfo = null;

	#region DynamicList

	/// <summary>
	/// 破棄時
	/// </summary>
	protected override void OnDestroy() {
		// カードアイコン破棄
		if (loadCardIcon == true && cardIcon != null) {
			GameObject.Destroy(cardIcon.gameObject);
			cardIcon = null;
		}

		base.OnDestroy();
	}

	/// <summary>
	/// 起動直後に独自処理を行う
	/// </summary>
	protected override void Awake(){
		base.Awake();

		cardIcon	= base.gameObject.GetComponentInChildren<ui.common.CardIcon20_00>();
		// 生成するタイミングの調整の為非同期生成
		if(cardIcon== null)	{
			UIMgr.create2DAsync(
				"Card/Card20_00",	//	プレハブ名
				cardLink,
				(cardIconObj) => {
					// A null result leaves cardIcon null and the flag false, so every later
					// updateItem call returns false.
					if(cardIconObj == null)	
					{ 
						return;
					}
					// 生成したcard_iconを登録
					cardIcon = cardIconObj.GetComponent<ui.common.CardIcon20_00>();
					// ビュー設定
					if(cardIcon != null) {
						cardIcon.viewMode	= ui.common.CardIcon20_00.ViewMode.None;
					}
					//	プレハブ取得済みフラグON
					loadCardIcon	= true;
				},
				this);
		}
	}	
	
	/// <summary>
	/// アイテムの更新
	/// </summary>
	protected override bool updateItem() {
		// カードアイコンのチェック
		if( cardIcon == null) { return false;}
		// カード情報の取得
		GachaResult.ResultCardInfo card_info = OnGetResultCardInfo(index);
		// No info for this index: the row reports not updated and its labels keep their old
		// content.
		if(card_info == null) { return false; }
		// カード
		cardIcon.setDataFromID(card_info.cardid);
		cardIcon.viewMode = ui.common.CardIcon20_00.ViewMode.None;
		cardIcon.setNewIconVisible(card_info.is_new);
		cardIcon.setCardNum(card_info.num);
		// カード情報
		cardNameLabel.text = TSingleton<CardDataContainer>.getInstance.getCardCsvData(card_info.cardid).name;
		// Rarity becomes a two-digit sprite suffix, e.g. rarity 3 selects GachaRe_Rarity_03.
		raritySprite.spriteName = string.Format("GachaRe_Rarity_{0:d2}", TSingleton<CardDataContainer>.getInstance.getCardCsvData(card_info.cardid).rarity);

		CardMgr card_manager = ServiceLocator<CardMgr>.getInstance;
		// Stats exist when the card has a unique id or CardMgr treats it as a stacking card;
		// otherwise the row shows the present-box notice with stats, level and detail button
		// hidden.
		if (card_info.uniqid != 0 || card_manager.isStackCard(card_info.cardid)) {
			// A unique id takes precedence; the id lookup is used only for stack cards that have
			// none.
			proto.CardInfo card_detail_info = (card_info.uniqid != 0) ? card_manager.GetCardInfoFromUniqID(card_info.uniqid) : card_manager.GetCardInfoFromID(card_info.cardid);
			hpLabel.text = card_detail_info.hp.ToString();
			atkLabel.text = card_detail_info.atkp.ToString();
			intLabel.text = card_detail_info.intp.ToString();
			mndLabel.text = card_detail_info.mndp.ToString();
			cardLevel.SetNumbers(card_detail_info.lv, card_detail_info.lv_max);
			hpTitleLabel.gameObject.SetActive(true);
			hpLabel.gameObject.SetActive(true);
			atkTitleLabel.gameObject.SetActive(true);
			atkLabel.gameObject.SetActive(true);
			intTitleLabel.gameObject.SetActive(true);
			intLabel.gameObject.SetActive(true);
			mndTitleLabel.gameObject.SetActive(true);
			mndLabel.gameObject.SetActive(true);
			cardLevel.gameObject.SetActive(true);
			detailButton.SetActive (true);
			presentBoxSendLabel.gameObject.SetActive(false);
		} else {
			presentBoxSendLabel.gameObject.SetActive(true);
			hpTitleLabel.gameObject.SetActive(false);
			hpLabel.gameObject.SetActive(false);
			atkTitleLabel.gameObject.SetActive(false);
			atkLabel.gameObject.SetActive(false);
			intTitleLabel.gameObject.SetActive(false);
			intLabel.gameObject.SetActive(false);
			mndTitleLabel.gameObject.SetActive(false);
			mndLabel.gameObject.SetActive(false);
			cardLevel.gameObject.SetActive(false);
			detailButton.SetActive (false);
		}
		
		return true;
	}
	#endregion //[DynamicList]


	#region イベント
	/// <summary>
	/// ガチャ詳細ボタンが押されたとき
	/// </summary>
	/// <param name="button"></param>
	void OnDetailButton(GameObject button) {
		// Sends this item's index; DontRequireReceiver keeps the call silent if GachaResult has no
		// such handler.
		resultInstance.SendMessage ("OnDetailButton", index, SendMessageOptions.DontRequireReceiver);
	}
	#endregion //[イベント]

}
