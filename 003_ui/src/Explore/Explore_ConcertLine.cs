/*
 * Fades a line object in on Start and, once CallEnd is called, fades it out and destroys its
 * GameObject. Awake maps the _in and _out clips by substring match on the first Animation found on
 * this object or its children. Update waits for that animation to stop, then runs the pending
 * callback once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Explore
{
	public class Explore_ConcertLine : INSMonoBehaviour
	{
		/// <summary>
		/// アニメーションタイプの設定
		/// </summary>
		private enum ANIMATION_TYPE{
			/// <summary>
			/// Enum names serve as substrings of clip names, e.g. a clip "line_in" matches _in.
			/// </summary>
			_in,
			_out,
			none
		};

		//プロパティー
		protected Animation alpha_animation
		{
			get { 
				if(m_alpha_animation == null){
					// GetComponentInChildren also checks this object itself.
					m_alpha_animation = GetComponentInChildren<Animation>();
				}
				return m_alpha_animation;
			}
		}
		
		/// <summary>
		/// 終了コール
		/// </summary>
		public void CallEnd()
		{
			// The destroy callback is armed even when the _out clip is missing; with nothing
			// playing, Update then destroys the object on the next frame.
			ChangeAnimation(ANIMATION_TYPE._out);
			animend_callback = EndCallback;
			return;
		}
		
		//初期化
		private void Awake()
		{
			//アニメーションの名前取得作業
			if(alpha_animation != null){
				foreach(AnimationState ani in m_alpha_animation){
					for(ANIMATION_TYPE i = ANIMATION_TYPE._in; i < ANIMATION_TYPE.none; i++){
						// Once a key is filled, later clips are not checked for it, so the first
						// match wins.
						if(animationList.ContainsKey(i)){
							continue;
						}
						if (ani.name.Contains(i.ToString())){
							animationList.Add(i, ani.name);
						}
					}
				}
			}
			animend_callback = null;
			return;
		}
		
		void Start ()
		{
			//開始演出
			ChangeAnimation(ANIMATION_TYPE._in);
		}
		
		void Update ()
		{
			//アニメーション再生終了待ち
			if(animend_callback != null){
				//アニメーションが指定されていない場合もしくは再生されていない場合はここでコール
				if(alpha_animation != null && m_alpha_animation.isPlaying == true){
					return;
				}
				// Invoked before clearing; Destroy takes effect at the end of the frame, so the
				// clearing line still runs.
				animend_callback();
				animend_callback = null;
			}
			return;
		}
		
		/// <summary>
		/// 終了時コールバック処理
		/// </summary>
		private void EndCallback()
		{
			//removeする
			GameObject.Destroy(gameObject);
		}
		
		/// <summary>
		/// アニメーション変更
		/// </summary>
		/// <returns>true=切り替え成功 false=切り替え失敗</returns>
		/// <param name="anim">アニメーション種別</param>
		private bool ChangeAnimation(ANIMATION_TYPE anim){
			if(alpha_animation == null){
				//animationがnullなので処理しない
				return false;
			}

			if(!animationList.ContainsKey(anim)){
				//リストにある対応表からanimを参照
				return false;
			}

			if(alpha_animation.GetClip(animationList[anim]) == null){
				//アニメーションクリップを指定したデータから指定した名前と一致するアニメーションクリップを返す
				return false;
			}
			// Stop before Play cuts off a fade still running.
			alpha_animation.Stop();
			alpha_animation.Play(animationList[anim]);
			return true;
		}
		
		//アルファアニメーション変数
		private Animation m_alpha_animation = null;
		private Dictionary<ANIMATION_TYPE, string> animationList = new Dictionary<ANIMATION_TYPE, string>();	//アニメーションリストの対応表。this.m_alpha_animationから取得する
		private System.Action animend_callback;									//アニメーション終了時のコールバック
		
	}
}
