/*
 * Shows a confirmation window listing deck cards that are about to be sold or used as material,
 * with a left and a right button whose actions the caller supplies through events. DoInitialize
 * starts one asynchronous icon load per slot transform. Each load callback stores its icon hidden
 * and calls UpdateCardIcon, as SetDeckCardUniqIds does, so the icons are filled by whichever of
 * the two arrives last. Open(mode) then sets the body text, info text and icon display for the
 * mode, while the title and button captions come from the Set*Text methods. DoDestroy destroys the
 * loaded icons.
 */
using System;
using System.Linq;
using ui.common;
using UnityEngine;

namespace ui.card {
    public class DeckCardUseCheckWindow : ui.cmn.CmnWindowBase {

        /// <summary>
        /// Chooses which body text, info text and icon display Open applies.
        /// </summary>
        public enum OpenMode {
            Sell,
            Material,
            EvoMaterial,   // 進化素材として使用
        }

        #region -.-.-.-.-.-.- 制限のかかったテキスト定義 -.-.-.-.-.-.-

        [SerializeField] private UILabel titleLabel;
        [SerializeField] private UILabel bodyLabel;
        [SerializeField] private UILabel infoLabel;

        [SerializeField] private GameObject leftButton;
        [SerializeField] private UILabel leftButtonLabel;

        [SerializeField] private GameObject rightButton;
        [SerializeField] private UILabel rightButtonLabel;

        #endregion

        /// <summary>
        /// Parent transforms for the icons; one icon is created under each, so this array's length
        /// fixes the number of slots.
        /// </summary>
        [SerializeField] private Transform[] cardIconLinks;
        /// <summary>
        /// Unique IDs by slot index: ID i goes to icon i, and slots beyond this array's length are
        /// hidden.
        /// </summary>
        private long[] deckCardUniqueIDArray;
        /// <summary>
        /// Parallel to cardIconLinks; an entry stays null until its asynchronous load succeeds.
        /// </summary>
        private GameObject[] cardIcons;

        public event Action onLeftButtonFunc;
        public event Action onRightButtonFunc;

        protected override bool DoInitialize()
        {
            cardIcons = new GameObject[cardIconLinks.Length];

            // カードアイコンの生成
            foreach (var a in cardIconLinks.Select((trans, idx) => new { trans, idx }))
            {
                // Copied into a local so that each callback writes to its own slot.
                var index = a.idx;
                UIMgr.create2DAsync("Card/Card20_00", cardIconLinks[index],
                    delegate(GameObject obj)
                    {
                        // A failed load leaves its slot null, and then UpdateCardIcon never fills
                        // any icon.
                        if (obj == null)
                        {
                            return;
                        }

                        cardIcons[index] = obj;

                        var cardIcon20 = cardIcons[index].GetComponent<ui.common.CardIcon20_00>();
                        if (cardIcon20 != null) {
                            cardIcon20.viewMode = ui.common.CardIcon20_00.ViewMode.None;
                        }

                        // 最初から非表示となり、SetActive(true)によってデータをセットするので
                        // ここで非表示をしておく。
                        cardIcons[index].SetActive(false);

                        // データの設定
                        UpdateCardIcon();
                    }, this
                );
            }

            return true;
        }

        public void Open(OpenMode mode)
        {
            // Every entry of cardIcons is read below, so the icons are expected to have loaded
            // before Open is called.
            base.Open();
            switch (mode) {
            case OpenMode.Sell:
                // テキスト設定
                //titleLabelの設定はSetTitleTextで外から設定する
                bodyLabel.text = StrTable.convTag( StrTable.getString( StrTable.MAIN_ID.CARD_COMMON, 10, 0 ) );
                infoLabel.text = StrTable.getString( StrTable.MAIN_ID.CARD_COMMON, 10, 1 );
       
                foreach( var cardicon in this.cardIcons )
                {
                    var cardIcon20 = cardicon.GetComponent<ui.common.CardIcon20_00>();
                    cardIcon20.viewMode = ui.common.CardIcon20_00.ViewMode.None;
                    cardIcon20.setSelectIconVisible( false );
                    cardIcon20.setDeckSelectIconVisible( true );
                }     
       
                break;
            // Same icon setup as Sell; only the body string differs (entry 10,10 instead of 10,0).
            case OpenMode.Material:
                bodyLabel.text = StrTable.convTag( StrTable.getString( StrTable.MAIN_ID.CARD_COMMON, 10, 10 ) );
                infoLabel.text = StrTable.getString( StrTable.MAIN_ID.CARD_COMMON, 10, 1 );
            
                foreach( var cardicon in this.cardIcons )
                {
                    var cardIcon20 = cardicon.GetComponent<ui.common.CardIcon20_00>();
                    cardIcon20.viewMode = ui.common.CardIcon20_00.ViewMode.None;
                    cardIcon20.setSelectIconVisible( false );
                    cardIcon20.setDeckSelectIconVisible( true );
                }
                
            break;
            // Evolution material shows the fame value on each icon, hides the deck marker and
            // leaves the info line empty.
            case OpenMode.EvoMaterial:
                bodyLabel.text = StrTable.convTag( StrTable.getString( StrTable.MAIN_ID.CARD_FUSION, 20, 10 ) );
                infoLabel.text = string.Empty;
                
                foreach( var cardicon in this.cardIcons )
                {
                    var cardIcon20 = cardicon.GetComponent<ui.common.CardIcon20_00>();
                    cardIcon20.viewMode = ui.common.CardIcon20_00.ViewMode.Fame;
                    cardIcon20.setSelectIconVisible( false );
                    cardIcon20.setDeckSelectIconVisible( false );
                }
                
            break;
            }
        }
 
        protected override void DoDestroy()
        {
            // カードアイコンの削除
            if (cardIcons != null) {
                // Each loaded icon is destroyed and its slot cleared; slots whose load never
                // finished are skipped.
                for (int i = 0, size = cardIcons.Length; i < size; ++i) {
                    if (cardIcons[i] != null) {
                        UnityEngine.Object.Destroy(cardIcons[i]);
                        cardIcons[i] = null;
                    }
                }
            }

        }

        public void SetDeckCardUniqIds(long[] uniq_ids)
        {
            // The array is kept and the icons are refreshed at once; if they are still loading,
            // the load callbacks refresh them later.
            deckCardUniqueIDArray = uniq_ids;

            // データの設定
            UpdateCardIcon();
        }

        /// <summary>
        /// Fills icons only once the slots exist, every icon has loaded and IDs are set; otherwise
        /// it returns and a later call does the work.
        /// </summary>
        private void UpdateCardIcon()
        {
            if (cardIcons == null) {
                return;
            }

            if (cardIcons.Any(icon => icon == null)) {
                // cardIconの生成が終わっていない可能性がある
                return;
            }

            if (deckCardUniqueIDArray == null) {
                return;
            }

            // Example: five slots and three IDs show slots 0 to 2 with those cards and hide slots
            // 3 and 4.
            foreach (var a in cardIcons.Select((obj, idx) => new { obj, idx })) {
                        if (a.idx >= deckCardUniqueIDArray.Length) {
                            a.obj.SetActive(false);
                        } else {
                            a.obj.SetActive(true);

                            var icon = a.obj.GetComponent<ui.common.CardIcon20_00>();
                            icon.setDataFromUniqID(deckCardUniqueIDArray[a.idx]);
                        }
            }
        }

        /// <summary>
        /// Open never sets the title, so callers set it here for every mode.
        /// </summary>
        public void SetTitleText(string text)
        {
            titleLabel.text = text;
        }

        public void SetLeftButtonText(string text)
        {
            leftButtonLabel.text = text;
        }

        public void SetRightButtonText(string text)
        {
            rightButtonLabel.text = text;
        }

        #region -.-.-.-.-.-.- ボタンコールバック定義 -.-.-.-.-.-.-

        /// <summary>
        /// Raises onLeftButtonFunc when something is subscribed; the button object itself is not
        /// used.
        /// </summary>
        private void OnLeftButton(GameObject button)
        {
            if (onLeftButtonFunc != null) {
                onLeftButtonFunc();
            }
        }

        /// <summary>
        /// Raises onRightButtonFunc when something is subscribed; the button object itself is not
        /// used.
        /// </summary>
        private void OnRightButton(GameObject button)
        {
            if (onRightButtonFunc != null) {
                onRightButtonFunc();
            }
        }

        #endregion
    
    }
}
