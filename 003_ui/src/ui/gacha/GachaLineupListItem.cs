/*
 * List row for one gacha group in the lineup. updateItem asks the static OnGetGachaGroupFunc
 * handler for the group at this row's index, shows the first entry's name and, for friend-point
 * gachas only, a badge with the available friend gacha count capped at 99. A successful click
 * reports the index to OnClickGachaLineupItemFunc and plays the decide sound.
 */
using UnityEngine;

namespace ui.gacha
{
	/// <summary>
	/// ガチャラインナップリストアイテム
	/// </summary>
	public class GachaLineupListItem : ui.common.DynamicListItem
	{
		#region エディタ側の設定項目
		/// <summary>ガチャ名</summary>
		[SerializeField] UILabel gachaNameLabel;
	
		[SerializeField] UnityEngine.GameObject execPossibleIcon;
		[SerializeField] UILabel execPossibleLabel;
		#endregion // エディタ側の設定項目

		#region コールバック
		/// <summary>ガチャ情報を取得するコールバック</summary>
		public static event System.Func<int, System.Collections.Generic.List<proto.GachaInfo>> OnGetGachaGroupFunc = null;
	
		/// <summary>ガチャラインナップリストアイテム押下時コールバック</summary>
		public static event System.Action<int> OnClickGachaLineupItemFunc = null;
		#endregion
	
		#region DynamicList
		/// <summary>
		/// アイテムの更新
		/// </summary>
		protected override bool updateItem()
		{
			// With no handler the row reports success but its labels keep their old content.
			if (OnGetGachaGroupFunc == null)
				return true;
		
			System.Collections.Generic.List<proto.GachaInfo> gacha_group = OnGetGachaGroupFunc(index);
			gachaNameLabel.text = gacha_group[0].gacha_name;
		
			// Only friend-point gachas can show the badge; every other pay type hides it.
			if (gacha_group[0].pay_type != PAY_TYPE.FP)
			{
				execPossibleIcon.SetActive(false);
				return true;
			}
		
			int friend_point_gacha_num = TSingleton<GameMgr>.getInstance.notification_info.friend_gacha_num;
			if (friend_point_gacha_num == 0)
			{
				execPossibleIcon.SetActive(false);
				return true;
			}
		
			execPossibleIcon.SetActive(true);
			// The badge shows two digits at most, e.g. 150 is shown as 99.
			if (friend_point_gacha_num > 99)
				friend_point_gacha_num = 99;
			execPossibleLabel.text = friend_point_gacha_num.ToString();
		
			return true;
		}

		/// <summary>
		/// 押したときのコールバック
		/// 
		/// リストアイテムが押されたときに呼ばれるので、押下時にしか必要ない処理はここに入れてください
		/// </summary>
		/// <param name="is_click">押下の成否フラグ</param>
		public override void notifyClick(bool is_click)
		{
			base.notifyClick(is_click);
			// Failed clicks stop here, so neither the callback nor the sound fires.
			if (is_click == false)
				return;

			if (OnClickGachaLineupItemFunc != null)
				OnClickGachaLineupItemFunc(index);

			Sound.onShotSE(Sound.SE_ID.BUTTON_DECIDE00, 1.0f);
		}
		#endregion //[DynamicList]
	}

}
