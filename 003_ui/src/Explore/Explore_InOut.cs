/*
 * Plays In or Out animations on this object for allowed in/out types, showing the object at In and
 * hiding it once Out finishes. ChangeInOut rejects types missing from inoutEnbaleList, then
 * ChangeAnimation plays the clip that Awake mapped by substring match. Update waits for playback
 * to stop before running the pending hide.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Explore
{
	public class Explore_InOut : INSMonoBehaviour{
		
		//---------------------------------
		public IN_OUT_TYPE[] inoutEnbaleList = new IN_OUT_TYPE[]{		//探索中で使用する
			IN_OUT_TYPE.Explore
		};
		
		private Dictionary<IN_OUT_ANIMATION, string> animationList = new Dictionary<IN_OUT_ANIMATION, string>();	//アニメーションリストの対応表。this.animationから取得する

		//初期化
		void Awake ()
		{
			//アニメーションの名前取得作業
			if(animation != null){
				foreach(AnimationState ani in animation){
					// Covers the enum values from In up to, not including, None; the first
					// matching clip per key wins.
					for(IN_OUT_ANIMATION i = IN_OUT_ANIMATION.In; i < IN_OUT_ANIMATION.None; i++){
						if (ani.name.Contains(i.ToString()) && !animationList.ContainsKey(i)){
							animationList.Add(i, ani.name);
						}
					}
				}
			}
			update_action = null;
			return;
		}

		//更新
		void Update ()
		{
			//アニメーションが終了しているかの確認
			if(update_action != null){
				//アニメーション再生中判定
				if(animation != null && animation.isPlaying == true){
					return;
				}
				// With no Animation component the hide runs on the next frame.
				update_action();
				update_action = null;
			}
		}

		/// <summary>
		/// in/outのアニメーションを変更
		/// </summary>
		/// <param name="type">in/outの種別</param>
		/// <returns>true=切り替え成功 false=切り替え失敗</returns>
		/// <param name="anim">アニメーション種別</param>
		public bool ChangeInOut(IN_OUT_TYPE type, IN_OUT_ANIMATION anim){
			if(!CheckEnable(type)){
				//使用可能なin/outでないので処理しない
				return false;
			}
			
			return ChangeAnimation(anim);
		}
		
		/// <summary>
		/// 探索中で使用できるin/outか確認する
		/// </summary>
		/// <returns>true=許可済み false=不許可</returns>
		/// <param name="type">in/outの種別</param>
		public bool CheckEnable(IN_OUT_TYPE type){
			// Linear scan; an empty list rejects every type.
			foreach(IN_OUT_TYPE io in inoutEnbaleList){
				if(io == type){
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// アニメーション変更作業
		/// </summary>
		/// <returns>true=切り替え成功 false=切り替え失敗</returns>
		/// <param name="anim">アニメーション種別</param>
		private bool ChangeAnimation(IN_OUT_ANIMATION anim){
			if(animation == null){
				//animationがnullなので処理しない
				return false;
			}
			
			if(!animationList.ContainsKey(anim)){
				//リストにある対応表からanimを参照
				return false;
			}
			
			if(animation.GetClip(animationList[anim]) == null){
				//アニメーションクリップを指定したデータから指定した名前と一致するアニメーションクリップを返す
				return false;
			}
			// Playback starts before the object is shown or a hide is armed.
			animation.Play(animationList[anim]);
			
			switch(anim){
				case IN_OUT_ANIMATION.In:
					// Clearing here cancels a pending hide, so an In issued during Out keeps the
					// object visible.
					update_action = null;
					ShowObject();
					break;
				case IN_OUT_ANIMATION.Out:
					// The hide runs only after Out stops playing, in Update.
					update_action = HideObject;
					break;
			}
			return true;
		}
		
		//--------------------
		//オブジェクトを表示する
		void ShowObject()
		{
			gameObject.SetActive(true);
		}
		
		//--------------------
		//オブジェクトを非表示にする
		void HideObject()
		{
			gameObject.SetActive(false);
		}
		
		private System.Action update_action;								//更新関数

		//---------------------------------
	}
}
