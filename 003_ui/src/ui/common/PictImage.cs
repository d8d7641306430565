/*
 * Loads a card picture for m_pict_id at m_size into a texture and can show a loading prefab while
 * the load is pending. updateImage records the requested path, starts TextureMgr.loadAsync, and
 * shows the loading display only if the callback has not already completed. onLoadCardIcon accepts
 * a texture only when its name equals the file name of the latest path, so responses to replaced
 * requests do not overwrite the picture. For a null or accepted result it removes the loading
 * object, runs postLoadCardIcon and its event, and clears the recorded path.
 */
using UnityEngine;
using System;


namespace ui.common
{
  // カード画像
  public class PictImage :
    INSMonoBehaviour
  {
    [SerializeField]
    protected UITexture m_img = null;
    [SerializeField]
    protected int m_size;
    [SerializeField]
    protected int m_pict_id;

    [SerializeField]
    protected string m_loading_obj_name = string.Empty;
    [SerializeField]
    protected Transform m_loading_obj_link = null;
    protected GameObject m_loading_obj = null;
    /// <summary>
    /// Set by onLoadCardIcon. It is checked right after loadAsync returns and again when the
    /// loading prefab arrives.
    /// </summary>
    private bool m_is_load_end = false;
    public event Action postLoadingDisplayFunc;
    public event Action postLoadCardIconFunc;
    /// <summary>
    /// Path of the latest request; empty once that request's result has been handled.
    /// </summary>
    private string m_last_load_icon_path = string.Empty;
    public string loading_obj_name { get { return this.m_loading_obj_name; } set { this.m_loading_obj_name = value; } }

    //==========
    // 削除
    protected override void OnDestroy()
    {
      // The loading object is held only through m_loading_obj, so it is destroyed here explicitly.
      if (this.m_loading_obj != null)
      {
        GameObject.Destroy(this.m_loading_obj);
        this.m_loading_obj = null;
      }
      this.m_img = null;
      base.OnDestroy();
    }

    // 画像指定実行
    public void setImage()
    {
      this.updateImage();
    }

    // 画像指定実行(pict_id指定)
    public void setImage(int pict_id)
    {
      this.m_pict_id = pict_id;
      this.setImage();
    }

    // 画像指定実行(pict_id, size, is_max指定)
    public void setImage(int pict_id, int size, bool is_max)
    {
      // The size is stored before the pict id, so getLoadImageName sees both values.
      this.m_size = size;
      this.setImage(pict_id);
    }

    //==========
    // 画像更新
    protected virtual void updateImage()
    {
      this.m_img.enabled = false;
      this.m_is_load_end = false;
      string load_path = this.getLoadImageName();
      // The path is recorded before the request, so the callback can tell whether it answers the
      // latest one.
      this.m_last_load_icon_path = load_path;
      TextureMgr.loadAsync(load_path, (Texture2D texture) =>
      {
        // A failed result from an older request is ignored.
        if (texture == null && load_path != this.m_last_load_icon_path)
        {
          return;
        }
        this.onLoadCardIcon(texture);
      }, this);
      // If the callback already ran inside loadAsync, the loading display is not shown.
      if (!this.m_is_load_end)
      {
        this.setLoadingDisplay();
      }
    }

    // 読み込み画像名取得
    protected virtual string getLoadImageName()
    {
      string img_name = TextureMgr.getCardIconPictIDName(this.m_pict_id, this.m_size);
      return img_name;
    }

    // ローディング表示設定
    protected void setLoadingDisplay()
    {
      this.m_img.mainTexture = null;
      this.m_img.enabled = false;
      // At most one loading object is requested, and only when both a parent link and a prefab
      // name are set.
      if (this.m_loading_obj == null && this.m_loading_obj_link != null && 0 < this.m_loading_obj_name.Length)
      {
        UIMgr.create2DAsync(this.m_loading_obj_name, this.m_loading_obj_link, (GameObject obj) =>
        {
          // If the image finished first, the late prefab is discarded. A duplicate also arriving
          // later is discarded, keeping the first.
          if (this.m_is_load_end)
          {
            GameObject.Destroy(obj);
            return;
          }
          if (this.m_loading_obj != null)
          {
            GameObject.Destroy(obj);
          }
          else
          {
            this.m_loading_obj = obj;
          }
        }, this);
      }
      this.postLoadingDisplay();
      if ((this.postLoadingDisplayFunc != null))
      {
        this.postLoadingDisplayFunc();
      }
    }

    protected virtual void postLoadingDisplay()
    {
    }

    // カード画像の読込完了コールバック
    private void onLoadCardIcon(Texture2D texture)
    {
      this.m_is_load_end = true;
      // A null texture for the current request clears the picture but leaves the image disabled.
      if (texture == null)
      {
        if (this.m_loading_obj != null)
        {
          GameObject.Destroy(this.m_loading_obj);
          this.m_loading_obj = null;
        }
        this.m_img.mainTexture = texture;
        this.postLoadCardIcon();
        if ((this.postLoadCardIconFunc != null))
        {
          this.postLoadCardIconFunc();
        }
        this.m_last_load_icon_path = string.Empty;
        return;
      }

      // The texture name is compared with the file-name part of the latest path only.
      if (texture.name == System.IO.Path.GetFileName(this.m_last_load_icon_path))
      {
        if (this.m_loading_obj != null)
        {
          GameObject.Destroy(this.m_loading_obj);
          this.m_loading_obj = null;
        }
        this.m_img.enabled = true;
        // The texture is reassigned only when its name differs from the one already shown.
        if ((this.m_img.mainTexture == null) || (texture.name != this.m_img.mainTexture.name))
        {
          this.m_img.mainTexture = texture;
        }
        this.postLoadCardIcon();
        if ((this.postLoadCardIconFunc != null))
        {
          this.postLoadCardIconFunc();
        }
        // Clearing the path makes a later null result from any older request fail the check in
        // updateImage.
        this.m_last_load_icon_path = string.Empty;
      }
    }

    protected virtual void postLoadCardIcon()
    {
    }
  }
}
