/*
 * On click, plays the cancel sound and asks the IntroSlPl scene to go back.
 */
using UnityEngine;

public class IntroSlPlBackBtn : UI_InOutObject{
    private void OnClick()
    {
        Sound.onShotSE(Sound.SE_ID.BUTTON_CANCEL00, 1f);

        TSceneBaseBehaviourSingleton<IntroSlPl>.Instance.OnBack();
    }
}
