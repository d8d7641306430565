/*
 * Window that shows a run of login bonus rewards. The rewards come either from a beginner bonus,
 * numbered as days from 1, or from an accumulate bonus. Both set calls convert their input to
 * MultiBonusInfo, which list items read through the static
 * BeginnerLoginBonusListItem.GetBeginnerInfoFunc. DoInitialize loads the last-reward item and card
 * icons and fires the loaded event once both exist. When the open animation ends, the window shows
 * the last reward's got state and the comment, and each open also plays the login bonus effect.
 * Update shows or hides the list arrows based on the list's position.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ui.common;

namespace ui.home {
    public class BeginnerLoginBonusWindow : LoginBonusWindowBase {
        /// <summary>
        /// Added to the chosen reward index so the list starts one cell before the latest reached
        /// day.
        /// </summary>
        const int BonusListIndexOffset = -1;
        const int BonusListOpenIndexOffset = -2;

        #region UnityComponents
        [SerializeField] UISprite titleSprite;
        [SerializeField] BeginnerLoginBonusList bonusList;
        [SerializeField] HomePopupMessageWindow messageWindow;
        [SerializeField] Transform lastItemIconLink;
        [SerializeField] Transform lastCardIconLink;
        [SerializeField] Animation lastRewardGetAnimation;
        [SerializeField] UILabel remainingDayLabel;
        [SerializeField] GameObject listLeftArrow;
        [SerializeField] GameObject listRightArrow;
        #endregion UnityComponents

        #region Fields
        ItemIcon10_00 itemIcon = null;
        CardIcon20_00 cardIcon = null;

        MultiBonusInfo bonusInfo;

        GameObject loginBonusEffect = null;
        #endregion Fields

        #region NotifyFunctions

        public override string InAnimationName() {
            return "Cmn_Scale_In_01";
        }

        public override string OutAnimationName() {
            return "Cmn_Scale_Out_01";
        }

        protected override bool DoInitialize() {
            // Each InitWait is paired with one InitWaitEnd in its callback, including the branch
            // where the load returns null, so the wait count stays balanced.
            InitWait();

            UIMgr.create2DAsync("Item/Item10_00", null, (GameObject obj) => {
                if (obj == null) {
                    InitWaitEnd();
                    return;
                }
                // The icon is created without a parent and then placed under lastItemIconLink.
                GameObjectMgr.setTransform(ref obj, lastItemIconLink, is_offset: true, is_scale: true);

                itemIcon = obj.GetComponent<ItemIcon10_00>();

                //当たり判定を消す
                foreach (var collider in obj.GetComponents<Collider>()) {
                    collider.enabled = false;
                }
                InitWaitEnd();

                // Whichever of the two loads finishes second sets isLoadedIcon and fires the
                // event; if either load fails, neither happens.
                if (itemIcon != null && cardIcon != null) {
                    isLoadedIcon = true;

                    FireLoadedIconEvent();
                }

            }, this);

            InitWait();

            UIMgr.create2DAsync("Card/Card20_00", null, (GameObject obj) => {
                if (obj == null) {
                    InitWaitEnd();
                    return;
                }

                GameObjectMgr.setTransform(ref obj, lastCardIconLink, is_offset: true, is_scale: true);

                cardIcon = obj.GetComponent<CardIcon20_00>();

                //当たり判定を消す
                foreach (var collider in obj.GetComponents<Collider>()) {
                    collider.enabled = false;
                }
                InitWaitEnd();

                if (itemIcon != null && cardIcon != null) {
                    isLoadedIcon = true;

                    FireLoadedIconEvent();
                }

            }, this);

            lastRewardGetAnimation.gameObject.SetActive(false);

            // These are subscribed once here. PlayLoginBonusEffect is added in DoOpen and removed
            // in DoClose, so it runs once per open.
            endedOpenAnimationFunc += OnEndedOpenAnimation;
            endedCloseAnimationFunc += () => messageWindow.closeEnded();

            return true;
        }

        protected override void DoDestroy() {
            if (itemIcon != null) {
                UnityEngine.Object.Destroy(itemIcon.gameObject);
                itemIcon = null;
            }
            if (cardIcon != null) {
                UnityEngine.Object.Destroy(cardIcon.gameObject);
                cardIcon = null;
            }

            Object.Destroy(loginBonusEffect);

            // Removes the handler that SetLoginBonusInfo(MultiBonusInfo) added.
            BeginnerLoginBonusListItem.GetBeginnerInfoFunc -= GetBonusInfo;
        }
        protected override void DoOpen() {
            endedOpenAnimationFunc += PlayLoginBonusEffect;

            messageWindow.open();
            // Refreshes the cells from the current bonusInfo as the window opens.
            bonusList.updateItems();
        }
        protected override void DoClose() {
            // Destroying the effect here, while DoClose also unsubscribes, keeps a reopen from
            // stacking a second effect.
            Object.Destroy(loginBonusEffect);

            endedOpenAnimationFunc -= PlayLoginBonusEffect;
        }
        #endregion NotifyFunctions

        #region ButtonCallback

        void OnCloseButton(GameObject button) {
            Close();
        }

        void Update() {
            //Updateで制御しているのはアニメーションままにすると
            //要素が下まで到達したときに左側の矢印が再度表示されるため

            //左側の矢印を制御
            if (bonusList.item_index <= 0) {
                // At the first cell, the left arrow is hidden.
                listLeftArrow.SetActive(false);
            } else if (!listLeftArrow.activeSelf && (bonusList.item_index > 0)) {
                // When the list leaves the first cell, both arrows restart together so their swipe
                // animations stay in step. If the list is also at its end, the right-arrow check
                // below hides the right arrow again in the same frame.
                PlaySwipeAnimation(listLeftArrow.animation, listRightArrow.animation);
            }

            //右側の矢印を制御
            if (bonusList.isScrollEnd()) {
                // At the end of the scroll, the right arrow is hidden.
                listRightArrow.SetActive(false);
            } else if (!listRightArrow.activeSelf && !bonusList.isScrollEnd()) {
                PlaySwipeAnimation(listLeftArrow.animation, listRightArrow.animation);
            }
        }

        void PlaySwipeAnimation(Animation left_swipe, Animation right_swipe) {
            // Calling Stop before Play restarts the default clip from its start, even if it is
            // already running.
            right_swipe.Stop();
            right_swipe.Play();
            right_swipe.gameObject.SetActive(true);

            left_swipe.Stop();
            left_swipe.Play();
            left_swipe.gameObject.SetActive(true);
        }

        #endregion ButtonCallback

        #region publicfunction

        /// <summary>
        /// bonusInfo must be set before the open animation ends, because its rewards and comment
        /// are read here.
        /// </summary>
        void OnEndedOpenAnimation() {
            // The last reward counts as got once the current day reaches its day. Example: if the
            // last day is 7, current day 7 plays the animation and day 6 does not.
            if (bonusInfo.view_rewards[bonusInfo.view_rewards.Length - 1].day_num <= bonusInfo.day_num) {
                lastRewardGetAnimation.gameObject.SetActive(true);
                lastRewardGetAnimation.Play("Home_Get_In_01");
                lastRewardGetAnimation.PlayQueued("Home_Get_Loop_00");
            }
            messageWindow.openEnded();
            messageWindow.setMsg(StrTable.convTag(bonusInfo.comment));
        }

        public void SetLoginBonusInfo(proto.LoginBonusBeginnerInfo info) {
            // The two sources differ only in the title sprite; the rest of the setup is shared.
            titleSprite.spriteName = "Home_FtTitle01";

            bonusInfo = ToMultiBonusInfo(info);
            SetLoginBonusInfo(bonusInfo);
        }

        public override void SetLoginBonusInfo(proto.LoginBonusAccumulateInfo info) {
            titleSprite.spriteName = "Home_EvTitle01";

            bonusInfo = ToMultiBonusInfo(info);
            SetLoginBonusInfo(bonusInfo);
        }

        void SetLoginBonusInfo(MultiBonusInfo info) {
            // Makes this window the data source for every list item.
            BeginnerLoginBonusListItem.GetBeginnerInfoFunc += GetBonusInfo;

            //現在の日数をないポジションにする
            bonusList.setItemCount(info.view_rewards.Length - 1, info.view_rewards.Length - 1);
            int init_idx = 0;
            // Searches backward for the latest reward day already reached. Example: with days 1–7
            // and current day 3, init_idx is 2 and the list starts at index 1. If no day is
            // reached, init_idx stays 0 and the index passed is -1.
            for (int i = info.view_rewards.Length - 1; i >= 0; i--) {
                proto.LoginRewardInfo view_rewards = info.view_rewards[i];
                if (view_rewards.day_num <= info.day_num) {
                    init_idx = i;
                    break;
                }
            }
            bonusList.setItemIndex(init_idx + BonusListIndexOffset, false);
            bonusList.updateItems();

            // Remaining days are the last reward's day minus the current day, for example 7 − 3 =
            // 4; past the last day the value is negative.
            remainingDayLabel.text = StrTable.format(StrTable.MAIN_ID.HOME,
                              (int)StrTable.HOME_SUB_ID.HOME_SUB_LOGIN_BONUS,
                              (int)StrTable.LOGIN_BONUS_SUB_ID.BEGINNER_REMAINING_DAY,
                                          info.view_rewards[info.view_rewards.Length - 1].day_num - info.day_num);

            // SetRewardDisp uses the icons from DoInitialize directly, so they must exist by this
            // call.
            RewardDispSetter.SetRewardDisp(info.view_rewards[info.view_rewards.Length - 1].reward,
                                       itemIcon, cardIcon, false);

        }

        MultiBonusInfo ToMultiBonusInfo(proto.LoginBonusBeginnerInfo info) {
            List<proto.LoginRewardInfo> rewards_info = new List<proto.LoginRewardInfo>();
            // Beginner rewards carry no day numbers, so position i becomes day i + 1, and the
            // first reward is day 1.
            for (int i = 0; i < info.reward.Length; i++) {
                proto.ResultRewardInfo rewards = info.reward[i];
                proto.LoginRewardInfo reward_info = new proto.LoginRewardInfo() {
                    reward = rewards.reward,
                    day_num = (i + 1)
                };
                rewards_info.Add(reward_info);
            }

            return new MultiBonusInfo {
                view_rewards = rewards_info.ToArray(),
                day_num = info.day_num,
                comment = info.comment
            };
        }

        MultiBonusInfo ToMultiBonusInfo(proto.LoginBonusAccumulateInfo info) {
            // Accumulate info already carries day-numbered rewards, so its array reference is used
            // directly.
            return new MultiBonusInfo {
                view_rewards = info.view_reward,
                day_num = info.day_num,
                comment = info.comment
            };
        }

        void PlayLoginBonusEffect() {
            // loginBonusEffect holds the effect once it arrives, so DoClose and DoDestroy can
            // destroy it.
            TSingleton<EffectMgr>.Instance.create2DAsync("ef_Cmn_LoginBonus01", Global.ANCHOR.C, Global.LAYER.FX2, 0f, (GameObject effect) => {
                loginBonusEffect = effect;
            });
        }

        #endregion publicfunction

        #region InnerClass
        /// <summary>
        /// Common shape of both bonus sources: day-numbered rewards, the current day, and the
        /// message comment.
        /// </summary>
        public class MultiBonusInfo {
            public proto.LoginRewardInfo[] view_rewards;
            public int day_num;
            public string comment;
        }

        #endregion InnerClass

        /// <summary>
        /// Handler for GetBeginnerInfoFunc; it returns null until a SetLoginBonusInfo call, and
        /// list items skip updating while it is null.
        /// </summary>
        MultiBonusInfo GetBonusInfo() {
            return bonusInfo;
        }
    }
}
