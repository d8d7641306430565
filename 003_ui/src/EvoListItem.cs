/*
 * Draws one row of the evolution-target picker. Awake loads a card icon asynchronously. updateItem
 * fills the row from the evolution table entry at this item's index, using the base card chosen in
 * the current EvoFusion scene. If the icon has not loaded, the scene is not EvoFusion, or no base
 * card is chosen, ErrorDisplay shows an empty row instead. The load callback calls updateItem
 * itself, so a row drawn empty before the icon arrives is filled once it does.
 */
using UnityEngine;
using ui.common;

public class EvoListItem : DynamicPickerItem
{
    [SerializeField]
    CardStatusInfoDisplay statusDisp;
    [SerializeField]
    GameObject normalBackSprite;
    [SerializeField]
    GameObject specialBackSprite;
    [SerializeField]
    Transform cardIconLink;
    [SerializeField]
    GameObject noBaseCardIconObj;
    [SerializeField]
    GameObject cautionObj;
    [SerializeField]
    UILabel cautionLabel;

    CardIcon20_00 cardIcon = null;

    protected override void Awake()
    {
        base.Awake();
        UIMgr.create2DAsync("Card/Card20_00", cardIconLink, (obj) =>
        {
            if (obj == null)
            {
                return;
            }

            //クリックイベント取るためにアクティブにしてから非アクティブにする
            bool isLink = false;
            // GetComponentInChildren without arguments skips inactive objects. The link is
            // switched on while the icon is found and set up, then switched back off.
            if (!cardIconLink.gameObject.activeSelf)
            {
                cardIconLink.gameObject.SetActive(true);
                isLink = true;
            }

            cardIcon = obj.GetComponentInChildren<CardIcon20_00>();

            // The icon's colliders are turned off and the item's own box collider is kept on, so
            // taps reach the list item rather than the icon.
            foreach (var collider in cardIconLink.gameObject.GetComponentsInChildren<Collider>())
            {
                collider.enabled = false;
            }
            m_boxcolider.enabled = true;

            cardIcon.viewMode = CardIcon20_00.ViewMode.None;

            if (isLink)
            {
                cardIconLink.gameObject.SetActive(false);
            }

            updateItem();
        }, this);
    }

    protected override bool updateItem()
    {
        if (cardIcon == null)
        {
            ErrorDisplay();
            return false;
        }

        EvoFusion instance = TSingleton<scene.SimpleSceneMgr>.getInstance.now_scene as EvoFusion;
        if (instance == null)
        {
            ErrorDisplay();
            return false;
        }

        long uid = instance.GetBaseUniqueID();
        // A unique ID of zero or less means no base card is selected.
        if (uid <= 0)
        {
            ErrorDisplay();
            return false;
        }
        proto.CardInfo baseCardInfo = ServiceLocator<CardMgr>.Instance.GetCardInfoFromUniqID(uid);

        CardEvoCsvData evo_data = TSingleton<CardEvoDataContainer>.getInstance.getCardEvoCsvData(baseCardInfo.cardid);
        // index comes from the picker and chooses one of the base card's evolution targets in the
        // table.
        CardEvoCsvData.EvoInfo data = evo_data.evo_infos[index];
        CardCsvData cardData = TSingleton<CardDataContainer>.getInstance.getCardCsvData(data.cardid);

        noBaseCardIconObj.SetActive(false);
        cardIconLink.gameObject.SetActive(true);

        cardIcon.setData(cardData);
        cautionObj.SetActive(true);
        // When the level carries over, the status shows the target card at the base card's current
        // level and love, with string entry 1. Otherwise it shows the target's default status,
        // with entry 0.
        if (data.is_lv_takeover)
        {
            cautionLabel.text = StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 20, 1));
            statusDisp.SetCardStatus(cardData.id, baseCardInfo.lv, baseCardInfo.love);
        }
        else
        {
            cautionLabel.text = StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.CARD_FUSION, 20, 0));
            statusDisp.SetCardStatus(cardData.id);
        }

        // Any evolution type other than NORMAL gets the special background.
        if (data.type == EVOLUTION_TYPE.NORMAL)
        {
            normalBackSprite.SetActive(true);
            specialBackSprite.SetActive(false);
        }
        else
        {
            normalBackSprite.SetActive(false);
            specialBackSprite.SetActive(true);
        }
        return true;
    }

    void ErrorDisplay()
    {
        noBaseCardIconObj.SetActive(true);
        cardIconLink.gameObject.SetActive(false);
        statusDisp.SetCardStatus(0);
        normalBackSprite.SetActive(true);
        specialBackSprite.SetActive(false);

        cautionObj.SetActive(false);
    }
}
