/*
 * Previews how much experience a merge gives a base card. UpdateDisp first hides every level
 * number and switch. With no base card it shows hyphens, sets both bars to zero and plays the idle
 * arrow. Otherwise it sums the material experience with FusionCalculator.CalcAddExp and passes
 * that single total to the level and bar updates. UpdateLevelDisplay picks which level widget
 * shows the level after the merge; UpdateExpDisplay sets the current and projected bars and the
 * arrow animation.
 */
using UnityEngine;

using fusion;
using ui.common;

public class ExpDisplayUpdater : INSMonoBehaviour
{
    [SerializeField] NumberTipSpriteLong nowLevelNumber;
    [SerializeField] NumberTipSpriteLong afterLevelNumber;
    [SerializeField] NumberTipSpriteLong afterLevelUpNumber;
    [SerializeField] ui.fusion.SwitchHyphenOrMax currentLevelDispSwitch;
    [SerializeField] ui.fusion.SwitchHyphenOrMax afterLevelDispSwitch;
    [SerializeField] UILabel nextLevelExpLabel;
    [SerializeField] BarBase expBar;
    [SerializeField] BarBase expAddBar;
    [SerializeField] Animation arrowAnimation;

    public void UpdateDisp(proto.CardInfo base_info, proto.CardInfo[] add_infos)
    {
        // disable
        nowLevelNumber.gameObject.SetActive(false);
        afterLevelNumber.gameObject.SetActive(false);
        afterLevelUpNumber.gameObject.SetActive(false);
        currentLevelDispSwitch.gameObject.SetActive(false);
        afterLevelDispSwitch.gameObject.SetActive(false);

        if ( base_info == null )
        {
            currentLevelDispSwitch.ActiveHyphenIcon();
            afterLevelDispSwitch.ActiveHyphenIcon();
            nextLevelExpLabel.text = "0";
            expBar.setValue( 0.0f );
            expAddBar.setValue( 0.0f );
            arrowAnimation.Play( "Fusion_Arrow_Disp_00" );
        }
        else
        {
            // The materials are reduced to one experience total, and only that total reaches the
            // two helpers.
            int addExp = FusionCalculator.CalcAddExp(add_infos);

            // レベル表示
            UpdateLevelDisplay(base_info, addExp);

            // レベルバー表示
            UpdateExpDisplay(base_info, addExp);
        }
    }

    void UpdateLevelDisplay(proto.CardInfo base_info, int add_exp)
    {
        // 経験値表示
        if (base_info.lv >= base_info.lv_max)
        {
            // 最大レベルに達しているなら必要経験値は無し
            currentLevelDispSwitch.ActiveMaxIcon();
            // A card already at lv_max shows the max icon on both switches and leaves every level
            // number hidden.
            afterLevelDispSwitch.ActiveMaxIcon();
            arrowAnimation.Play("Fusion_Arrow_Disp_00");
            return;
        }

        nowLevelNumber.gameObject.SetActive(true);
        nowLevelNumber.paramNum = base_info.lv;

        // レアリティからレベル表パラメータ取得
        CardCsvData cardData = TSingleton<CardDataContainer>.getInstance.getCardCsvData(base_info.cardid);

        // 強化後のレベルを計算
        int afterLevel = CardUtility.GetLevelFromTotalExp(cardData.exp_table_id, (base_info.exp + add_exp), base_info.lv_max);

        // 表示
        if (afterLevel >= base_info.lv_max)
        {
            // 最大レベルに達しているなら経験値は空
            afterLevelDispSwitch.ActiveMaxIcon();
        }
        else if (base_info.lv != afterLevel)
        {
            // 強化後のレベルを表示
            afterLevelUpNumber.gameObject.SetActive(true);
            // A changed level goes to afterLevelUpNumber and an unchanged one to afterLevelNumber,
            // so only one of the two is active.
            afterLevelUpNumber.paramNum = afterLevel;
        }
        else
        {
            // 非強化時のレベルを表示
            afterLevelNumber.gameObject.SetActive(true);
            afterLevelNumber.paramNum = afterLevel;
        }
    }

    void UpdateExpDisplay(proto.CardInfo base_info, int add_exp)
    {
        // 経験値表示
        if (base_info.lv >= base_info.lv_max)
        {
            // 最大レベルに達しているなら必要経験値は無し
            expBar.setValue(1.0f);
            // At max level the experience bar is full and the label shows the max string instead
            // of a number.
            nextLevelExpLabel.text = StrTable.getString((int)StrTable.MAIN_ID.CARD_INFO, (int)CARD_INFO_STR.MAX);
            return;
        }

        // 次のレベルまでに必要な経験値
        nextLevelExpLabel.text = base_info.next_lv_exp.ToString();

        // 現在の値に足した時に丁度なる後の値
        float total_need_exp = base_info.now_lv_exp + base_info.next_lv_exp;
        // Both bars measure against now_lv_exp + next_lv_exp. For example, with now 30, next 70
        // and add 50, the add bar is 80/100 = 0.8 and the base bar 30/100 = 0.3. With add 80, 110
        // ≥ 100, so the add bar is clamped to 1.0.
        if (base_info.now_lv_exp + add_exp >= total_need_exp)
        {
            expAddBar.setValue(1.0f);
        }
        else
        {
            expAddBar.setValue((float)(base_info.now_lv_exp + add_exp) / (float)(base_info.now_lv_exp + base_info.next_lv_exp));
        }
        expBar.setValue((float)base_info.now_lv_exp / (float)(base_info.now_lv_exp + base_info.next_lv_exp));

        // Animation 00 also appears in the no-base and max-level cases; 01 plays only when some
        // experience is added.
        if (add_exp == 0)
        {
            arrowAnimation.Play("Fusion_Arrow_Disp_00");
        }
        else
        {
            arrowAnimation.Play("Fusion_Arrow_Disp_01");
        }
    }
}
