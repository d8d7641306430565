using UnityEngine;

/// <summary>
/// Keeps at most one enlarged-image component on this object and reuses it while the URL stays the
/// same.
/// </summary>
public class CardEnlargedImageMgr : INSMonoBehaviour
{
    #region 定数宣言

    #endregion

	#region メンバ変数

    private CardEnlargedImage       m_enlarged_img = null;
    #endregion

    #region 公開メソッド

    #endregion

    #region 非公開メソッド
    protected override void OnDestroy()
    {
        Destroy(m_enlarged_img);

        base.OnDestroy();
    }

    public bool initialize()
    {
        Destroy(m_enlarged_img);

        return true;
    }

    /// <summary>
    /// Returns false only for a null or empty URL.
    /// </summary>
    public bool LoadImage(string url, HttpMgr.TextureRecvFunc callback )
    {
        if (string.IsNullOrEmpty(url) == true)
        {
            return false;
        }

        if (m_enlarged_img != null)
        {
            // On a matching URL CheckURL has already called the callback with the texture, or the
            // download still running calls the callback given with it when the texture arrives.
            if (m_enlarged_img.CheckURL(url, callback))
            {
                return true;
            }

            // A different URL drops the old component before a new one is added, so only the
            // latest request's texture is kept.
            Destroy(m_enlarged_img);
            m_enlarged_img = null;
        }

        m_enlarged_img = gameObject.AddComponent<CardEnlargedImage>();
        if (m_enlarged_img != null)
        {
            m_enlarged_img.setUrl(url, callback);
        }

        return true;
    }

    public Texture GetTexture()
    {
        if (m_enlarged_img == null)
        {
            return null;
        }

        return m_enlarged_img.GetImage();
    }
    #endregion
}
