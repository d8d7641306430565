/*
 * Shows a row of reward icons after a result and closes once the player clicks or presses back.
 * setReward picks a message from the result kind and passes the rewards to _setReward. _setReward
 * clones a template icon for each reward, loads a card or item icon into each clone asynchronously
 * and centres the row. Update runs a step machine: a click moves DISP to DISP_END, and the window
 * then either closes, or, when a present was sent, loads a belt banner, waits for its animation to
 * stop and closes. DoDestroy removes the banner and every icon created.
 */
using System;
using UnityEngine;
using ui.common;
using ui.home;
using scene;
using proto;

namespace ui.cmn
{
    public class CmnWindowBonus : CmnWindowBase
    {
        /// <summary>
        /// Steps in order: NONE is idle, DISP waits for a click, DISP_END means the click was seen,
        /// LOAD means the banner was requested, MSG means the banner is shown and animating.
        /// </summary>
        private enum STEP : int
        {
            NONE = 0,
            DISP,
            DISP_END,
            LOAD,
            MSG,
        }

        [SerializeField] UILabel m_msg_lbl = null;
        [SerializeField] GameObject m_reward_icon = null;
        /// <summary>
        /// Horizontal distance between neighbouring icon centres, in the template's local space.
        /// </summary>
        [SerializeField] float m_reward_icon_space = 0.0f;

        private bool m_is_send_present = false;    // プレゼント送信するかどうか
        private STEP m_step = STEP.NONE;
        /// <summary>
        /// Both arrays are indexed by reward; the async callbacks fill the card icon array, so its
        /// slots stay null until each icon has loaded.
        /// </summary>
        private GameObject[] m_reward_icons = null;
        private GameObject[] m_reward_card_icons = null;
        private CmnBeltWindow m_belt_wnd = null;

        //! 更新
        void Update()
        {
            // Steps do not advance while the window is closed, including while an init wait is
            // holding back Open.
            if (!isOpen)
            {
                return;
            }

            switch (m_step)
            {
            case STEP.DISP_END:
                if (!m_is_send_present)
                {
                    Close();
                    m_step = STEP.NONE;
                }
                else
                {
                    // LOAD is set before the async request, so later frames do not start a second
                    // load while this one is pending.
                    m_step = STEP.LOAD;
                    UIMgr.create2DAsync("Cmn_Belt", Global.ANCHOR.C, Global.LAYER.N, (obj) =>
                    {
                        if (obj == null)
                        {
                            return;
                        }
                        m_belt_wnd = obj.GetComponent<CmnBeltWindow>();
                        if (m_belt_wnd != null)
                        {
                            m_belt_wnd.SetText(StrTable.format(StrTable.MAIN_ID.COMMON, 11));
                            // With deletedWithAnimationEnd turned off, the MSG step destroys the
                            // banner itself once its animation stops.
                            m_belt_wnd.deletedWithAnimationEnd = false;
                        }

                        m_step = STEP.MSG;
                    }, this);
                }
                break;

            case STEP.MSG:
                // Checked every frame; once the banner stops animating it is destroyed and this
                // window starts its own close animation.
                if (!m_belt_wnd.animation.isPlaying)
                {
                    UnityEngine.Object.Destroy(m_belt_wnd.gameObject);
                    Close();
                    m_step = STEP.NONE;
                }
                break;
            }
        }

        //! 初期化
        protected override bool DoInitialize()
        {
            // Hides the template, so only the clones made in _setReward are visible.
            m_reward_icon.SetActive(false);

            return true;
        }

        //! 破棄
        protected override void DoDestroy()
        {
            if (m_belt_wnd != null)
            {
                UnityEngine.Object.Destroy(m_belt_wnd.gameObject);
                m_belt_wnd = null;
            }

            if (m_reward_card_icons != null)
            {
                for (int i = 0; i < m_reward_card_icons.Length; i++)
                {
                    if (m_reward_card_icons[i] != null)
                    {
                        UnityEngine.Object.Destroy(m_reward_card_icons[i]);
                        m_reward_card_icons[i] = null;
                    }
                }
            }

            if (m_reward_icons != null)
            {
                for (int i = 0; i < m_reward_icons.Length; i++)
                {
                    if (m_reward_icons[i] != null)
                    {
                        UnityEngine.Object.Destroy(m_reward_icons[i]);
                        m_reward_icons[i] = null;
                    }
                }
            }
        }

        //! ボーナスを表示してよい状態か？
        public bool isValid()
        {
            // An empty reward list leaves the step at NONE, because onClick only acts in DISP, so
            // this returns false in that case.
            return (m_step != STEP.NONE);
        }

        //! 報酬情報を取得
        public bool setReward(ResultMgr.ResultData res_data)
        {
            if (res_data == null)
            {
                return false;
            }

            string msg = string.Empty;
            // Result kinds not listed here leave the message empty.
            switch (res_data.kind)
            {
            case ResultMgr.RESULT_KIND.EXPLORE:
                msg = StrTable.format(StrTable.MAIN_ID.RESULT, 100, 10);
                break;

            case ResultMgr.RESULT_KIND.SOLOBATTLE:
            case ResultMgr.RESULT_KIND.TEAMBATTLE:
                msg = StrTable.format(StrTable.MAIN_ID.RESULT, 101, 10);
                break;

            case ResultMgr.RESULT_KIND.STORY_MAIN:
            case ResultMgr.RESULT_KIND.STORY_SUB:
                msg = StrTable.format(StrTable.MAIN_ID.RESULT, 102, 10);
                break;
            }

            // res_data.bonus is read without a check, so it must be set.
            return _setReward(msg, res_data.bonus.rewards, res_data.bonus.is_send_present);
        }

        // クリックハンドラ.
        public void onClick()
        {
            // Only DISP responds, so clicks before the rewards are shown, and any clicks after the
            // first, are ignored.
            switch (m_step)
            {
            case STEP.DISP:
                m_step = STEP.DISP_END;
                break;
            }
        }

        //! 報酬を設定して表示を開始.
        private bool _setReward(string msg, proto.ResultRewardInfo[] rewards, bool is_send_present)
        {
            if (rewards == null)
            {
                return false;
            }

            if (rewards.Length <= 0)
            {
                // 報酬がない時はそのまま終了扱いにする.
                onClick();
                return true;
            }

            m_msg_lbl.text = msg;
            m_is_send_present = is_send_present;

            // 表示を開始します.
            m_step = STEP.DISP;

            // アイコン生成.
            m_reward_icons = new GameObject[rewards.Length];
            // Both arrays are sized before the loop so each async callback has its own slot to
            // write into.
            m_reward_card_icons = new GameObject[rewards.Length];
            for (int i = 0; i < rewards.Length; i++)
            {
                RewardInfo reward = rewards[i].reward;
                GameObject icon_obj = GameObject.Instantiate(m_reward_icon) as GameObject;
                icon_obj.SetActive(true);

                // 数.
                UILabel num_label = icon_obj.GetComponentInChildren<UILabel>();
                num_label.text = StrTable.format(StrTable.MAIN_ID.COMMON, 10, 0, reward.num);

                // 親設定.
                GameObjectMgr.setTransform(ref icon_obj, m_reward_icon.transform.parent, true, true);

                // A for-loop variable is shared by every closure, so i is copied into a new local
                // on each pass; reward is declared inside the loop and is therefore per-iteration
                // already.
                int card_icon_idx = i;

                // 種別毎に生成手法が異なります.
                REWARD_TYPE rewardType = (REWARD_TYPE)reward.type;
                switch (rewardType)
                {
                case REWARD_TYPE.CARD:
                case REWARD_TYPE.CARD_STACK:
                    UIMgr.create2DAsync("Card/Card20_00", icon_obj.transform.FindChild("Link_Chr"), (card_icon_obj) =>
                    {
                        m_reward_card_icons[card_icon_idx] = card_icon_obj;
                        var card_icon = card_icon_obj.GetComponent<ui.common.CardIcon20_00>();
                        if (card_icon != null)
                        {
                            RewardDispSetter.SetCardIcon(reward, card_icon, false);
                        }
                    }, this);
                    break;

                case REWARD_TYPE.GOLD:
                case REWARD_TYPE.ITEM:
                case REWARD_TYPE.FP:
                case REWARD_TYPE.COIN:
                case REWARD_TYPE.NAVI_CHARACTER:
                    UIMgr.create2DAsync("Item/Item10_01", icon_obj.transform.FindChild("Link_Item"), (card_icon_obj) =>
                    {
                        // The slot is written even when loading failed, and then the icon setup is
                        // skipped.
                        m_reward_card_icons[card_icon_idx] = card_icon_obj;
                        if (card_icon_obj == null)
                        {
                            return;
                        }
                        var item_icon = card_icon_obj.GetComponent<ui.common.ItemIcon10_01>();
                        RewardDispSetter.SetItemIcon(reward, item_icon);
                    }, this);
                    break;
                }

                m_reward_icons[i] = icon_obj;
            }

            // 表示位置調整.
            if (m_reward_icons.Length > 0)
            {
                Vector3 base_pos = m_reward_icon.transform.localPosition;
                // Centres the row on the template. For example, with a spacing of 100 and 3 icons,
                // the base moves left by 100 and the icons sit at -100, 0 and +100 from the
                // template's x.
                base_pos.x -= m_reward_icon_space * (m_reward_icons.Length - 1) * 0.5f;
                for (int i = 0; i < m_reward_icons.Length; i++)
                {
                    GameObject icon_obj = m_reward_icons[i];
                    Vector3 pos = base_pos;
                    pos.x += m_reward_icon_space * i;
                    icon_obj.transform.localPosition = pos;
                }
            }

            return true;
        }

        //! 戻るボタンのハンドリング
        protected override bool NotifyBack()
        {
            // A back press during DISP counts as a click. Returning false without calling the base
            // means the back button never closes this window directly.
            switch (m_step)
            {
            case STEP.DISP:
                m_step = STEP.DISP_END;
                break;
            }

            return false;
        }
    }
}
