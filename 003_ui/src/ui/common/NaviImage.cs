/*
 * Shows a navi icon in a texture. Setting data, either directly or by ID through
 * NaviDataContainer, stores the record and starts an asynchronous icon load at the stored size,
 * and the texture stays hidden until the load callback delivers it. Data with the same id as the
 * current record is skipped.
 */
using UnityEngine;

namespace ui.common
{
  // ナビ画像
  public class NaviImage :
    INSMonoBehaviour
  {
    [SerializeField]
    protected UITexture m_img = null;
    protected int m_size;

    protected NaviCsvData m_data;
    public NaviCsvData data { get { return this.m_data; } }

    //==========
    // 初期化
    public bool initialize(int size)
    {
      // Clears the data without touching the image; the size is reused by later setData calls.
      this.m_data = null;
      this.m_size = size;

      return true;
    }

    // 妥当性
    public bool isValid() { return this.m_data != null; }

    // ナビデータ設定
    public void setData(NaviCsvData data)
    {
      this._setData(data);
    }

    // ナビデータ設定(ナビID指定)
    public bool setDataFromID(int navi_id)
    {
      return this._setDataFromID(navi_id);
    }

    // 画像表示
    public void setImage(int size)
    {
      this.m_size = size;
      this.updateImage();
    }

    //==========
    // ナビデータ設定
    protected virtual void _setData(NaviCsvData data)
    {
      // 既に同じデータが設定されていたら、特に何もしない
      if (this.isValid() && (data != null) && (data.id == this.m_data.id))
      {
        return;
      }

      // A null argument also gets here: it clears the data and still starts a load.
      this.m_data = data;

      // 画像表示
      this.setImage(this.m_size);
    }

    // ナビデータ設定(ナビID指定)
    protected virtual bool _setDataFromID(int navi_id)
    {
      // 既に同じデータが設定されていたら、特に何もしない
      if (this.isValid() && (navi_id == this.m_data.id))
      {
        return true;
      }

      // When the container is missing or not initialized, Instance.initialize is called and the
      // lookup is deferred to its callback, so true is returned before it is known whether the ID
      // exists.
      if (TSingleton<NaviDataContainer>.getInstance == null || !TSingleton<NaviDataContainer>.getInstance.initialized)
      {
        TSingleton<NaviDataContainer>.Instance.initialize((bool ret) =>
        {
          _setData(TSingleton<NaviDataContainer>.getInstance.getNaviCsvData(navi_id));
        });
        return true;
      }
      else
      {
        // ナビデータ設定
        NaviCsvData csv_data = TSingleton<NaviDataContainer>.getInstance.getNaviCsvData(navi_id);
        // An unknown ID clears the current data and returns false.
        if (csv_data == null)
        {
          this._setData(csv_data);
          return false;
        }
        else
        {
          this._setData(csv_data);
        }
      }
      return true;
    }

    // 画像更新
    protected virtual void updateImage()
    {
      // The image stays hidden until the callback assigns the new texture.
      this.m_img.enabled = false;
      TextureMgr.loadAsyncNaviIcon(this.m_data, this.m_size, (Texture2D texture) =>
      {
        // カード画像を差し替え
        this.m_img.enabled = true;
        this.m_img.mainTexture = texture;
      }, this);
    }
  }
}
