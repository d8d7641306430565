/*
 * Fills four stat labels with a card's HP, ATK, INT and MND, either taken straight from a server
 * card info or computed from card CSV data at a given level and love value. Each overload writes
 * all four labels and returns true, or shows zeros and returns false when its input is null.
 */
#region

using battle;
using UnityEngine;

#endregion // using

public class BonusStatusDisplay : INSMonoBehaviour
{
    #region InspectorDefine

    [SerializeField]
    private UILabel hpLabel;

    [SerializeField]
    private UILabel atkLabel;

    [SerializeField]
    private UILabel intLabel;

    [SerializeField]
    private UILabel mndLabel;

    #endregion InspectorDefine

    #region Function

    #region Method -Public-

    /// <summary>
    /// ボーナス込みのステータスを設定する
    /// </summary>
    /// <param name="card_info">Card info.</param>
    public bool SetBonusStatus(proto.CardInfo card_info)
    {
        // A null card shows "0" in every label rather than leaving the old values on screen.
        if (card_info == null)
        {
            ErrorDisp();
            return false;
        }

        hpLabel.text = card_info.hp.ToString();
        atkLabel.text = card_info.atkp.ToString();
        intLabel.text = card_info.intp.ToString();
        mndLabel.text = card_info.mndp.ToString();

        return true;
    }

    public bool SetBonusStatus(CardCsvData card_data)
    {
        // Without a level or love value the card is shown at level 1 with love 0.
        return SetBonusStatus(card_data, 1, 0);
    }

    public bool SetBonusStatus(CardCsvData card_data, int card_lv, int love)
    {
        if (card_data == null)
        {
            ErrorDisp();
            return false;
        }

		// When bit 0 of the behavior flag is set, the CSV's initial parameters are shown
		// unchanged, and card_lv and love are ignored. Otherwise BattlePluginMgr computes the
		// stats from the level and love value.
		if((TSingleton<GameMgr>.getInstance.cl_behavior_flag & 1L) != 0L) {
			hpLabel.text = card_data.param_init.hp.ToString();
			atkLabel.text = card_data.param_init.atkp.ToString();
			intLabel.text = card_data.param_init.intp.ToString();
			mndLabel.text = card_data.param_init.mndp.ToString();
		} else {
			CardParamCalcResultData calc_result;
			TSingleton<BattlePluginMgr>.getInstance.CardParamCalc(out calc_result, card_data, card_lv, love);
			
			hpLabel.text = calc_result.hp.ToString();
			atkLabel.text = calc_result.atkp.ToString();
			intLabel.text = calc_result.intp.ToString();
			mndLabel.text = calc_result.mndp.ToString();
		}
		
        return true;
    }

    private void ErrorDisp()
    {
        hpLabel.text = "0";
        atkLabel.text = "0";
        intLabel.text = "0";
        mndLabel.text = "0";
    }



    #endregion Method -Public-

    #endregion Function
}
