/*
 * Randomly picks the cards flagged for display during downloads and feeds their ids to a dynamic
 * list that the left and right buttons step through one item at a time.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using ui.common;

// カードのダウンロード情報リスト.
public class DL_ChrInfoList : ui.common.DynamicList
{
	[SerializeField] Download_Wait m_download;

	// 表示する最大数.
	public static readonly int	ViewMax = 30;
	int[] m_view_cardid;
	public Download_Wait download{ get{ return m_download; } }
	public int[] view_cardid{ get{ return m_view_cardid; } }

	protected override void Awake()
	{
		List<CardCsvData> data = TSingleton<CardDataContainer>.getInstance.datacontainer;
		CardCsvData[] list = data.Where(data_ => data_.is_downloading_view).ToArray();
		// Ordering by a fresh Guid per card shuffles them; the loop then keeps at most ViewMax
		// ids, so 12 flagged cards give 12 ids and 50 give the first 30 shuffled.
		CardCsvData[] shuffle_list = list.OrderBy(i => System.Guid.NewGuid()).ToArray();
		List<int> view_list = new List<int>();
		for(int i=0;i<ViewMax;i++)
		{
			if(i >= shuffle_list.Length) { break; }
			view_list.Add(shuffle_list[i].id);
		}
		m_view_cardid = view_list.ToArray();
		// 親クラスを呼ぶ前にデータを作らないとボタンの有効状態が正しく反映されない.
		base.Awake();
	}

	// 左ボタン押下.
	void OnLeftButton(GameObject button)
	{
		setItemIndex(item_index - 1);
	}
	// 右ボタン押下.
	void OnRightButton(GameObject button)
	{
		setItemIndex(item_index + 1);
	}
}
