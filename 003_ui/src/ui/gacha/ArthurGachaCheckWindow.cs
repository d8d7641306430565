/*
 * Confirmation window for a group of gacha entries identified by arthur_type 0 to 4. DoInitialize
 * starts one async service-icon load per price row, and each load is wrapped in InitWait and
 * InitWaitEnd. SetGachaInfos orders the entries by arthur_type, fills each row's price and service
 * icon, and shows the crystals owned. Each button raises the exec event with the entry for its
 * arthur_type, and both back and close raise the close event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using proto;


namespace ui.gacha
{
	/// <summary>
	/// アーサーガチャの確認ウインドウです。
	/// </summary>
	public class ArthurGachaCheckWindow : IGachaCheckWindow
	{
		[SerializeField] UILabel		bodyLabel;
		// サービスアイコン
		[SerializeField] Transform[]	serviceIconLinks;	// 各ラベル前に、設置される直前のサービスアイコンの設置ポイント。
		[SerializeField] UILabel[]		numberPriceLabels;	// 何回ガチャ1回の値段の左のラベル
		[SerializeField] UILabel[]		priceLabels;		// 石いくつ使うか表示
		[SerializeField] UILabel		haveCrystalLabel;	// 石所持
		List<GameObject>		serviceIconList;	// サービスアイコンリスト
		private List<GachaInfo> gachaInfoList;		// ガシャ情報リスト


		/// <summary>
		/// 初期化処理の中身
		/// </summary>
		protected override bool DoInitialize()
		{
			// サービスアイコンを生成
			serviceIconList = new List<GameObject>();
			foreach( var i in Enumerable.Range(0, numberPriceLabels.Length) )
			{
				InitWait();
				var index = i;
				// Adds a placeholder so the callback can assign by index whatever order the loads
				// finish in.
				serviceIconList.Add( null );
				UIMgr.create2DAsync( "Gacha_Pop01", serviceIconLinks[i], 
				( GameObject obj ) => 
				{
					// A null result still ends the wait, so initialization is not left pending,
					// and that row keeps its null entry.
					if( obj == null ) { InitWaitEnd();return; }
					obj.SetActive( false );
					// Icons are stored by index, so serviceIconList[i] belongs to serviceIconLinks[i];
					// a failed load leaves that entry null.
					serviceIconList[index] = obj;
					InitWaitEnd();
				}, this );
			}

			return true;
		}

		
		protected override void DoNotifyBack()
		{
			// 閉じるボタンの処理
			OnCloseButton( null );
		}



		/// <summary>
		/// ガチャ情報を元に、初期値をセットする
		/// <para>arthur_typeの順に反映する</para>
		/// </summary>
		public override void SetGachaInfos(List<GachaInfo> gacha_infos)
		{
			gachaInfoList = gacha_infos;
			
			// The body text comes from the first entry in the given order, not the sorted order.
			// An empty list throws here.
			bodyLabel.text = StrTable.convTag(gacha_infos[0].buymsg);
		
			// arthur_typeの順に並び変えている
			var sorted_gacha_infos = new List<GachaInfo>();
			// Row i gets the first entry whose arthur_type is i, or null when there is none. For
			// example, a missing type 3 leaves row 3 untouched.
			sorted_gacha_infos.Add(gacha_infos.FirstOrDefault(info => info.arthur_type == 0));
			sorted_gacha_infos.Add(gacha_infos.FirstOrDefault(info => info.arthur_type == 1));
			sorted_gacha_infos.Add(gacha_infos.FirstOrDefault(info => info.arthur_type == 2));
			sorted_gacha_infos.Add(gacha_infos.FirstOrDefault(info => info.arthur_type == 3));
			sorted_gacha_infos.Add(gacha_infos.FirstOrDefault(info => info.arthur_type == 4));

			// The row count comes from numberPriceLabels, so it must not exceed the five sorted
			// entries or the lengths of the icon and price arrays.
			foreach (var i in Enumerable.Range(0, numberPriceLabels.Length))
			{
				// nullだったら反映しない
				if( sorted_gacha_infos[i] == null ) continue;

				// サービスガシャだったら、ガシャ情報のところにサービスアイコンを付ける
				if( sorted_gacha_infos[i].IsInService() )
				{
					// A null icon, from a failed or unfinished load, is skipped.
					if( serviceIconList[i] != null ) serviceIconList[i].SetActive( true );
				}
				else{
					if( serviceIconList[i] != null ) serviceIconList[i].SetActive( false );
				}
				numberPriceLabels[i].text = StrTable.getString (StrTable.MAIN_ID.GACHA, 11, 0);//枚数
				priceLabels[i].text = StrTable.format(StrTable.MAIN_ID.GACHA, 11, 10, sorted_gacha_infos[i].price.ToString());	
			}
		
			// 石所持数
			var userInfo = TSingleton<GameMgr>.getInstance.user_info;
			// The crystal count shown is paid coins plus free coins.
			haveCrystalLabel.text = StrTable.format(StrTable.MAIN_ID.GACHA, 1, 1, (userInfo.coin + userInfo.coin_free));	
			
		}
		
		
		
		#region GUI call functions

		/// <summary>
		/// Each button looks up its type in the unsorted list and passes null when that type is
		/// absent. Mix uses type 0, and the other buttons use 1 to 4.
		/// </summary>
		void OnMercenaryButton(UnityEngine.GameObject button)
		{
			RunExecGachaEvent(gachaInfoList.FirstOrDefault(info => info.arthur_type == 1));
		}

		void OnMillionaireButton(UnityEngine.GameObject button)
		{
			RunExecGachaEvent(gachaInfoList.FirstOrDefault(info => info.arthur_type == 2));
		}

		void OnThiefButton(UnityEngine.GameObject button)
		{
			RunExecGachaEvent(gachaInfoList.FirstOrDefault(info => info.arthur_type == 3));
		}
		
		void OnSingerButton(UnityEngine.GameObject button)
		{
			RunExecGachaEvent(gachaInfoList.FirstOrDefault(info => info.arthur_type == 4));
		}
		
		void OnMixButton(UnityEngine.GameObject button)
		{
			RunExecGachaEvent(gachaInfoList.FirstOrDefault(info => info.arthur_type == 0));
		}

		void OnCloseButton(UnityEngine.GameObject button)
		{
			RunCloseButtonEvent();
		}
		#endregion
	}
}
