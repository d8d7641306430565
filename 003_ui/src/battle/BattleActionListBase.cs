using System;
using System.Collections.Generic;
using UnityEngine;

namespace battle
{
	/// <summary>
	/// 複数のアクション情報を扱うクラス
	/// </summary>
	public class BattleActionListBase : BattleActionInfoBase
	{
		/// <summary>
		/// アクションのタグ
		/// </summary>
		protected string m_play_tag;
		/// <summary>
		/// アクションの全リストを格納する
		/// </summary>
		protected List<string> m_play_list;
		/// <summary>
		/// ロードしたデータのカウント数
		/// </summary>
		protected int m_load_count;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BattleActionListBase()
		{
			m_play_tag = null;
			m_play_list = null;
		}

		/// <summary>
		/// 対象キーの全リストのリストをセット
		/// </summary>
		public override void SetActionPlayList(string tag, List<string> list)
		{
			m_play_tag = tag;
			if(list == null) {
				m_play_list = null;
			} else {
				// The list is copied because loading and EndCallback remove entries from it.
				m_play_list = new List<string>(list);
			}
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		public override void Init()
		{
			base.Init();

			if(string.IsNullOrEmpty(m_play_tag) == false && m_play_list != null) {
				loading();
			} else {
				OnInitWait();
			}
		}

		/// <summary>
		/// 保持しているリストを元にロード
		/// </summary>
		protected void loading()
		{
			// Only the first key is requested. The loop always breaks after one request, and a
			// null result moves on to the next key through recursion.
			while(m_play_list.Count > 0) {
				string play_key = m_play_list[0];
				m_play_list.Remove(play_key);

				m_load_count++;
				TSingleton<BattleActionMgr>.getInstance.GetActionInfo(m_play_tag, play_key, (BattleActionMgr.ActionInfo act_info) => {
					m_load_count--;
					if(act_info == null) {
						if(m_play_list.Count > 0) {
							loading();
						} else {
							OnInitWait();
						}
					} else {
						SetActionInfo(act_info);
						// OnInitWait runs after a non-null info has arrived and no loads are
						// left, or once every key has been tried.
						if(m_load_count <= 0) {
							OnInitWait();
						}
					}
				});
				break;
			}
		}

		/// <summary>
		/// 初期化待ち判定
		/// </summary>
		/// <returns> true -> 初期化待ち   false -> 初期化完了</returns>
		public override bool IsInitWait()
		{
			return 0 < m_load_count;
		}

		/// <summary>
		/// キャンセル処理
		/// </summary>
		public override void Cancel()
		{
			base.Cancel();

			m_play_tag = null;
			m_play_list = null;
		}

		public override void Skip()
		{
			base.Skip();

			entry_end_callback_num = 0;
			// This assumes a play list was set, because a null list would throw here.
			m_play_list.Clear();
		}

		/// <summary>
		/// アクションのカウントがクリアした時の処理
		/// </summary>
		protected override void EndCallback()
		{
			entry_end_callback_num--;
			if(entry_end_callback_num <= 0) {
				// リスト内にアクションがある場合は構築処理をする
				if(m_play_list.Count > 0) {
					// The end callback is handed to the action manager so the remaining list can
					// be rebuilt, and this instance drops it.
					Action callback = end_callback;
					end_callback = null;
					TSingleton<BattleActionMgr>.getInstance.ChangeActionPlayList(m_play_tag, m_play_list, callback);
				} else {
					// ポーズ！
					if(TSingleton<BattleActionMgr>.getInstance != null &&
						BattleModelManage.instance != null){
						// The acting member returns to its wait pose before the manager is told
						// the play list is over.
						BattleModelManage.ModelInfo model_info = BattleModelManage.instance.GetModelInfo(TSingleton<BattleActionMgr>.getInstance.mp_action_member_type);
						if(model_info != null) {
							model_info.control.playWaitAnimation(false);
						}
					}
					TSingleton<BattleActionMgr>.getInstance.OnPlayListEnd();
					// 構築は終了なので、終了処理へ
					CalcEndCallback();
				}
			}
		}
	}
}
