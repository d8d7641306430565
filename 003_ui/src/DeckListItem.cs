/*
 * Renders one deck row of a scrolling deck list: a leader icon, card icons at linked slots, the
 * deck name and a rental toggle, all read from the shared static nowDeckInfos at this item's
 * index. Awake finds the parent DeckList, attaches Deck_Icon click forwarders with slot numbers,
 * and loads any missing card icons asynchronously; each load ends in another updateItem call.
 * updateItem fills the row for the arthur type selected in DeckSl. Update shows the arthur-match
 * effect only on the item whose index equals the list's item_index, once scrolling stops and
 * nothing is pressed. Rental changes reach listeners through the static OnChangeRentalFunc, which
 * receives the item index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ui.common;
using proto;


public class DeckListItem : DynamicListItem
{
	/// <summary>
	/// Static, so the toggles of all items report through the same listeners; OnChangeRental passes
	/// this item's index.
	/// </summary>
	public static event Action<int> OnChangeRentalFunc;

	[SerializeField]
	private DeckLeaderIcon leaderIcon;

	[SerializeField]
	private DeckListCardControl leaderCardControl;

	[SerializeField]
	private Transform[] otherCardLinkTransforms;

	[SerializeField]
	private UILabel deckNameLabel;

    [SerializeField]
	private ToggleBase rentalToggle;

    /// <summary>
    /// Holds the icon GameObject for each link slot, whether it was found in the prefab or loaded;
    /// OnDestroy destroys these.
    /// </summary>
    private GameObject[] deckCardIconObjects;

	private CardIcon20_00[] cardIcons;

	private DeckListCardControl[] cardControls;

	private DeckList parentList;

	private bool isPress;

	/// <summary>
	/// Shared by every item and indexed by item index; it is set from outside and read only inside
	/// this class.
	/// </summary>
	public static DeckInfo[] nowDeckInfos
	{
		private get;
		set;
	}
	
	/// <summary>
	/// When true, updateItem disables the toggle of any deck that is not already rental.
	/// </summary>
	public static bool isChangeRentalLock
	{
		get;
		set;
	}

	public static CardIcon20_00.ViewMode viewMode
	{
		get;
		set;
	}

    protected override void Awake()
	{
		base.Awake();
        // All three arrays are sized to the link slots, so slot i of each array belongs to the
        // same transform.
        this.deckCardIconObjects = new GameObject[this.otherCardLinkTransforms.Length];
        this.cardIcons = new CardIcon20_00[this.otherCardLinkTransforms.Length];
        this.cardControls = new DeckListCardControl[this.otherCardLinkTransforms.Length];
        this.parentList = UnityEngine.Object.FindObjectOfType<DeckList>();
        Deck_Icon index_script = this.leaderCardControl.gameObject.GetComponent<Deck_Icon>();
		if (index_script == null)
		{
			index_script = this.leaderCardControl.gameObject.AddComponent<Deck_Icon>();
		}
		// The leader is slot 0 and link slot i becomes i + 1, so OnClickIcon receives the deck
		// slot number.
		index_script.index = 0;
		index_script.parentItem = this;
		this.leaderCardControl.deck_list = this.parentList;
		foreach (var enumerator in this.otherCardLinkTransforms.Select((Transform link, int idx) => new
		{
			link = link,
			idx = idx
		}))
		{
			this.cardIcons[enumerator.idx] = enumerator.link.GetComponentInChildren<CardIcon20_00>();
			if (this.cardIcons[enumerator.idx] == null)
			{
				int idx = enumerator.idx;
				// The slot is copied into a local so the callback writes to its own entries. The
				// callback stores obj even when it is null, disables the icon's colour-change
				// widgets and colliders, and calls updateItem because the icon did not exist at
				// the earlier update.
				UIMgr.create2DAsync("Card/Card20_00", this.otherCardLinkTransforms[idx], delegate(GameObject obj)
				{
					this.deckCardIconObjects[idx] = obj;
					if (obj == null)
					{
						return;
					}
					this.cardIcons[idx] = obj.GetComponent<CardIcon20_00>();
					WidgetChildColorChange[] componentsInChildren = obj.GetComponentsInChildren<WidgetChildColorChange>();
					foreach (WidgetChildColorChange wccc in componentsInChildren)
					{
						wccc.enabled = false;
					}
					foreach (Collider clder in obj.GetComponents<Collider>())
					{
						clder.enabled = false;
					}
					this.updateItem();
				}, this);
			}
			else
			{
				// An icon already in the prefab is recorded too, so OnDestroy removes it as well.
				this.deckCardIconObjects[enumerator.idx] = this.cardIcons[enumerator.idx].gameObject;
			}
			Deck_Icon deck_Icon = this.otherCardLinkTransforms[enumerator.idx].gameObject.GetComponent<Deck_Icon>();
			if (deck_Icon == null)
			{
				deck_Icon = this.otherCardLinkTransforms[enumerator.idx].gameObject.AddComponent<Deck_Icon>();
			}
			deck_Icon.index = enumerator.idx + 1;
			deck_Icon.parentItem = this;
			this.cardControls[enumerator.idx] = this.otherCardLinkTransforms[enumerator.idx].gameObject.GetComponent<DeckListCardControl>();
			this.cardControls[enumerator.idx].deck_list = this.parentList;
		}
		// The handler is added in Awake and is never removed, so it lasts as long as the item.
		this.rentalToggle.OnStateChangedFunc += new Action<ToggleBase>(this.OnChangeRental);
	}

	protected override bool updateItem()
	{
		// Returns false while there is no deck data, or when this item's index is past the end of
		// nowDeckInfos.
		if (DeckListItem.nowDeckInfos == null)
		{
			return false;
		}
		if (this.index >= DeckListItem.nowDeckInfos.Length)
		{
			return false;
		}
		// Deck numbers are shown 1-based and the arthur type is offset by one; for example, the
		// third item of arthur type 2 is formatted with row 1 and argument 3.
		this.deckNameLabel.text = StrTable.format(StrTable.MAIN_ID.DECK, 0, (int)TSceneBaseBehaviourSingleton<DeckSl>.Instance.selectedArthurType - 1, new object[]
		{
			this.index + 1
		});
		DeckInfo deckInfo = DeckListItem.nowDeckInfos[this.index];
		// A locked arthur type, a null deck or a deck with no cards shows an empty row with the
		// rental toggle disabled; this still counts as updated.
		if (!TSceneBaseBehaviourSingleton<DeckSl>.Instance.IsUnlockArthur(TSceneBaseBehaviourSingleton<DeckSl>.Instance.selectedArthurType) || deckInfo == null || deckInfo.card_uniqid.Length == 0)
		{
			this.leaderIcon.gameObject.SetActive(false);
			foreach (CardIcon20_00 icon in this.cardIcons.Where((CardIcon20_00 obj) => obj != null))
			{
				icon.gameObject.SetActive(false);
			}
			this.rentalToggle.SetSelectedFlagNotEvents(ToggleState.Disable);
			return true;
		}
		// A leader uniq id of zero leaves the leader icon hidden.
		long num = deckInfo.card_uniqid[(int)deckInfo.leader_card_idx];
		if (num != 0L)
		{
			this.leaderIcon.gameObject.SetActive(true);
			this.leaderIcon.setDataFromUniqID(num);
		}
		else
		{
			this.leaderIcon.gameObject.SetActive(false);
		}
		// The leader is removed so the remaining ids line up with cardIcons. For example, ids
		// [a,b,c,d] with leader_card_idx 1 give [a,c,d], so icon 0 shows a and icon 2 shows d.
		List<long> list = deckInfo.card_uniqid.ToList<long>();
		list.RemoveAt((int)deckInfo.leader_card_idx);
		long[] cardUniqueIdList = list.ToArray();
		foreach (var enumerator in this.cardIcons.Select((CardIcon20_00 icon, int idx) => new
		{
			icon = icon,
			idx = idx
		}))
		{
			// Slots whose icon has not loaded yet are skipped, while ids of zero or slots past the
			// list are hidden.
			if (!(enumerator.icon == null))
			{
				if (enumerator.idx < cardUniqueIdList.Length && cardUniqueIdList[enumerator.idx] != 0L)
				{
					enumerator.icon.gameObject.SetActive(true);
					enumerator.icon.setDataFromUniqID(cardUniqueIdList[enumerator.idx]);
					enumerator.icon.setSelectIndex(-1);
				}
				else
				{
					enumerator.icon.gameObject.SetActive(false);
				}
			}
		}
		this.ChangeViewMode(DeckListItem.viewMode);
		// A deck that is not rental gets a disabled toggle when rental changes are locked, when
		// HasCardOfAll fails, or when IsSameCardIDInCards finds a match. A deck that is already
		// rental always shows Selected.
		if (deckInfo.is_rental == 0 && (DeckListItem.isChangeRentalLock || !DeckChecker.HasCardOfAll(deckInfo) || DeckChecker.IsSameCardIDInCards(DeckUtility.GetDeckCardInfoArray(deckInfo))))
		{
			this.rentalToggle.SetSelectedFlagNotEvents(ToggleState.Disable);
			return true;
		}
		if (deckInfo.is_rental != 0)
		{
			this.rentalToggle.SetSelectedFlagNotEvents(ToggleState.Selected);
		}
		else
		{
			this.rentalToggle.SetSelectedFlagNotEvents(ToggleState.Unselected);
		}
		return true;
	}

	public void ChangeViewMode(CardIcon20_00.ViewMode view_mode)
	{
		this.leaderIcon.viewMode = view_mode;
		foreach (CardIcon20_00 scr in this.cardIcons.Where((CardIcon20_00 obj) => obj != null))
		{
			scr.viewMode = view_mode;
		}
	}

	/// <summary>
	/// Null slots are icons still loading, and they are skipped; the leader's UIButtonMessage is
	/// fetched without a check.
	/// </summary>
	public void ActiveIconClick(bool is_enable)
	{
		UIButtonMessage component = this.leaderIcon.gameObject.GetComponent<UIButtonMessage>();
		component.enabled = is_enable;
		for (int i = 0; i < this.deckCardIconObjects.Length; i++)
		{
			GameObject gameObject = this.deckCardIconObjects[i];
			if (gameObject == null)
			{
				continue;
			}
			component = gameObject.GetComponent<UIButtonMessage>();
			component.enabled = is_enable;
		}
	}

	public void OnChangeRental(ToggleBase toggle)
	{
		// A toggle that turns Unselected is put back to Selected and nothing is raised, so only
		// the change to the other state reaches OnChangeRentalFunc.
		if (toggle.toggleState == ToggleState.Unselected)
		{
			toggle.SetSelectedFlagNotEvents(ToggleState.Selected);
			return;
		}
		if (DeckListItem.OnChangeRentalFunc != null)
		{
			DeckListItem.OnChangeRentalFunc(this.index);
		}
	}

	public void OnClickIcon(int index)
	{
		// Clicks are ignored unless DeckSl is open and CardDetail is hidden.
		if (!TSceneBaseBehaviourSingleton<DeckSl>.Instance.isOpen)
		{
			return;
		}
		if (!TSceneBaseBehaviourSingleton<CardDetail>.Instance.is_hide)
		{
			return;
		}
		TSceneBaseBehaviourSingleton<DeckSl>.Instance.OnCardSlotClick(index);
		Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1f);
	}

	/// <summary>
	/// The argument is ignored, so any press notification marks the item as pressed.
	/// </summary>
	public override void notifyPress(bool is_press)
	{
		this.isPress = true;
	}

	public override void notifyRelease(bool is_release)
	{
		this.isPress = false;
	}

	private void Update()
	{
		// The effect is hidden while the list scrolls, while the item is pressed, and on every
		// item other than the list's item_index.
		if (!this.parentList.isScrollStop() || this.isPress)
		{
			this.SetArthurMatchIcon(false, TSceneBaseBehaviourSingleton<DeckSl>.Instance.selectedArthurType);
		}
		else if (this.index != this.parentList.item_index)
		{
			this.SetArthurMatchIcon(false, TSceneBaseBehaviourSingleton<DeckSl>.Instance.selectedArthurType);
		}
		else
		{
			this.SetArthurMatchIcon(true, TSceneBaseBehaviourSingleton<DeckSl>.Instance.selectedArthurType);
		}
		// isPress is also cleared once InputMgr reports no press, so the effect can come back even
		// if notifyRelease is never called.
		if (this.isPress && !TSingleton<InputMgr>.Instance.isPress())
		{
			this.isPress = false;
		}
	}

	/// <summary>
	/// Each slot's DeckListCardControl is told about the scroll as well as the leader's.
	/// </summary>
	public override void notifyScroll()
	{
		base.notifyScroll();
		this.leaderCardControl.notifyScroll();
		foreach (DeckListCardControl cardControl in this.cardControls)
		{
			cardControl.notifyScroll();
		}
	}

	public CardInfo GetCardInfo(CardIcon20_00 hit_icon)
	{
		int index;
		if ((index = Array.FindIndex<CardIcon20_00>(this.cardIcons, (CardIcon20_00 icon) => icon == hit_icon)) == -1)
		{
			return null;
		}
		// The index is found in cardIcons, which exclude the leader, so it is shifted past the
		// leader position before it is applied to the full card_uniqid array.
		DeckInfo deckInfo = DeckListItem.nowDeckInfos[this.index];
		// For example, with leader_card_idx 2, icon index 1 reads card_uniqid[1] and icon index 2
		// reads card_uniqid[3].
		if (index >= (int)deckInfo.leader_card_idx)
		{
			index++;
		}
		return ServiceLocator<CardMgr>.Instance.GetCardInfoFromUniqID(deckInfo.card_uniqid[index]);
	}

	private void SetArthurMatchIcon(bool is_visible, ARTHUR_TYPE arthur_type)
	{
		this.leaderIcon.setVisibleArthurMatchEffect(is_visible, arthur_type);
		for (int i = 0; i < this.cardIcons.Length; i++)
		{
			CardIcon20_00 cardIcon20_ = this.cardIcons[i];
			if (!(cardIcon20_ == null))
			{
				cardIcon20_.setVisibleArthurMatchEffect(is_visible, arthur_type);
			}
		}
	}

	protected override void OnDestroy()
	{
		// Icon objects are destroyed here, while cardIcons only drops its references because those
		// are components on the same objects.
		if (this.deckCardIconObjects != null)
		{
			for (int i = 0; i < this.deckCardIconObjects.Length; i++)
			{
				if (this.deckCardIconObjects[i] != null)
				{
					UnityEngine.Object.Destroy(this.deckCardIconObjects[i]);
					this.deckCardIconObjects[i] = null;
				}
			}
		}
		if (this.cardIcons != null)
		{
			for (int i = 0; i < this.cardIcons.Length; i++)
			{
				if (this.cardIcons[i] != null)
				{
					this.cardIcons[i] = null;
				}
			}
		}
		base.OnDestroy();
	}
}
