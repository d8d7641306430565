/*
 * Displays the material cards needed for the selected evolution of the base card, with one icon
 * per entry in materialLinkSlots. Awake asynchronously creates a Card20_00 icon for each slot.
 * Each creation callback stores its icon and asks for a redraw, but every redraw waits until all
 * slots hold an icon. Shared state lives in CardFusionDataPool: the base uniqid, the chosen
 * evolution index and the material arrays. AutoSetMaterial fills those arrays from the evolution
 * CSV. UpdateMaterialDisp then picks the normal or the other layout. The serialized label, back
 * and fame arrays are indexed by slot, so each must be at least as long as materialLinkSlots.
 */
using UnityEngine;
using System.Linq;

using fusion;
using ui.common;

public class EvoMaterialCardUpdater : INSMonoBehaviour
{
    [SerializeField]
    Transform[] materialLinkSlots;
    [SerializeField]
    UILabel[] materialHaveLabels;
    [SerializeField]
    GameObject[] materialBackObject;
    [SerializeField]
    GameObject[] fameIconObjects;

    /// <summary>
    /// Holds one icon per slot, in the same order as materialLinkSlots. A null entry means that
    /// icon has not been created yet, or its creation returned nothing.
    /// </summary>
    GameObject[] materialIconList;

    protected override void OnDestroy()
    {
        if (materialIconList != null)
        {
            // Each icon is destroyed separately, and its entry is nulled so no later code touches
            // a destroyed object.
            for (int i = 0, length = materialIconList.Length; i < length; ++i)
            {
                if (materialIconList[i] != null)
                {
                    Object.Destroy(materialIconList[i]);
                    materialIconList[i] = null;
                }
            }
        }
        base.OnDestroy();
    }

    void Awake()
    {
        // The array is sized before any request starts, so each callback can write straight to its
        // own index.
        materialIconList = new GameObject[materialLinkSlots.Length];

        foreach (var it in materialLinkSlots.Select((v, i) => new { v, i }))
        {
            // Each callback captures this local copy, so it writes to its own slot.
            int index = it.i;
            UIMgr.create2DAsync(
                "Card/Card20_00",
                materialLinkSlots[index].transform,
                (GameObject obj) =>
                {
                    // The result is stored before the null check. A failed creation therefore
                    // leaves the slot null, and every display and auto-select call keeps returning
                    // early.
                    materialIconList[index] = obj;

                    if (obj == null)
                    {
                        return;
                    }

                    CardIcon20_00 cardIcon = obj.GetComponent<CardIcon20_00>();
                    if (cardIcon != null)
                    {
                        cardIcon.viewMode = CardIcon20_00.ViewMode.None;
                    }

                    Collider[] comps = obj.GetComponents<Collider>();
                    foreach (Collider t in comps)
                    {
                        t.enabled = false;
                    }

                    // Every finished icon triggers a redraw. Only the callback that completes last
                    // finds no null slot and actually draws.
                    UpdateMaterial();

                    return;
                },
                this
            );
        }
    }

    public void UpdateMaterial()
    {
        // 表示を反映
        UpdateMaterialDisp();
    }

    // カードの自動選択
    public void AutoSetMaterial()
    {
        // Until all icons exist, nothing happens: the pool is not even updated.
        if (materialIconList.Any(icon => icon == null))
        {
            return;
        }

        var pool = ServiceLocator<CardFusionDataPool>.Instance;

        // With no base card (uniqid 0), the material arrays are left untouched and the redraw
        // below shows the no-base state.
        if (pool.evoBaseUniqueID != 0)
        {
            int cardID = ServiceLocator<CardMgr>.Instance.GetCardInfoFromUniqID(pool.evoBaseUniqueID).cardid;
            CardEvoCsvData csvData = TSingleton<CardEvoDataContainer>.getInstance.getCardEvoCsvData(cardID);
            // selectEvoFutureIndex must be a valid index into the base card's evo_infos.
            var evoData = csvData.evo_infos[pool.selectEvoFutureIndex];

            // Material uniqids are picked from the evolution's material list together with the
            // pool's evoBaseUniqueIDArray. The card ids come from the material list alone and are
            // stored as the selected card ids.
            long[] uniqueIDArray = CardUtility.GetEvoMatUniqueIDs(evoData.mat_infos, pool.evoBaseUniqueIDArray);
            int[] cardIDArray = CardUtility.GetEvoMatCardIDs(evoData.mat_infos);

            pool.evoMaterialUniqueIDArray = uniqueIDArray;
            pool.evoMaterialSelectCardIDArray = cardIDArray;
        }

        // 再度更新
        UpdateMaterialDisp();
    }

    void UpdateMaterialDisp()
    {
        if (materialIconList.Any(icon => icon == null))
        {
            // 生成待ち
            return;
        }

        var pool = ServiceLocator<CardFusionDataPool>.Instance;

        // With no base card, every slot hides its icon and fame icon, and shows its back object
        // and the common message label.
        if (pool.evoBaseUniqueID == 0)
        {
            // ベースが無い場合エラー。つけちゃだめ
            foreach (var it in materialIconList.Select((v, i) => new { v, i }))
            {
                it.v.SetActive(false);

                materialHaveLabels[it.i].gameObject.SetActive(true);

                materialHaveLabels[it.i].text =
                        StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 10);

                materialBackObject[it.i].SetActive(true);
                fameIconObjects[it.i].SetActive(false);
            }

            return;
        }

        CardMgr cardMgr = ServiceLocator<CardMgr>.Instance;
        int baseCardID = cardMgr.GetCardInfoFromUniqID(pool.evoBaseUniqueID).cardid;
        CardEvoCsvData csvData = TSingleton<CardEvoDataContainer>.getInstance.getCardEvoCsvData(baseCardID);
        var infos     = csvData.evo_infos[pool.selectEvoFutureIndex];

        // Only EVOLUTION_TYPE.NORMAL uses NormalEvoDisp; any other type falls through to
        // GodEvoDisp.
        switch ( infos.type )
        {
        case EVOLUTION_TYPE.NORMAL:
            NormalEvoDisp();
            break;

        default:
            GodEvoDisp();
            break;
        }
    }


    void NormalEvoDisp()
    {
        var pool = ServiceLocator<CardFusionDataPool>.Instance;
        // These arrays are read in step with materialIconList. Each access checks its length
        // first, so the arrays may be shorter than the slot list.
        long[] uniqueIDArray = pool.evoMaterialUniqueIDArray;
        int[]  cardIDArray   = pool.evoMaterialCardIDArray;

        CardMgr cardMgr = ServiceLocator<CardMgr>.Instance;

        foreach (var it in materialIconList.Select((obj, i) => new { obj, i }))
        {
            // A slot shows a card when it holds a card uniqid, or a required stack card. When the
            // uniqid array is shorter, the slot falls back to the card id.
            if (it.i < uniqueIDArray.Length && uniqueIDArray[it.i] != 0
                || it.i < cardIDArray.Length && (cardIDArray[it.i] != 0 && cardMgr.isStackCard(cardIDArray[it.i])) )
            {
                it.obj.SetActive(true);
                
                // A nonzero uniqid wins; otherwise the card id is used. For example, uniqueIDArray
                // {0} with cardIDArray {0, 500}, where 500 is a stack card: slot 1 is past the
                // uniqid array, so 500 is what goes into GetCardInfoFromID and setDataFromID.
                long currentCardUniqueID = it.i < uniqueIDArray.Length && uniqueIDArray[it.i] != 0 ? uniqueIDArray[it.i] : cardIDArray[it.i];
                // A slot with no selected-card entry gets 0, which matches no card id in the check
                // below.
                int selectedCardID = it.i < pool.evoMaterialSelectCardIDArray.Length ? pool.evoMaterialSelectCardIDArray[it.i] : 0;

                proto.CardInfo info = cardMgr.GetCardInfoFromID(currentCardUniqueID);
                CardIcon20_00 iconController = it.obj.GetComponent<CardIcon20_00>();
                iconController.setDataFromID(currentCardUniqueID);

                int cardID = info.cardid;
                int haveNum = cardMgr.GetCardNum(cardID);
                // When the material has the same card id as the base card, the base copy is not
                // counted. Owning 3 such cards therefore shows 2.
                if (cardMgr.GetCardInfoFromUniqID(pool.evoBaseUniqueID).cardid == cardID) { haveNum--; }

                materialHaveLabels[it.i].gameObject.SetActive(true);

                // A locked card shows the lock icon and can never be chosen. Its count label uses
                // strings 2 and 4, not the 1 and 3 used for unlocked cards.
                if( info.is_lock != 0 )
                {
                    iconController.setLockIconVisible(true);
                    iconController.setSelectable(false);

                    // A count at or above MAX_STACK_CARD_NUM shows the cap through a separate
                    // string instead of the count.
                    if ( haveNum < CardUtility.MAX_STACK_CARD_NUM )
                    {
                        materialHaveLabels[it.i].text = StrTable.format(StrTable.MAIN_ID.CARD_FUSION, 10, 2, haveNum);
                    }
                    else
                    {
                        materialHaveLabels[it.i].text = StrTable.format(StrTable.MAIN_ID.CARD_FUSION, 10, 4, CardUtility.MAX_STACK_CARD_NUM);
                    }
                }
                else
                {
                    iconController.setSelectIconVisible(false);

                    bool isStack = cardMgr.isStackCardFromID(currentCardUniqueID);
                    // A non-stack card is always selectable. A stack card is selectable only when
                    // its id, cast to int, equals the slot's selected card id.
                    iconController.setSelectable(!isStack || (int)currentCardUniqueID == selectedCardID);

                    // The deck-use icon follows isUseCard for the shown id.
                    iconController.setDeckSelectIconVisible(cardMgr.isUseCard(currentCardUniqueID));

                    if (haveNum < CardUtility.MAX_STACK_CARD_NUM)
                    {
                        materialHaveLabels[it.i].text = StrTable.format(StrTable.MAIN_ID.CARD_FUSION, 10, 1, haveNum);
                    }
                    else
                    {
                        materialHaveLabels[it.i].text = StrTable.format(StrTable.MAIN_ID.CARD_FUSION, 10, 3, CardUtility.MAX_STACK_CARD_NUM);
                    }
                }
            }
            else if (it.i < cardIDArray.Length && cardIDArray[it.i] != 0)
            {
                // This branch covers a required card id with no owned uniqid that is not a stack
                // card. The card is shown by id, can be chosen only when it equals the selected
                // id, and uses the same count strings as a locked card.
                int haveNum = cardMgr.GetCardNum(pool.evoMaterialCardIDArray[it.i]);
                int cardID = pool.evoMaterialCardIDArray[it.i];
                int selectedCardID = it.i < pool.evoMaterialSelectCardIDArray.Length ? pool.evoMaterialSelectCardIDArray[it.i] : 0;

                it.obj.SetActive(true);
                CardIcon20_00 iconController = it.obj.GetComponent<CardIcon20_00>();
                iconController.setDataFromID(cardID);

                iconController.setSelectable(cardID == selectedCardID);
                iconController.setSelectIconVisible(false);
                iconController.setDeckSelectIconVisible(false);

                if (cardMgr.GetCardInfoFromUniqID(pool.evoBaseUniqueID).cardid == cardID) { haveNum--; }

                materialHaveLabels[it.i].gameObject.SetActive(true);

                if (haveNum < CardUtility.MAX_STACK_CARD_NUM)
                {
                    materialHaveLabels[it.i].text = StrTable.format(StrTable.MAIN_ID.CARD_FUSION, 10, 2, haveNum);
                }
                else
                {
                    materialHaveLabels[it.i].text = StrTable.format(StrTable.MAIN_ID.CARD_FUSION, 10, 4, CardUtility.MAX_STACK_CARD_NUM);
                }
            }
            else
            {
                // A slot with no uniqid and no card id is empty: both its icon and its label are
                // hidden.
                it.obj.SetActive(false);

                materialHaveLabels[it.i].gameObject.SetActive(false);
            }

            // Back objects are hidden for every slot once a base card exists. Fame icons stay
            // hidden throughout the normal layout.
            materialBackObject[it.i].SetActive(false);
            fameIconObjects[it.i].gameObject.SetActive(false);
        }
    }

    void GodEvoDisp()
    {
        CardMgr cardMgr = ServiceLocator<CardMgr>.Instance;
        var pool = ServiceLocator<CardFusionDataPool>.Instance;
        long[] uniqueIDArray = pool.evoMaterialUniqueIDArray;
        int[] cardIDArray = pool.evoMaterialCardIDArray;

        int baseCardID = cardMgr.GetCardInfoFromUniqID(pool.evoBaseUniqueID).cardid;
        CardEvoCsvData csvData = TSingleton<CardEvoDataContainer>.getInstance.getCardEvoCsvData(baseCardID);
        // mat_infos is indexed by slot below, so it needs an entry for every slot that shows a
        // card.
        CardEvoCsvData.EvoInfo infos = csvData.evo_infos[pool.selectEvoFutureIndex];

        foreach (var it in materialIconList.Select((v, i) => new { v, i }))
        {
            if (it.i < uniqueIDArray.Length && uniqueIDArray[it.i] != 0
                || it.i < cardIDArray.Length && (cardIDArray[it.i] != 0 && cardMgr.isStackCard(cardIDArray[it.i])))
            {
                it.v.SetActive(true);

                long currentCardUniqueID = it.i < uniqueIDArray.Length && uniqueIDArray[it.i] != 0 ? uniqueIDArray[it.i] : cardIDArray[it.i];

                proto.CardInfo info = cardMgr.GetCardInfoFromID(currentCardUniqueID);
                CardIcon20_00 iconController = it.v.GetComponent<CardIcon20_00>();
                iconController.setDataFromID(currentCardUniqueID);

                // Selectability is decided in two steps: first the lock state, then the fame check
                // may override it.
                bool selectable = false;

                materialHaveLabels[it.i].gameObject.SetActive(true);

                if (info.is_lock != 0)
                {
                    iconController.setLockIconVisible(true);

                    // A locked card stays unselectable whatever its fame; the fame checks below
                    // keep it unselectable.
                    selectable = false;
                }
                else
                {
                    iconController.setSelectIconVisible(false);
                    iconController.setDeckSelectIconVisible(cardMgr.isUseCard(currentCardUniqueID));
                    selectable = true;
                }

                // The card's fame is compared with the slot's required fame. For example, fame 2
                // against a required 3 picks string 20 and makes the card unselectable even when
                // unlocked. Equal or higher fame picks string 21 or 22, and the card is selectable
                // only when unlocked.
                if (info.fame < infos.mat_infos[it.i].fame)
                {
                    // 足りていない
                    materialHaveLabels[it.i].text =
                            StrTable.format(StrTable.MAIN_ID.CARD_FUSION, 10, 20, info.fame, infos.mat_infos[it.i].fame);

                    selectable = false;
                }
                else if (info.fame == infos.mat_infos[it.i].fame)
                {
                    materialHaveLabels[it.i].text =
                            StrTable.format(StrTable.MAIN_ID.CARD_FUSION, 10, 21, info.fame, infos.mat_infos[it.i].fame);

                    selectable = info.is_lock == 0;
                }
                else if (info.fame > infos.mat_infos[it.i].fame)
                {
                    materialHaveLabels[it.i].text =
                            StrTable.format(StrTable.MAIN_ID.CARD_FUSION, 10, 22, info.fame, infos.mat_infos[it.i].fame);

                    selectable = info.is_lock == 0;
                }
                iconController.setSelectable(selectable);


                // The fame icon is shown for every filled slot in this layout.
                fameIconObjects[it.i].gameObject.SetActive(true);
            }
            else if (it.i < pool.evoMaterialCardIDArray.Length && pool.evoMaterialCardIDArray[it.i] != 0)
            {
                int cardID = pool.evoMaterialCardIDArray[it.i];
                // A missing selected id becomes -1 here, not 0, so the equality check below fails
                // for any real card id.
                int selectedCardID = it.i < pool.evoMaterialSelectCardIDArray.Length ? pool.evoMaterialSelectCardIDArray[it.i] : -1;

                it.v.SetActive(true);
                CardIcon20_00 iconController = it.v.GetComponent<CardIcon20_00>();
                iconController.setDataFromID(cardID);

                iconController.setSelectable(cardID == selectedCardID);
                iconController.setSelectIconVisible(false);
                iconController.setDeckSelectIconVisible(false);

                materialHaveLabels[it.i].gameObject.SetActive(true);


                // With no owned card to compare, the label shows only the required fame.
                materialHaveLabels[it.i].text =
                            StrTable.format(StrTable.MAIN_ID.CARD_FUSION, 10, 23, infos.mat_infos[it.i].fame);


                fameIconObjects[it.i].gameObject.SetActive(true);
            }
            else
            {
                it.v.SetActive(false);

                materialHaveLabels[it.i].gameObject.SetActive(false);
                fameIconObjects[it.i].gameObject.SetActive(false);
            }
            // Back objects are hidden for every slot, including empty ones.
            materialBackObject[it.i].SetActive(false);
        }
    }
}
