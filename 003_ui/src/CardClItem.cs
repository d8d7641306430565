/*
 * Shows one page of a card collection as a grid of Const.CARD_COLLECTION_MAX_PER_PAGE slots inside
 * a dynamic list. Awake finds each slot's base object and link anchor, then starts an asynchronous
 * card panel load for each slot. Each load callback attaches a CardClCardControl bound to the
 * shared card_list, records the card and calls updateItem. updateItem draws nothing until every
 * slot holds a card and the CardCl component is found. It then reads the page dictionary at this
 * item's index and shows either the card or the empty base in each slot.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CardClItem : ui.common.DynamicListItem
{
	[SerializeField]
	private GameObject cardCl;

	private CardCl m_card_cl;
	/// <summary>
	/// The CardCl component is looked up from cardCl on first use and cached. The lookup is retried
	/// on each access while it is still null.
	/// </summary>
	private CardCl card_cl
	{
		get {
			if (m_card_cl == null && cardCl != null) {
				m_card_cl = cardCl.GetComponent<CardCl> ();
			}
			return m_card_cl;
		}
	}

	[SerializeField]
	private ui.common.CardClCardList card_list;

	/// <summary>
	/// カードのベースリスト
	/// </summary>
	private GameObject[] cardbase;

	/// <summary>
	/// カードのリスト
	/// </summary>
	private GameObject[] cardlist;

	/// <summary>
	/// カードコントローラーのリスト
	/// </summary>
	private CardClCardControl[] cardControls;

	private string path = "03_UI_Assets/Card/";

	private string card_panel = "Card10_00";

	/// <summary>
	/// 破棄
	/// </summary>
	override protected void OnDestroy()
	{
		// Only the loaded card instances are destroyed here; the cardbase objects are found
		// children and are left alone.
		if (cardlist != null) {
			for (int i = 0, max = cardlist.Length; i < max; ++i) {
				if (cardlist [i] != null) {
					Object.Destroy (cardlist [i]);
					cardlist [i] = null;
				}
			}
		}
		base.OnDestroy ();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	override protected void Awake ()
	{
		base.Awake ();

		//カード情報を生成
		cardbase = new GameObject[Const.CARD_COLLECTION_MAX_PER_PAGE];
		cardlist = new GameObject[Const.CARD_COLLECTION_MAX_PER_PAGE];
		cardControls = new CardClCardControl[Const.CARD_COLLECTION_MAX_PER_PAGE];

		for (int i = 0; i < Const.CARD_COLLECTION_MAX_PER_PAGE; i++) {
			// Slot numbers are 1-based with two digits, so i = 0 looks for "CardBase01" and
			// "Link_Card01", and i = 9 looks for "CardBase10".
			int n = i + 1;
			cardbase [i] = base.transform.FindChild ("CardBase" + n.ToString ("D2")).gameObject;

			GameObject link = transform.FindChild ("Link_Card" + n.ToString("D2")).gameObject;

			// A per-iteration copy of i, so each callback writes to its own slot rather than to
			// the shared loop variable.
			int index = i;
			GameObjectMgr.create2DAsync (
				card_panel,
				path + card_panel,
				link.transform,
				delegate (GameObject card) {
					// A loaded card replaces the base; if the load fails, the base stays visible
					// as the slot's placeholder.
					if (card != null) {
						CardClCardControl controller = link.gameObject.AddComponent<CardClCardControl> ();
						if (controller != null) {
							controller.card_list = card_list;
							cardControls [index] = controller;
						}

						cardlist [index] = card;
						cardbase [index].SetActive (false);

						// カードのColliderを OFFにする
						Collider[] children = card.GetComponents<Collider> ();
						foreach (Collider collider in children) {
							collider.enabled = false;
						}
					}
					else {
						cardbase [index].SetActive (true);
					}

					// Every callback calls this, but updateItem returns false until the last
					// slot's card exists, so the first full draw comes from the final load.
					updateItem ();
				},
				this,
				AssetBundleDef.RESOURCE_TYPE.GameObject);
		}
	}

	override public void notifyClick (bool is_click)
	{
		if (!is_click) {
			return;
		}
	}

	override public void notifyScroll ()
	{
		// Controlを持ってない場合は処理しない.
		if (cardControls.Any (info => info == null)) {
			return;
		}

		base.notifyScroll ();

		foreach (CardClCardControl controller in cardControls) {
			controller.notifyScroll ();
		}
	}

	/// <summary>
	/// 項目更新
	/// </summary>
	override protected bool updateItem ()
	{
		if (cardlist.Any (card => card == null)) {
			return false;
		}

		if (card_cl == null) {
			return false;
		}

		// Here index is this list item's position, so it selects one page dictionary in
		// card_cl.cardlist; items past the end draw nothing.
		if (card_cl.cardlist.Count <= index) {
			return false;
		}

		// Dictionary keys are slot positions; for example, keys {0, 3} show cards in slots 0 and 3
		// and the empty base in every other slot.
		Dictionary<int, proto.CardCollectionCardInfo> cards = card_cl.cardlist [index];

		// カードの表示設定
		for (int i = 0; i < Const.CARD_COLLECTION_MAX_PER_PAGE; i++) {

			// このインデックスにカードが登録されているかどうかを判定.
			if (cards.ContainsKey (i)) {
				cardlist [i].SetActive (true);

				int cardid = cards [i].cardid;
				cardlist [i].GetComponent<ui.common.CardIcon10_00> ().setDataFromID (cardid);

				// ベースを OFF.
				cardbase[i].SetActive(false);
			} else {
				cardlist [i].SetActive (false);

				// ベースを ON.
				cardbase [i].SetActive (true);
			}
		}

		return true;
	}
}
