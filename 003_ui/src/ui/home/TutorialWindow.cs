/*
 * A tutorial popup built on CmnWindowBase that shows tutorial text, a reward display and a
 * sequence of navigator comments. DoInitialize wires the callbacks. The reward display's
 * icon-loaded event marks it ready and is relayed as OnCompleteInitializeCallback. The end of the
 * open animation shows the first comment. After the window opens, each input press in Update
 * either advances the message or, once the last comment has been fully shown, closes the window.
 * SetCommentTexts needs a non-null array before opening, because OnEndedOpenAnimation reads its
 * first entry.
 */
using UnityEngine;
using System;
using proto;

namespace ui.home
{
    public class TutorialWindow : ui.cmn.CmnWindowBase
    {
        [SerializeField]
        private UILabel             tutorialText;
        [SerializeField]
        private HomePopupMessageWindow messageWindow;
        [SerializeField]
        private TutorialRewardDisp  rewardDisp;
        [SerializeField]
        private Animation           rewardGetAnimation;
        [SerializeField]
        private GameObject          closeButtonObject;
        private bool                isOpenComplete;
        private string[]            naviComments;
        private int                 naviCommentIndex;
        private GameObject          clearEffect;

        public event Action OnCompleteInitializeCallback = delegate () { };

        private bool                isInitializedRewardDisp;

        public override string InAnimationName()
        {
            return "Cmn_Scale_In_01";
        }

        public override string OutAnimationName()
        {
            return "Cmn_Scale_Out_01";
        }

        /// <summary>
        /// True only when the base window has initialized and the reward icons have loaded.
        /// </summary>
        public bool isInitializeComplete
        {
            get
            {
                return isInitialized && isInitializedRewardDisp;
            }
        }

        protected override bool DoInitialize()
        {
            rewardDisp.OnLoadedIconCallback += () => {
                isInitializedRewardDisp = true;
                OnCompleteInitializeCallback();
            };

            rewardGetAnimation.gameObject.SetActive(false);
            closeButtonObject.SetActive(false);

            this.endedOpenAnimationFunc += this.OnEndedOpenAnimation;

            this.endedCloseAnimationFunc += () =>
            {
                this.messageWindow.closeEnded();
            } ;

            return true;
        }

        protected override void DoOpen()
        {
            messageWindow.open();
        }

        protected override void DoClose()
        {
            // Clearing the flag stops Update from handling presses while the window closes.
            isOpenComplete  = false;
        }

        protected override void DoNotifyBack()
        {
            OnCloseButton(null);
        }

        private void Update()
        {
            if (naviComments == null)
            {
                return;
            }

            if (!isOpenComplete)
            {
                return;
            }

            // A press while a message is still being shown does not advance the index; it only
            // goes to messageWindow.onClick. Once a message is fully shown, the press moves to the
            // next comment. With 2 comments, the press after the second is shown makes the index 2
            // and closes the window.
            if (TSingleton<InputMgr>.Instance.isPush())
            {
                bool is_update_comment = false;

                if (messageWindow.isMsgDispEnd())
                {
                    ++naviCommentIndex;
                    is_update_comment = true;
                }

                // 最後までメッセージ表示が終わっていたら閉じる
                if (messageWindow.isMsgDispEnd() && (naviCommentIndex >= naviComments.Length))
                {
                    OnCloseButton(null);
                    return;
                }

                if (is_update_comment)
                {
                    messageWindow.setMsg(StrTable.convTag(naviComments[naviCommentIndex]));
                }

                messageWindow.onClick();
            }
        }

        private void OnEndedOpenAnimation()
        {
            isOpenComplete = true;
            messageWindow.openEnded();
            // Restarts at the first comment every time the open animation ends.
            naviCommentIndex = 0;
            messageWindow.setMsg(StrTable.convTag(naviComments[naviCommentIndex]));
        }

        public void SetTutorialText(string text)
        {
            tutorialText.text = StrTable.convTag(text);
        }

        public void SetRewardInfo(RewardInfo reward_info, long feature_flag)
        {
            rewardDisp.SetRewardInfo(reward_info, feature_flag);
        }

        public void PlayClearEffect()
        {
            rewardGetAnimation.gameObject.SetActive(true);

            rewardGetAnimation.Play("Home_Get_In_01");

            // The effect is created asynchronously; clearEffect holds it so DoDestroy can remove
            // it.
            TSingleton<EffectMgr>.Instance.create2DAsync("ef_Cmn_LoginBonus01", Global.ANCHOR.C, Global.LAYER.FX2, 0f
                                                    , effect => {
                clearEffect = effect;
            });
        }

        public void SetCommentTexts(string[] comment_texts)
        {
            // A null array is logged and ignored, so any earlier comments are kept.
            if (comment_texts == null)
            {
                Dbg.LogError("comment_texts is null");
                return;
            }

            naviComments = comment_texts;
        }

        private void OnCloseButton(GameObject button)
        {
            Close();
        }

        protected override void DoDestroy()
        {
            GameObject.Destroy(clearEffect);
        }
    }
}
