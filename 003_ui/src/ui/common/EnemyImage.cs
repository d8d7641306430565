/*
 * Shows an enemy icon texture on a mesh renderer, loading it asynchronously whenever the enemy
 * data or the size changes; the data can be set directly or looked up by id.
 */
using UnityEngine;

namespace ui.common {

public class EnemyImage : INSMonoBehaviour
{
	[SerializeField]
	protected MeshRenderer m_img;

	protected int m_size;
	protected EnemyCsvData m_data;
	public EnemyCsvData data
	{
		get { return m_data; }
	}

	public bool initialize(int size)
	{
		m_data = null;
		
		// 画像更新
		m_size = size;
		updateImage();
		return true;
	}

	public bool isValid()
	{
		return m_data != null;
	}

	public virtual void setData(EnemyCsvData data)
	{
		_setData(data);
	}

	public virtual bool setDataFromID(int id)
	{
		return _setDataFromID(id);
	}

	public void setImage(int size)
	{
		m_size = size;
		updateImage();
	}

	/// <summary>
	/// The reload is skipped only when both the old and new data exist with the same id; null data
	/// is stored and still triggers updateImage.
	/// </summary>
	protected virtual void _setData(EnemyCsvData data)
	{
		// IDチェック
		if(isValid()  &&  data != null  &&  data.id == m_data.id)
			return;
		
		m_data = data;
		setImage(m_size);
	}

	/// <summary>
	/// An unchanged id returns true without a lookup; an unknown id clears the data and returns
	/// false.
	/// </summary>
	protected virtual bool _setDataFromID(int id)
	{
		//	IDチェック
		if(isValid()  &&  id == m_data.id)
			return true;
		
		EnemyDataContainer mng = TSingleton<EnemyDataContainer>.getInstance;
		EnemyCsvData data = mng.getEnemyCsvData(id);
		if(data==null)
		{
			_setData(data);
			return false;
		}
		
		_setData(data);
		return true;
	}

	/// <summary>
	/// The renderer stays hidden until the asynchronous load calls back, and the texture is then
	/// set on the material's "_Texture" property.
	/// </summary>
	protected virtual void updateImage()
	{
		// 表示オフにする
		m_img.enabled = false;
		// テクスチャローディング
		TextureMgr.loadEnemyIconAsync( m_data, m_size, 
			( Texture2D tex ) => {
				m_img.enabled = true;
				m_img.material.SetTexture("_Texture",tex);
			}, this );
	}
}

}
