/*
 * Shows a sell confirmation with icons of the cards to sell, their total price and two buttons.
 * DoInitialize wires both buttons to this window and loads one icon per link asynchronously.
 * SetSellCardIDArray stores the IDs and computes the price. Icons and IDs can arrive in either
 * order, so both paths call UpdateCardIcon, which does nothing until every icon exists and both
 * arrays are set. Button presses raise the left or right event for the caller.
 */
using ui.cmn;
using UnityEngine;

namespace ui.card
{
    using ui.common;
    using System;
    using System.Linq;

    public class CardSellCheckWindow : CmnWindowBase
    {
        #region Inspector

        [SerializeField]
        UILabel sellPriceText;

        [SerializeField]
        UILabel bodyText;

        [SerializeField]
        GameObject leftButton;

        [SerializeField]
        GameObject rightButton;

        [SerializeField]
        Transform[] cardIconLinks;

        #endregion

        #region Private members

        long[] sellUniqueIDArray;

        int[] sellCardIDArray;

        GameObject[] cardIcons;

        #endregion

        #region End Events

        public event Action onLeftButtonFunc = null;
        public event Action onRightButtonFunc = null;

        #endregion

        protected override bool DoInitialize()
        {
            // 子供のメッセージハンドラを設定.
            var script = leftButton.GetComponent<UIButtonMessage>();
            // UIButtonMessage calls OnLeftButton on this object by name, so the method name and
            // this string must match.
            script.target = this.gameObject;
            script.functionName = "OnLeftButton";

            script = rightButton.GetComponent<UIButtonMessage>();
            script.target = this.gameObject;
            script.functionName = "OnRightButton";

            // Slots are filled as loads finish; a null entry means that icon has not loaded yet.
            cardIcons = new GameObject[cardIconLinks.Length];

            foreach (var card in cardIconLinks.Select((trans, idx) => new { trans, idx }))
            {
                // The load callback uses this index to fill its own slot in cardIcons.
                var index = card.idx;

                UIMgr.create2DAsync("Card/Card20_00", cardIconLinks[index], (obj) =>
                    {
                        if (obj == null)
                        {
                            return;
                        }

                        cardIcons[index] = obj;

                        var iconScript = cardIcons[index].GetComponent<CardIcon20_00>();
                        if (iconScript != null)
                        {
                            iconScript.viewMode = CardIcon20_00.ViewMode.None;
                        }

                        // Icons start hidden; UpdateCardIcon shows only the ones that have data.
                        cardIcons[index].SetActive(false);

                        UpdateCardIcon();
                    }, this);
            }

            bodyText.text = StrTable.getString(221, 20, 2);
            return true;
        }

        protected override void DoDestroy()
        {
            // Destroys the icon objects loaded in DoInitialize; slots that never loaded are null
            // and skipped.
            if (this.cardIcons != null)
            {
                for (int i = 0 , j = this.cardIcons.Length; i < j; i++)
                {
                    if (this.cardIcons[i] != null)
                    {
                        Destroy(this.cardIcons[i]);
                        this.cardIcons[i] = null;
                    }
                }
            }
        }

        public void SetSellCardIDArray(long[] uniq_ids, int[] card_ids)
        {
            this.sellUniqueIDArray = uniq_ids;
            this.sellCardIDArray = card_ids;

            UpdateCardIcon();

            // The price is computed from both arrays and formatted into a string table entry.
            sellPriceText.text = StrTable.format(
                221,
                20,
                1,
                CardSellCalculator.CalcSellPrice(this.sellUniqueIDArray , this.sellCardIDArray)
            );
        }

        void UpdateCardIcon()
        {
            if (this.cardIcons == null)
            {
                return;
            }

            // Waits until every icon has loaded; the last load callback then fills them all.
            if (!this.cardIcons.All((icon) => { return icon != null; }))
            {
                return;
            }

            if (this.sellUniqueIDArray == null)
            {
                return;
            }

            if (this.sellCardIDArray == null)
            {
                return;
            }

            foreach (var card in this.cardIcons.Select((obj, idx) => new { obj, idx }))
            {
                // Slots beyond either array are hidden; for example, 5 icons with 2 IDs show only
                // the first 2. A nonzero unique ID is used for the icon; otherwise the card ID is
                // used.
                if (card.idx >= this.sellUniqueIDArray.Length || card.idx >= this.sellCardIDArray.Length)
                {
                    card.obj.SetActive(false);
                }
                else
                {
                    card.obj.SetActive(true);

                    var script = card.obj.GetComponent<CardIcon20_00>();
                    script.setDataFromID((this.sellUniqueIDArray[card.idx] != 0 ? this.sellUniqueIDArray[card.idx] : this.sellCardIDArray[card.idx]));
                    script.setSelectIconVisible(false);
                }
            }
        }

        public void SetLeftButtonText(string text)
        {
            // Sets the first UILabel found under the button.
            leftButton.GetComponentInChildren<UILabel>().text = text;
        }

        public void SetRightButtonText(string text)
        {
            rightButton.GetComponentInChildren<UILabel>().text = text;
        }

        #region Callback function

        /// <summary>
        /// Called by name through UIButtonMessage; raises the event only if it has subscribers.
        /// </summary>
        void OnLeftButton(GameObject button)
        {
            if (onLeftButtonFunc != null)
            {
                onLeftButtonFunc();
            }
        }

        void OnRightButton(GameObject button)
        {
            if (onRightButtonFunc != null)
            {
                onRightButtonFunc();
            }
        }
        #endregion
    }
}
