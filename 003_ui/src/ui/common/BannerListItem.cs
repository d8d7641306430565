/*
 * One cell of a BannerList that shows the banner at its index from the parent's list. updateItem
 * sets the banner texture. If the texture is not loaded yet, it disables the texture and
 * subscribes to the banner's notifyLoadTex. At most one subscription is held in m_notify_banner,
 * dropped when the cell is reused, destroyed or notified. A click reaches the banner only while
 * the texture is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace ui.common
{
	public class BannerListItem : DynamicListItem
	{
		/// <summary>
		/// The banner whose load notification this cell is subscribed to, or null when there is no
		/// subscription.
		/// </summary>
		private		Banner		m_notify_banner = null;
		
		[SerializeField] private			BannerList	m_parent;

        [SerializeField] UITexture          m_cmn_banner_tex;
        [SerializeField] Texture2D          m_def_banner_tex;

		[SerializeField] private			UILabel		m_quest_label;

		protected override void OnDestroy()
		{
			base.OnDestroy();
			
			if (m_notify_banner != null)
			{
				m_notify_banner.notifyLoadTex -= OnNotifyLoadTex;
				m_notify_banner = null;
			}
		}
		
		// クリック
		public override void	notifyClick(bool b)
		{
			base.notifyClick(b);
			
			if (b == true)
			{
				// index is the cell's current data position, so a recycled cell clicks the banner
				// it now shows.
				Banner banner_data = GetBannerData(index);
				if (banner_data != null)
				{
					// テクスチャが読み込めていた場合のみクリック検知を有効とする
					bool is_save_click = m_cmn_banner_tex.enabled;
					if (is_save_click == true)
					{
						banner_data.OnClick();
					}
				}
			}
		}
		
		// 更新
		protected override bool updateItem()
		{
			Banner banner = GetBannerData(index);
			if (banner == null)
			{
				return false;
			}
			
			// Drops the subscription for the banner this cell showed before, so a late load does
			// not overwrite the new banner's texture.
			if (m_notify_banner != null)
			{
				m_notify_banner.notifyLoadTex -= OnNotifyLoadTex;
				m_notify_banner = null;
			}
			
			m_cmn_banner_tex.gameObject.SetActive(true);
			
			m_cmn_banner_tex.mainTexture = banner.tex;
			m_cmn_banner_tex.enabled = true;
			
			if (banner.tex == null)
			{
				banner.notifyLoadTex += OnNotifyLoadTex;
				m_notify_banner       = banner;
				
                m_cmn_banner_tex.enabled = false; // 読み込みも完了していない上、デフォルトテクスチャを表示できない場合は非表示
			}
			
			if (m_quest_label != null)
			{
				// Non-quest banners clear the label, so a recycled cell does not keep an earlier
				// quest title.
				if (banner.disp == Banner.DISP.QuestBanner)
				{
					m_quest_label.text = StrTable.convTag(banner.quest_info.title);
				}
				else
				{
					m_quest_label.text = string.Empty;
				}
			}

			return true;
		}
		
		protected Banner GetBannerData(int idx)
		{
			if (m_parent == null)
			{
				return null;
			}
			
			List<Banner> banner_list = m_parent.GetBannerList();
			if (banner_list == null)
			{
				return null;
			}
			
			// An index at or past the list count yields null, and updateItem then returns false.
			if (banner_list.Count <= idx)
			{
				return null;
			}
			
			return banner_list[idx];
		}
		
		// バナーのロードが完了した
		protected void OnNotifyLoadTex(Texture2D tex)
		{			
			m_notify_banner.notifyLoadTex -= OnNotifyLoadTex;
			m_notify_banner = null;
			
			// A null texture leaves the image disabled, so clicks on this cell stay ignored.
			if (tex != null)
			{
                m_cmn_banner_tex.enabled = true; // テクスチャを表示出来るので表示する
                m_cmn_banner_tex.mainTexture = tex;
			}
		}
	}
}
