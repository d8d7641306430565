/*
 * Shows an NPC portrait with a message and drives a Talk, Wait, Close sequence around it.
 * setMessage sets the text at once and opens the window only after the portrait texture has
 * loaded. _updateIdle waits for the message to finish, then for the voice or one second, and fires
 * the one-shot message-end callback. EndCallback advances the state: Talk fires the talk-end
 * callback and waits for a stage touch, and Wait closes the window. When the close finishes,
 * EndCallback runs again in Close state, fires the end callback and hides the window.
 */
using System;
using UnityEngine;
using ui.common;



namespace Explore
{
	/// <summary>
	///探索画面 : キャラコメント・ウィンドウクラス
	/// </summary>
	public class Explore_NPCMsgWindow : MessageWindowBase
	{
		private struct StrInfo
		{
			public int main;
			public int sub;
			public int str;

			public StrInfo(int c_main, int c_sub, int c_str)
			{
				main = c_main;
				sub = c_sub;
				str = c_str;
			}

			/// <summary>
			/// Looked up from StrTable on each call, so the text follows the current table.
			/// </summary>
			public string GetComment()
			{
				return StrTable.getString(main, sub, str);
			}
		}

		private struct NpcCommentInfo
		{
			public string chr_img;
			public string name;
			public StrInfo str_info;

			public string comment { get { return str_info.GetComment(); } }

			public NpcCommentInfo(string chr_img_path, string talk_name, StrInfo talk_info)
			{
				chr_img = chr_img_path;
				name = talk_name;
				str_info = talk_info;
			}
		}

		[SerializeField]
		private UITexture m_chr_img;

		// 次に進むのを待つか.
		private bool m_Wait = false;

		private UPDATE_TYPE m_update_type = UPDATE_TYPE.None;

		// コメント終了後にウィンドウ終了まで待つ時間.
		private float m_TimeCount = 0f;
		private const float c_end_delay = 1.0f;

		private Action	m_MessageEnd_callback = null;
		private Action	m_Close_callback = null;
		private Func<bool> m_TalkEnd_callback = null;
		private Action m_End_callback = null;

		private enum UPDATE_TYPE
		{
			Talk,
			Wait,
			Close,
			None
		}

		/// <summary>
		/// メッセージをセット.
		/// </summary>
		public void setMessage(string chr_img_path, string name, int voice_id, string comment)
		{
			setMsg(comment, voice_id, name);

			TextureMgr.loadAsync(chr_img_path,
			(texture) =>
			{
				m_chr_img.mainTexture = texture;
				open();
			}, this);
		}

		/// <summary>
		/// コメント終了後のコールバック.
		/// </summary>
		public void SetMessageCallback(Action callback)
		{
			m_MessageEnd_callback = callback;
		}

		/// <summary>
		/// ウィンドウ終了後のコールバック.
		/// </summary>
		public void SetCloseCallback(Action callback)
		{
			m_Close_callback = callback;
		}

		/// <summary>
		/// 会話終了後のコールバック.
		/// </summary>
		public void SetTalkEndCallback(Func<bool> callback)
		{
			m_TalkEnd_callback = callback;
		}

		public void SetWait(bool is_Wait)
		{
			m_Wait = is_Wait;
		}

		/// <summary>
		/// 表示切替
		/// </summary>
		public void SetActive(bool is_active)
		{
			gameObject.SetActive(is_active);
		}

		/// <summary>
		/// 会話状態変化
		/// </summary>
		private void ChangeUpdate(UPDATE_TYPE type)
		{
			if(m_update_type == type) { return; }
			m_update_type = type;
		}

		protected void EndCallback()
		{
			switch (m_update_type)
			{
				case UPDATE_TYPE.Talk:
					if(m_TalkEnd_callback != null)
					{
						m_TalkEnd_callback();
						m_TalkEnd_callback = null;
					}

					ChangeUpdate(UPDATE_TYPE.Wait);
					Explore_StageAction action = TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance;
					// With a stage action present, the next touch re-enters this method in Wait
					// state; without one it advances at once.
					if (action != null)
					{
						action.touch_callback = EndCallback;
					}
					else
					{
						EndCallback();
					}
					break;
				case UPDATE_TYPE.Wait:
					ChangeUpdate(UPDATE_TYPE.Close);
					// Overwrites any close callback set earlier, so _close_fin routes the finished
					// close back here in Close state.
					SetCloseCallback(EndCallback);
					close();
					break;
				case UPDATE_TYPE.Close:
					if(m_End_callback != null)
					{
						m_End_callback();
						m_End_callback = null;
					}
					SetActive(false);
					break;
			}
		}

		/// <summary>
		/// アニメ名を取得.
		/// </summary>
		protected override string getOpenAnimName()
		{
			return "Explore_ChrWin_In_00";
		}
		/// <summary>
		/// アニメ名を取得.
		/// </summary>
		protected override string getCloseAnimName()
		{
			return "Explore_ChrWin_Out_00";
		}

		protected override void _close_fin()
		{
			base._close_fin();

			// Clearing m_Wait lets the next message advance on its own unless SetWait is called
			// again.
			m_Wait = false;
			if (m_Close_callback != null)
			{
				m_Close_callback();
				m_Close_callback = null;
			}
		}

		protected override void _updateIdle()
		{
			_put();
			if (isMsgDispEnd())
			{
				m_TimeCount += Time.deltaTime;
				if (m_Wait)
				{
					return;
				}

				// A voiced message waits for its voice to end; an unvoiced one waits until more
				// than c_end_delay seconds have passed since the text finished.
				if (m_msg.voice_id > 0)
				{
					if (!isMsgVoiceEnd())
					{
						return;
					}
				}
				else
				{
					if (m_TimeCount <= c_end_delay)
					{
						return;
					}
				}

				if (m_MessageEnd_callback != null)
				{
					m_MessageEnd_callback();
					m_MessageEnd_callback = null;
					// The timer resets only when a callback fires; with no callback it keeps
					// counting.
					m_TimeCount = 0f;
				}
			}
		}
	}
}
