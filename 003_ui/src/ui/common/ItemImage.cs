/*
 * Shows an item icon texture on a UITexture, loaded asynchronously either from item data or
 * directly from a picture id. initialize only stores the size and version, so the first load
 * happens when data is set, and later data or size changes reload the icon. setNum and
 * setNumVisible are empty hooks that subclasses with a count label override.
 */
using UnityEngine;

namespace ui.common
{
    public class ItemImage : INSMonoBehaviour
    {
        [SerializeField]
        protected UITexture m_img;

        protected int m_size;
        protected int m_ver;
        protected ItemCsvData m_data;
        public ItemCsvData data
        {
            get { return m_data; }
        }

        public bool initialize(int size, int ver)
        {
            m_data = null;

            // 画像更新
            m_size = size;
            m_ver = ver;
            //updateImage() は setData() で走るので呼ばない
            return true;
        }

        public bool isValid()
        {
            return m_data != null;
        }

        public virtual void setData(ItemCsvData data)
        {
            _setData(data);
        }

        public virtual bool setDataFromID(int id)
        {
            return _setDataFromID(id);
        }

        public void setImage(int size, int ver)
        {
            m_size = size;
            m_ver = ver;
            updateImage();
        }

        /// <summary>
        /// Data is switched through setDataFromID(0) before the load by picture id is requested.
        /// </summary>
        public void setImageFromPictID(int pict_id)
        {
            setDataFromID(0);
            TextureMgr.loadItemIconAsyncFromPictID(
                pict_id, m_size, m_ver, (Texture2D tex) =>
                {
                    m_img.mainTexture = tex;
                }, this);
        }

        /// <summary>
        /// The reload is skipped only when both the old and new data exist with the same id; null
        /// data is stored and still reloads.
        /// </summary>
        public virtual void _setData(ItemCsvData data)
        {
            if (isValid() && data != null && data.id == m_data.id)
                return;

            m_data = data;
            setImage(m_size, m_ver);
        }

        /// <summary>
        /// Unlike EnemyImage, an unchanged id returns false, the same result as an unknown id,
        /// which additionally clears the data.
        /// </summary>
        public virtual bool _setDataFromID(int id)
        {
            if (isValid() && id == m_data.id)
                return false;

            ItemDataContainer mng = TSingleton<ItemDataContainer>.getInstance;
            ItemCsvData data = mng.getItemCsvData(id);
            if (data == null)
            {
                _setData(data);
                return false;
            }

            _setData(data);
            return true;
        }

        /// <summary>
        /// There is no hiding step here, so the old texture stays visible until the callback sets
        /// the new one.
        /// </summary>
        protected virtual void updateImage()
        {
            TextureMgr.loadItemIconAsync(m_data, m_size, m_ver, (Texture2D tex) =>
                {
                    m_img.mainTexture = tex;
                }, this);
        }

        //数量表示を上書きする
        public virtual void setNum(int num)
        {
        }

        //数量表示を表示するか
        public virtual void setNumVisible(bool is_visible)
        {
        }
    }
}
