/*
 * Window for a single login bonus reward. Daily, total and accumulate info are each reduced to one
 * BonusCommonInfo holding a reward, a day count and a comment. DoInitialize loads an item icon and
 * a card icon under their link transforms; isLoadedIcon and the loaded event are set once both
 * exist. SetLoginBonusCommonInfo shows the reward on the icon that fits its type, plus the total
 * login count. When the open animation ends, the get animation and comment appear; each open adds
 * the login bonus and result item effects, which DoClose destroys.
 */
using UnityEngine;

namespace ui.home {
    public class LoginBonusWindow : LoginBonusWindowBase{
        #region UnityComponents
        [SerializeField] UISprite titleSprite;
        [SerializeField] HomePopupMessageWindow messageWindow;
        [SerializeField] Transform itemIconLink;
        [SerializeField] Transform cardIconLink;
        [SerializeField] UISprite rewardBgSprite;
        [SerializeField] Animation getIconAnimation;
        [SerializeField] UILabel totalLoginLabel;
        #endregion UnityComponents

        #region Fields
        /// <summary>
        /// Common form of the three info types, so the display code takes one input.
        /// </summary>
        class BonusCommonInfo {
            public proto.RewardInfo reward_info;
            public int day_num;
            public string comment;
        }
        BonusCommonInfo bonusInfo;

        ui.common.ItemIcon10_00 itemIcon = null;
        ui.common.CardIcon20_00 cardIcon = null;

        GameObject loginBonusEffect = null;
        GameObject rewardGetEffect = null;

        #endregion Fields

        #region NotifyFunctions

        public override string InAnimationName() {
            return "Cmn_Scale_In_01";
        }

        public override string OutAnimationName() {
            return "Cmn_Scale_Out_01";
        }

        protected override bool DoInitialize() {
            InitWait();

            UIMgr.create2DAsync("Item/Item10_00", itemIconLink, (GameObject obj) => {
                if (obj == null) {
                    InitWaitEnd();
                    return;
                }

				var parent = obj.transform.parent; // reset parent Transorm
				obj.transform.parent = null;

                itemIcon = obj.GetComponent<ui.common.ItemIcon10_00>();

                //当たり判定を消す
                foreach (var collider in obj.GetComponentsInChildren<Collider>()) {
                    collider.enabled = false;
                }

				obj.transform.parent = parent;

                // Whichever load finishes second sets isLoadedIcon and fires the event; a failed
                // load prevents both, though InitWaitEnd still runs.
                if (itemIcon != null && cardIcon != null) {
                    isLoadedIcon = true;

                    FireLoadedIconEvent();
                }

                InitWaitEnd();
            }, this);

            InitWait();

			UIMgr.create2DAsync("Card/Card20_00", cardIconLink, (GameObject obj) => {
                if (obj == null) {
                    InitWaitEnd();
                    return;
                }

				var parent = obj.transform.parent; // reset parent Transorm
				obj.transform.parent = null;

                cardIcon = obj.GetComponent<ui.common.CardIcon20_00>();

                //当たり判定を消す
                foreach (var collider in obj.GetComponentsInChildren<Collider>()) {
                    collider.enabled = false;
                }

				obj.transform.parent = parent;

                if (itemIcon != null && cardIcon != null) {
                    isLoadedIcon = true;

                    FireLoadedIconEvent();
                }

                InitWaitEnd();
            }, this);

            getIconAnimation.gameObject.SetActive(false);

            // OnEndedOpenAnimation and the message window close are wired once here;
            // PlayLoginBonusEffect is added in DoOpen and removed in DoClose, so it fires once per
            // open.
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
        }
        protected override void DoOpen() {
            endedOpenAnimationFunc += PlayLoginBonusEffect;

            messageWindow.open();
        }
        protected override void DoClose() {
            Object.Destroy(loginBonusEffect);
            Object.Destroy(rewardGetEffect);

            endedOpenAnimationFunc -= PlayLoginBonusEffect;
        }

        protected override void DoNotifyBack() {
            // The back action closes the window the same way the close button does.
            OnCloseButton(null);
        }
        #endregion NotifyFunctions

        #region CallBack
        void OnCloseButton(GameObject button) {
            Close();
        }

        /// <summary>
        /// bonusInfo must be set by a SetLoginBonusInfo call before the open animation ends,
        /// because its comment is read here.
        /// </summary>
        void OnEndedOpenAnimation() {
            getIconAnimation.gameObject.SetActive(true);

            // Play with no clip name runs the Animation component's default clip.
            getIconAnimation.Play();
            messageWindow.openEnded();
            messageWindow.setMsg(StrTable.convTag(bonusInfo.comment));
        }

        #endregion CallBack

        #region PublicFunction
        public void SetLoginBonusInfo(proto.LoginBonusDailyInfo info) {
            // Daily and total bonuses differ only in their title and background sprite names.
            titleSprite.spriteName = "Home_SeTitle01";
            rewardBgSprite.spriteName = "Home_SeItemBase01";
            
            bonusInfo = new BonusCommonInfo() { 
                reward_info = info.reward.reward,
                day_num = info.day_num,
                comment = info.comment
            };

            SetLoginBonusCommonInfo(bonusInfo);
        }

        public void SetLoginBonusInfo(proto.LoginBonusTotalInfo info) {
            titleSprite.spriteName = "Home_SeTitle02";
            rewardBgSprite.spriteName = "Home_SeItemBase02";
            
            bonusInfo = new BonusCommonInfo() { 
                reward_info = info.reward.reward,
                day_num = info.day_num,
                comment = info.comment
            };

            SetLoginBonusCommonInfo(bonusInfo);
        }

        public override void SetLoginBonusInfo(proto.LoginBonusAccumulateInfo info) {
            titleSprite.spriteName = "Home_EvTitle01";
            rewardBgSprite.spriteName = "Home_SeItemBase02";
            
            bonusInfo = new BonusCommonInfo() { 
                reward_info = info.get_reward.reward,
                day_num = info.day_num,
                comment = info.comment
            };

            SetLoginBonusCommonInfo(bonusInfo);
        }
        #endregion PublicFunction

        #region Function
        void SetLoginBonusCommonInfo(BonusCommonInfo info) {

            // Passing true shows the reward's real card count, while the beginner window passes
            // false and always shows 1. Both icons must be loaded by this call.
            RewardDispSetter.SetRewardDisp(info.reward_info, itemIcon, cardIcon, true);

            // day_num fills in the total login count text.
            totalLoginLabel.text = StrTable.format(StrTable.MAIN_ID.HOME, 
                              (int)StrTable.HOME_SUB_ID.HOME_SUB_LOGIN_BONUS,
                              (int)StrTable.LOGIN_BONUS_SUB_ID.TOTAL_LOGIN_COUNT,
                              info.day_num);
        }

        void PlayLoginBonusEffect() {
            TSingleton<EffectMgr>.Instance.create2DAsync("ef_Cmn_LoginBonus01", Global.ANCHOR.C, Global.LAYER.FX2, 0f, (GameObject effect) => {
                loginBonusEffect = effect;
            });

            TSingleton<EffectMgr>.Instance.create2DAsync("ef_Exp_ResultItem", null, 0f, (GameObject effect) => {
                // The result item effect is placed under itemIconLink, whatever the reward type.
                GameObjectMgr.setTransform(ref effect, itemIconLink, is_offset: true, is_scale: true);
                rewardGetEffect = effect;
            });
        }

        #endregion Function
    }
}
