/*
 * Fills the result panel of an enhancement fusion from the card's info before and after.
 * SetCardInfo runs three steps: growth rate and experience bar, a level display picked by
 * max-level and level-up case, and skill descriptions. In the descriptions, numbers that changed
 * are wrapped in a green color tag. TextProcessor finds the number runs and their positions, which
 * the coloring pairs between old and new text by their order.
 */
using System.Collections.Generic;
using UnityEngine;
using ui.common;
using battle;
using proto;
using System.Text;

/// <summary>
/// Finds runs of digits in a string and records where each run starts.
/// </summary>
public static class TextProcessor
{
    public class ExtractInfo
    {
        public int begin_index;
        public string extract_text;
    };
    /// <summary>
    /// A dot continues a number only after a digit, so a leading "." is skipped and "5." keeps its
    /// dot. Signs are not included, because "-" alone does not parse. Example: "Atk up 12.5% for 3
    /// turns" gives "12.5" at 7 and "3" at 17.
    /// </summary>
    public static List<ExtractInfo> NumbersExtraction(string process_text)
    {
        List<ExtractInfo> extract_info_list = new List<ExtractInfo>();
        StringBuilder number_str = new StringBuilder();
        int number_begin_index = 0;
        bool is_number = false;

        for (int chara_id = 0; chara_id < process_text.Length; chara_id++)
        {
            int now_number = 0;
            char now_chara = process_text[chara_id];

            // The test is done one character at a time: the character is parsed as a one-character
            // string.
            if (int.TryParse(now_chara.ToString(), out now_number) || (is_number && process_text[chara_id] == '.'))
            {
                if (!is_number)
                {
                    number_begin_index = chara_id;
                    is_number = true;
                }
                number_str.Append(process_text[chara_id]);
            }
            else
            {
                if (is_number)
                {
                    extract_info_list.Add(new ExtractInfo { begin_index = number_begin_index, extract_text = number_str.ToString() });
                    // Setting Length to 0 empties the builder so it can collect the next number.
                    number_str.Length = 0;
                }
                is_number = false;
            }
        }

        //最後の文字が数値の場合は入れる
        if (is_number)
        {
            extract_info_list.Add(new ExtractInfo { begin_index = number_begin_index, extract_text = number_str.ToString() });
            number_str.Length = 0;
        }

        return extract_info_list;
    }
}

public class ExpFusionResultStatusDisp : INSMonoBehaviour
{
    [SerializeField]
    NumberTipSpriteLong growthRateNumber;
    [SerializeField]
    BarBase expBarSprite;

    [SerializeField]
    NumberTipSpriteLong oldLevelNumber;
    [SerializeField]
    NumberTipSpriteLong newLevelNumber;
    [SerializeField]
    NumberTipSpriteLong notUpLevelNumber;

    [SerializeField]
    GameObject oldMaxLevelObject;
    [SerializeField]
    GameObject newMaxLevelObject;
    [SerializeField]
    Animation levelArrowAnimation;

    [SerializeField]
    UILabel normalSkillDescriptLabel;
    [SerializeField]
    UILabel bonusSkillDescriptLabel;

    /// <summary>
    /// The three steps share no state and can run in any order.
    /// </summary>
    public void SetCardInfo(CardInfo old_info, CardInfo new_info)
    {
        SetupGrowth(old_info, new_info);
        SetupLevel(old_info, new_info);
        SetupSkill(old_info, new_info);
    }

    void SetupGrowth(CardInfo old_info, CardInfo new_info)
    {
        //成長率の表示
        growthRateNumber.paramNum = FusionCalculator.CalcGrowthRate(old_info, new_info);

        //経験値バーの表示
        expBarSprite.initialize();
        expBarSprite.setRange(0f, 1f);
        // Fraction of the current level completed, from 0 to 1; for example 30 done and 70
        // remaining gives 0.3. Zero in both, as at maximum level, shows a full bar.
        var exp_total = new_info.now_lv_exp + new_info.next_lv_exp;
        expBarSprite.setValue(exp_total == 0 ? 1f : (float)new_info.now_lv_exp / exp_total);
    }

    void SetupLevel(CardInfo old_info, CardInfo new_info)
    {
        // All five level displays are hidden first, and each case below turns on only the ones it
        // needs.
        oldLevelNumber.gameObject.SetActive(false);
        newLevelNumber.gameObject.SetActive(false);
        notUpLevelNumber.gameObject.SetActive(false);
        oldMaxLevelObject.SetActive(false);
        newMaxLevelObject.SetActive(false);

        oldLevelNumber.paramNum = old_info.lv;
        newLevelNumber.paramNum = new_info.lv;
        notUpLevelNumber.paramNum = new_info.lv;

        // The max checks come first. A card already at max shows the max markers even though its
        // level did not change. Example with max 40: level 10 to 15 falls through to the last
        // case, and 40 to 40 takes this one. Arrow clip _00 goes with no rise, _01 with a rise.
        if (old_info.lv >= old_info.lv_max)
        {
            oldMaxLevelObject.SetActive(true);
            newMaxLevelObject.SetActive(true);

            levelArrowAnimation.Play("Fusion_Arrow_Disp_00");
        }
        else if (new_info.lv >= new_info.lv_max)
        {
            oldLevelNumber.gameObject.SetActive(true);
            newMaxLevelObject.SetActive(true);

            levelArrowAnimation.Play("Fusion_Arrow_Disp_01");
        }
        else if (new_info.lv == old_info.lv)
        {
            oldLevelNumber.gameObject.SetActive(true);
            notUpLevelNumber.gameObject.SetActive(true);

            levelArrowAnimation.Play("Fusion_Arrow_Disp_00");
        }
        else
        {
            oldLevelNumber.gameObject.SetActive(true);
            newLevelNumber.gameObject.SetActive(true);

            levelArrowAnimation.Play("Fusion_Arrow_Disp_01");
        }
    }

    void SetupSkill(CardInfo old_info, CardInfo new_info)
    {
        // The skill comes from the old card's ID. The same skill is described at the old and the
        // new level, so only level-dependent numbers differ.
        CardCsvData csvCard = TSingleton<CardDataContainer>.getInstance.getCardCsvData(old_info.cardid);

        //スキルの表示
        SkillCsvData skillData = TSingleton<SkillDataContainer>.getInstance.getSkillCsvData(csvCard.skill_id.normal_skillid);
        BattlePluginMgr bpm = TSingleton<BattlePluginMgr>.getInstance;
        //説明文から数字部分抜き出し
        string old_skill_explaining = bpm.GetSkillInfo2Explan(skillData.explan, skillData, old_info.lv);
        List<TextProcessor.ExtractInfo> old_skill_numbers = TextProcessor.NumbersExtraction(old_skill_explaining);

        //数字部分抜き出し、色で強くなったとわかるようにする
        string new_skill_explaining = bpm.GetSkillInfo2Explan(skillData.explan, skillData, new_info.lv);
        List<TextProcessor.ExtractInfo> new_skill_numbers = TextProcessor.NumbersExtraction(new_skill_explaining);

        normalSkillDescriptLabel.text = this.ParamUpColorChange(old_skill_numbers, new_skill_numbers, new_skill_explaining);

        //隠しスキルの表示
        SkillCsvData bonusSkillData = TSingleton<SkillDataContainer>.getInstance.getSkillCsvData(csvCard.GetBonusSkillID());
        // If the card has no bonus skill, the label gets a fixed string and no comparison is done.
        if (bonusSkillData == null)
        {//ないときはなし表示
            this.bonusSkillDescriptLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_INFO, 0, 0);
            return;
        }

        //説明文から数字部分抜き出し
        string old_bonus_skill_explaining = bpm.GetSkillInfo2Explan(bonusSkillData.explan, bonusSkillData, old_info.lv);
        List<TextProcessor.ExtractInfo> old_bonus_skill_numbers = TextProcessor.NumbersExtraction(old_bonus_skill_explaining);

        //数字部分抜き出し、色で強くなったとわかるようにする
        string new_bonus_skill_explaining = bpm.GetSkillInfo2Explan(bonusSkillData.explan, bonusSkillData, new_info.lv);
        List<TextProcessor.ExtractInfo> new_bonus_skill_numbers = TextProcessor.NumbersExtraction(new_bonus_skill_explaining);

        this.bonusSkillDescriptLabel.text = this.ParamUpColorChange(old_bonus_skill_numbers, new_bonus_skill_numbers, new_bonus_skill_explaining);

    }

    /// <summary>
    /// Works from the last number back to the first, because inserting tags moves everything after
    /// them. Earlier numbers keep their begin_index this way. The loop count comes from the old
    /// list, and entries are matched by their position.
    /// </summary>
    private string ParamUpColorChange(List<TextProcessor.ExtractInfo> old_extract_info_list, List<TextProcessor.ExtractInfo> new_extract_info_list, string process_text)
    {
        StringBuilder calickLebel = new StringBuilder(process_text);

        //後ろから処理しないと、文字数が変わった時に大変なことになる
        for (int number_id = old_extract_info_list.Count - 1; number_id >= 0; number_id--)
        {
            //数字に変化がないならそのまま
            if (old_extract_info_list[number_id].extract_text == new_extract_info_list[number_id].extract_text)
                continue;

            // Positions come from the new list because the tags go into the new text.
            TextProcessor.ExtractInfo change_front_info = new_extract_info_list[number_id];

            // The closing tag goes in first so the start index stays valid. Example: "10" at 4 in
            // "Atk 10 up" becomes "Atk [00ff00]10[-] up".
            calickLebel.Insert(change_front_info.begin_index + change_front_info.extract_text.Length, "[-]");
            calickLebel.Insert(change_front_info.begin_index, "[00ff00]");
        }

        return calickLebel.ToString();
    }
}
