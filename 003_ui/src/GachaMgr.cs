/*
 * Wraps the gacha protocol requests and keeps their latest responses. Each send sets is_busy and
 * each matching response handler clears it. The play and box-reset handlers invoke their
 * subscribers once and then drop all of them, so callers must subscribe again before each request.
 * The play response's gacha list is copied into the stored gacha show data, which onGachaShow must
 * have filled first, and GachaPlaySend attaches a SHA-1 hash built from the user id.
 */
using UnityEngine;
using proto;
using proto_cl;
using System;
using System.Security.Cryptography;
using System.Text;

public class GachaMgr : INSMonoBehaviour
{
    /// <summary>
    /// Both delegates are set to null right after their response is delivered.
    /// </summary>
    Action<GachaPlayReceiveData, CommonReceiveData> mOnGachaPlayFunc;
    Action<GachaBoxResetReceiveData, CommonReceiveData> mOnResetBoxGachaFunc;

    public event Action<GachaPlayReceiveData, CommonReceiveData> onGachaPlayFunc {
        add {
            mOnGachaPlayFunc += value;
        }
        remove {
            mOnGachaPlayFunc -= value;
        }
    }

    public event Action<GachaBoxResetReceiveData, CommonReceiveData> onResetBoxGachaFunc {
        add {
            mOnResetBoxGachaFunc += value;
        }
        remove {
            mOnResetBoxGachaFunc -= value;
        }
    }

    public GachaPlayReceiveData gachaPlayReceiveData { get; private set; }
    /// <summary>
    /// Set by GachaExecutor just before sending, so it names the gacha of the request in flight or
    /// the last one sent.
    /// </summary>
    public GachaInfo lastPlayGachaInfo { get; set; }
    public GACHA_TYPE lastGachaPlayType { get; private set; }

    GachaShowReceiveData m_GachaShow = null;
    public GachaShowReceiveData gachashow { get { return this.m_GachaShow; } }

    bool m_is_busy = false;
    public bool is_busy { get { return this.m_is_busy; } }

    /// <summary>
    /// Chosen by GachaExecutor.OnExecGacha before each play request; this class only stores it.
    /// </summary>
    public GachaPlayType gachaPlayType { get; set; }

    void Awake()
    {
        this.Init();
    }

    public void Init()
    {
    }

    public void GachaShowSend()
    {
        var proto_mgr = ProtoMgr.Instance;
        var send_data = new proto.GachaShowSendData();
        this.m_is_busy = true;
        proto_mgr.GachaShowSend(send_data);
    }

    public void onGachaShow(ref proto.GachaShowReceiveData data, proto.CommonReceiveData cmndata)
    {
        this.m_is_busy = false;
        this.m_GachaShow = data;
    }

    public void GachaPlaySend(proto.GachaPlaySendData data, GACHA_TYPE gacha_type)
    {
        // Stored before sending so it stays available while the response is pending.
        this.lastGachaPlayType = gacha_type;
        var proto_mgr = ProtoMgr.Instance;

        var hash_item1st = "00000000000000000000000000";
        // The hashed text is the user id followed by twelve characters, each made from a
        // fixed-width slice of hash_item1st parsed in base 16, 10 or 8, then encoded as UTF-8
        // bytes.
        var hash_item = Encoding.UTF8.GetBytes(string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}{12}",
             GameMgr.getInstance.user_info.userid.ToString(), Convert.ToChar(Convert.ToInt32(hash_item1st.Substring(0, 2), 16)),
                                                 Convert.ToChar(Convert.ToInt32(hash_item1st.Substring(2, 2), 16)),
                                                 Convert.ToChar(Convert.ToInt32(hash_item1st.Substring(4, 2), 16)),
                                                 Convert.ToChar(Convert.ToInt32(hash_item1st.Substring(6, 2), 16)),
                                                 Convert.ToChar(Convert.ToInt32(hash_item1st.Substring(8, 2), 10)),
                                                 Convert.ToChar(Convert.ToInt32(hash_item1st.Substring(10, 2), 10)),
                                                 Convert.ToChar(Convert.ToInt32(hash_item1st.Substring(12, 3), 10)),
                                                 Convert.ToChar(Convert.ToInt32(hash_item1st.Substring(15, 2), 10)),
                                                 Convert.ToChar(Convert.ToInt32(hash_item1st.Substring(17, 2), 8)),
                                                 Convert.ToChar(Convert.ToInt32(hash_item1st.Substring(19, 2), 8)),
                                                 Convert.ToChar(Convert.ToInt32(hash_item1st.Substring(21, 2), 8)),
                                                 Convert.ToChar(Convert.ToInt32(hash_item1st.Substring(23, 3), 8))));
        SHA1 hash_tool = (SHA1)new SHA1Managed();
        // The SHA-1 digest is sent as Base64 in the request's gacha_hash field.
        data.gacha_hash = (System.Convert.ToBase64String(hash_tool.ComputeHash(hash_item)));

        this.m_is_busy = true;
        proto_mgr.GachaPlaySend(data);
    }

    public void onGachaPlay(proto.GachaPlayReceiveData data, proto.CommonReceiveData cmndata)
    {
        this.m_is_busy = false;
        gachaPlayReceiveData = data;
        // 次回ガチャの有無の状態をクライアントに持つようにする
        if (gachaPlayReceiveData != null) {
            // Keeps the client's stored gacha list in step with the server after a play;
            // m_GachaShow must already hold data from onGachaShow for this assignment.
            m_GachaShow.gacha_list = gachaPlayReceiveData.gacha_list;
        }
        if (mOnGachaPlayFunc != null) {
            mOnGachaPlayFunc(data, cmndata);
        }
        // Cleared after invoking so handlers never fire for a later response unless added again.
        mOnGachaPlayFunc = null;
    }

    public void ResetBoxGachaSend(int gacha_id)
    {
        ProtoMgr proto_mgr = ProtoMgr.Instance;
        GachaBoxResetSendData send_data = new GachaBoxResetSendData();
        send_data.gachaid = gacha_id;
        proto_mgr.GachaBoxResetSend(send_data);
        // Unlike the other sends, busy is set after the request is handed to ProtoMgr.
        this.m_is_busy = true;
    }

    public void OnResetBoxGacha(GachaBoxResetReceiveData receive_data, CommonReceiveData cmndata)
    {
        this.m_is_busy = false;
        if (mOnResetBoxGachaFunc != null) {
            mOnResetBoxGachaFunc(receive_data, cmndata);
        }
        mOnResetBoxGachaFunc = null;
    }
}
