/*
 * Runs a room's start button that also serves as its cancel button. A click in START state asks
 * BattlesvMgr whether the room has its minimum number of members and, if so, sends a countdown
 * start request. The button then turns into CANCEL when SetCountDown(true) was called, or closes
 * itself otherwise. A click in CANCEL state only sends the cancel request, and OnCancel is what
 * switches the button back.
 */
using UnityEngine;

/// <summary>
/// 開始/キャンセルボタン.
/// </summary>
public class TeamRmStartBtn : UI_InOutObject
{
	//==============================================
	// インナークラス参照.
	//==============================================
	public enum TYPE
	{
		START,
		CANCEL,
	}

	//==============================================
	// 変数.
	//==============================================
	/// <summary>
	/// ボタンスプライト.
	/// </summary>
	[SerializeField]
	private UISprite m_btn_sprite;

	/// <summary>
	/// 種類.
	/// </summary>
	private TYPE m_type = TYPE.START;

	/// <summary>
	/// カウントダウン中か.
	/// </summary>
	private bool m_countdown = false;

	//==============================================
	// 関数.
	//==============================================
	/// <summary>
	/// カウントダウンの有無をセット.
	/// </summary>
	/// <param name="b">カウントダウンの有無</param>
	public void SetCountDown( bool b )
	{
		m_countdown = b;
	}

	/// <summary>
	/// キャンセル時実行.
	/// </summary>
	public void OnCancel()
	{
		// With a countdown the button stayed visible and goes back to START; without one it was
		// closed on start, so it is reopened.
		if( m_countdown )
		{
			SetType( TeamRmStartBtn.TYPE.START );
		}
		else
		{
			Open();
		}
	}

	/// <summary>
	/// ボタンの種類をセット.
	/// </summary>
	/// <param name="type">ボタンの種類</param>
	private void SetType( TeamRmStartBtn.TYPE type )
	{
		// Skipping an unchanged type keeps the sprite from being reassigned.
		if( type == m_type )
		{
			return;
		}
		m_type = type;

		if( type == TeamRmStartBtn.TYPE.START )
		{
			m_btn_sprite.spriteName = "SideBtn_Start_00";
		}
		else
		{
			m_btn_sprite.spriteName = "SideBtn_Cancel_00";
		}
	}

	/// <summary>
	/// クリック時実行.
	/// </summary>
	private void OnClick()
	{
		if( m_type == TeamRmStartBtn.TYPE.START )
		{
            if (TSingleton<BattlesvMgr>.getInstance.IsRoomMemberMinimum())
            {
    			// カウントダウン開始.
    			TSingleton<BattlesvMgr>.getInstance.mp_battlesv_client.SendRoomCountdownStartRequest();

    			if( m_countdown )
    			{
    				SetType( TeamRmStartBtn.TYPE.CANCEL );
    			}
    			else
    			{
    				Close();
    			}
            }
		}
		else
		{
			TSingleton<BattlesvMgr>.getInstance.mp_battlesv_client.SendRoomCountdownCancelRequest();
		}
	}


}
