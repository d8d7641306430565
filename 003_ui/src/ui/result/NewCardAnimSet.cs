/*
 * Plays the new-card reveal on the result screen: background fade, rarity sprite, gacha comment
 * and character image, each driven by its own legacy Animation component. setInfo or setData fills
 * the visuals, and play starts the in animations. Update then advances the steps: IN until every
 * animation stops, IDLE until the input manager reports a push, and OUT while the out animations
 * run. After OUT it returns to NONE and calls the callback given to play. The background has no
 * out animation, and hide deactivates it along with the character image.
 */
using UnityEngine;
using System;
using proto;

namespace ui.result
{
    /// <summary>
    /// 新規カードのアニメーションをまとめるクラス
    /// 演出まで含めて管理
    /// </summary>
    public class NewCardAnimSet : INSMonoBehaviour
    {
        /// <summary>
        /// NONE means idle and is what isPlay tests. The other steps follow each other in the order
        /// listed, driven by Update.
        /// </summary>
        enum STEP
        {
            NONE,
            IN,
            IDLE,
            OUT,
        }

        const string BG_IN_ANIM_NAME = "Result_Fade_In_00";
        const string RARITY_IN_ANIM_NAME = "Result_CardRarity_In_00";
        const string RARITY_OUT_ANIM_NAME = "Result_CardRarity_Out_00";
        const string COMMENT_IN_ANIM_NAME = "Result_CardComment_In_00";
        const string COMMENT_OUT_ANIM_NAME = "Result_CardComment_Out_00";
        const string CHR_IN_ANIM_NAME = "Result_CardChr_In_00";
        const string CHR_OUT_ANIM_NAME = "Result_CardChr_Out_00";

        // 背景
        [SerializeField] GameObject m_bg_obj = null;
        // 下部レアリティ演出
        [SerializeField] GameObject m_rarity_obj = null;
        [SerializeField] UISprite m_rarity_img = null;
        // 下部コメント演出
        [SerializeField] GameObject m_comment_obj = null;
        [SerializeField] UILabel m_comment_lbl = null;
        // キャラクター
        [SerializeField] ui.common.CardImage m_chr_img = null;

        // ステップ
        STEP m_step = STEP.NONE;
        /// <summary>
        /// Called once when the out animations finish, and replaced by each play call.
        /// </summary>
        System.Action m_cb = null;

        void Awake()
        {           
            // Sets up the character image and hides the reveal before any data or play call
            // arrives.
            m_chr_img.initialize(60, false);
            m_step = STEP.NONE;
            m_cb = null;
            hide();
        }

        void Update()
        {
            switch (m_step)
            {
                case STEP.IN:
                    // Input is ignored until every in animation has stopped.
                    if (isAnimEnd()) { m_step = STEP.IDLE; }
                    break;
                case STEP.IDLE:
                    if (TSingleton<InputMgr>.Instance.isPush())
                    {
                        // A push during IDLE starts the out animations, while pushes during IN or
                        // OUT have no effect.
                        m_step = STEP.OUT;
                        uiInOut(false);
                    }
                    break;
                case STEP.OUT:
                    if (isAnimEnd()) 
                    {
                        // The step is cleared before the callback runs, so isPlay already returns
                        // false inside it and the callback can call play again.
                        m_step = STEP.NONE;
                        if (m_cb != null) { m_cb(); }
                    }
                    break;
                default:
                    // 何もしない
                    break;
            }
        }

        /// <summary>
        /// 非表示処理
        /// </summary>
        public void hide()
        {
            // Only the background and character are deactivated, and the rarity and comment
            // objects keep their active state.
            m_bg_obj.SetActive(false);
            m_chr_img.gameObject.SetActive(false);
        }

        public void setInfo(CardInfo info)
        {
            if(info==null)
            {
                return;
            }

            // A null info is ignored. Otherwise the card's CSV row is looked up by card id and
            // passed to setData.
            setData(TSingleton<CardDataContainer>.getInstance.getCardCsvData(info.cardid));
        }

        /// <summary>
        /// データ設定.
        /// "CardCsvData"使用するので、使い方がわかるスクリプト参照してください。
        /// </summary>
        public void setData(CardCsvData data)
        {
            if (data == null)
            {
                return;
            }

            // レアリティ
            string spriteName = m_rarity_img.spriteName;
            // Replaces the last two characters of the sprite name with the rarity as two digits,
            // so a name ending in 01 with rarity 4 becomes ...04.
            m_rarity_img.spriteName = string.Format("{0}{1:d2}", spriteName.Substring(0, spriteName.Length - 2), data.rarity);

            // カードのコメント
            m_comment_lbl.text = data.GetComment(CardCsvData.COMMENT_TYPE.GACHA);

            // カードのキャラクター画像
            m_chr_img.setData(data);
            
        }

        /// <summary>
        /// 再生.
        /// </summary>
        public void play(System.Action cb)
        {
            m_step = STEP.IN;
            // Reactivates the background and character that hide deactivated.
            m_cb = cb;
            m_bg_obj.SetActive(true);
            m_chr_img.gameObject.SetActive(true);
            uiInOut(true);
        }

        /// <summary>
        /// 再生中かどうか.
        /// </summary>
        public bool isPlay()
        {
            return m_step != STEP.NONE;
        }

        /// <summary>
        /// Stops all four animations first, so a new in or out starts from its own clip even if the
        /// previous one was mid-play.
        /// </summary>
        void uiInOut( bool is_in )
        {
            // アニメーションストップ
            m_bg_obj.animation.Stop();
            m_rarity_obj.animation.Stop();
            m_comment_obj.animation.Stop();
            m_chr_img.animation.Stop();
            //
            if( is_in )
            {
                m_bg_obj.animation.Play( BG_IN_ANIM_NAME );
                m_rarity_obj.animation.Play( RARITY_IN_ANIM_NAME );
                m_comment_obj.animation.Play( COMMENT_IN_ANIM_NAME );
                m_chr_img.animation.Play( CHR_IN_ANIM_NAME );
            }
            else
            {
                // 背景だけ使いまわしている
                m_rarity_obj.animation.Play( RARITY_OUT_ANIM_NAME );
                m_comment_obj.animation.Play( COMMENT_OUT_ANIM_NAME );
                m_chr_img.animation.Play( CHR_OUT_ANIM_NAME );
            }
        }

        bool isAnimEnd()
        {
            // True only when none of the four Animation components is playing. The background
            // counts as well, although OUT never restarts it.
            return m_bg_obj.animation.isPlaying ||
                m_rarity_obj.animation.isPlaying ||
                m_comment_obj.animation.isPlaying ||
                m_chr_img.animation.isPlaying
                ? false : true;
        }
    }
}
