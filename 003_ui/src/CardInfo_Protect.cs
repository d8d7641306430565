/*
 * Toggles a card's lock state through CardInfoMgr. Send starts lockSend when info.is_lock is 1 and
 * unlockSend otherwise. Each coroutine sends its request, polls the manager's is_busy every 0.1
 * seconds, then passes res_str to the callback on a non-zero res_code, or null on success.
 * m_is_busy and the manager's is_busy together make Send refuse a new request while one is
 * running.
 */
using UnityEngine;
using System.Collections;

public class CardInfo_Protect : INSMonoBehaviour
{
	#region 定数の宣言
	#endregion

	#region 静的メンバ変数の宣言
	#endregion

	#region メンバ変数の宣言
	//プロテクトボタンが多重掲示されるのを避けるフリーズフラグ
    private bool m_is_busy;
	#endregion

    #region プロパティの宣言
	#endregion

	#region 静的プロパティの宣言
	#endregion

	#region static privateメンバ変数の宣言
    private CardInfoMgr cardinfo_mgr
    {
        get
        {
            // Fetched from ServiceLocator on every access rather than cached.
            return ServiceLocator<CardInfoMgr>.Instance;
        }
    }
	#endregion

    #region public static メソッド

	#endregion

    #region publicメソッド
    /// <summary>
    /// Clears the busy flag so that Send accepts requests again; info is not read.
    /// </summary>
    public void Init(proto.CardInfo info)
	{
        m_is_busy = false;
        return;
	}

    public bool Send(proto.CardInfo info, System.Action<string> callback)
    {
        if (cardinfo_mgr != null)
        {
            if (m_is_busy == false && cardinfo_mgr.is_busy == false)
            {
                if (info.is_lock == 1)
                {
                    //ロック中なので解除

                    StartCoroutine(lockSend(info, callback));
                }
                else
                {
                    //ロック解除中なのでロック
                    StartCoroutine(unlockSend(info, callback));
                }
                
                // True here means a coroutine was started and the callback will run when it
                // finishes.
                return true;

            }
            else
            {
                // When busy, nothing is sent and the callback is not called.
                return false;
            }
        }
        else
        {
            // With no manager, the callback gets null at once (the same value as success) and true
            // is returned.
            if (callback != null)
            {
                callback.Invoke(null);
            }
        }

        return true;
    }

    private IEnumerator lockSend(proto.CardInfo info, System.Action<string> callback)
    {
        m_is_busy = true;

        string error_code = null;
        if (cardinfo_mgr != null)
        {
            proto.CardLockSendData send_data = new proto.CardLockSendData();
            send_data.uniqid = info.uniqid;
            cardinfo_mgr.CardLockSend(send_data);

            // Waits until the manager reports the request finished before reading its result data.
            while (cardinfo_mgr.is_busy == true)
            {
                yield return new WaitForSeconds(0.1f);
            }

            if (cardinfo_mgr.common_data.res_code != 0)
            {
                error_code = cardinfo_mgr.common_data.res_str;
            }
        }


        // The flag is cleared before the callback runs, so the callback itself may call Send
        // again.
        m_is_busy = false;

        if (callback != null)
        {
            callback.Invoke(error_code);
        }
    }

    /// <summary>
    /// Same steps as lockSend, with CardUnlockSendData as the request.
    /// </summary>
    private IEnumerator unlockSend(proto.CardInfo info, System.Action<string> callback)
    {
        m_is_busy = true;

        string error_code = null;
        if (cardinfo_mgr != null)
        {
            proto.CardUnlockSendData send_data = new proto.CardUnlockSendData();
            send_data.uniqid = info.uniqid;
            cardinfo_mgr.CardUnlockSend(send_data);

            while (cardinfo_mgr.is_busy == true)
            {
                yield return new WaitForSeconds(0.1f);
            }

            if (cardinfo_mgr.common_data.res_code != 0)
            {
                error_code = cardinfo_mgr.common_data.res_str;
            }
            
        }

        m_is_busy = false;

        if (callback != null)
        {
            callback.Invoke(error_code);
        }
    }
	#endregion

}
