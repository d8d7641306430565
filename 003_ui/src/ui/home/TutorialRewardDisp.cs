/*
 * Shows a tutorial reward in one of four panels: a character image, an item icon, a card icon or a
 * menu label. Awake hides all panels and starts loading the item and card icons in parallel under
 * their link transforms. Whichever load finishes second, with both icons present, sets
 * isCompleteInitialize and raises OnLoadedIconCallback. SetRewardInfo then fills the icons from a
 * RewardInfo and shows the matching panel. It also builds a multi-line text from the reward and
 * any feature unlocked by feature_flag, and writes it to the label chosen first. It reads the
 * icons' data, so it belongs after that callback.
 */
using proto;
using System;
using System.Text;
using UnityEngine;
using ui.common;

namespace ui.home
{
    public class TutorialRewardDisp : INSMonoBehaviour
    {
        [SerializeField]
        private GameObject          arthurObject;
        [SerializeField]
        private UITexture           arthurTexture;
        [SerializeField]
        private UILabel             arthurRewardLabel;

        [SerializeField]
        private GameObject          itemObject;
        [SerializeField]
        private Transform           itemLink;
        [SerializeField]
        private UILabel             itemRewardLabel;

        [SerializeField]
        private GameObject          cardObject;
        [SerializeField]
        private Transform           cardLink;
        [SerializeField]
        private UILabel             cardRewardLabel;

        [SerializeField]
        private GameObject          menuObject;
        [SerializeField]
        private UILabel             menuRewardLabel;

        /// <summary>
        /// Starts as an empty delegate so it can be raised without a null check.
        /// </summary>
        public event Action OnLoadedIconCallback = delegate () { };

        private ItemIcon10_01       itemIcon;
        private CardIcon20_00       cardIcon;

        /// <summary>
        /// Stays false until both icon components are in place.
        /// </summary>
        public bool isCompleteInitialize { get; private set; }

        protected override void OnDestroy()
        {
            if (itemIcon != null)
            {
                GameObject.Destroy(itemIcon.gameObject);
                itemIcon = null;
            }
            if (cardIcon != null)
            {
                GameObject.Destroy(cardIcon.gameObject);
                cardIcon = null;
            }

            base.OnDestroy();
        }

        private void Awake()
        {
            isCompleteInitialize    = false;

            UIMgr.create2DAsync("Item/Item10_01", itemLink, obj => {
                if (obj == null)
                {
                    return;
                }

                itemIcon = obj.GetComponent<ItemIcon10_01>();
                if (itemIcon != null)
                {
                    // Colliders are disabled so the icon only displays and does not receive input.
                    Collider[] collider_list = itemIcon.gameObject.GetComponentsInChildren<Collider>();
                    foreach (var collider in collider_list)
                    {
                        collider.enabled = false;
                    }
                    // Completion is raised here only if the card icon is already loaded; otherwise
                    // the card callback raises it.
                    if (cardIcon != null)
                    {
                        isCompleteInitialize = true;
                        OnLoadedIconCallback();
                    }
                }
            }, this);

            UIMgr.create2DAsync("Card/Card20_00", cardLink, obj => {
                if (obj == null)
                {
                    return;
                }

                cardIcon = obj.GetComponent<CardIcon20_00>();
                if (cardIcon != null)
                {
                    Collider[] collider_list = cardIcon.gameObject.GetComponentsInChildren<Collider>();
                    foreach (var collider in collider_list)
                    {
                        collider.enabled = false;
                    }
                    // Mirrors the item callback: whichever icon arrives second raises completion.
                    if (itemIcon != null && cardIcon != null)
                    {
                        isCompleteInitialize = true;
                        OnLoadedIconCallback();
                    }
                }
            }, this);

            // All panels start hidden; each SetRewardInfo call turns on at most one more.
            arthurObject.SetActive(false);
            itemObject.SetActive(false);
            cardObject.SetActive(false);
            menuObject.SetActive(false);
        }

        /// <summary>
        /// A null reward_info skips the reward part and leaves only the feature part. The first
        /// branch to set active_reward_label decides which label gets the whole text. For example,
        /// an ITEM reward plus a character feature puts both lines in itemRewardLabel, while the
        /// character texture is still loaded into the hidden character panel.
        /// </summary>
        public void SetRewardInfo(RewardInfo reward_info, long feature_flag)
        {
            UILabel active_reward_label = null;
            System.Text.StringBuilder reward_text = new System.Text.StringBuilder();

            if (reward_info != null)
            {
                RewardDispSetter.SetRewardDisp(reward_info, itemIcon, cardIcon, true);

                // CARD and CARD_STACK use the card icon's name. The other types show
                // reward_info.num followed by a string-table suffix in the item panel, and COIN
                // also gets a prefix.
                switch ((REWARD_TYPE)reward_info.type)
                {
                case REWARD_TYPE.CARD:
                case REWARD_TYPE.CARD_STACK:
                    cardObject.SetActive(true);
                    // AppendLine ends each part with a newline, so the reward and feature texts
                    // land on separate lines.
                    reward_text.AppendLine(cardIcon.data.name);
                    active_reward_label = cardRewardLabel;
                    break;

                case REWARD_TYPE.ITEM:
                    itemObject.SetActive(true);
                    reward_text.Append(itemIcon.data.name);
                    reward_text.Append(reward_info.num);
                    reward_text.AppendLine(StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 4));
                    active_reward_label = itemRewardLabel;
                    break;

                case REWARD_TYPE.GOLD:
                    itemObject.SetActive(true);
                    reward_text.Append(reward_info.num);
                    reward_text.AppendLine(StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 2));
                    active_reward_label = itemRewardLabel;
                    break;

                case REWARD_TYPE.FP:
                    itemObject.SetActive(true);
                    reward_text.Append(reward_info.num);
                    reward_text.AppendLine(StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 3));
                    active_reward_label = itemRewardLabel;
                    break;

                case REWARD_TYPE.COIN:
                    itemObject.SetActive(true);
                    reward_text.Append(StrTable.getString(StrTable.MAIN_ID.TUTORIAL, 100, 0));
                    reward_text.Append(reward_info.num);
                    reward_text.AppendLine(StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 4));
                    active_reward_label = itemRewardLabel;
                    break;

                default:
                    break;
                }
            }

            // tuple.first decides whether any feature text is added, and tuple.second selects the
            // case.
            CSharpExtension.Tuple<bool, FEATURE_TYPE> tuple = QuestUtility.GetFeatureType(feature_flag);
            if (tuple.first)
            {
                switch (tuple.second)
                {
                case FEATURE_TYPE.ARTHUR_MERCENARY:
                case FEATURE_TYPE.ARTHUR_MILLIONAIRE:
                case FEATURE_TYPE.ARTHUR_THIEF:
                case FEATURE_TYPE.ARTHUR_SINGER:
                    if (active_reward_label == null)
                    {   // アーサーレベル以外に報酬がない場合はアーサー画像に報酬名で表示する
                        arthurObject.SetActive(true);
                        active_reward_label = arthurRewardLabel;
                    }
                    SetArthurTexture(tuple.second);
                    // The feature's enum value is used as the index into the tutorial string
                    // table.
                    reward_text.AppendLine(StrTable.getString(StrTable.MAIN_ID.TUTORIAL, 1, (int)tuple.second));
                    break;

                case FEATURE_TYPE.HOME_BANNER:
                case FEATURE_TYPE.HOME_NOTICE:
                case FEATURE_TYPE.HOME_PRESENT:
                case FEATURE_TYPE.HOME_OPTION:
                case FEATURE_TYPE.STORY_MAIN:
                case FEATURE_TYPE.STORY_SUB:
                case FEATURE_TYPE.STORY_COLLECTION:
                case FEATURE_TYPE.EXPLORE:
                case FEATURE_TYPE.TEAMBATTLE_SOLO:
                case FEATURE_TYPE.TEAMBATTLE_MULTI:
                case FEATURE_TYPE.TEAMBATTLE_EVENT:
                case FEATURE_TYPE.CARD_DECK:
                case FEATURE_TYPE.CARD_FUSION:
                case FEATURE_TYPE.CARD_EVOLUTION:
                case FEATURE_TYPE.CARD_SELL:
                case FEATURE_TYPE.GACHA_FRIEND:
                case FEATURE_TYPE.GACHA_BUY:
                case FEATURE_TYPE.FRIEND_PROFILE:
                case FEATURE_TYPE.FRIEND_FRIEND:
                case FEATURE_TYPE.FRIEND_SEARCH:
                case FEATURE_TYPE.ITEM:
                    if (active_reward_label == null)
                    {   // アーサーレベル以外に報酬がない場合はメニューに報酬名で表示する
                        menuObject.SetActive(true);
                        active_reward_label = menuRewardLabel;
                    }
                    // As with character features, the enum value selects the tutorial string.
                    reward_text.AppendLine(StrTable.getString(StrTable.MAIN_ID.TUTORIAL, 1, (int)tuple.second));
                    break;

                default:
                    break;
                }
            }

            // With no handled reward and no listed feature, no label is chosen and the built text
            // is dropped.
            if (active_reward_label != null)
            {
                active_reward_label.text = reward_text.ToString();
            }
        }

        /// <summary>
        /// Maps the four character features to ids 1 to 4; any other feature keeps -1 and loads
        /// nothing.
        /// </summary>
        private void SetArthurTexture(FEATURE_TYPE feature_type)
        {
            int arthur_id = -1;

            switch (feature_type)
            {
            case FEATURE_TYPE.ARTHUR_MERCENARY:
                arthur_id = 1;
                break;

            case FEATURE_TYPE.ARTHUR_MILLIONAIRE:
                arthur_id = 2;
                break;

            case FEATURE_TYPE.ARTHUR_THIEF:
                arthur_id = 3;
                break;

            case FEATURE_TYPE.ARTHUR_SINGER:
                arthur_id = 4;
                break;
            }

            if (arthur_id != -1)
            {
                // The texture is assigned whenever the async load completes, even if the character
                // panel was not shown.
                TextureMgr.loadCharIconAsync(81, 30, arthur_id
                                            , 0, -1, tex => {
                        arthurTexture.mainTexture = tex;
                    }, this);
            }
        }
    }
}
