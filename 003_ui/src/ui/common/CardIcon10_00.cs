/*
 * Fills a card icon prefab from card data: name labels, rarity, frame, skill kind, emblem, job
 * icon, and the NEW, lock and selected markers. Both data overrides run the CardImage step first
 * and return false without touching any widget when it fails. setLoadingDisplay hides the card and
 * background images and creates a loading prefab asynchronously. postLoadCardIcon shows the images
 * again and destroys that prefab. The loading object is kept in a field so OnDestroy can remove it
 * if the icon goes away in the middle of loading.
 */
using System;
using UnityEngine;
using proto;
using Exception = global::System.Exception;

namespace ui.common
{
    /// <summary>
    /// カードアイコン
    /// </summary>
    public class CardIcon10_00 : CardImage
    {
#region association

        [SerializeField] protected UILabel eponymLabel;
        [SerializeField] protected UILabel cardName;
        [SerializeField] protected UILabel[] cardSubNames;  // UI_Help_00で使用
        [SerializeField] protected UISprite attrImage;
        [SerializeField] protected UISprite rarityImage;
        [SerializeField] protected UISprite skillKindImage;
        [SerializeField] protected UISprite jobImage;
        [SerializeField] protected UITexture frameTexture;
        [SerializeField] protected GameObject newIcon;
        /// <summary>
        /// カード詳細で使用するNEWアイコン(位置調整用) 20150623
        /// </summary>
        [SerializeField] protected GameObject newIconForCardInfoWindow;
        [SerializeField] protected UISprite modeIcon;

        [SerializeField] protected Transform loadingObjectLink;
        GameObject loadingObject;   // 破棄の都合上自らで保持する

        /// <summary>
        ///  ロード物のリンク先を上書きする
        /// </summary>
        /// <param name="link"></param>
        public void overwriteLoadingLink(Transform link)
        {
            // The link is read only when a loading object is created, so a loading object that
            // already exists stays under its old parent.
            this.loadingObjectLink = link;
        }
#endregion

        /// <summary>
        /// 破棄
        /// </summary>
        protected override void OnDestroy()
        {
            // ロード用
            if (loadingObject != null)
            {
                UnityEngine.Object.Destroy(loadingObject);
                loadingObject = null;
            }

            base.OnDestroy();
        }

        /// <summary>
        /// 起動
        /// </summary>
        protected virtual void Awake()
        {
            // The color-change component is optional; when the prefab has one, its widget list is
            // refreshed before anything else runs.
            var chd = gameObject.GetComponent<WidgetChildColorChange>();
            if( chd != null ){
                chd.updateWidgetList(true);
            }

            // 初期化処理
            initialize(10, false);

            // ボタン処理の初期化
            setNewIconVisible(false);
            setLockIconVisible(false);
            setSelectedIconVisible(false);
        }

        /// <summary>
        /// NEWアイコン表示の切り替え
        /// </summary>
        /// <param name="is_visible"></param>
        public void setNewIconVisible(bool is_visible)
        {
            // The two NEW icons never show together: showing or hiding this one always hides the
            // card-detail variant.
            newIcon.SetActive(is_visible);
            newIconForCardInfoWindow.SetActive(false);
        }
        /// <summary>
        /// NEWアイコン表示の切り替え(カード詳細用) 20150623
        /// </summary>
        /// <param name="is_visible"></param>
        public void setNewIconVisibleForCardInfoWindow(bool is_visible)
        {
            newIconForCardInfoWindow.SetActive(is_visible);
            newIcon.SetActive(false);
        }

        /// <summary>
        /// ロックアイコン表示の切り替え
        /// </summary>
        /// <param name="is_visible"></param>
        public void setLockIconVisible(bool is_visible)
        {
            // The lock and selected markers share modeIcon, so each call overwrites the other, and
            // hiding either one hides the shared sprite even if the other was meant to be shown.
            modeIcon.gameObject.SetActive(is_visible);
            if (is_visible)
            {
                modeIcon.spriteName = "Card10_Mode_02";
            }
        }

        /// <summary>
        /// 選択アイコン表示の切り替え
        /// </summary>
        /// <param name="is_visible"></param>
        public void setSelectedIconVisible(bool is_visible)
        {
            modeIcon.gameObject.SetActive(is_visible);
            if (is_visible)
            {
                modeIcon.spriteName = "Card10_Mode_01";
            }
        }

        /// <summary>
        /// カードIDから情報をセットする
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        override protected bool _setDataFromID(int id)
        {
            if (!base._setDataFromID(id)) return false;

            eponymLabel.text = m_data.eponym;

            // With no sub name, a single label holds the name; otherwise two labels show the name
            // and the sub name and the single label is hidden, which needs at least two entries in
            // cardSubNames.
            if (string.IsNullOrEmpty(m_data.sub_name))
            {
                this.cardName.gameObject.SetActive(true);
                cardName.text = m_data.name;
                this.cardSubNames[0].gameObject.SetActive(false);
                this.cardSubNames[1].gameObject.SetActive(false);
            }
            else
            {
                this.cardSubNames[0].gameObject.SetActive(true);
                this.cardSubNames[1].gameObject.SetActive(true);
                cardSubNames[0].text = m_data.name;
                cardSubNames[1].text = m_data.sub_name;
                this.cardName.gameObject.SetActive(false);
            }

            rarityImage.spriteName = TextureMgr.getCardRarityIconName((RARITY)m_data.rarity, m_size);

            // The frame is assigned whenever the async load calls back, which can be after this
            // method has already returned true.
            TextureMgr.loadCardFrameAsync(m_data, m_size,
                //デリゲート：実際に読み込んだテクスチャから更新をかける
                delegate(Texture2D texture)
                {
                    // フレームを表示する
                    frameTexture.mainTexture = texture;
                }, this);

            // スキル種別を表示する
            SkillCsvData csv = TSingleton<SkillDataContainer>.getInstance.getSkillCsvData(m_data.skill_id.normal_skillid, false);
            // The skill kind and the emblem both come from the card's normal skill record, and the
            // emblem uses its attr.
            skillKindImage.spriteName = TextureMgr.getSkillKindIconName(csv.kind, m_size);

            // エンブレムを取得する
            attrImage.spriteName = TextureMgr.getEmblemIconName(csv.attr, m_size);

            // アーサーの職業を表示する
            ARTHUR_TYPE arthur_type = CardUtility.GetArthurType(m_data);
            jobImage.gameObject.SetActive(true);            // 一時的
            jobImage.spriteName = TextureMgr.getSkillArthurIconName(arthur_type, m_size);

            return true;
        }

        /// <summary>
        /// CardInfoから設定を行う
        /// </summary>
        /// <param name="card_info"></param>
        override protected bool _setDataFromCardInfo(CardInfo card_info)
        {
            if (!base._setDataFromCardInfo(card_info)) return false;

            // Any nonzero is_lock shows the lock marker; zero hides the shared mode sprite.
            setLockIconVisible((m_info.is_lock != 0));

            return true;
        }

        public void pressCard()
        {
            // Only plays the decide sound effect; no selection state changes here.
            global::Sound.onShotSE(global::Sound.SE_ID.BUTTON_DECIDE00, 1f);
        }

        /// <summary>
        /// ロード中の表示
        /// </summary>
        override protected void setLoadingDisplay()
        {
            // The card and background images are hidden at once, even while the loading prefab is
            // still being created.
            m_img.gameObject.SetActive(false);
            m_bg_img.gameObject.SetActive(false);
            if (loadingObject == null)
            {
                // ロード画像が表示されていない場合は作成する
                // ASYNC
                UIMgr.create2DAsync("Loading_Load02", this.loadingObjectLink, delegate(GameObject obj)
                {
                    // If loading already finished before the prefab arrived, the late prefab is
                    // destroyed at once so it never covers the restored card.
                    if (this.m_is_load_end)
                    {
                        Destroy(obj);
                        return;
                    }
                    this.loadingObject = obj;
                }, this);
            }
        }

        /// <summary>
        /// カードアイコンのロードが終わった際に呼ばれる関数
        /// </summary>
        override protected void postLoadCardIcon()
        {
            // カードの表示を戻す
            m_img.gameObject.SetActive(true);
            m_bg_img.gameObject.SetActive(true);

            // ロード中の物は消す
            Destroy(loadingObject);
            // Destroy takes effect at the end of the frame, so clearing the field right away lets
            // a later setLoadingDisplay create a fresh prefab.
            loadingObject = null;
        }
    }
}
