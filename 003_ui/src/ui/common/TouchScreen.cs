/*
 * A tap-to-dismiss overlay run as a small state machine: Update calls the handler for the current
 * state, stepping Hide, In, Show, Out and then back to Hide or, with is_auto_delete set,
 * destroying the object. show and close jump into In or Out and start the matching animation, and
 * those states wait until the animation stops. While shown, a press starts the out transition
 * unless is_self_close is false. The object also destroys itself when the scene manager signals a
 * scene transition.
 */
using UnityEngine;
using System.Collections.Generic;
using scene;

namespace ui.common{
	/// <summary>
	/// タッチパネル.
	/// </summary>
	public class TouchScreen : INSMonoBehaviour{
	
		enum ANIMATION_TYPE{
			In,
			Out
		}

		private enum UPDATE_TYPE{
			Hide,
			In,
			Show,
			Out,
			None
		}

		private UPDATE_TYPE update_type = UPDATE_TYPE.None;

		/// <summary>
		/// Handlers per state; None has no entry, so nothing runs until Start moves to Hide.
		/// </summary>
		private Dictionary<UPDATE_TYPE, System.Action> updateFunctions = new Dictionary<UPDATE_TYPE, System.Action>();
		private Dictionary<ANIMATION_TYPE, string> animationList = new Dictionary<ANIMATION_TYPE, string>();

		[SerializeField]
		private UnityEngine.GameObject m_touch_screen_ui = null;			//タッチパネルのUI.
		public GameObject touch_screen_ui
		{
			get { return m_touch_screen_ui; }
		}

		private bool m_is_touch_screen;
		public bool is_touch_screen
		{
			get{ return m_is_touch_screen; }
		}

		private Animation m_touch_screen_anim;
		public Animation touch_screen_anim
		{
			get
			{
				// On first access, each clip is filed under In or Out when its name contains that
				// word; the first match per type wins.
				if( m_touch_screen_anim == null ){
					m_touch_screen_anim = this.animation;
					if( m_touch_screen_anim != null ){
						foreach(AnimationState item in m_touch_screen_anim){
							for(ANIMATION_TYPE anim_type = ANIMATION_TYPE.In; anim_type<=ANIMATION_TYPE.Out; ++anim_type){
								if( item.name.Contains( anim_type.ToString() ) && !animationList.ContainsKey( anim_type ) ){
									animationList.Add( anim_type,  item.name);
									}
								}
							}
						}
					}

				return m_touch_screen_anim;
			}
		}
				
		private bool m_is_auto_delete;
		public bool is_auto_delete
		{
			get{ return m_is_auto_delete; }
			set{ m_is_auto_delete = value; }
		}

		private bool is_self_close_;
		public bool is_self_close{
			get{ return is_self_close_; }
			set{ is_self_close_ = value; }
		}

		//====================
		// 処理.
		//====================
		// 初期化.
		private void Awake() {
			updateFunctions.Add( UPDATE_TYPE.Hide, UpdateHide );
			updateFunctions.Add( UPDATE_TYPE.In, UpdateIn );
			updateFunctions.Add( UPDATE_TYPE.Show, UpdateShow );
			updateFunctions.Add( UPDATE_TYPE.Out, UpdateOut );
			
			this.update_type = UPDATE_TYPE.None;

			// 次のシーンに遷移したら破棄するイベントを登録.
			SimpleSceneMgr.Instance.rendition_start_callback += OnSceneChange;

			// 指定なければ通常通り自己破棄させる.
			is_self_close = true;
		}

		// 実行開始時初期化.
		void Start () {
			if( touch_screen_ui != null ){
				touch_screen_ui.SetActive(false);
			}

			this.ChangeUpdate( UPDATE_TYPE.Hide );
		}


		// 毎フレーム更新.
		private void Update(){
			if( updateFunctions.ContainsKey( update_type ) )
			{
				updateFunctions[update_type]();
			}
		}

		// 破棄時.
		protected override void OnDestroy()
		{
			// Removes the scene callback registered in Awake.
			SimpleSceneMgr.Instance.rendition_start_callback -= OnSceneChange;
			base.OnDestroy();
		}


		/// <summary>
		/// 表示用処理
		/// </summary>
		public void show(){
			// A repeat show while already shown is ignored; from any other state it restarts the
			// in transition.
			if( update_type == UPDATE_TYPE.Show ) {
				return;
			}

			m_is_touch_screen = true;
			
			if( touch_screen_ui != null ){
				touch_screen_ui.SetActive(true);
			}
			ChangeAnimation( ANIMATION_TYPE.In );

			this.ChangeUpdate( UPDATE_TYPE.In );
		}
		
		/// <summary>
		/// 閉じるためのメソッド
		/// </summary>
		public void close(){
			if( update_type == UPDATE_TYPE.Hide ){
				return;
			}

			m_is_touch_screen = false;
			ChangeAnimation( ANIMATION_TYPE.Out );

			this.ChangeUpdate( UPDATE_TYPE.Out );
		}


		/// <summary>
		/// 非表示時の処理
		/// </summary>
		private void UpdateHide(){
			// Leaves the hidden state only while the touch flag is set.
			if( is_touch_screen == false ){
				return;
			}

			// 表示に切り替える.
			if( touch_screen_ui != null ){
				touch_screen_ui.SetActive(true);
			}
			ChangeAnimation( ANIMATION_TYPE.In );

			this.ChangeUpdate( UPDATE_TYPE.In );
		}
		
		/// <summary>
		/// 表示中移行用の処理
		/// </summary>
		private void UpdateIn(){
			if( touch_screen_anim != null && touch_screen_anim.isPlaying ){
				return;
			}

			this.ChangeUpdate( UPDATE_TYPE.Show );
		}

		/// <summary>
		/// 表示中処理
		/// </summary>
		private void UpdateShow(){
			// 自己破棄しない場合はここで終了.
			if( is_self_close == false  ){
				return;
			}

			// A press clears the flag, so the check below starts the out animation in the same
			// frame.
			if( InputMgr.Instance.isPress() ) {
				m_is_touch_screen = false;

			}

			if( is_touch_screen == true ){
				return;
			}

			ChangeAnimation( ANIMATION_TYPE.Out );

			// 画面外に移動.
			this.ChangeUpdate( UPDATE_TYPE.Out );
		}
		
		/// <summary>
		/// 表示中から移行する際の処理
		/// </summary>
		private void UpdateOut(){
			if( touch_screen_anim != null && touch_screen_anim.isPlaying ) {
				return;
			}

			// Without auto delete the overlay is hidden and reused; with it the whole object is
			// removed.
			if (is_auto_delete == false) {

				if (touch_screen_ui != null) {
					touch_screen_ui.SetActive (false);
				}
				this.ChangeUpdate (UPDATE_TYPE.Hide);
			} else {
				// 自身を削除.
				Object.Destroy (this.gameObject);
				}
		}

		/// <summary>
		/// 現在の状態(モード)を変更する.
		/// </summary>
		private void ChangeUpdate( UPDATE_TYPE type ){
			if( this.update_type != type ){
				this.update_type = type;
			}

		}

		/// <summary>
		/// アニメーションデータの差し替え
		/// </summary>
		private bool ChangeAnimation( ANIMATION_TYPE anim ){
			// Returning false plays nothing, so In and Out find no animation playing and advance
			// on the next frame.
			if(touch_screen_anim == null){
				return false;
			}

			if( !animationList.ContainsKey( anim )){
				return false;
			}

			// The getter call above has filled this field and the clip list.
			if(m_touch_screen_anim.GetClip(animationList[anim])==null){
				return false;
			}

			m_touch_screen_anim.Play( animationList[ anim ] );
			return true;
		}

		// シーン遷移時に破棄.
		private void OnSceneChange()
		{
			Object.Destroy(this.gameObject);
		}
	}
}
