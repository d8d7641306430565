/*
 * A single page mark that swaps its sprite between the enabled and disabled names when markEnabled
 * is set, and reports its configured size for layout.
 */
using UnityEngine;

namespace ui.common
{
	/// <summary>
	///	ページ番号用
	/// </summary>
	public class PageMarkItem : INSMonoBehaviour
	{
		[SerializeField]
		UISprite targetSprite;	// 表示用スプライト.
		[SerializeField]
		string enableSpriteName;	// 有効用スプライト名.
		[SerializeField]
		string disableSpriteName;	// 非有効用スプライト名.

		[SerializeField]
		private Vector2 itemSize;	// アイテムサイズ

		bool markEnabled_ = true;

		/// <summary>
		/// ページ番号を変える.
		/// </summary>
		public bool markEnabled
		{
			get{ return markEnabled_; }
			// Only assignment refreshes the sprite, so the default true is not shown until first
			// set.
			set
			{
				markEnabled_ = value;
				ChangeDisplay();			
			}
		}

		/// <summary>
		/// Item１個のサイズを返す.
		/// </summary>
		public Vector2 GetItemSize(){ return itemSize; }

		// 表示状態を変更.
		protected void ChangeDisplay()
		{
			if( markEnabled )
			{
				targetSprite.spriteName = enableSpriteName;
			}
			else
			{
				targetSprite.spriteName = disableSpriteName;
			}
		}
	}
}
