using UnityEngine;

/// <summary>
/// TeamRmMenuフレーム側のパーティー情報.
/// </summary>
public class TeamRmPartyInfo : UI_InOutObject
{
	//==============================================
	// 変数.
	//==============================================
	/// <summary>
	/// パスワード.
	/// </summary>
    [SerializeField]
    private UILabel m_password_label;

    //==============================================
    // 関数.
    //==============================================
	/// <summary>
	/// パスワードをセット.
	/// </summary>
	/// <param name="password">パスワード</param>
    public void SetPassword(string password)
    {
        // Shown as given; null or empty leaves the label blank.
        m_password_label.text = password;
    }


}
