/*
 * Confirmation window shown before running a gacha from one group. SetGachaInfos checks whether
 * the first entry can be played and routes to an error, single or multi layout. Each layout picks
 * a ButtonType and caches which GachaInfo each button should execute. The button handlers later
 * pass those cached infos to RunExecGachaEvent, or close the window when the type is CloseButton.
 * DoInitialize must have run first, because it fetches the button labels that every layout writes,
 * and ClearEvents drops the cached infos.
 */
using System.Linq;
using UnityEngine;

namespace ui.gacha
{
	public class GachaCheckWindow : IGachaCheckWindow
	{
		/// <summary>ボタンタイプ</summary>
		public enum ButtonType
		{
			/// <summary>
			/// OneButton and CloseButton share the one-button group; they differ only in what the
			/// center button does.
			/// </summary>
			OneButton,
			TwoButton,
			CloseButton
		}
	
		#region SerializeField
		[SerializeField]
		UnityEngine.GameObject oneButtonGroup;

		[SerializeField]
		UnityEngine.GameObject twoButtonGroup;
		#endregion // SerializeField

		#region SerializeField
		[SerializeField]
		UnityEngine.GameObject centerButton;

		[SerializeField]
		UnityEngine.GameObject leftButton;

		[SerializeField]
		UnityEngine.GameObject rightButton;
		#endregion // SerializeField

		#region プロパティ
		[SerializeField]
		UILabel titleLabel;

		[SerializeField]
		UILabel bodyLabel;

		[SerializeField]
		UILabel remainingNumLabel;
		#endregion // プロパティ

		#region ボタンテキスト
		/// <summary>
		/// Taken from each button's children in DoInitialize; null until then.
		/// </summary>
		UILabel centerButtonLabel;
		UILabel leftButtonLabel;
		UILabel rightButtonLabel;
		#endregion // ボタンテキスト

		#region キャッシュ変数
		System.Collections.Generic.List<proto.GachaInfo> gachaInfoList;
		proto.GachaInfo centerGachaInfo;
		proto.GachaInfo leftGachaInfo;
		proto.GachaInfo rightGachaInfo;

		/// <summary>
		/// Read by OnCenterButton to choose between executing a gacha and closing.
		/// </summary>
		ButtonType buttonType;
		#endregion // キャッシュ変数

		#region デフォルト処理
		/// <summary>初期化</summary>
		protected override bool DoInitialize()
		{
			centerButtonLabel = centerButton.GetComponentInChildren<UILabel>();
			leftButtonLabel = leftButton.GetComponentInChildren<UILabel>();
			rightButtonLabel = rightButton.GetComponentInChildren<UILabel>();
			
			// Default layout until SetGachaInfos chooses one.
			SetButtonType(ButtonType.OneButton);
			
			return true;
		}
		
		/// <summary>戻るキーが押されたら何をするか</summary>
		protected override void DoNotifyBack()
		{
			// The back key behaves exactly like the close button.
			OnCloseButton(null);
		}
		#endregion // デフォルト処理

		#region 表示
		/// <summary>表示</summary>
		/// <param name="gacha_infos">ガチャ情報</param>
		public override void SetGachaInfos(System.Collections.Generic.List<proto.GachaInfo> gacha_infos)
		{
			// Empty or null input logs and returns, leaving the previous title, texts and cached
			// infos in place.
			if (gacha_infos == null || gacha_infos.Count == 0)
			{
				Dbg.LogError("ガチャ情報がありません");
				return;
			}
			gachaInfoList = gacha_infos;

			titleLabel.text = gachaInfoList[0].gacha_name;

			// Only the first entry is checked; the others in the group are assumed to share its
			// payment conditions.
			GachaChecker.ErrorType error_type = GachaChecker.IsGachaPlayPossible(gacha_infos[0], TSingleton<GameMgr>.getInstance.user_info);
			if (error_type != GachaChecker.ErrorType.None)
			{// エラーが起きている
				SetupErrorDisp(error_type, gacha_infos);
				return;
			}

			// ガチャを実行するに辺り、特に問題は無い
			if (gacha_infos.Count == 1)
			{// 一つのグループIDにガチャが一種類しかない
				SetupSingleGachaInfoDisp(gacha_infos);
			}
			else
			{// 一つのグループIDに複数種類のガチャがある
				SetupMultiGachaInfoDisp(gacha_infos);
			}
		}

		/// <summary>ガチャ情報表示</summary>
		/// <param name="gacha_infos">ガチャ情報</param>
		private void SetupSingleGachaInfoDisp(System.Collections.Generic.List<proto.GachaInfo> gacha_infos)
		{
			SetButtonType(ButtonType.OneButton);
			centerGachaInfo = gacha_infos[0];

			proto.UserInfo user_info = TSingleton<GameMgr>.getInstance.user_info;
			// The flags arrive as integers; any nonzero value counts as set.
			bool is_daily_first = (centerGachaInfo.is_daily_first != 0);
			bool is_stepup_price = (centerGachaInfo.is_stepup_price != 0);

			// The count held of whatever this gacha is paid with feeds both execution-count
			// calculations below.
			int possession_num = GachaCalculator.GetPossessionNumFromPayType(centerGachaInfo.pay_type, centerGachaInfo.pay_typeid, user_info, ServiceLocator<ItemCache>.Instance);
			int no_limit_possible_execution_num = GachaCalculator.NoLimitPossibleExecutionNum(centerGachaInfo, possession_num);
			bodyLabel.text = StrTable.convTag(GachaExecutor.CreateConfirmBodyText(centerGachaInfo, user_info, is_daily_first));

			// A free daily first pull shows a fixed remaining-count text and a single-pull button
			// label regardless of what is held.
			if (is_daily_first == true && centerGachaInfo.price == 0)
			{// デイリー初回ガチャ
				remainingNumLabel.gameObject.SetActive(true);
				remainingNumLabel.text = StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.GACHA, 10, 10));

				centerButtonLabel.text = StrTable.getString(StrTable.MAIN_ID.GACHA, 10, 1);
			}
			else
			{// デイリー初回以外のガチャ
				if (is_stepup_price == true)
				{
					// Step-up pricing hides the remaining count entirely.
					remainingNumLabel.gameObject.SetActive(false);
				}
				else
				{
					remainingNumLabel.gameObject.SetActive(true);
					remainingNumLabel.text = StrTable.convTag(StrTable.format(StrTable.MAIN_ID.GACHA, 10, 0, no_limit_possible_execution_num));
				}
				int possible_execution_num = GachaCalculator.PossibleExecutionNum(centerGachaInfo, possession_num);
				// Exactly one possible run uses the plain single-pull label; any other count,
				// including 0, is formatted into the multi-pull label.
				if (possible_execution_num == 1)
				{
					centerButtonLabel.text = StrTable.getString(StrTable.MAIN_ID.GACHA, 10, 1);
				}
				else
				{
					centerButtonLabel.text = StrTable.format(StrTable.MAIN_ID.GACHA, 10, 4, possible_execution_num);
				}
			}
		}

		/// <summary>
		/// ガチャ情報表示(複数)
		/// 
		/// ※同じグループIDに1回引くガチャと10回引くガチャが設定されている場合
		/// </summary>
		/// <param name="gacha_infos">ガチャ情報</param>
		private void SetupMultiGachaInfoDisp(System.Collections.Generic.List<proto.GachaInfo> gacha_infos)
		{
			// The first entry with card_num_max 1 becomes the single pull and the first with a
			// larger max the multi pull, e.g. maxes 1 and 10 give both; maxes 10 and 10 leave
			// gacha_info_1 null and fall back to the single layout.
			proto.GachaInfo gacha_info_1 = gacha_infos.FirstOrDefault((info) => { return info.card_num_max == 1; });
			proto.GachaInfo gacha_info_10 = gacha_infos.FirstOrDefault((info) => { return info.card_num_max > 1; });
			if (gacha_info_1 == null || gacha_info_10 == null)
			{
				Dbg.LogError("同じグループIDに複数のガチャが設定されているのに、1回、もしくは複数回ガチャのどちらかの情報が無い\ngroupid : " + gacha_infos[0].groupid);
				SetupSingleGachaInfoDisp(gacha_infos);
				return;
			}

			proto.UserInfo user_info = TSingleton<GameMgr>.getInstance.user_info;
			// Either entry being flagged applies the flag to the whole window.
			bool is_daily_first = (gacha_info_1.is_daily_first != 0 || gacha_info_10.is_daily_first != 0);
			bool is_stepup_price = (gacha_info_1.is_stepup_price != 0 || gacha_info_10.is_stepup_price != 0);

			// Held count, execution count and body text all come from the multi-pull entry.
			int possession_num = GachaCalculator.GetPossessionNumFromPayType(gacha_info_10.pay_type, gacha_info_10.pay_typeid, user_info, ServiceLocator<ItemCache>.Instance);
			int no_limit_possible_execution_num = GachaCalculator.NoLimitPossibleExecutionNum(gacha_info_10, possession_num);
			bodyLabel.text = StrTable.convTag(GachaExecutor.CreateConfirmBodyText(gacha_info_10, user_info, is_daily_first));

			// When the daily first pull is free, only the single-pull button is offered.
			if (is_daily_first == true && gacha_info_1.price == 0)
			{// デイリー初回ガチャ
				remainingNumLabel.gameObject.SetActive(true);
				remainingNumLabel.text = StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.GACHA, 10, 10));

				SetButtonType(ButtonType.OneButton);

				centerButtonLabel.text = StrTable.getString(StrTable.MAIN_ID.GACHA, 10, 1);
				centerGachaInfo = gacha_info_1;
			}
			else
			{// デイリー初回以外のガチャ
				if (is_stepup_price == true)
				{
					remainingNumLabel.gameObject.SetActive(false);
				}
				else
				{
					remainingNumLabel.gameObject.SetActive(true);
					remainingNumLabel.text = StrTable.convTag(StrTable.format(StrTable.MAIN_ID.GACHA, 10, 0, no_limit_possible_execution_num));
				}
				// If only one run is affordable, a single button executes the single-pull entry;
				// otherwise both buttons are offered.
				if (no_limit_possible_execution_num == 1)
				{
					SetButtonType(ButtonType.OneButton);

					centerGachaInfo = gacha_info_1;
					centerButtonLabel.text = StrTable.getString(StrTable.MAIN_ID.GACHA, 10, 1);
				}
				else
				{
					SetButtonType(ButtonType.TwoButton);

					leftButtonLabel.text = StrTable.format(StrTable.MAIN_ID.GACHA, 10, 4, 1);
					// The left button always reads as one run; the right shows how many runs the
					// multi-pull entry allows.
					rightButtonLabel.text = StrTable.format(StrTable.MAIN_ID.GACHA, 10, 4, GachaCalculator.PossibleExecutionNum(gacha_info_10, possession_num));

					leftGachaInfo = gacha_info_1;
					rightGachaInfo = gacha_info_10;
				}
			}
		}

		/// <summary>エラー表示</summary>
		/// <param name="error_type">エラータイプ</param>
		/// <param name="gacha_infos">ガチャ情報</param>
		private void SetupErrorDisp(GachaChecker.ErrorType error_type, System.Collections.Generic.List<proto.GachaInfo> gacha_infos)
		{
			// Error types other than these three pass through the switch without changing labels
			// or buttons.
			switch (error_type)
			{
			// Still offers one run of the first entry, with the remaining-count text cleared.
			case GachaChecker.ErrorType.Crystal:
				SetButtonType(ButtonType.OneButton);

				centerButtonLabel.text = StrTable.format(StrTable.MAIN_ID.GACHA, 10, 4, 1);
				centerGachaInfo = gacha_infos[0];

				bodyLabel.text = StrTable.convTag(GachaExecutor.CreateConfirmBodyText(centerGachaInfo, TSingleton<GameMgr>.getInstance.user_info, false));
				remainingNumLabel.text = string.Empty;
				break;
			
			// Friend-point and item errors offer only a close button plus a message; no gacha info
			// is cached for them.
			case GachaChecker.ErrorType.FriendPoint:
				SetButtonType(ButtonType.CloseButton);
		
				centerButtonLabel.text = StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12);
				bodyLabel.text = StrTable.convTag(GachaExecutor.CreateConfirmBodyText(gacha_infos[0], TSingleton<GameMgr>.getInstance.user_info, false));
		
				remainingNumLabel.text = StrTable.convTag(StrTable.getString(StrTable.MAIN_ID.GACHA, 23, 0));
				break;
			
			case GachaChecker.ErrorType.Item:
				SetButtonType(ButtonType.CloseButton);

				centerButtonLabel.text = StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 12);
				bodyLabel.text = StrTable.convTag(GachaExecutor.CreateConfirmBodyText(gacha_infos[0], TSingleton<GameMgr>.getInstance.user_info, false));

				// The message names the item the first entry is paid with.
				ItemCsvData item_csv_data = TSingleton<ItemDataContainer>.getInstance.getItemCsvData(gacha_infos[0].pay_typeid);
				remainingNumLabel.text = StrTable.convTag(StrTable.format(StrTable.MAIN_ID.GACHA, 23, 2, item_csv_data.name));
				break;
			}
		}
		
		/// <summary>ボタン表示切り替え</summary>
		/// <param name="button_type">ボタンタイプ</param>
		public void SetButtonType(ButtonType button_type)
		{
			// Stored before the groups are toggled so OnCenterButton sees the layout now shown.
			buttonType = button_type; 
			switch (button_type)
			{
			case ButtonType.OneButton:
			case ButtonType.CloseButton:
				oneButtonGroup.SetActive(true);
				twoButtonGroup.SetActive(false);
				break;

			case ButtonType.TwoButton:
				oneButtonGroup.SetActive(false);
				twoButtonGroup.SetActive(true);
				break;
			}
		}
		#endregion // 表示

		#region 表示(外部から設定できるもの)
		/// <summary>タイトルテキスト設定</summary>
		/// <param name="text">テキスト</param>
		public void SetTitleText(string text)
		{
			// These setters overwrite whatever the layout methods wrote; calling a layout method
			// again replaces them.
			titleLabel.text = text;
		}
		
		/// <summary>本文テキスト設定</summary>
		/// <param name="text">テキスト</param>
		public void SetBodyText(string text)
		{
			bodyLabel.text = text;
		}
		
		/// <summary>残数テキスト設定</summary>
		/// <param name="text">テキスト</param>
		public void SetRemainingNumText(string text)
		{
			remainingNumLabel.text = text;
		}

		/// <summary>中央ボタンテキスト設定</summary>
		/// <param name="text">テキスト</param>
		public void SetCenterButtonText(string text)
		{
			centerButtonLabel.text = text;
		}
		
		/// <summary>左ボタンテキスト設定</summary>
		/// <param name="text">テキスト</param>
		public void SetLeftButtonText(string text)
		{
			leftButtonLabel.text = text;
		}
		
		/// <summary>右ボタンテキスト設定</summary>
		/// <param name="text">テキスト</param>
		public void SetRightButtonText(string text)
		{
			rightButtonLabel.text = text;
		}
		#endregion // 表示(外部から設定できるもの)
		
		#region イベント関連
		/// <summary>イベントをクリアする</summary>
		public override void ClearEvents()
		{
			// After this, pressing a gacha button passes null to RunExecGachaEvent until a layout
			// is set again.
			base.ClearEvents();
			centerGachaInfo = null;
			leftGachaInfo = null;
			rightGachaInfo = null;
		}
		
		/// <summary>中央ボタン</summary>
		/// <param name="button">ボタン</param>
		private void OnCenterButton(UnityEngine.GameObject button)
		{
			// TwoButton has no case, so the center button does nothing in that layout.
			switch (buttonType)
			{
			case ButtonType.OneButton:
				RunExecGachaEvent(centerGachaInfo);
				break;
			
			case ButtonType.CloseButton:
				RunCloseButtonEvent();
				break;
			}
		}
		
		/// <summary>左ボタン</summary>
		/// <param name="button">ボタン</param>
		private void OnLeftButton(UnityEngine.GameObject button)
		{
			// Left and right pass whatever the multi layout cached; neither is set by the other
			// layouts.
			RunExecGachaEvent(leftGachaInfo);
		}
		
		/// <summary>右ボタン</summary>
		/// <param name="button">ボタン</param>
		private void OnRightButton(UnityEngine.GameObject button)
		{
			RunExecGachaEvent(rightGachaInfo);
		}
		
		/// <summary>閉じるボタンボタン</summary>
		/// <param name="button">ボタン</param>
		private void OnCloseButton(UnityEngine.GameObject button)
		{
			// Ignores which button was pressed; the back key calls this with null.
			RunCloseButtonEvent();
		}
		#endregion // イベント関連
	}
}
