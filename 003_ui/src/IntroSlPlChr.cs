/*
 * Shows one selectable character image for the serialized ARTHUR_TYPE. On click, it plays the
 * decide sound and passes that type to the IntroSlPl scene's OnSelect.
 */
using UnityEngine;
using ui.common;

public class IntroSlPlChr : UI_InOutObject{
    [SerializeField] private ArthurImage m_arthur_image = null;
    [SerializeField] private ARTHUR_TYPE m_arthur_type;

    protected void Start()
    {
        m_arthur_image.initialize(82, 30, -1);
        m_arthur_image.setType((int)m_arthur_type);
    }

    private void OnClick()
    {
        Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1f);

        TSceneBaseBehaviourSingleton<IntroSlPl>.Instance.OnSelect(m_arthur_type);
    }
}
