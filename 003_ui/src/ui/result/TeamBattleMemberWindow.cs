/*
 * Result-screen window that lists the team members and has a bulk friend-request button. Update
 * runs three steps. Wait polls until child Member components exist, Init copies the result data's
 * friend members into them in order and hides the window, and Run handles a pending open and
 * watches request status. Opening plays the UI_InOut in animation and shows the FP belt on the
 * first open only, while closing plays the out animation and can destroy the object. The window
 * also subscribes to FriendMgr's close event, so after a friend window closes it recounts the
 * members and closes itself once every member in OTHER state has sent a request.
 */
using UnityEngine;
using proto;
using ui.cmn;

namespace ui.result
{
    /// <summary>
    /// リザルト画面フレンド一覧.
    /// </summary>
    public class TeamBattleMemberWindow : INSMonoBehaviour 
    {
        /// <summary>
        /// リクエスト送信ボタン.
        /// </summary>
        [SerializeField]
        private GameObject m_post_btn = null;

        /// <summary>
        /// 編成データへの参照.
        /// </summary>
        private Member[] m_member = null;

        /// <summary>
        /// 開閉演出.
        /// </summary>
        private UI_InOut m_inout = null;

        /// <summary>
        /// ステップ.
        /// </summary>
        protected enum Step
        {
            /// <summary>
            /// 待機.
            /// </summary>
            Wait,

            /// <summary>
            /// 初期化.
            /// </summary>
            Init,

            /// <summary>
            /// 実行.
            /// </summary>
            Run,
        }

        /// <summary>
        /// ステップ.
        /// </summary>
        private Step m_step = Step.Wait;

        /// <summary>
        /// FP表示実行中.
        /// </summary>
        private bool m_is_fp_disp = false;

        /// <summary>
        /// 閉じたらオブジェクトを削除.
        /// </summary>
        private bool m_is_close_del = false;
        public bool is_close_del
        {
            get { return m_is_close_del; }
            set { m_is_close_del = value; }
        }

		/// <summary>
		/// 開閉.
		/// </summary>
        private bool m_is_open = false;
        public bool is_open
        {
            get { return m_is_open; }
        }

        /// <summary>
        /// Set when Open is called before Init has finished, and Run performs the open later.
        /// </summary>
        private bool m_is_open_req = false;
        /// <summary>
        /// True only after a successful Init subscribed to FriendMgr, so OnDestroy unsubscribes
        /// only in that case.
        /// </summary>
        private bool m_is_init = false;
        /// <summary>
        /// Set once requests have gone out. It stops Run's recount and makes onCloseFriendWindow
        /// close the window.
        /// </summary>
        private bool m_is_close_forc = false;


        /// <summary>
        /// 待機処理.
        /// </summary>
        private void Wait()
        {
            // Polled every frame until at least one Member child exists, and Init then runs on the
            // next frame.
            m_member = GetComponentsInChildren<Member>();
            if (m_member != null && 0 < m_member.Length)
            {
                m_step = Step.Init;
            }
        }

        /// <summary>
        /// 初期化.
        /// </summary>
        private void Init()
        {
            // Set first so that a failed Init is not retried. On failure the window stays in Run
            // with no UI_InOut, so Open and Close do nothing.
            m_step = Step.Run;
            var res_data_mgr = TSingleton<ResultMgr>.getInstance;
            do
            {
                if (res_data_mgr.res_data == null) { break; }
                if (res_data_mgr.res_data.friend.members == null) { break; }
                // Data entries and Member components are paired by position, so their counts must
                // match.
                if (res_data_mgr.res_data.friend.members.Length != m_member.Length) { break; }

                bool is_nobody = false;
                for (int i = 0; i < m_member.Length; ++i)
                {
                    m_member[i].SetData(res_data_mgr.res_data.friend.members[i]);
                    if (res_data_mgr.res_data.friend.members[i].state == (int)FRIEND_STATE.OTHER)
                    {
                        is_nobody = true;
                    }
                }

                // When no member is in OTHER state, the request button is disabled at once.
                if (is_nobody == false)
                {
                    InvalidFriendRequestBtn();
                }

                m_inout = (UI_InOut)gameObject.GetComponent(typeof(UI_InOut));
                if (m_inout == null)
                {
                    m_inout = (UI_InOut)gameObject.AddComponent(typeof(UI_InOut));
                }

                ServiceLocator<FriendMgr>.Instance.onCloseWindowFunc += onCloseFriendWindow;

                // Hidden until Open. While the object is inactive Update does not run, so Run does
                // not tick either.
                gameObject.SetActive(false);

                m_is_init = true;

                return;

            } while (false);

            // Reached through break when data is missing or the counts differ.
            Debug.Log("必要なデータが足りません");
            InvalidFriendRequestBtn();
        }

        /// <summary>
        /// 実行.
        /// </summary>
        private void Run()
        {
            if (m_is_open_req)
            {
                runOpen();
            }

            // 募集中はいなくなったら
            if (m_is_open && m_is_close_forc == false)
            {
                // Counts the members in OTHER state and how many of those have already sent a
                // request, ignoring members with no user_info. For example, two OTHER members that
                // have both sent force the close and disable the button, while one sent out of two
                // does not.
                int other_cnt = 0;
                int send_cnt = 0;
                foreach (var member in m_member)
                {
                    if (member.user_info != null)
                    {
                        switch ((FRIEND_STATE)member.user_info.state)
                        {
                            case FRIEND_STATE.OTHER:    ++other_cnt; if (member.is_send) { ++send_cnt; } break;
                            case FRIEND_STATE.REQUEST_SEND:
                            case FRIEND_STATE.REQUEST_RECEIVE:
                            case FRIEND_STATE.FRIEND:
                            case FRIEND_STATE.MYSELF:
                                break;
                        }

                    }
                }

                if (0 < other_cnt && other_cnt == send_cnt)
                {
                    m_is_close_forc = true;
                    InvalidFriendRequestBtn();
                }
            }
        }

        /// <summary>
        /// 自動更新.
        /// </summary>
        private void Update()
        {
            switch (m_step)
            {
                case Step.Wait: Wait(); break;
                case Step.Init: Init(); break;
                case Step.Run: Run(); break;
            }

            // Escape requests a close in any step, but Close does nothing until Init has attached
            // UI_InOut.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                notifyBack();
            }
        }

        protected override void OnDestroy()
        {
            // Unsubscribes only when Init subscribed and FriendMgr is still registered.
            if (m_is_init && ServiceLocator<FriendMgr>.getInstance != null)
            {
                ServiceLocator<FriendMgr>.getInstance.onCloseWindowFunc -= onCloseFriendWindow;
            }

            base.OnDestroy();
        }

        /// <summary>
        /// 開く.
        /// </summary>
        public void Open()
        {
            // Cleared here and set again by runOpen only when UI_InOut exists.
            m_is_open = false;

            if (m_step == Step.Run)
            {
                runOpen();
            }
            else
            {
                // Before Init completes, the open is deferred to Run.
                m_is_open_req = true;
            }
        }

        private void runOpen()
        {
            m_is_open_req = false;
            if (m_inout != null)
            {
                m_is_open = true;
                m_inout.ChangeInOut(UI_InOut.ANIMATION.In, onOpen);
            }
        }

        /// <summary>
        /// 開いた直後.
        /// </summary>
        private void onOpen()
        {
            // The FP belt is shown on the first open only, and reopening the window skips it.
            if( m_is_fp_disp == false )
            {
                m_is_fp_disp = true;

                FpDisp();
            }
        }

        /// <summary>
        /// 閉じる.
        /// </summary>
        public void Close()
        {
            if (m_inout == null) { return; }
            m_inout.ChangeInOut(UI_InOut.ANIMATION.Out, onClose);
        }

        /// <summary>
        /// 閉じた直後.
        /// </summary>
        private void onClose()
        {
            m_is_open = false;
            if (is_close_del)
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// FP表示処理.
        /// </summary>
        private void FpDisp()
        {
            // Missing result data counts as 0, and an FP of zero or below shows nothing.
            var fp = (TSingleton<ResultMgr>.getInstance.res_data == null) ? 0 : TSingleton<ResultMgr>.getInstance.res_data.friend.fp;
            if (fp <= 0) { return; }

            UIMgr.create2DAsync("Cmn_Belt", Global.ANCHOR.C, Global.LAYER.N, OnFpDisp, this);
        }

        /// <summary>
        /// FP表示ウィンドウの作成.
        /// </summary>
        private void OnFpDisp(GameObject window)
        {
            if (window == null) { return; }
            var script = window.GetComponent<ui.cmn.CmnBeltWindow>();
            // A created object without CmnBeltWindow is destroyed instead of being left on screen.
            if (script == null) { Destroy(window); return; }
            window.transform.localPosition = new Vector3(0f, 0f, -1f);

			// FP is read again in the callback and inserted into a string-table format for the
			// belt text.
			var fp = (TSingleton<ResultMgr>.getInstance.res_data == null) ? 0 : TSingleton<ResultMgr>.getInstance.res_data.friend.fp;
            var text = string.Format(StrTable.getString(212, 10, 10), fp);
            script.SetText(text);
            // The belt removes itself when its animation ends, so this window keeps no reference
            // to it.
            script.deletedWithAnimationEnd = true;
		}

        /// <summary>
        /// リクエストを行う.
        /// </summary>
        private void FriendRequest()
        {
            if (m_member != null && 0 < m_member.Length)
            {
                // Fixed-size array filled in member order. The player's own entry sends 0, and
                // unused slots stay 0.
                int[] userid_list = new int[Const.FRIEND_REQUEST_TOGETHER_MAX];

                for (int i = 0, j = 0; i < m_member.Length; ++i)
                {
                    if (m_member[i].user_info != null)
                    {
						userid_list[j++] = m_member[i].is_player ? 0 : m_member[i].user_info.userid;
                    }
                }

                // 閉じる
                m_is_close_forc = true;

                // In the completion callback, each member refreshes its request status.
                ServiceLocator<FriendMgr>.Instance.FriendRequestSend(userid_list, delegate ()
                {
                    foreach (Member member in m_member)
                    {
                        member.SetFriendRequestStatus();
                    }
                });
            }

            // Runs whether or not any request was built.
            InvalidFriendRequestBtn();
        }


		/// <summary>
		/// リクエストボタンを押せないように.
		/// </summary>
		private void InvalidFriendRequestBtn()
		{
			// A grey of 117/255, about 0.46 per channel, tweened over 0.1 seconds.
			float color_value = 117f / 255f;
			TweenColor.Begin(m_post_btn, 0.1f, new Color(color_value, color_value, color_value, 1f));
			// Clicks are blocked by the collider on the button's parent, and when the parent has
			// none only the color changes.
			BoxCollider box_collider = m_post_btn.transform.parent.GetComponent<BoxCollider>();
			if( box_collider != null )
			{
				box_collider.enabled = false;
			}
		}

        /// <summary>
        /// ウィンドウを閉じる.
        /// </summary>
        private void onClickClose()
        {
            Close();
        }

        /// <summary>
        /// 一斉送信ボタンのクリックハンドラ.
        /// </summary>
        private void onClickBulkPost()
        {
            FriendRequest();
        }

        /// <summary>
        /// フレンドウィンドウを閉じた.
        /// </summary>
        private void onCloseFriendWindow()
        {
            // Recounts request status first, so requests sent from the friend window can also
            // force this window shut.
            Run();
            if (m_is_close_forc)
            {
                Close();
            }
        }

        private void notifyBack()
        {
            Close();
        }
    }
}
