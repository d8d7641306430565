/*
 * Loads a card's icon and optional background into UITextures, from master data, an owned
 * CardInfo, a unique id or a numeric id. Every setter funnels into _setDataFromCardInfo or
 * _setDataFromID(int), and both end in _setData, which stores the CSV row and calls setImage
 * unless the card id is unchanged. updateImage records the expected icon path, and onLoadCardIcon
 * applies only a texture whose name matches it, then runs postLoadCardIcon and the notifyLoad
 * subscribers. Subclasses hook in through the protected virtual members.
 */
using System;
using System.IO;
using UnityEngine;

namespace ui.common
{
	//! カードアイコン.
	public class CardImage : INSMonoBehaviour
	{
		[SerializeField] protected UITexture m_img;		//!< 画像.
		[SerializeField] protected UITexture m_bg_img;  //!< BG画像.

		protected int				m_size = 0;			//!< 画像サイズ.
		protected bool				m_is_max = false;	//!< マックス状態か.
		/// <summary>
		/// Non-null when the card came from a CardInfo; updateImage then loads by this info instead
		/// of by m_data.
		/// </summary>
		protected proto.CardInfo	m_info;				//!< 内部処理用情報.
		protected CardCsvData		m_data;				//!< カードデータ.

		protected bool				m_is_load_end;		//!< ロード終了か.
		private Action				m_notify_load = null;

		/// <summary>
		/// File name of the icon last requested; a returned texture with a different name is
		/// ignored.
		/// </summary>
		private string				m_last_load_icon_path = string.Empty;

		//! 内部処理用情報.
		public proto.CardInfo info { get { return m_info; } }

		//! カードデータ.
		public CardCsvData data { get { return m_data; } }

		//===============================================
		//!	解放.
		//===============================================
		protected override void OnDestroy()
		{
			// Drops the data and both texture references before the base teardown.
			release();
			m_img		= null;
			m_bg_img	= null;
			base.OnDestroy();
		}

		//===============================================
		//!	初期化.
		//===============================================
		public bool initialize(int size, bool is_max)
		{
			// Clears the card data but not the displayed images; the stored size and max flag are
			// used by every later image load.
			release();

			m_size		= size;
			m_is_max	= is_max;
			return true;
		}

		//===============================================
		//!	解放.
		//===============================================
		public void release()
		{
			m_info = null;
			m_data = null;
		}

		//===============================================
		//!	有効なデータか.
		//===============================================
		public bool isValid()
		{
			return (m_data != null);
		}

		//===============================================
		//!	データ設定.
		//===============================================
		public void setData(CardCsvData data)
		{
			// Clearing m_info first makes updateImage load from the CSV row rather than from an
			// earlier CardInfo.
			m_info = null;
			_setData(data);
		}

		//===============================================
		//!	データ設定.
		//===============================================
		public bool setDataFromID(int id)
		{
			m_info = null;
			return _setDataFromID(id);
		}

		//===============================================
		//!	データ設定.
		//===============================================
		public bool setDataFromUniqID(long uniq_id)
		{
			// Returns true at once when the unique id matches the current CardInfo.
			return _setDataFromUniqID(uniq_id);
		}

		//===============================================
		//!	データ設定.
		//===============================================
		public bool setDataFromID(long id)
		{
			// Unlike the int overload, this does not clear m_info first.
			return _setDataFromID(id);
		}

		//===============================================
		//!	データ設定.
		//===============================================
		public bool setDataFromCardInfo(proto.CardInfo info)
		{
			return _setDataFromCardInfo(info);
		}

		//===============================================
		//!	画像設定.
		//===============================================
		public void setImage(int size, bool is_max)
		{
			// Starts a new load even when the card has not changed.
			m_size		= size;
			m_is_max	= is_max;
			updateImage();
		}

		//! ロード終了通知設定.=.
		public event Action notifyLoad
		{
			// Subscribers run after each applied icon, including the case of a null texture.
			add
			{
				m_notify_load += value;
			}
			remove
			{
				m_notify_load -= value;
			}
		}

		//===============================================
		protected virtual void _setData(CardCsvData data)
		{
			// An unchanged id returns without reloading, so a new CardInfo for the same card keeps
			// the current image.
			if (isValid() && (data != null) && (data.id == m_data.id))
			{
				return;
			}

			m_data		= data;
			setImage(m_size, m_is_max);
		}

		//===============================================
		protected virtual bool _setDataFromID(int id)
		{
			if (isValid() && (id == m_data.id))
			{
				return true;
			}

			CardDataContainer card_data_container = TSingleton<CardDataContainer>.getInstance;
			CardCsvData data = card_data_container.getCardCsvData(id);
			if (data == null)
			{
				_setData(null);
				return false;
			}

			_setData(data);
			return true;
		}

		//===============================================
		protected virtual bool _setDataFromUniqID(long uniq_id)
		{
			if ((m_info != null) && (uniq_id == m_info.uniqid))
			{
				return true;
			}

			CardMgr card_mgr = ServiceLocator<CardMgr>.Instance;
			proto.CardInfo info = card_mgr.GetCardInfoFromUniqID(uniq_id);
			return _setDataFromCardInfo(info);
		}

		//===============================================
		protected virtual bool _setDataFromID(long id)
		{
			// Skips the reload when the id equals the current CardInfo's unique id and the card
			// manager does not report it as a stack card; otherwise fresh info is fetched.
			CardMgr card_mgr = ServiceLocator<CardMgr>.Instance;
			if ((m_info != null) && (id == m_info.uniqid))
			{
				if (!card_mgr.isStackCardFromID(id))
				{
					return true;
				}
			}

			proto.CardInfo info = card_mgr.GetCardInfoFromID(id);
			return _setDataFromCardInfo(info);
		}

		//===============================================
		protected virtual bool _setDataFromCardInfo(proto.CardInfo info)
		{
			// m_info is stored before the lookup so updateImage can load by it; a null info clears
			// the data and shows no icon.
			m_info = info;
			if (m_info == null)
			{
				_setData(null);
				return false;
			}
			return _setDataFromID(m_info.cardid);
		}

		//===============================================
		// 画像更新.
		//===============================================
		protected virtual void updateImage()
		{
			// Reset before the load call, so a callback that runs synchronously sets it back to
			// true and the loading display is skipped. The image stays disabled until a matching
			// texture arrives. With neither info nor data, both callbacks get null immediately.
			m_is_load_end = false;

			m_img.enabled = false;
			if (m_info != null)
			{
				m_last_load_icon_path = TextureMgr.getCardIconName(m_info.cardid, m_size, false);
				TextureMgr.loadCardIconAsync(m_info, m_size, onLoadCardIcon, this);
				if (!m_is_load_end)
				{
					setLoadingDisplay();
				}
				
				if (m_bg_img != null)
				{
					TextureMgr.loadCardBGAsync(m_info, m_size, onLoadCardBG, this);
				}
			}
			else if (m_data != null)
			{
				m_last_load_icon_path = TextureMgr.getCardIconName(m_data, m_size);
				TextureMgr.loadCardIconAsync(m_data, m_size, m_is_max, onLoadCardIcon, this);
				if (!m_is_load_end)
				{
					setLoadingDisplay();
				}

				if (m_bg_img != null)
				{
					TextureMgr.loadCardBGAsync(m_data, m_size, onLoadCardBG, this);
				}
			}
			else
			{
				onLoadCardIcon(null);
				if (m_bg_img != null)
				{
					onLoadCardBG(null);
				}
			}
		}

		//===============================================
		//! ロード開始中の表示.
		//===============================================
		protected virtual void setLoadingDisplay()
		{
			m_img.mainTexture = null;
		}

		//===============================================
		/*!	@brief カードアイコン読み込み完了コールバック
		 *	@param[in]	texture	画像
		 */
		//===============================================
		private void onLoadCardIcon(Texture2D texture)
		{
			// A null texture clears the image and still notifies. A non-null texture whose name
			// differs from the last requested file name is dropped without notifying. A match
			// enables the image, swaps the texture only when its name differs, notifies and resets
			// the expected path.
			m_is_load_end = true;
			if (texture == null)
			{
				m_img.mainTexture = texture;
				postLoadCardIcon();

				if (m_notify_load != null)
				{
					m_notify_load();
				}
				m_last_load_icon_path = string.Empty;
				return;
			}

			if (texture.name == Path.GetFileName(m_last_load_icon_path))
			{
				m_img.enabled = true;
				if((m_img.mainTexture == null) || (texture.name != m_img.mainTexture.name))
				{
					m_img.mainTexture = texture;
				}
				postLoadCardIcon();

				if (m_notify_load != null)
				{
					m_notify_load();
				}
				m_last_load_icon_path = string.Empty;
			}
		}

		//===============================================
		/*!	@brief カードアイコン読み込み完了コールバック
		 *	@param[in]	texture	画像
		 */
		//===============================================
		private void onLoadCardBG(Texture2D texture)
		{
			// Null clears the background; otherwise the texture is swapped only when its name
			// differs, and no check against the requested path is made.
			if (texture == null)
			{
				m_bg_img.mainTexture = texture;
				return;
			}
			
			if (m_bg_img.mainTexture == null || texture.name != m_bg_img.mainTexture.name)
			{
				m_bg_img.mainTexture = texture;
			}
		}

		//===============================================
		//!	読み込みが終了した後の更新処理.
		//===============================================
		protected virtual void postLoadCardIcon()
		{
		}
	}
}
