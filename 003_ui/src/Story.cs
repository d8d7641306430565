/*
 * Runs StoryMgr's per-frame update from the story playback scene and removes the tutorial skip
 * button on the first frame.
 */
using UnityEngine;
using scene;

//-----------------------------------------------------------------------------
/// <summary>
/// ストーリー再生画面
/// </summary>
public class Story : TSceneBaseBehaviourSingleton<Story>
{
    //-------------------------------------------------------------------------
    // Field.
    [SerializeField]
    private UITexture m_bg_img = null;
    public UITexture bg_img { get { return m_bg_img; } }

    public GameObject Btn_TutorialSkip;

    //-------------------------------------------------------------------------
    // MonoBehaviour Function.
    protected override void Update()
    {
        base.Update();

        if (TSingleton<StoryMgr>.getInstance != null)
        {
            // StoryMgr only advances while this scene updates, and only if an instance exists.
            TSingleton<StoryMgr>.getInstance.update();
        }

        // The skip button is destroyed and the reference cleared on the first Update, and
        // tutorialSkip is empty.
        Destroy(Btn_TutorialSkip);
        this.Btn_TutorialSkip = null;
    }

    //-------------------------------------------------------------------------
    // Scene Change Notify.
    public override void notifyBeginScene()
    {
        // Unlike Update, this assumes StoryMgr already exists.
        TSingleton<StoryMgr>.getInstance.update();
    }

    public void tutorialSkip()
    { }
}
