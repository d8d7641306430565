/*
 * Shows an event mark, replays its default animation from the start, and hides the object when
 * playback ends. Update polls the Animation each frame while a callback is armed and runs it once.
 */
using UnityEngine;

namespace Explore
{
	public class Explore_EventMark : INSMonoBehaviour
	{
		//初期化
		void Awake ()
		{
			animend_callback = null;
			return;
		}
		
		//更新
		void Update ()
		{
			//アニメーション再生終了待ち
			if(animend_callback != null){
				//アニメーションが指定されていない場合もしくは再生されていない場合はここでコール
				if(animation != null && animation.isPlaying == true){
					return;
				}
				// With no Animation component this runs on the first Update after being armed.
				animend_callback();
				animend_callback = null;
			}
			return;
		}
		
		/// <summary>
		/// アクティヴ設定
		/// </summary>
		/// <param name="is_active">表示するか</param>
		public void SetActive(bool is_active)
		{
			this.gameObject.SetActive(is_active);
		}
		
		/// <summary>
		/// アニメーションを開始する
		/// </summary>
		/// <returns>true=再生開始成功 false=再生開始失敗</returns>
		public bool CallAnimation()
		{
			if(animation == null)
			{
				//animationがnullなので処理しない
				return false;
			}
			
			SetActive(true);
			animation.Stop();
			// Play with no name plays the default clip; Stop first restarts it from the beginning.
			animation.Play();
			// Armed after Play, so the next Update sees isPlaying true and waits.
			animend_callback = EndCallback;
			
			return true;
		}
		
		private void EndCallback()
		{
			SetActive(false);	//非表示にする
		}
		
		private System.Action animend_callback;				//アニメーション終了時のコールバック
	}
}
