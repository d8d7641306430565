/*
 * Holds the texture for one requested URL. setUrl records the URL, clears any earlier texture and
 * hands HttpMgr.send a delegate that chains OnReceiveTexture before the caller's callback. When
 * that delegate runs, the texture is therefore stored before the caller hears of it. CheckURL lets
 * a caller reuse a request for the same URL instead of sending a new one.
 */
using UnityEngine;


internal class CardEnlargedImage : INSMonoBehaviour
{
    #region 定数宣言

    #endregion

	#region メンバ変数

    string						m_image_url;
    Texture						m_image_tex;
    HttpMgr.TextureRecvFunc		onReceiveFunc;
    #endregion

    #region 公開メソッド

    public void setUrl(string url, HttpMgr.TextureRecvFunc callback)
    {
        m_image_url = url;
        m_image_tex = null;

        onReceiveFunc = null;
        onReceiveFunc += OnReceiveTexture;
        onReceiveFunc += callback;

        TSingleton<HttpMgr>.Instance.send(url, onReceiveFunc);
    }
    #endregion

    #region 非公開メソッド

    void OnReceiveTexture( Texture2D texture )
    {
        m_image_tex = texture;
    }

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

    public Texture GetImage()
    {
        return m_image_tex;
    }

    //リクエストURLが同じかどうかをチェック
    public bool CheckURL(string url, HttpMgr.TextureRecvFunc callback)
    {
        if (string.IsNullOrEmpty(m_image_url) || m_image_url.CompareTo(url) != 0)
        {
            return false;
        }
        if (m_image_tex != null)
        {
            if (callback != null)
            {
                callback((m_image_tex as Texture2D));
            }
            return true;
        }

        // A matching URL whose texture has not arrived yet returns true without calling this
        // callback. Only the callback given to setUrl runs when the download completes.
        return true;
    }
    #endregion
}
