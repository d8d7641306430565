/*
 * One day cell of the beginner login bonus list. On Awake it asynchronously creates an item icon
 * and a card icon under its link transforms and turns their colliders off. updateItem fills the
 * cell only once both icons exist and the static GetBeginnerInfoFunc returns bonus data. The
 * cell's index picks its reward from view_rewards; earlier days show the got mark, and the current
 * day loops the get animation. OnDestroy destroys both created icons.
 */
using UnityEngine;
using ui.common;

namespace ui.home {
    public class BeginnerLoginBonusListItem : ui.common.DynamicListItem {
        /// <summary>
        /// Static, so every list item shares one provider; BeginnerLoginBonusWindow adds its
        /// handler when bonus data is set and removes it in DoDestroy.
        /// </summary>
        static public event System.Func<ui.home.BeginnerLoginBonusWindow.MultiBonusInfo> GetBeginnerInfoFunc;

        [SerializeField] UILabel dayLabel;
        [SerializeField] Transform itemIconLink;
        [SerializeField] Transform cardIconLink;
        [SerializeField] Animation getIconAnimation;
        [SerializeField] GameObject getIconDispObject;

        ItemIcon10_00 itemIcon = null;
        CardIcon20_00 cardIcon = null;

        #region UnityComponent_Function
        protected override void OnDestroy() {
            if (itemIcon != null) {
                UnityEngine.Object.Destroy(itemIcon.gameObject);
                itemIcon = null;
            }
            if (cardIcon != null) {
                UnityEngine.Object.Destroy(cardIcon.gameObject);
                cardIcon = null;
            }
            base.OnDestroy();
        }

        protected override void Awake() {
            base.Awake();

            // Stays hidden until updateItem reaches the current day or PlayGetAnimation runs.
            getIconAnimation.gameObject.SetActive(false);

            UIMgr.create2DAsync("Item/Item10_00", itemIconLink, (GameObject obj) => {
                if (obj == null) {
                    return;
                }
                itemIcon = obj.GetComponent<ItemIcon10_00>();

                // GetComponents only covers colliders on the icon's root object; colliders on its
                // children stay enabled.
                foreach (var collider in obj.GetComponents<Collider>()) {
                    collider.enabled = false;
                }
            }, this);

            UIMgr.create2DAsync("Card/Card20_00", cardIconLink, (GameObject obj) => {
                if (obj == null) {
                    return;
                }
                cardIcon = obj.GetComponent<CardIcon20_00>();

                foreach (var collider in obj.GetComponents<Collider>()) {
                    collider.enabled = false;
                }
            }, this);

        }

        protected override bool updateItem() {
            // Until both icons and the bonus data exist, the cell is left unchanged and still
            // reports true; OnEnable calls this again.
            if (itemIcon == null || cardIcon == null) {
                return true;
            }

            if (GetBeginnerInfoFunc == null) {
                return true;
            }

            ui.home.BeginnerLoginBonusWindow.MultiBonusInfo bonusInfo = GetBeginnerInfoFunc();
            if (bonusInfo == null) {
                return true;
            }

            // index reads view_rewards directly, so it must stay below the array's length.
            proto.LoginRewardInfo loginRewardInfo = bonusInfo.view_rewards[index];

            dayLabel.text = StrTable.format(StrTable.MAIN_ID.HOME,
                (int)StrTable.HOME_SUB_ID.HOME_SUB_LOGIN_BONUS,
                (int)StrTable.LOGIN_BONUS_SUB_ID.BEGINNER_INDEX,
                loginRewardInfo.day_num);

            // Example: if the current day is 3, days 1 and 2 show the got mark, and day 3 gets the
            // loop animation below.
            bool isGetReward = (loginRewardInfo.day_num < bonusInfo.day_num);
            getIconDispObject.SetActive(isGetReward);

            if (loginRewardInfo.day_num == bonusInfo.day_num) {
                getIconAnimation.gameObject.SetActive(true);
                // Checking isPlaying keeps repeated refreshes from restarting the loop.
                if (!getIconAnimation.isPlaying) {
                    getIconAnimation.Play("Home_Get_Loop_00");
                }
            } else {
                getIconAnimation.gameObject.SetActive(false);
            }

            RewardDispSetter.SetRewardDisp(loginRewardInfo.reward, itemIcon, cardIcon, false);
            
            return true;
        }

        #endregion UnityComponent_Function

        #region Function
        public void PlayGetAnimation() {
            getIconAnimation.gameObject.SetActive(true);
            // The in clip plays once, and the loop clip is queued to start when it ends.
            getIconAnimation.Play("Home_Get_In_00");
            getIconAnimation.PlayQueued("Home_Get_Loop_00");
        }

        #endregion Function

        #region NotifyEvent
        void OnEnable() {
            updateItem();
        }
        #endregion NotifyEvent
    }
}
