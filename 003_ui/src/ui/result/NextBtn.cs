/*
 * Singleton Next button on the result screen. Its collider is off from Awake until uiInOut(true),
 * and a click while the collider is on and no animation plays calls Result.onNext once.
 */
using UnityEngine;

namespace ui.result
{
    public class NextBtn : TMonoBehaviourSingleton<NextBtn>
    {
        const string UI_IN02_ANIM00_NAME = "Cmn_Std_In02_00";
        const string UI_OUT02_ANIM00_NAME = "Cmn_Std_Out02_00";

        BoxCollider m_collider =null;
		// Use this for initialization
		protected  override void Awake () 
        {
            base.Awake();

            // Searches this object as well as its children.
            m_collider = GetComponentInChildren<BoxCollider>();
            m_collider.enabled = false;
        }
		
        public void uiInOut(bool is_in )
        {
            // The collider follows visibility, so the button cannot be clicked while it slides out
            // or is hidden.
            m_collider.enabled = is_in;

            // アニメーションストップ
            animation.Stop();
            if (is_in) 
            { 
                // 再生開始
		        animation.Play( UI_IN02_ANIM00_NAME );
            }
            else 
            { 
                // 再生開始
                animation.Play( UI_OUT02_ANIM00_NAME );
            }
        }

        public bool isAnimEnd()
        {
            return animation.isPlaying ? false : true;
        }

        /// <summary>
        /// クリック.
        /// </summary>        
        public void onClick()
        {
            // Clicks during the in or out animation are ignored.
            if( !isAnimEnd() ) { return; }
            if( !m_collider.enabled) { return; }
            // Disabled before onNext is called, so further clicks are rejected until uiInOut(true)
            // enables it again.
            m_collider.enabled = false;
            TSceneBaseBehaviourSingleton<Result>.Instance.onNext();
        }
    }
}
