using System;
using System.Collections.Generic;
using UnityEngine;

namespace battle
{
	/// <summary>
	/// バトルアクションの基本クラス
	/// </summary>
	public class BattleActionBase
	{
		/// <summary>
		/// 非表示に変更したモデル種類
		/// </summary>
		protected List<BATTLE5_MEMBER_TYPE> change_hide_list = new List<BATTLE5_MEMBER_TYPE>();
		/// <summary>
		/// アクションの終了でコールバックを呼んだ数
		/// </summary>
		protected int entry_end_callback_num;
		/// <summary>
		/// アクションクリア時のコールバック
		/// </summary>
		protected Action end_callback;

		/// <summary>
		/// 実行中か判定を取得
		/// </summary>
		/// <value>true->実行中  false->実行中ではない</value>
		public bool mp_is_exec { get; protected set; }

		/// <summary>
		/// バトルアクション情報をセット
		/// </summary>
		public virtual void SetActionInfo(BattleActionMgr.ActionInfo info) {}

		/// <summary>
		/// 対象キーの全リストのリストをセット
		/// </summary>
		public virtual void SetActionPlayList(string tag, List<string> list) {}

		/// <summary>
		/// カメラ情報をセット
		/// </summary>
		public virtual void SetCameraInfo(BattleCameraManage.CameraInfo info) {}

		/// <summary>
		/// 戦闘リザルト情報をセット 
		/// </summary>
		public virtual void SetResultCmdGroup(ResultCmdGroup res_cmd_grp) {}

		/// <summary>
		/// アクションクリア時のコールバックをセット
		/// </summary>
		public void SetEndCallback(Action callback)
		{
			// Setting a callback replaces the one already stored. The callback is fired at most
			// once, by CalcEndCallback.
			end_callback = callback;
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		public virtual void Init()
		{
			// This resets the per-run state so the same instance can be initialized again.
			mp_is_exec = false;

			change_hide_list.Clear();
			entry_end_callback_num = 0;
		}

		/// <summary>
		/// 初期化待ち判定
		/// </summary>
		/// <returns> true -> 初期化待ち   false -> 初期化完了</returns>
		public virtual bool IsInitWait()
		{
			return false;
		}

		/// <summary>
		/// 初期化待ち処理
		/// </summary>
		public virtual void OnInitWait() {}

		/// <summary>
		/// 実行処理
		/// </summary>
		public virtual void Exec()
		{
			mp_is_exec = true;
		}

		/// <summary>
		/// 終了処理
		/// </summary>
		public virtual void Exit()
		{
			CalcEndCallback();
		}

		/// <summary>
		/// キャンセル処理
		/// </summary>
		public virtual void Cancel()
		{
			// After a cancel, Exit and CalcEndCallback no longer fire the end callback.
			end_callback = null;
		}

		/// <summary>
		/// スキップ実行
		/// </summary>
		public virtual void Skip() {}

		/// <summary>
		/// 非表示にしたモデル表示を戻す
		/// </summary>
		protected void ChangeShowAll()
		{
			// When there is no model manager the hide list is left as it is. It is not cleared.
			if(BattleModelManage.instance == null)	return;

			BattleModelManage model_manage = BattleModelManage.instance;
			foreach(BATTLE5_MEMBER_TYPE model_type in change_hide_list) {
				BattleModelManage.ModelInfo model_info = model_manage.GetModelInfo(model_type);
				if(model_info == null)	continue;
				// Only models listed in change_hide_list are shown again. Models hidden without
				// being added to the list stay hidden.
				model_info.control.SetActive(true);
			}
			change_hide_list.Clear();
		}

		/// <summary>
		/// リザルトコマンドからダメージの属性を取得
		/// </summary>
		protected ATTR GetDamageAttr(ResultCmdGroup res_cmd_grp)
		{
			if(res_cmd_grp != null) {
				for(int i = 0;i < res_cmd_grp.res_cmd_list.Count;i++) {
					ResultCmd res_cmd = res_cmd_grp.res_cmd_list[i];
					if(res_cmd.cmd      != BATTLE5_RESULT_CMD.DMG) continue;			// ダメージでない
					// The first DMG command decides the result. Its args[5] holds the attribute.
					return (ATTR)res_cmd.args[5];			// ダメージの属性
				}
			}
			// If the group is null or has no DMG command, the result is ATTR.NULL.
			return ATTR.NULL;
		}

		/// <summary>
		/// アクションのカウントがクリアした時の処理
		/// </summary>
		protected virtual void EndCallback() {}

		/// <summary>
		/// 終了処理
		/// </summary>
		protected void CalcEndCallback()
		{
			// 終了処理
			ChangeShowAll();
			if(end_callback != null) {
				// The field is cleared before the call, so a nested Exit or CalcEndCallback cannot
				// run the callback twice.
				Action callback = end_callback;
				end_callback = null;
				callback();
			}
		}
	}
}
