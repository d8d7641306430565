/*
 * Queues speaker messages and reveals the first one character by character while the window is
 * open. open and close move through NONE, WAIT_OPEN, IDLE and WAIT_CLOSE. When a subclass names an
 * animation, Update waits for it to stop before finishing the transition; otherwise the transition
 * finishes at once. While IDLE, each frame reveals characters at a fixed rate, shows bracketed
 * runs whole, and shows the next icon once the text is complete. A click on the window object
 * first completes the current text, then drops it and loads the next message, closing when the
 * queue empties if auto-close is on.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using LitJson;
using UnityEngine;

namespace ui.common {
    /// <summary>
    /// メッセージウィンドウ基底
    /// </summary>
    public class MessageWindowBase : INSMonoBehaviour {
        /// <summary>
        /// One queued entry. A null name keeps the current speaker label, and a voice id of 0 or
        /// less plays no voice.
        /// </summary>
        public class MsgData {
            public string name;
            public string msg;
            public int voice_id;

            public MsgData( string name, string msg, int voice_id ) {
                this.name = name;
                this.msg = msg;
                this.voice_id = voice_id;
            }
        }

        /// <summary>
        /// NONE is hidden, WAIT_OPEN and WAIT_CLOSE wait for an animation to stop, and IDLE is open
        /// and revealing text.
        /// </summary>
        protected enum STATE {
            NONE,
            IDLE,
            WAIT_OPEN,
            WAIT_CLOSE,
        }
        
        //! 表示スピード
        private const float MSG_SPEED = ((float)2/ (float)3)/16; // 0.041666668f

        protected bool m_is_open;
        protected bool m_is_autoclose = true;  //!< クリックで閉じるかどうか
        protected STATE m_state;
        /// <summary>
        /// Index 0 is the message on screen. It stays in the list until _next removes it.
        /// </summary>
        protected List<MsgData> m_msg_list = new List<MsgData>();

        [SerializeField]
        protected GameObject m_wnd_obj = null;              //!< ウィンドウオブジェクト
        [SerializeField]
        protected GameObject m_next_icon_obj = null;        //!< 次へアイコンオブジェクト
        [SerializeField]
        protected UILabel m_name_lbl = null;                //!< 名前ラベル
        [SerializeField]
        protected UILabel m_msg_lbl = null;                 //!< メッセージラベル

        protected MsgData m_msg = null;             //!< 再生中のメッセージ
        protected int m_msg_idx;                    //!< メッセージ位置
        protected SoundData2D m_msg_voice = null;   //!< 音声
        protected float m_msg_time;                 //!< タイマー

        public bool is_open => m_is_open;

        /// <summary>
        /// True only when the window is not open and its GameObject is inactive. During WAIT_OPEN
        /// the object is already active, so it does not count as hidden.
        /// </summary>
        public bool is_hide => !(is_open || gameObject.activeSelf);

        public bool is_autoclose {
            get => m_is_autoclose;
            set => m_is_autoclose = value;
        }

        public bool is_idle => (m_state == STATE.IDLE);

        //----------------------------------------
        // public
        //----------------------------------------
        /// <summary>
        /// 非表示でゲームスタート (animationを使う場合、よばれないでほしい)
        /// </summary>
        protected void Awake() {
            _init();
        }

        /// <summary>
        /// 更新
        /// </summary>
        protected void Update() {
            switch ( m_state ) {
            case STATE.IDLE:
                _updateIdle();
                break;

            case STATE.WAIT_OPEN:
                // The waiting states end only on the first frame an animation component exists and
                // is no longer playing.
                if ( (animation != null) && !animation.isPlaying ) {
                    _open_fin();
                }
                break;

            case STATE.WAIT_CLOSE:
                if ( (animation != null) && !animation.isPlaying ) {
                    _close_fin();
                }
                break;
            }
        }

        protected override void OnDestroy() {
            _clear();
            base.OnDestroy();
        }

        /// <summary>
        /// 開く
        /// </summary>
        public void open() {
            // Opening again while opening does nothing. Opening during a close cuts the close
            // short, which hides the window and clears the queue, then opens afresh.
            if ( m_state == STATE.WAIT_OPEN ) {
                return;
            }
            else if ( m_state == STATE.WAIT_CLOSE ) {
                if ( animation != null ) {
                    animation.Stop();
                }
                _close_fin();
            }

            if ( is_open ) {
                return;
            }
            
            m_state = STATE.WAIT_OPEN;
            // The object is activated before _set loads the first queued message and before the
            // open animation starts.
            gameObject.SetActive( true );

            _set();
            openAnimation();
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        public void close() {
            if ( m_state == STATE.WAIT_CLOSE ) {
                return;
            }
            else if ( m_state == STATE.WAIT_OPEN ) {
                if ( animation != null ) {
                    animation.Stop();
                }
                _open_fin();
            }

            if ( !is_open ) {
                return;
            }
            m_state = STATE.WAIT_CLOSE;
            closeAnimation();
        }

        /// <summary>
        /// テキストセット
        /// </summary>
        /// <param name="name">セットする名前</param>
        public void setName( string name ) {
            if ( m_name_lbl == null ) {
                return;
            }
            m_name_lbl.text = name;
        }

        /// <summary>
        /// メッセージセット
        /// </summary>
        /// <param name="msg">生文字列</param>
        public void setMsg( string msg ) {
            setMsg( msg, 0, null );
        }

        /// <summary>
        /// リストにメッセージセット
        /// </summary>
        /// <param name="msg">メッセージ</param>
        /// <param name="voice_id">ボイスID</param>
        /// <param name="name">スピーカー名</param>
        public void setMsg( string msg, int voice_id, string name ) {
            // Checked before the add, so only a message added to an empty queue is loaded at once,
            // and only when the window is not hidden. Later entries wait for _next; entries added
            // while hidden wait for open.
            var st = isMsgEmpty();
            m_msg_list.Add( new MsgData( name, msg, voice_id ) );
            if ( !is_hide ) {
                if ( st ) {
                    _set();
                }
            }
        }


        public void setEnableUIEvent( bool b ) {
            // Enables or disables the window object's collider, which receives the click set up in
            // _init. Without a collider nothing changes.
            var col = m_wnd_obj.collider;
            if ( col == null ) {
                return;
            }
            col.enabled = b;
        }

        /// <summary>
        /// リストの中身はからか？
        /// </summary>
        /// <returns>isNotEmpty(True:空 false:なにかあった)</returns>
        public bool isMsgEmpty() {
            return (m_msg_list.Count <= 0);
        }

        /// <summary>
        /// メッセージ表示完了したか?
        /// </summary>
        /// <returns>表示完了したか?</returns>
        public bool isMsgDispEnd() {
            if ( m_msg == null ) {
                return true;
            }
            // Complete once the reveal index reaches the text length. No current message also
            // counts as complete.
            return ( m_msg_idx >= m_msg.msg.Length );
        }

        public bool isMsgVoiceEnd() {
            if ( m_msg_voice == null ) {
                return true;
            }
            return m_msg_voice.isEnd();
        }

        /// <summary>
        /// ウェイトか？
        /// </summary>
        /// <returns>ウェイト中</returns>
        public virtual bool isWait() {
            // With auto-close the caller waits until the window is hidden again; without it, until
            // the queue is drained.
            if ( is_autoclose ) {
                return !is_hide;
            } else {
                return !isMsgEmpty();
            }
        }

        /// <summary>
        /// タッチ
        /// </summary>
        public virtual void onClick() {
            // The first click shows the rest of the text, and a click on finished text advances.
            if ( !isMsgDispEnd() ) {
                _skip();
            } else {
                _next();
            }
        }

        //----------------------------------------
        // protected
        //----------------------------------------
        protected virtual void openAnimation() {
            if ( animation != null ) {
                animation.Stop();
            }

            // With the default empty name, the open finishes within this call, moving straight to
            // IDLE.
            if ( !string.IsNullOrEmpty( getOpenAnimName() ) ) {
                if ( animation != null ) {
                    animation.Play( getOpenAnimName() );
                }
            } else {
                _open_fin();
            }
        }
        
        protected virtual void closeAnimation() {
            if ( animation != null ) {
                animation.Stop();
            }

            // With the default empty name, the close finishes within this call, hiding and
            // clearing the window.
            if ( !string.IsNullOrEmpty( getCloseAnimName() ) ) {
                if ( animation != null ) {
                    animation.Play( getCloseAnimName() );
                }
            } else {
                _close_fin();
            }
        }

        protected virtual string getOpenAnimName() => string.Empty;
        protected virtual string getCloseAnimName() => string.Empty;

        /// <summary>
        /// 初期化
        /// </summary>
        protected virtual void _init() {
            m_is_open = false;
            m_is_autoclose = true;
            m_state = STATE.NONE;

            _clear();
            // The window starts hidden. The click message on the window object calls onClick on
            // this component.
            gameObject.SetActive( false );

            if ( m_wnd_obj != null ) {
                var msg = m_wnd_obj.AddComponent< UIButtonMessage >();
                msg.target = gameObject;
                msg.trigger = UIButtonMessage.Trigger.OnClick;
                msg.functionName = "onClick";
            }
        }

        /// <summary>
        /// Empties the queue and the current message, blanks both labels, and releases any voice
        /// still playing.
        /// </summary>
        protected virtual void _clear() {
            if ( m_name_lbl != null ) {
                m_name_lbl.text = string.Empty;
            }

            m_msg_list.Clear();

            m_msg_idx = 0;
            m_msg = null;
            m_msg_lbl.text = string.Empty;
            
            if ( !isMsgVoiceEnd() ) {
                m_msg_voice.release();
            }
            m_msg_voice = null;
        }
        
        /// <summary>
        /// 更新
        /// </summary>
        protected virtual void _updateIdle() {
            _put();
        }

        protected virtual void _open_fin() {
            m_is_open = true;
            m_state = STATE.IDLE;
        }

        /// <summary>
        /// Clearing here discards queued messages, so messages needed on a later open must be set
        /// again.
        /// </summary>
        protected virtual void _close_fin() {
            gameObject.SetActive( false );
            m_is_open = false;
            m_state = STATE.NONE;
            _clear();
        }

        /// <summary>
        /// 先頭をセットして終了
        /// </summary>
        protected virtual void _set() {
            // 中から先頭をとる
            m_msg = isMsgEmpty() ? null : m_msg_list[ 0 ];

            // データを反映
            if ( m_msg != null ) {
                // A null name leaves the previous speaker label unchanged.
                if ( m_msg.name != null ) {
                    setName( m_msg.name );
                }
            }

            // The reveal restarts from the first character. The next icon shows at once only when
            // there is no message or its text is empty.
            m_msg_idx = 0;
                m_msg_time = 0;
                if ( m_msg_lbl != null ) {
                m_msg_lbl.text = string.Empty;
            }
            
            if ( m_next_icon_obj != null ) {
                m_next_icon_obj.SetActive( isMsgDispEnd() );
            }
            
            // Any voice from the previous message is released before the new one starts.
            if ( !isMsgVoiceEnd() ) {
                m_msg_voice.release();
            }
            m_msg_voice = null;
            if (m_msg != null && m_msg.voice_id > 0) { // 0は鳴らさない
                m_msg_voice = Sound.onShotVoice(m_msg.voice_id);
            }
        }

        /// <summary>
        /// 一文字ずつ突っ込む
        /// </summary>
        protected void _put() {
            if ( isMsgDispEnd() ) {
                return;
            }

            int dt = 0;
            // Time accumulates across frames. Each full MSG_SPEED interval reveals one character,
            // and the remainder carries over. Example: deltaTime 0.1 with nothing carried reveals
            // 2 characters and leaves about 0.0167.
            m_msg_time += Time.deltaTime;
            while ( m_msg_time > MSG_SPEED ) {
                m_msg_time -= MSG_SPEED;
                m_msg_idx++;
                dt++;
            }

            if ( !isMsgDispEnd() ) {
                // Looks back over the characters revealed this frame, plus the one at the new
                // index, for '['. If one is found, the index jumps past the next ']' so the
                // bracketed text appears at once. Example: with "ab[x]c" and the index landing on
                // 2, the index moves to 5. If there is no closing ']', the index is unchanged.
                int chk_idx = m_msg_idx;
                bool is_find = false;
                for ( int i = 0; i < dt + 1; i++ ) {
                    if ( m_msg.msg[ chk_idx - i ] == '[' ) {
                        is_find = true;
                        chk_idx -= i;
                        break;
                    }
                }
                if ( is_find ) {
                    chk_idx++;
                    while ( chk_idx < m_msg.msg.Length ) {
                        if ( m_msg.msg[ chk_idx ] == ']' ) {
                            chk_idx++;
                            m_msg_idx = chk_idx;
                            break;
                        }
                        chk_idx++;
                    }
                }
            }

            // The index can overshoot the length in the timing loop, so past the end it is clamped
            // and the full text is shown.
            if ( !isMsgDispEnd() ) {
                m_msg_lbl.text = m_msg.msg.Substring( 0, m_msg_idx );
            } else {
                m_msg_idx = m_msg.msg.Length;
                m_msg_lbl.text = m_msg.msg;
                
                if ( m_next_icon_obj != null ) {
                    if ( !m_next_icon_obj.activeSelf ) {
                        m_next_icon_obj.SetActive( true );
                    }
                }
            }
        }

        /// <summary>
        /// スピードの早送り (位置はかえない)
        /// </summary>
        protected void _skip() {
            if ( isMsgDispEnd() ) {
                return;
            }

            // Setting the index to the length makes isMsgDispEnd true, so the next click advances
            // instead of skipping.
            m_msg_idx = m_msg.msg.Length;
            m_msg_lbl.text = m_msg.msg;

            if ( m_next_icon_obj != null ) {
                if ( !m_next_icon_obj.activeSelf ) {
                    m_next_icon_obj.SetActive( true );
                }
            }
        }

        /// <summary>
        /// 次のメッセージに
        /// </summary>
        protected void _next() {
            // Removes the shown entry. If more remain, the next one is loaded; otherwise the
            // window closes when auto-close is on, or keeps the finished text on screen.
            if ( isMsgEmpty() ) {
                return;
            }

            // 今のやつを落とす
            m_msg_list.RemoveAt( 0 );

            if ( !isMsgEmpty() ) {
                // 先頭をセット
                _set();
            } else {
                if ( m_is_autoclose ) {
                    close();
                }
            }
        }
    }
}
