//----------------------------------------------------
//フレンドマネージャ
//----------------------------------------------------
using UnityEngine;

/// <summary>
/// Wraps the friend protocol calls. Each ...Send stores the caller's callback and sends a request.
/// The matching on... method receives the reply, caches it, and either runs the callback or opens
/// an error dialog. One callback slot serves every request, so a second Send before a reply
/// replaces the first callback.
/// </summary>
public class FriendMgr : INSMonoBehaviour
{
	/// <summary>
	/// Raised after a belt message is deleted, after the result window's close animation, or when a
	/// closable error dialog closes. If the belt cannot be made, it is raised at once.
	/// </summary>
	public event System.Action onCloseWindowFunc = null;

    /// <summary>
    /// The callback is always copied to a local and cleared before it is called. A callback that
    /// starts another request can then store its own callback without it being erased.
    /// </summary>
    private System.Action m_recv_callback = null;   //返答のコールバック

    private proto.FriendShowReceiveData m_show_data = null;
    private proto.FriendRequestReceiveData m_request_data = null;
    private proto.FriendAgreeReceiveData m_agree_data = null;
    private proto.FriendRemoveReceiveData m_remove_data = null;
    private proto.FriendRejectReceiveData m_reject_data = null;
    private proto.FriendSearchReceiveData m_search_data = null;
    /// <summary>
    /// Set by the request, agree, remove, reject and search replies, but not by onFriendShow.
    /// </summary>
    private proto.CommonReceiveData m_common_data = null;

    public proto.FriendShowReceiveData show_data { get { return m_show_data; } }
    public proto.FriendRequestReceiveData request_data { get { return m_request_data; } }
    public proto.FriendAgreeReceiveData agree_data { get { return m_agree_data; } }
    public proto.FriendRemoveReceiveData remove_data { get { return m_remove_data; } }
    public proto.FriendRejectReceiveData reject_data { get { return m_reject_data; } }
    public proto.FriendSearchReceiveData search_data { get { return m_search_data; } }
    public proto.CommonReceiveData common_data { get { return m_common_data; } }

    //帯を出し終わったら閉じる
    private void CreateBeltWindow(string msg)
    {
        // The belt deletes itself when its animation ends, and onCloseWindowFunc runs then. If the
        // prefab is missing or lacks a CmnBeltWindow, it runs right away, so a listener is not
        // left waiting.
        UIMgr.create2DAsync("Cmn_Belt", Global.ANCHOR.C, Global.LAYER.N, (obj) =>
        {
            if (obj == null)
            {
                if (onCloseWindowFunc != null)
                {
                    onCloseWindowFunc();
                }
                return;
            }

            var belt_window = obj.GetComponent<ui.cmn.CmnBeltWindow>();
            if (belt_window == null)
            {
                GameObject.Destroy(obj);

                if (onCloseWindowFunc != null)
                {
                    onCloseWindowFunc();
                }
                return;
            }

            belt_window.SetText(msg);
            belt_window.deletedWithAnimationEnd = true;
            belt_window.onCloseFunc += () =>
            {
                if (onCloseWindowFunc != null)
                {
                    onCloseWindowFunc();
                }
            };
        }, this);
    }

    /// <summary>
    /// The window is kept between calls: built on first use, reused while it exists, and set to
    /// null after it closes.
    /// </summary>
    private ui.cmn.CmnWindow06 m_result_window = null;
    private void OpenResultWindow(string msg)
    {
        if (m_result_window == null)
        {
            UIMgr.create2DAsync("Cmn_Window06", Global.ANCHOR.C, Global.LAYER.N, (obj) =>
            {
                if (obj == null)
                {
                    return;
                }

                m_result_window = obj.GetComponent<ui.cmn.CmnWindow06>();
                if (m_result_window == null)
                {
                    GameObject.Destroy(obj);
                    return;
                }
                // The button only starts the close. The cleanup happens in the close-animation
                // callback below.
                m_result_window.onCenterButtonFunc += () =>
                {
                    if (m_result_window != null)
                    {
                        m_result_window.Close();
                    }
                };
                // After the close animation, the window is destroyed and set to null so the next
                // call builds a new one. Then the pending callback and onCloseWindowFunc run, in
                // that order.
                m_result_window.endedCloseAnimationFunc += () =>
                {
                    if (m_result_window != null)
                    {
                        GameObject.Destroy(m_result_window.gameObject);
                        m_result_window = null;
                    }
                    if (m_recv_callback != null)
                    {
                        var cb = m_recv_callback;
                        m_recv_callback = null;
                        cb();
                    }

                    if (onCloseWindowFunc != null)
                    {
                        onCloseWindowFunc();
                    }
                };

                m_result_window.SetTitleText(StrTable.getString(StrTable.MAIN_ID.FRIEND, 10, 0));
                m_result_window.SetCenterButtonText(StrTable.getString(StrTable.MAIN_ID.FRIEND, 10, 1));

                OnOpenResultWindow(msg);

            }, this);
        }
        else
        {
            OnOpenResultWindow(msg);
        }
    }

    /// <summary>
    /// Needs m_result_window set. Both callers reach this only after it is assigned.
    /// </summary>
    private void OnOpenResultWindow(string msg)
    {
        m_result_window.SetBodyText(msg);
        m_result_window.Open();
    }

    //エラー表示
    private void OpenFriendErrorDialog(ref proto.CommonReceiveData cmndata)
    {
        ui.common.EventCallBack.callback close_cb;
        // The listed result codes get a dialog that closes and continues to the pending callback
        // and onCloseWindowFunc. Any other code gets a dialog whose close handler goes to the
        // title.
        switch (cmndata.res_code)
        {
            case (-600):
            case (-601):
            case (-602):
            case (-603):
            case (-604):
            case (-3400):
            case (-3401):
            case (-3402):
            case (-3403):
                close_cb = this.onCloseFriendErrorDialog_Close;
                break;

            default:
                close_cb = this.onCloseFriendErrorDialog_GotoTitle;
                break;
        }
        TSingleton<DialogMgr>.getInstance.openErrorDialog(ref cmndata, close_cb);
    }

    private void onCloseFriendErrorDialog_Close( UnityEngine.GameObject obj )
    {
        TSingleton<DialogMgr>.getInstance.onErrorDialogClose(obj);
        if (m_recv_callback != null)
        {
            var cb = m_recv_callback;
            m_recv_callback = null;
            cb();
        }

        if (onCloseWindowFunc != null)
        {
            onCloseWindowFunc();
        }
    }
    /// <summary>
    /// This path runs neither the pending callback nor onCloseWindowFunc.
    /// </summary>
    private void onCloseFriendErrorDialog_GotoTitle(UnityEngine.GameObject obj)
    {
        TSingleton<DialogMgr>.getInstance.onErrorDialogGotoTitle(obj);
    }

    //フレンド一覧を取得
    public void FriendShowSend(System.Action callback)
    {
        // The show reply is not checked for errors. onFriendShow stores the data and runs the
        // callback for any reply.
        m_recv_callback = callback;
        proto.FriendShowSendData send_data = new proto.FriendShowSendData();
        proto_cl.ProtoMgr.Instance.FriendShowSend(send_data);
    }

    //フレンド一覧取得
    public void onFriendShow(proto.FriendShowReceiveData data, proto.CommonReceiveData cmndata)
    {
        m_show_data = data;
        if (m_recv_callback != null)
        {
            var temp_callback = m_recv_callback;
            m_recv_callback = null;
            temp_callback();
        }
    }


    //フレンド申請相手が設定されている場合は、そちらを使う
    public void FriendRequestSend(proto.FriendUserInfo info, System.Action callback)
    {
        FriendRequestSend(info.userid, callback);
    }
    //フレンド申請1つ
    public void FriendRequestSend(int userid, System.Action callback)
    {
        // A single user is sent in an array of Const.FRIEND_REQUEST_TOGETHER_MAX entries. The
        // unused slots stay 0.
        int[] userids = new int[Const.FRIEND_REQUEST_TOGETHER_MAX];
        userids[0] = userid;
        FriendRequestSend(userids, callback);
    }
    //フレンド申請
    private int m_request_num = 0;
    public void FriendRequestSend(int[] userids, System.Action callback)
    {
        m_recv_callback = callback;
        proto.FriendRequestSendData send_data = new proto.FriendRequestSendData();
        send_data.userids = userids;
        proto_cl.ProtoMgr.Instance.FriendRequestSend(send_data);

        // Counts the non-zero IDs so the reply can be checked against them. For {42, 0, 0} the
        // count is 1.
        m_request_num = 0;
        foreach (int temp_userid in userids)
        {
            if (temp_userid != 0)
            {
                ++m_request_num;
            }
        }
    }

    //フレンド申請結果
    public void onFriendRequest(proto.FriendRequestReceiveData data, proto.CommonReceiveData cmndata)
    {
        m_request_data = data;
        m_common_data = cmndata;

        if (cmndata.res_code != 0)
        {
            //エラー
            OpenFriendErrorDialog(ref cmndata);
        }
        else
        {
            // If the returned list is missing or its length differs from the count, a result
            // window explains and the callback waits for it to close. Example: 3 sent and 2
            // listed. If all match, a belt shows and the callback runs at once.
            if (data.request_userids == null || data.request_userids.Length != m_request_num)
            {
                OpenResultWindow(StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.FRIEND, 10, 3)));
            }
            else
            {
                CreateBeltWindow(StrTable.getString(StrTable.MAIN_ID.FRIEND, 10, 4));
                if (m_recv_callback != null)
                {
                    var temp_callback = m_recv_callback;
                    m_recv_callback = null;
                    temp_callback();
                }
            }
        }
        // Reset whatever the outcome, so a count is only ever matched against one reply.
        m_request_num = 0;
    }

    //フレンド申請に承諾
    public void FriendAgreeSend(int userid, System.Action callback)
    {
        m_recv_callback = callback;
        proto.FriendAgreeSendData send_data = new proto.FriendAgreeSendData();
        send_data.userid = userid;
        proto_cl.ProtoMgr.Instance.FriendAgreeSend(send_data);
    }

    //フレンド申請承諾結果
    public void onFriendAgree(proto.FriendAgreeReceiveData data, proto.CommonReceiveData cmndata)
    {
        m_agree_data = data;
        m_common_data = cmndata;
        // On success, agree shows no message and runs the callback directly. Reject and search do
        // the same.
        if (cmndata.res_code != 0)
        {
            //エラー
            OpenFriendErrorDialog(ref cmndata);
        }
        else
        {
            if (m_recv_callback != null)
            {
                var temp_callback = m_recv_callback;
                m_recv_callback = null;
                temp_callback();
            }
        }
    }


    //フレンド解消
    public void FriendRemoveSend(int userid, System.Action callback)
    {
        // Nothing is stored or sent here. Only the confirm lambda stores the callback and sends
        // the request, once the dialog calls it.
        DialogMgr cl_dialog = TSingleton<DialogMgr>.getInstance;

        //最終確認のテロップを出す
        cl_dialog.openTwoBtnDialog(
            StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 13),     //注意
            StrTable.convTag( StrTable.getString(StrTable.MAIN_ID.FRIEND, 10, 6)),     //フレンド解消確認
            StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0),      //中止
            StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10),     //解消
            () =>
            {
                // Checks that a FriendMgr is still registered, but the callback and request still
                // go through this instance.
                if (ServiceLocator<FriendMgr>.getInstance != null)
                {
                    m_recv_callback = callback;
                    proto.FriendRemoveSendData send_data = new proto.FriendRemoveSendData();
                    send_data.userid = userid;
                    proto_cl.ProtoMgr.Instance.FriendRemoveSend(send_data);
                }
            }
        );
    }

    //フレンド解消結果
    public void onFriendRemove(proto.FriendRemoveReceiveData data, proto.CommonReceiveData cmndata)
    {
        m_remove_data = data;
        m_common_data = cmndata;
        if (cmndata.res_code != 0)
        {
            //エラー
            OpenFriendErrorDialog(ref cmndata);
        }
        else
        {
            // The belt and the callback start together. The callback does not wait for the belt to
            // close.
            CreateBeltWindow(StrTable.getString(StrTable.MAIN_ID.FRIEND, 10, 5));
            //フレンドリストの更新
            if (m_recv_callback != null)
            {
                var temp_callback = m_recv_callback;
                m_recv_callback = null;
                temp_callback();
            }
        }
    }

    //フレンドリクエスト拒否
    public void FriendRejectSend(int userid, System.Action callback)
    {
        m_recv_callback = callback;
        proto.FriendRejectSendData send_data = new proto.FriendRejectSendData();
        send_data.userid = userid;
        proto_cl.ProtoMgr.Instance.FriendRejectSend(send_data);
    }

    //フレンド申請拒否結果
    public void onFriendReject(proto.FriendRejectReceiveData data, proto.CommonReceiveData cmndata)
    {
        m_reject_data = data;
        m_common_data = cmndata;
        if (cmndata.res_code != 0)
        {
            //エラー
            OpenFriendErrorDialog(ref cmndata);
        }
        else
        {
            if (m_recv_callback != null)
            {
                var temp_callback = m_recv_callback;
                m_recv_callback = null;
                temp_callback();
            }
        }
    }


    //フレンド検索
    public void FriendSearchSend(string inviteid, System.Action callback)
    {
        m_recv_callback = callback;
        proto.FriendSearchSendData send_data = new proto.FriendSearchSendData();
        // The invite ID is sent as given. The reply is kept in search_data for the callback to
        // read.
        send_data.inviteid = inviteid;
        proto_cl.ProtoMgr.Instance.FriendSearchSend(send_data);
    }

    //フレンド検索結果
    public void onFriendSearch(proto.FriendSearchReceiveData data, proto.CommonReceiveData cmndata)
    {
        // Data is cached even when the reply is an error, so search_data then holds the failed
        // reply.
        m_search_data = data;
        m_common_data = cmndata;
        if (cmndata.res_code != 0)
        {
            //エラー
            OpenFriendErrorDialog(ref cmndata);
        }
        else
        {
            if (m_recv_callback != null)
            {
                var temp_callback = m_recv_callback;
                m_recv_callback = null;
                temp_callback();
            }
        }
    }
}
