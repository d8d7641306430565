using UnityEngine;

/// <summary>
/// TeamRmMenuフレームの情報帯.
/// </summary>
public class TeamRmInfoBelt : UI_InOutObject
{
	//==============================================
	// インナークラス.
	//==============================================
	/// <summary>
	/// 情報の種類.
	/// </summary>
	public enum MSG
	{
		PLAYER_WANTED, // プレイヤー募集中！
		WAITING_START, // 未開始！
	}

	/// <summary>
	/// 情報帯の種類.
	/// </summary>
	public enum TYPE
	{
		MSG,
		COUNT,
	};

	//==============================================
	// 変数.
	//==============================================
	/// <summary>
	/// メッセージラベル.
	/// </summary>
    [SerializeField]
    private UILabel m_msg_label;
	/// <summary>
	/// メッセージアニメーション.
	/// </summary>
	[SerializeField]
	private Animation m_msg_animetion;
	/// <summary>
	/// メッセージアニメーションステート.
	/// </summary>
	private AnimationState m_msg_anim_state;

	/// <summary>
	/// 種類.
	/// </summary>
	private TYPE m_type = TYPE.MSG;

	/// <summary>
	/// 情報種類
	/// </summary>
	private MSG m_msg;
    
    //==============================================
    // MonoBehaviour.
    //==============================================
	protected override void Awake()
	{
        base.Awake();

		// Cached once so SetType can change speed and time without looking the state up again; the
		// clip must exist under this name on m_msg_animetion.
		m_msg_anim_state = m_msg_animetion["TeamRm_InfoTxt_Loop_00"];
	}

    //==============================================
    // 関数.
    //==============================================
	/// <summary>
	/// メッセージセット.
	/// </summary>
	public void SetMassage()
    {
        // Re-applies the last stored message, e.g. after switching back from COUNT to MSG.
        SetMassage( m_msg );
    }
	/// <summary>
	/// メッセージセット.
	/// </summary>
	/// <param name="msg">メッセージ</param>
    public void SetMassage( MSG msg )
    {
        // In COUNT mode the label belongs to the countdown, so only the stored message changes
        // here.
        if( m_type == TYPE.MSG )
        {
            m_msg_label.text = StrTable.getString(200, 10, (int)msg);
        }
        // Stored even when not shown, so the parameterless SetMassage can restore it later.
        m_msg = msg;
    }
	/// <summary>
	/// カウント数を更新
	/// </summary>
	/// <param name="count">カウント数</param>
    public void SetCount(int count)
    {
		// Ignored outside COUNT mode, so count updates never overwrite a message.
		if(m_type == TYPE.COUNT)
		{
            // The string at index 3 of the same table is used as a format string with the count as
            // {0}.
            m_msg_label.text = string.Format(StrTable.getString(200, 10, 3), count);
		}
    }
	/// <summary>
	/// 情報帯の種類を更新.
	/// </summary>
	/// <param name="type">情報帯の種類</param>
	public void SetType( TYPE type )
	{
		// Set SetType before SetMassage or SetCount, since both check m_type.
		m_type = type;

		if( type == TYPE.MSG )
		{
			m_msg_anim_state.speed = 1.0f;
		}
		else
		{
			m_msg_anim_state.speed = 0.0f;
			// Freezes the loop halfway through its length, e.g. a 2.0 s clip is held at 1.0 s,
			// while the count is shown.
			m_msg_anim_state.time = m_msg_anim_state.length / 2.0f;
		}
	}
}
