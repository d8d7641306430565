/*
 * Base class for explore actions, giving subclasses null-checked helpers that forward to the
 * Explore_StageAction scene singleton, Explore_Camera.instance, ExploreMgr and SoundMgr. When a
 * target is missing, each helper returns a neutral value (None, null, 0 or false) or does nothing
 * instead of throwing. The constructor calls the virtual Awake, so a subclass override runs before
 * the subclass's own constructor body and must not rely on fields that body sets. Init, Exec,
 * Exit, EventChangeAnimation and Awake are empty virtual hooks; this class never calls Init, Exec,
 * Exit or EventChangeAnimation itself.
 */
using System;

namespace Explore
{
	public class Explore_ActionBase
	{
        // オートラン中断時ないかの状態遷移にかける時間
        protected const float break_change_sec = 0.3f;

        /// <summary>
        /// スクリプト用ラベル
        /// </summary>
        public const string SCRIPT_LEADER_ID = "leader_id";   //先導者のID
        /// <summary>
        /// Keys used to look up event-script values; this class only defines the key strings and
        /// never reads them.
        /// </summary>
        public const string SCRIPT_LEADER_COMMENT = "leader_comment";    //「先導者名：」タグ後のテキスト
        public const string SCRIPT_EVENT_PREFAB = "event_prefab";    //イベントで出現させるオブジェクトの名前
        public const string SCRIPT_EVENT_ANIM = "event_anim";      //「アニメ名」
        public const string SCRIPT_EVENT_EFFECT = "event_effect";    //「エフェクト名:アンカーに置換が入っていない文字を付与」
        public const string SCRIPT_EVENT_ANCHER = "event_ancher";    //どこに配置するか
        public const string SCRIPT_EVENT_VOICE = "event_voice";     //「アニメーションの再生時間を元にして自動的になる予定」

        /// <summary>
        /// 構築処理
        /// </summary>
        public Explore_ActionBase()
        {
            // 初期処理
            Awake();
        }

        /// <summary>
        /// 前回の行動タイプ
        /// </summary>
        protected EXPLORE_STAGE_ACTION old_action_type
        {
            get
            {
                // Returns None when no stage-action singleton exists, which is indistinguishable
                // from a real None value.
                if (null != TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance)
                {
                    return TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance.old_action_type;
                }

                return EXPLORE_STAGE_ACTION.None;
            }
        }

        /// <summary>
        /// ライド時のアニメーション管理クラスを取得する
        /// </summary>
        protected AnimationRateControl animationRate
        {
            get
            {
                // Null means no stage action; ChangeRate checks this and reports false.
                if (null != TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance)
                {
                    return TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance.animationRate;
                }

                return null;
            }
        }

        /// <summary>
        /// イベントの数を取得する
        /// </summary>
        protected int eventCount
        {
            get
            {
                // Reads 0 without a stage action, and writes are dropped silently in that case, so
                // an increment does nothing.
                if (null != TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance)
                {
                    return TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance.eventCount;
                }

                return 0;
            }
            set
            {
                if (null != TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance)
                {
                    TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance.eventCount = value;
                }
            }
        }

        /// <summary>
        /// 発生中のイベント情報を取得する
        /// </summary>
        public proto.ExploreEventInfo eventInfo
        {
            get
            {
                // The only public accessor among these forwards; returns null when there is no
                // stage action.
                if (null != TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance)
                {
                    return TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance.eventInfo;
                }

                return null;
            }
        }

        /// <summary>
        /// イベント内容を取得する
        /// </summary>
        protected EXPLORE_EVENT_TYPE eventType
        {
            get
            {
                // NONE here can mean either no event or no stage action.
                if (null != TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance)
                {
                    return TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance.eventType;
                }

                return EXPLORE_EVENT_TYPE.NONE;
            }
        }

        /// <summary>
        /// 次のイベント内容を取得する
        /// </summary>
        protected EXPLORE_EVENT_TYPE nextEventType
        {
            get
            {
                // ChangeActionEventEnd uses this to decide whether the explore run ends or
                // continues.
                if (null != TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance)
                {
                    return TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance.nextEventType;
                }

                return EXPLORE_EVENT_TYPE.NONE;
            }
        }

        /// <summary>
        /// NPCメッセージウィンドウを取得する
        /// </summary>
        protected Explore_NPCMsgWindow npc_msgwindow
        {
            get
            {
                if (null != TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance)
                {
                    // Null without a stage action; callers must check it before use.
                    return TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance.npc_msgwindow;
                }

                return null;
            }
        }

        /// <summary>
        /// イベントマークを取得する
        /// </summary>
        protected Explore_EventMark event_mark
        {
            get
            {
                if (null != TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance)
                {
                    return TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance.event_mark;
                }

                return null;
            }
        }

        /// <summary>
        /// プレイヤーの走るスピードを変更する
        /// </summary>
        protected bool ChangeRate(float rate, float sec, System.Action callback = null)
        {
            // True only means the request was forwarded, not that the rate change finished; when
            // false, the callback is never invoked.
            if (null == animationRate)
            {
                return false;
            }

            animationRate.ChangeRate(rate, sec, callback);

            return true;
        }

        /// <summary>
        /// オートラン中断時のアニメーションスピード
        /// </summary>
        protected bool stopRandAnim(bool is_break)
        {
            // Example: is_break true brings the rate to 0 over 0.3 seconds; false stops it at once
            // with a duration of 0.
            return ChangeRate(0, is_break ? break_change_sec : 0, null);
        }

        /// <summary>
        /// 行動タイプを変更する
        /// </summary>
        protected bool ChangeAction(EXPLORE_STAGE_ACTION action)
        {
            // Returns false only when no stage action exists; the action change itself is not
            // checked.
            if (null == TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance)
            {
                return false;
            }

            TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance.ChangeAction(action);
            return true;
        }

        /// <summary>
        /// イベント終了後、次の行動タイプにする
        /// </summary>
        protected virtual bool ChangeActionEventEnd()
        {
            // Example: if nextEventType is NONE the action becomes End, otherwise Run. Subclasses
            // may override this to pick a different follow-up.
            if (EXPLORE_EVENT_TYPE.NONE == nextEventType)
            {
                return ChangeAction(EXPLORE_STAGE_ACTION.End);
            }

            return ChangeAction(EXPLORE_STAGE_ACTION.Run);
        }

		/// <summary>
		/// プレイヤーアニメーションを取得する
		/// </summary>
		protected ModelCmnAnimData.ANIMATION_TYPE GetPlayerAnimation()
		{
			// Returns none when no stage action exists.
			if (null == TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance)
			{
				return ModelCmnAnimData.ANIMATION_TYPE.none;
			}
			
			return TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance.GetPlayerAnimation();
		}
		
		/// <summary>
		/// プレイヤーアニメーションを変更する
		/// </summary>
		protected void ChangePlayerAnimation(ModelCmnAnimData.ANIMATION_TYPE anim, System.Action<bool> start_callback, System.Action callback=null, float fade_time=0f)
		{
			if (null == TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance)
			{
				// Without a stage action, start_callback still receives false, so a caller waiting
				// on it can go on; callback is never invoked on this path.
				if (null != start_callback)
				{
					start_callback(false);
				}

				return;
			}
			
			TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance.ChangePlayerAnimation(anim, start_callback, callback, fade_time);
		}

		/// <summary>
		/// プレイヤーアニメーションを止める
		/// </summary>
		protected void StopPlayerAnimation()
		{
			// Does nothing when no stage action exists.
			if (null == TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance)
			{
				return;
			}
			
			TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance.StopPlayerAnimation();
		}

        /// <summary>
        /// カメラアニメーションを取得する
        /// </summary>
        public EXPLORE_CAMERA_ANIM GetCameraAnimation()
        {
            // Reads the camera's current animation, or none if there is no camera instance.
            if (null == Explore_Camera.instance)
            {
                return EXPLORE_CAMERA_ANIM.none;
            }

            return  Explore_Camera.instance.now_anim;
        }

        /// <summary>
        /// カメラアニメーション変更
        /// </summary>
        protected bool ChangeCameraAnimation(EXPLORE_CAMERA_ANIM anim, System.Action callback = null)
        {
            if (null == Explore_Camera.instance)
            {
                return false;
            }

            // Returns the camera's own result, so false can mean either no camera or that the
            // camera refused the change.
            return Explore_Camera.instance.ChangeAnimation(anim, callback);
        }

        /// <summary>
        /// カメラのフェードをon/offする
        /// </summary>
        public bool SetActiveCameraFade(bool is_active)
        {
            if (null == Explore_Camera.instance)
            {
                return false;
            }

            // As with the animation change, false covers both a missing camera and the camera's
            // own refusal.
            return Explore_Camera.instance.SetActiveFade(is_active);
        }

        /// <summary>
        /// 報酬を加算する
        /// </summary>
        protected bool AddReward(proto.RewardInfo reward)
        {
            // ExploreMgr is fetched through the service locator; false means the reward was not
            // recorded.
            ExploreMgr explore = ServiceLocator<ExploreMgr>.Instance;
            if (null == explore)
            {
                return false;
            }

            explore.AddReward(reward);
            return true;
        }

        /// <summary>
        /// Explore_ActionのIN_OUTのオブジェクトのアクティブ状態を変更する
        /// </summary>
        protected void SetInOutActive(IN_OUT_TYPE type, bool is_active)
        {
            // Both in/out helpers do nothing without a stage action and report no result.
            if (null != TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance)
            {
                TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance.SetInOutActive(type, is_active);
            }
        }

        /// <summary>
        /// Explore_ActionのIN_OUTの状態を切り替える
        /// </summary>
        protected void ChangeInOut(IN_OUT_TYPE type, IN_OUT_ANIMATION anim)
        {
            if (null != TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance)
            {
                TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance.ChangeInOut(type, anim);
            }
        }

        /// <summary>
        /// タップ入力コールバックを設定する
        /// </summary>
        protected bool SetInputCallback(System.Action callback)
        {
            if (null == TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance)
            {
                return false;
            }

            // Assignment replaces any earlier input callback rather than adding to it; passing
            // null clears it.
            TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance.input_callback = callback;
            return true;
        }

        /// <summary>
        /// タッチコールバックを設定する
        /// </summary>
        protected bool SetTouchCallback(System.Action callback)
        {
            if (null == TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance)
            {
                return false;
            }

            // Replaces the previous touch callback in the same way; null clears it.
            TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance.touch_callback = callback;
            return true;
        }

        /// <summary>
        /// SEを再生する
        /// </summary>
        protected bool PlaySE(Sound.SE_ID id)
        {
            if (null == ServiceLocator<SoundMgr>.getInstance)
            {
                return false;
            }

            // Plays at volume 1.0; a null handle from playSE is reported as false.
            if (null == ServiceLocator<SoundMgr>.getInstance.playSE((int)id, 1.0f))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// アクションボイスを再生する
        /// </summary>
        protected bool PlayVoice(int id)
        {
            if (null == ServiceLocator<SoundMgr>.getInstance)
            {
                return false;
            }

            // Same pattern as PlaySE, with the voice id passed straight through at volume 1.0.
            if (null == ServiceLocator<SoundMgr>.getInstance.playVoice(id, 1.0f))
            {
                return false;
            }

            return true;
        }

		/// <summary>
		/// 初期処理
		/// </summary>
		protected virtual void Awake()
		{
		}

		/// <summary>
		/// 開始前処理
		/// </summary>
		public virtual void Init()
        {
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        public virtual void Exec()
        {
        }

        /// <summary>
        /// 終了前処理
        /// </summary>
        public virtual void Exit()
        {
        }

        /// <summary>
        /// カメラがアニメーションに切り替わったときに実行される
        /// </summary>
        public virtual void EventChangeAnimation()
        {
        }
    }
}
