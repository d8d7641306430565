/*
 * Waiting panel that shows the player's chosen navi and its story-wait comment. It hides itself on
 * Awake. initialize makes sure NaviDataContainer is ready, initializing it asynchronously when
 * needed, and then OnOpen plays the in animation and fills the image and comment.
 */
using UnityEngine;
using System.Collections;					// IEnumerator
using System.Collections.Generic;

namespace ui.story
{
public class StMainSl_Waiting : TMonoBehaviourSingleton<StMainSl_Waiting>
{
    [SerializeField] ui.common.NaviImage m_navi_img = null;
    [SerializeField] UILabel m_comment_lbl			= null;
    

    // ===========================================================
    // mono
    //
    protected override void Awake()
    {
        base.Awake();
        gameObject.SetActive(false);
    }

    // ===========================================================
    // 
    //

    public bool initialize()
    {
        // ガチャのコメント用データテーブルがまだ初期化されていない場合
        if (TSingleton<NaviDataContainer>.getInstance == null || !TSingleton<NaviDataContainer>.getInstance.initialized)
        {	
			TSingleton<NaviDataContainer>.Instance.initialize((ret) =>
            {
                // If initialization fails, OnOpen never runs and the panel stays hidden, even
                // though initialize has already returned true.
                if (!ret) {
                    Dbg.LogError("NaviDataContainer初期化失敗。StMainSl_Waitingを開くことが出来ません。");
                    return;
                }
				
				OnOpen();
			});
        }
		else
        {
            OnOpen();
        }
		
        // Returns true at once, before any asynchronous initialization has finished.
        return true;
    }
	
	private void OnOpen()
    {
		TMonoBehaviourSingleton<StMainSl_Waiting>.Instance.GetComponent<UI_InOut>().ChangeInOut(UI_InOut.ANIMATION.In, null);

        // ナビ画像を指定されたタイプにする
        int navi_type = TSingleton<GameMgr>.getInstance.user_info.navi_type;
        m_navi_img.initialize(80);
        m_navi_img.setDataFromID(navi_type);

        // 選ばれたナビのコメント
        m_comment_lbl.text = string.Empty;
        // The label stays empty when no navi data matches the user's navi type.
        if (m_navi_img.data != null)
        {
            m_comment_lbl.text = StrTable.convTag( m_navi_img.data.GetCommentText(NaviCommentCsvData.COMMENT_TYPE.STORY_WAIT) );
        }
    }
}
}
