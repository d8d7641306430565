/*
 * Shows HP, attack, int and mnd of a card before and after fusion, side by side.
 */
using UnityEngine;
using ui.common;
using proto;

public class ExpFusionResultStatusBonusDisp : INSMonoBehaviour
{
    [SerializeField]
    NumberTipSpriteLong oldHPNumber;
    [SerializeField]
    NumberTipSpriteLong newHPNumber;

    [SerializeField]
    NumberTipSpriteLong oldAtkNumber;
    [SerializeField]
    NumberTipSpriteLong newAtkNumber;

    [SerializeField]
    NumberTipSpriteLong oldIntNumber;
    [SerializeField]
    NumberTipSpriteLong newIntNumber;

    [SerializeField]
    NumberTipSpriteLong oldMndNumber;
    [SerializeField]
    NumberTipSpriteLong newMndNumber;

    /// <summary>
    /// Each stat from the old and the new CardInfo is copied into its own number display. No
    /// comparison or coloring is done.
    /// </summary>
    public void SetBonusStatus(CardInfo old_info, CardInfo new_info)
    {
        //ボーナスステ登録
        oldHPNumber.paramNum = old_info.hp;
        newHPNumber.paramNum = new_info.hp;

        oldAtkNumber.paramNum = old_info.atkp;
        newAtkNumber.paramNum = new_info.atkp;

        oldIntNumber.paramNum = old_info.intp;
        newIntNumber.paramNum = new_info.intp;

        oldMndNumber.paramNum = old_info.mndp;
        newMndNumber.paramNum = new_info.mndp;
    }

}
