/*
 * Plays the exploration camera's Animation by enum key, plays the matching clip on a child filter,
 * and shows or hides a child fade object. On first access, clip names are mapped to enum values by
 * substring match, so ChangeAnimation looks up a name instead of taking one. A single static
 * instance is set in Awake and cleared in OnDestroy only if it still points at this object. A
 * callback passed to ChangeAnimation runs once: either when Update sees the camera animation
 * stopped, or when StopAnimation is called, whichever comes first.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Explore
{
	/// <summary>
	/// 探索:カメラ演出
	/// </summary>
	public class Explore_Camera : INSMonoBehaviour
	{
		private const string fade_name = "black";
		private const string link_filter_name = "link_filter";

        //READ ONLYしたいですが、システムがシーンを読み込む度にせってした情報を破棄し、再度アンカーを取得するため、うまくいかないです
        private static Explore_Camera m_instance = null;

        /// <summary>
        /// Null before any Awake has run and after the registered instance is destroyed; a later
        /// Awake replaces the earlier instance.
        /// </summary>
        public static Explore_Camera instance
        {
            get { return m_instance; }
        }

        //プロパティー
        protected Animation camera_animation
        {
            get
            {
                if (m_camera_animation == null)
                {
                    // The legacy shortcut is tried first, with GetComponent as a second route when
                    // it yields null.
                    m_camera_animation = gameObject.animation;
                    if (m_camera_animation == null)
                    {
                        m_camera_animation = gameObject.GetComponent<Animation>();
                    }
                    // animList is filled here, on the first access that finds a component; while
                    // none is found, every access repeats the lookup and the list stays empty.
                    SettingAnimationList();
                }
                return m_camera_animation;
            }
        }

        //アニメーションが終わったかどうか
        public bool animation_end
        {
            get
            {
                return m_animation_end;
            }
        }

        //フェード
        public GameObject fade
        {
            get
            {
                if (m_fade == null)
                {
                    // FindChild looks only at direct children, by exact name.
                    Transform ch = gameObject.transform.FindChild(fade_name);
                    if (ch != null)
                    {
                        m_fade = ch.gameObject;
                    }
                }
                return m_fade;
            }
        }

        //フィルター
        public Animation filter_animation
        {	get{
				if(m_filter_animation == null){
					Transform ch = gameObject.transform.FindChild(link_filter_name);
					if(ch != null){
						// Takes the first Animation on the link_filter child or its descendants;
						// the name map is built from that component.
						m_filter_animation = ch.GetComponentInChildren<Animation>();
					}
					SettingFilterAnimationList();
				}
				return m_filter_animation;
			}
		}
		private Dictionary<EXPLORE_CAMERA_ANIM, string> animList = new Dictionary<EXPLORE_CAMERA_ANIM, string>();		//アニメーションリストの対応表。this.m_camera_animationから取得する
		private Dictionary<EXPLORE_CAMERA_ANIM, string> filterAnimList = new Dictionary<EXPLORE_CAMERA_ANIM, string>();	//フィルターアニメーションリストの対応表。this.m_filter_animationから取得する
		//---------------------------------

		//初期化
		private void Awake()
		{
			// m_animation_end starts true, so "not animating" is reported before the first
			// ChangeAnimation.
			end_callback = null;
			m_animation_end = true;
			now_anim = EXPLORE_CAMERA_ANIM.none;

            //インスタンスセット
            m_instance = this;
        }

		//更新
		private void Update()
		{
			// Polling happens only while a callback is pending; after a ChangeAnimation with a
			// null callback, animation_end stays false until StopAnimation or the next
			// ChangeAnimation.
			if(end_callback != null){
				//アニメーション終了待ち
				if(camera_animation != null && camera_animation.isPlaying == true){
					return;
				}
				// If no Animation component exists, the pending callback fires on the next frame.
				CalcEndCallback();
			}
		}

        //消滅直前
        override protected void OnDestroy()
        {
            //インスタンス削除
            if (m_instance == this)
            {
                m_instance = null;
            }
            base.OnDestroy();
        }

        /// <summary>
        /// 終了コールバック
        /// </summary>
        private void CalcEndCallback()
		{
			m_animation_end = true;
			//終了コールバック処理有
			if(end_callback != null){
				// The field is cleared before the call, so a callback that starts another
				// animation can store its own callback without it being wiped afterwards.
				System.Action action = end_callback;
				end_callback = null;
				action();
			}
		}
		
		/// <summary>
		/// アニメーションの名前取得作業
		/// </summary>
		private void SettingAnimationList(){
			if(m_camera_animation != null){
				foreach(AnimationState ani in m_camera_animation){
					//アニメーションタイプ分ループ
					for(EXPLORE_CAMERA_ANIM i = EXPLORE_CAMERA_ANIM.fld; i < EXPLORE_CAMERA_ANIM.none; i++){
						// The first matching clip per key wins, in the component's enumeration
						// order, and one clip can fill several keys if its name contains several
						// enum names.
						if (ani.name.Contains(i.ToString()) && !animList.ContainsKey(i)){
							animList.Add(i, ani.name);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// フィルターアニメーションの名前取得作業
		/// </summary>
		private void SettingFilterAnimationList(){
			if(m_filter_animation != null){
				foreach(AnimationState ani in m_filter_animation){
					//アニメーションタイプ分ループ
					for(EXPLORE_CAMERA_ANIM i = EXPLORE_CAMERA_ANIM.fld; i < EXPLORE_CAMERA_ANIM.none; i++){
						if (ani.name.Contains(i.ToString()) && !filterAnimList.ContainsKey(i)){
							filterAnimList.Add(i, ani.name);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// アニメーション変更
		/// </summary>
		/// <returns>true=切り替え成功 false=切り替え失敗</returns>
		/// <param name="anim">Camera animation.</param>
		public bool ChangeAnimation(EXPLORE_CAMERA_ANIM anim){
			return ChangeAnimation(anim, null);
		}

		public bool ChangeAnimation(EXPLORE_CAMERA_ANIM anim, System.Action callback)
		{
			if(camera_animation == null)
			{
				//animationがnullなので処理しない
				return false;
			}
			if(!animList.ContainsKey(anim))
			{
				//リストにある対応表からanimを参照
				return false;
			}
			// Each failed check returns false before anything is stopped, so the running animation
			// and its callback are left untouched.
			string m_anim = animList[anim];
			if(m_camera_animation.GetClip(m_anim) == null)
			{
				//アニメーションクリップを指定したデータから指定した名前と一致するアニメーションクリップを返す
				return false;
			}
			// Fires the previous callback, even though its animation was cut short, before the new
			// one is stored below.
			StopAnimation();
			if(!m_camera_animation.Play(m_anim))
			{
				return false;
			}
			// The filter is optional; a missing filter component, key or clip never changes the
			// return value.
			if(filter_animation != null && filterAnimList.ContainsKey(anim) && filter_animation.GetClip(filterAnimList[anim]) != null)
			{
				filter_animation.Stop();
				filter_animation.Play(filterAnimList[anim]);
			}

			// The callback is stored only on success; on any false return it is dropped and never
			// called.
			end_callback = callback;
			now_anim = anim;
			m_animation_end = false;
			return true;
		}
		
		/// <summary>
		/// アニメーション停止
		/// </summary>
		public void StopAnimation()
		{
			// With no Animation component nothing is stopped and no pending callback fires.
			if(camera_animation != null){
				camera_animation.Stop();
				CalcEndCallback();
			}
		}
		
		/// <summary>
		/// フェード設定
		/// </summary>
		/// <returns>true:成功 falseで失敗</returns>
		/// <param name="is_active">表示するか</param>
		public bool SetActiveFade(bool is_active)
		{
			// False when no direct child named "black" exists.
			if(fade == null){
				return false;
			}
			fade.SetActive(is_active);
			return true;
		}
		
		//カメラアニメーション変数
		private Animation m_camera_animation = null;
		/// <summary>
		/// Updated only by a successful ChangeAnimation and not reset when playback ends.
		/// </summary>
		public EXPLORE_CAMERA_ANIM now_anim;
		private bool m_animation_end;
		System.Action end_callback;
		
		//フェードのブラックアウトアニメーション変数
		private GameObject m_fade = null;

		//フィルター変数
		private Animation m_filter_animation = null;
	}
}
