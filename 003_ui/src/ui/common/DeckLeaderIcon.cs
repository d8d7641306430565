/*
 * Draws a leader card icon on the deck screen. The background and back sprites follow rarity, the
 * element emblem and job icon follow the card's active skill, and the bottom area depends on the
 * view mode. Awake fills a table mapping each view mode to a method that shows or hides the
 * level/cost number, skill kind, parameter, fame number and bottom plate. Setting viewMode runs
 * that method with the current card info, and the data setters call the base class and then
 * reapply the stored mode. A matching-leader effect can also be attached to the job icon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using battle;

namespace ui.common {

//--------------------------------------------------------------------------
//! @brief デッキ画面で表示するCardIcon
//--------------------------------------------------------------------------
public class DeckLeaderIcon : CardImage
{
    [SerializeField]
    protected UISprite m_bg_sprite;        //! 下地画像

    /// <summary>
    /// Back layer of the background, chosen by rarity in _setData.
    /// </summary>
    [SerializeField]
    protected UISprite m_bg2_sprite;

    [SerializeField]
    private UISprite m_emblem_icon;        //! 属性アイコン

    [SerializeField]
    private UISprite m_job_icon;        //! ジョブアイコン

    [SerializeField]
    private UISprite m_bottom_icon;        //! 浮き文字

    [SerializeField]
    private UISprite m_skill_kind_icon;        //! スキル種別アイコン

    [SerializeField]
    private UISprite m_lock_icon;        //! ロックアイコン

    [SerializeField]
    private NumberTipSpriteLong m_param_lbl;        //! スキル効果のパラメータ

    [SerializeField]
    private NumberTipSpriteLong m_lv_cost_lbl;        //! レベルかコストか選択できる

    [SerializeField]
    private NumberTipSpriteLong m_fame_lbl;        //! 名声値表示

    [SerializeField]
    private Transform m_loading_obj_link;        //! ロード中のオブジェクトをはる親

    /// <summary>
    /// Effect object currently attached under the job icon; its name is compared with the requested
    /// effect name so that the same effect is not created twice.
    /// </summary>
    private GameObject m_job_fx;        //! アーサー連携エフェクト
    private static readonly string JOB_FX_NAME_FMT = "ef_Cmn_ArthurIcon{0:d2}";

    // 表示モード
    public CardIcon20_00.ViewMode viewMode
    {
        // Looks the mode up in the table filled in Awake, so it throws if used before Awake or
        // with a mode that has no entry; m_info may be null, and the handlers that read it check
        // for that.
        set
        {
            m_view_mode = value;
            m_view_change_funcs[m_view_mode](m_info);
        }
    }

    private GameObject m_loading_obj;

    /// <summary>
    /// Set from the card info before the mode is reapplied, so the Level view can choose between
    /// the level number and the max-level plate.
    /// </summary>
    private bool m_is_max_lv;

    //! ViewModeに関係なくスキル種類を表示する
    private void SkillKindVisible(proto.CardInfo card_info)
    {
        if (card_info == null) return;

        // The bonus skill replaces the normal one only when the card has a bonus skill, the deck
        // scene exists, and the card's leader type is not NULL and equals the type selected there;
        // CostVisible and _setData repeat this rule.
        int normal_skill_id = CardUtility.GetNormalSkillID(m_data);
        if (m_data.GetBonusSkillID() != 0 &&
            TSceneBaseBehaviourSingleton<DeckSl>.Instance != null)
        {
            ARTHUR_TYPE arthur_type = m_data.GetArthurType();

            if (arthur_type != ARTHUR_TYPE.NULL &&
                arthur_type == TSceneBaseBehaviourSingleton<DeckSl>.Instance.selectedArthurType)
            {
                normal_skill_id = CardUtility.GetBonusSkillID(m_data);
            }
        }

        SkillCsvData scd = TSingleton<SkillDataContainer>.getInstance.getSkillCsvData(normal_skill_id);
        m_skill_kind_icon.spriteName = String.Format("Card20_Skill_{0:d2}", (int)scd.kind);

        // The parameter lookup runs only when the skill or the level has changed since the last
        // draw; a failed lookup shows 0.
        if (m_last_skill_data == null || m_last_skill_data != scd || m_last_lv != m_info.lv)
        {
            int result;
            if (TSingleton<BattlePluginMgr>.getInstance.GetSkillParam(out result, ref scd, m_info.lv))
            {
                m_param_lbl.paramNum = result;
            }
            else
            {
                m_param_lbl.paramNum = 0;
            }
            m_last_skill_data = scd;
            m_last_lv = m_info.lv;
        }

        m_skill_kind_icon.gameObject.SetActive(true);
        m_param_lbl.gameObject.SetActive(true);
        m_bottom_icon.gameObject.SetActive(false);
        m_lv_cost_lbl.gameObject.SetActive(false);
        m_fame_lbl.gameObject.SetActive(false);
    }

    //! ViewMode:Level Exp
    private void LevelVisible(proto.CardInfo card_info)
    {
        // Returns early only when both the info and the card data are missing; with no info the
        // level shows as 1.
        if (card_info == null && m_data == null) return;

        m_bottom_icon.gameObject.SetActive(true);
        // Below max level the plate is shown together with the level number; at max level a
        // different plate is shown and the number is hidden.
        if (!m_is_max_lv)
        {
            m_bottom_icon.spriteName = "Card20_Bottom_01_01";
            m_lv_cost_lbl.gameObject.SetActive(true);
            m_lv_cost_lbl.paramNum = (m_info == null) ? 1 : m_info.lv;
        }
        else
        {
            m_bottom_icon.spriteName = "Card20_Bottom_01_02";
            m_lv_cost_lbl.gameObject.SetActive(false);
        }

        m_skill_kind_icon.gameObject.SetActive(false);
        m_param_lbl.gameObject.SetActive(false);
        m_fame_lbl.gameObject.SetActive(false);
    }

    private void ParamVisible()
    {
        m_param_lbl.gameObject.SetActive(true);
        m_skill_kind_icon.gameObject.SetActive(false);
        m_lv_cost_lbl.gameObject.SetActive(false);
        m_fame_lbl.gameObject.SetActive(false);
        m_bottom_icon.gameObject.SetActive(false);

        // Stat views reuse m_param_lbl, so the skill cache is dropped to make the next Skill view
        // recompute its value.
        m_last_skill_data = null;
        m_last_lv = 0;
    }

    //! ViewMode:Hp
    private void HpVisible(proto.CardInfo card_info)
    {
        if (card_info == null) return;
        ParamVisible();
        m_param_lbl.paramNum = card_info.hp;
    }

    //! ViewMode:Atk
    private void AtkVisible(proto.CardInfo card_info)
    {
        if (card_info == null) return;
        ParamVisible();
        m_param_lbl.paramNum = card_info.atkp;
    }

    //! ViewMode:Int
    private void IntVisible(proto.CardInfo card_info)
    {
        if (card_info == null) return;
        ParamVisible();
        m_param_lbl.paramNum = card_info.intp;
    }

    //! ViewMode:Mnd
    private void MndVisible(proto.CardInfo card_info)
    {
        if (card_info == null) return;
        ParamVisible();
        m_param_lbl.paramNum = card_info.mndp;
    }

    //! ViewMode:Rarity
    private void RarityVisible(proto.CardInfo card_info)
    {
        // Each part is null-checked here, so this mode also works when some sprites are not
        // assigned.
        if(m_data==null)return;
        if (m_bottom_icon != null)
        {
            m_bottom_icon.gameObject.SetActive(true);
            m_bottom_icon.spriteName = String.Format("Card20_Bottom_03_{0:d2}", m_data.rarity);
        }
        if (m_skill_kind_icon != null)
        {
            m_skill_kind_icon.gameObject.SetActive(false);
        }
        if (m_param_lbl != null)
        {
            m_param_lbl.gameObject.SetActive(false);
        }
        if (m_lv_cost_lbl != null)
        {
            m_lv_cost_lbl.gameObject.SetActive(false);
        }
        if (m_fame_lbl != null)
        {
            m_fame_lbl.gameObject.SetActive(false);
        }
    }

    //! ViewMode:Fame
    private void FameVisible(proto.CardInfo card_info)
    {
        // The fame number itself is written in _setDataFromUniqID; this method only shows it.
        m_bottom_icon.gameObject.SetActive(true);
        m_bottom_icon.spriteName = "Card20_Bottom_02_01";
        m_skill_kind_icon.gameObject.SetActive(false);
        m_fame_lbl.gameObject.SetActive(true);
        m_param_lbl.gameObject.SetActive(false);
        m_lv_cost_lbl.gameObject.SetActive(false);
    }

    //! ViewMode:Cost
    private void CostVisible(proto.CardInfo card_info)
    {
        if (m_data == null) return;

        int normal_skill_id = CardUtility.GetNormalSkillID(m_data);
        if (m_data.GetBonusSkillID() != 0 &&
            TSceneBaseBehaviourSingleton<DeckSl>.Instance != null)
        {
            ARTHUR_TYPE arthur_type = m_data.GetArthurType();

            if (arthur_type != ARTHUR_TYPE.NULL &&
                arthur_type == TSceneBaseBehaviourSingleton<DeckSl>.Instance.selectedArthurType)
            {
                normal_skill_id = CardUtility.GetBonusSkillID(m_data);
            }
        }

        SkillCsvData scd = TSingleton<SkillDataContainer>.getInstance.getSkillCsvData(normal_skill_id);

        // The cost comes from the active skill, chosen by the same bonus rule as in the Skill
        // view.
        m_lv_cost_lbl.gameObject.SetActive(true);
        m_lv_cost_lbl.paramNum = scd.cost;
        m_skill_kind_icon.gameObject.SetActive(false);
        m_param_lbl.gameObject.SetActive(false);
        m_fame_lbl.gameObject.SetActive(false);
        m_bottom_icon.gameObject.SetActive(false);
    }

    //! ViewMode:None
    //! @brief ICONの見えを消す
    private void Invisible(proto.CardInfo card_info)
    {
        m_lv_cost_lbl.gameObject.SetActive(false);
        m_bottom_icon.gameObject.SetActive(false);
        m_skill_kind_icon.gameObject.SetActive(false);
        m_param_lbl.gameObject.SetActive(false);
        m_fame_lbl.gameObject.SetActive(false);
    }

    /// <summary>
    /// Rarity is the mode in use until a caller sets another.
    /// </summary>
    private CardIcon20_00.ViewMode m_view_mode = CardIcon20_00.ViewMode.Rarity;

    private Dictionary<CardIcon20_00.ViewMode, Action<proto.CardInfo>> m_view_change_funcs = new Dictionary<CardIcon20_00.ViewMode, Action<proto.CardInfo>>();

    private SkillCsvData m_last_skill_data;    // 前回表示したスキルデータ
    private int m_last_lv;    // 前回表示したレベル

    //! レベル表示のセット
    public void setLevel(int lv)
    {
        // Only writes the number; it changes neither the view mode nor the label's visibility.
        m_lv_cost_lbl.paramNum = lv;
    }

    //! デッキICON初期化処理
    private void Awake ()
	{
		// Every handler must be in the table before viewMode is assigned below.
		initialize(20, false);

        m_view_change_funcs[CardIcon20_00.ViewMode.Skill] = SkillKindVisible;
        m_view_change_funcs[CardIcon20_00.ViewMode.Level] = LevelVisible;
        m_view_change_funcs[CardIcon20_00.ViewMode.Hp] = HpVisible;
        m_view_change_funcs[CardIcon20_00.ViewMode.Atk] = AtkVisible;
        m_view_change_funcs[CardIcon20_00.ViewMode.Int] = IntVisible;
        m_view_change_funcs[CardIcon20_00.ViewMode.Mnd] = MndVisible;
        m_view_change_funcs[CardIcon20_00.ViewMode.Rarity] = RarityVisible;
        m_view_change_funcs[CardIcon20_00.ViewMode.Fame] = FameVisible;
        m_view_change_funcs[CardIcon20_00.ViewMode.Cost] = CostVisible;

        m_view_change_funcs[CardIcon20_00.ViewMode.None] = Invisible;

        viewMode = m_view_mode;

        setLockIconVisible(false);
	}

    //! ロックアイコン表示オン、オフ
    public void setLockIconVisible(bool b)
    {
        if (m_lock_icon != null)
        {
            m_lock_icon.gameObject.SetActive(b);
        }
    }

    //! 指定アーサーと一致する場合にアーサー連携エフェクトを表示する
    public void setVisibleArthurMatchEffect(bool is_visible, ARTHUR_TYPE arthur_type)
    {
        // Requires card data and an active object; otherwise the request is ignored and any
        // existing effect stays as it is.
        if (m_data == null) return;
        if (!gameObject.activeSelf) return;

        ARTHUR_TYPE icon_arthur_type = CardUtility.GetArthurType(m_data);
        if (is_visible && icon_arthur_type == arthur_type) // 引数に適応アーサーがある時にアーサー連携エフェクト表示
        {
            // The leader type is written as two digits, so type 3 gives "ef_Cmn_ArthurIcon03".
            string request_effect_name = String.Format(JOB_FX_NAME_FMT, (int)arthur_type);
            // 表示すべきエフェクト
            if (m_job_fx != null && m_job_fx.name.Contains(request_effect_name))
                return;

            // Creation is asynchronous, so the callback resolves races. The first result is kept,
            // a result whose stored effect already matches is destroyed as a duplicate, and any
            // other result replaces and destroys the stored effect.
            TSingleton<EffectMgr>.Instance.create2DAsync(
                request_effect_name, m_job_icon.transform, 0.0f, (effect) =>
                {
                    if (m_job_fx == null)
                    {
                        m_job_fx = effect;
                        return;
                    }

                    if (m_job_fx.name.Contains(request_effect_name))
                    {
                        GameObject.Destroy(effect);
                        return;
                    }
                    else
                    {
                        GameObject.Destroy(m_job_fx);
                        m_job_fx = effect;
                    }
                });
        }
        else
        {
            // When the effect is not wanted or the leader type differs, the effect is destroyed
            // and forgotten.
            GameObject.Destroy(m_job_fx);
            m_job_fx = null;
        }
    }

    //! CARDデータをセットしてiconを表示
    protected override void _setData(CardCsvData data)
    {
        // Null data is passed to the base and the method returns early, leaving the sprites as
        // they were.
        if (data == null)
        {
            base._setData(null);
            return;
        }
        base._setData(data);//m_dataに代入

        m_bg_sprite.spriteName = String.Format("Deck_LeaderBg_{0:d2}", m_data.rarity);
        m_bg2_sprite.spriteName = String.Format("Deck_LeaderBgBack_{0:d2}", m_data.rarity);

        int normal_skill_id = CardUtility.GetNormalSkillID(m_data);
        ARTHUR_TYPE arthur_type = m_data.GetArthurType();
        if (m_data.GetBonusSkillID() != 0 &&
            TSceneBaseBehaviourSingleton<DeckSl>.Instance != null &&
            arthur_type != ARTHUR_TYPE.NULL &&
            arthur_type == TSceneBaseBehaviourSingleton<DeckSl>.Instance.selectedArthurType)
        {
            normal_skill_id = CardUtility.GetBonusSkillID(m_data);
        }

        SkillCsvData scd = TSingleton<SkillDataContainer>.getInstance.getSkillCsvData(normal_skill_id);
        // The emblem follows the active skill's attribute, so it can change with the leader type
        // selected in the deck scene.
        m_emblem_icon.spriteName = TextureMgr.getEmblemIconName(scd.attr, 20);
        m_job_icon.spriteName = TextureMgr.getSkillArthurIconName(arthur_type, 20);

        // Reapplies the mode so the bottom area reflects the new card.
        viewMode = m_view_mode;
    }

    // VIEW_MODEを使ってセット処理
    protected override bool _setDataFromUniqID(long uniq_id)
    {
        if (!base._setDataFromUniqID(uniq_id))
            return false;

        // Fame and max-level state are set before the mode is reapplied, because the Fame and
        // Level views depend on them.
        m_fame_lbl.paramNum = m_info.fame;
        m_is_max_lv = m_info.lv >= m_info.lv_max;

        setLockIconVisible(m_info.is_lock != 0);
        viewMode = m_view_mode;

        return true;
    }
}

}
