/*
 * Fills one entry of the download character list. It finds the owning DL_ChrInfoList and maps its
 * index onto that list's card ids. It writes the card's name, voice actor, comment and illustrator
 * into the labels of a DL_CharcterInfo. It then loads the card image asynchronously and shows only
 * the image slot that matches the card's enlarged size.
 */
using UnityEngine;
using ui.common;

// カードのダウンロード情報リスト.
public class DL_ChrInfoListItem : ui.common.DynamicListItem
{
	DL_ChrInfoList m_list;
	DL_CharcterInfo m_chr_info;

	/// <summary>
	/// Finds or adds the DL_CharcterInfo once and caches it; the original active state is restored
	/// afterwards, so reading this property leaves visibility as it was.
	/// </summary>
	public DL_CharcterInfo chr_info
	{
		get
		{
			if (m_chr_info == null)
			{
				// 存在しないとGetComponent出来ないので Active 状態にしておく.
				bool is_active = gameObject.activeSelf;
				if (!is_active)
				{
					gameObject.SetActive(true);
				}
				m_chr_info = gameObject.GetComponent<DL_CharcterInfo>();
				if (m_chr_info == null)
				{
					m_chr_info = gameObject.AddComponent<DL_CharcterInfo>();
				}
				if (!is_active)
				{
					gameObject.SetActive(false);
				}
			}
			return m_chr_info;
		}
	}

	protected override bool updateItem()
	{
		if (m_list == null)
		{
			m_list = NGUITools.FindInParents<DL_ChrInfoList>(gameObject);
			if (m_list == null)
			{
				Dbg.LogError("Not Found DynamicList!!");
				return false;
			}
		}
		// An empty id list yields no item.
		if (m_list.view_cardid.Length == 0) { return false; }
		// The modulo wraps the index around the id list, so with 30 ids index 31 shows the card at
		// position 1.
		CardCsvData data = TSingleton<CardDataContainer>.getInstance.getCardCsvData(m_list.view_cardid[index % m_list.view_cardid.Length]);
		if(data == null)
		{
			Dbg.LogError("Not Card Csv!!");
			return false;
		}
		chr_info.info.chr_name.text          = data.name;
		chr_info.info.cv_name.text           = data.voicer;
		chr_info.info.chr_commnet.text       = data.GetComment(CardCsvData.COMMENT_TYPE.DOWNLOADING);
		chr_info.info.illustrator_name.text  = data.author;

		ENLARGED_SIZE tex_size = (ENLARGED_SIZE)data.enlarged_size;
		string path = TextureMgr.getCardIconName(data, 50);
		TextureMgr.loadAsync(path,
		(texture) =>
		{
			if (texture == null)
			{
				Dbg.LogError("tex is null!! " + path);
				// A failed load forces the default branch, which hides all three image slots.
				tex_size = ENLARGED_SIZE.sizeof_MAX;
			}
			switch (tex_size)
			{
				case ENLARGED_SIZE.L:
					chr_info.info.chr_image_L.gameObject.SetActive(true);
					chr_info.info.chr_image_M.gameObject.SetActive(false);
					chr_info.info.chr_image_S.gameObject.SetActive(false);
					chr_info.info.chr_image_L.mainTexture = texture;
					break;
				case ENLARGED_SIZE.M:
					chr_info.info.chr_image_L.gameObject.SetActive(false);
					chr_info.info.chr_image_M.gameObject.SetActive(true);
					chr_info.info.chr_image_S.gameObject.SetActive(false);
					chr_info.info.chr_image_M.mainTexture = texture;
					break;
				case ENLARGED_SIZE.S:
					chr_info.info.chr_image_L.gameObject.SetActive(false);
					chr_info.info.chr_image_M.gameObject.SetActive(false);
					chr_info.info.chr_image_S.gameObject.SetActive(true);
					chr_info.info.chr_image_S.mainTexture = texture;
					break;
				default:
					chr_info.info.chr_image_L.gameObject.SetActive(false);
					chr_info.info.chr_image_M.gameObject.SetActive(false);
					chr_info.info.chr_image_S.gameObject.SetActive(false);
					break;
			}
		}, this);
		return true;
	}
}
