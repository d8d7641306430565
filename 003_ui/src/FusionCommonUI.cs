/*
 * Animates the controls shared by fusion screens: side, money and back buttons move with Open and
 * Close, while the switch button moves separately through OpenFusionMenu and CloseFusionMenu.
 */
using UnityEngine;
using fusion;

//=========================================================================
/**
@brief  強化画面共通UI
*/
//=========================================================================
[System.Serializable]
internal class FusionCommonUI : FusionBaseUI
{
    /// <summary>
    /// Public for inspector wiring; ExpFusionUI finds its view-mode button under
    /// switchButtonAnimation.
    /// </summary>
    public Animation sideButtonAnimation;
    public Animation moneyAnimation;
    public Animation switchButtonAnimation;
    public Animation backButtonAnimation;
    public UIButton fusionStartButton;
	public UISprite viewModeChangeSprite;

    /// <summary>
    /// Tracks whether the switch button is shown, so repeated open or close calls never replay its
    /// animation.
    /// </summary>
    private bool isOpenFusionMenuUI;

    protected override void PlayInAnimation()
    {
        sideButtonAnimation.Play("Cmn_Std_In02_00");
        moneyAnimation.Play("Cmn_Std_In02_00");
        backButtonAnimation.Play("Cmn_Std_In02_00");
    }
    protected override void PlayOutAnimation()
    {
        sideButtonAnimation.Play("Cmn_Std_Out02_00");
        moneyAnimation.Play("Cmn_Std_Out02_00");
        backButtonAnimation.Play("Cmn_Std_Out02_00");
    }

    public override void OpenFusionMenu()
    {
        if (!isOpenFusionMenuUI) {
            switchButtonAnimation.Play("Cmn_Std_In03_00");
        }
        isOpenFusionMenuUI = true;
    }
    public override void CloseFusionMenu()
    {
        if (isOpenFusionMenuUI) {
            switchButtonAnimation.Play("Cmn_Std_Out03_00");
        }
        isOpenFusionMenuUI = false;
    }
}
