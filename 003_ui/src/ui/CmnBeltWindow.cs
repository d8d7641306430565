/*
 * A banner that shows one line of text and reports when its animation stops. While the animation
 * plays, the close flag is cleared. On the first frame after it stops, onCloseFunc fires once, and
 * the object destroys itself if deletedWithAnimationEnd was set. It also destroys itself when the
 * scene manager starts a scene change, and it removes that subscription in OnDestroy.
 */
using UnityEngine;
using System;

namespace ui {
	namespace cmn {
		public class CmnBeltWindow : INSMonoBehaviour {
			[SerializeField] private UILabel bodyText;
			bool _deletedWithAnimationEnd;
			public bool deletedWithAnimationEnd {
				// Only the setter is public; the flag is read inside Update.
				private get { return this._deletedWithAnimationEnd; }
				set { this._deletedWithAnimationEnd = value; }
			}
			public event Action onCloseFunc;
			public event Action onDestroyFunc;
			bool _closeNotified;


			#region MonoBehaviour
			void Awake() {
				TSingleton<scene.SimpleSceneMgr>.Instance.rendition_start_callback += OnSceneChange;
			}

			override protected void OnDestroy() {
				TSingleton<scene.SimpleSceneMgr>.Instance.rendition_start_callback -= OnSceneChange;

				// Fires on every destroy path: animation end, scene change, or an outside Destroy.
				if(this.onDestroyFunc != null) { this.onDestroyFunc(); }

				base.OnDestroy();
			}

			void Update() {
				if(!this.gameObject.animation.isPlaying) {
					// This runs on every frame once the animation stops; onCloseFunc is
					// reported only once per animation run.
					if(!this._closeNotified) {
						this._closeNotified = true;
						if(this.onCloseFunc != null) { this.onCloseFunc(); }
					}

					if(this.deletedWithAnimationEnd) {
						UnityEngine.Object.Destroy(this.gameObject);
					}
				} else {
					this._closeNotified = false;
				}
			}
			#endregion // MonoBehaviour

			#region public
			public void SetText(string text) {
				this.bodyText.text = text;
			}
			#endregion // public

			#region protected
			protected void OnSceneChange() {
				UnityEngine.Object.Destroy(this.gameObject);
			}
			#endregion // protected
		} // CmnBeltWindow
	} // namespace cmn
} // namespace ui
