/*
 * Plays an item effect and steps this object's In/Out animations through None, In, Wait, Out, End.
 * ChangeUpdate plays the state's clip and arms a callback for Update, or calls EndCallback at once
 * when the clip is missing. After In it waits for a tap through Explore_StageAction's
 * touch_callback, after Wait it plays Out, and after Out it runs the caller's callback and stops
 * at End. OnDisable resets the state to None so the sequence can run again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ui;

namespace Explore
{
	public class Explore_ItemGet : INSMonoBehaviour
	{
		private static readonly string ITEMGET_FX_NAME_FMT = "ef_Exp_ItemGet{0:d2}";
		public enum UPDATE_TYPE
		{
			In,
			Wait,
			Out,
			End,
			None,
		}

		//---------------------------------------------------
		//プロパティ
		public ui.common.ItemIcon10_00 item_icon { get { return m_item_icon; } set { m_item_icon = value; } }

		//基本メソッド
		private void Awake()
		{
			//アニメーションタイプ登録
			if (animation != null)
			{
				//自身のAnimationComponentのアニメーションを取得
				foreach (AnimationState ani in animation)
				{
					//アニメーションタイプ分ループ
					for (UPDATE_TYPE i = UPDATE_TYPE.In; i < UPDATE_TYPE.End; i++)
					{
						// Only In, Wait and Out are keyed; a clip whose name contains a key's name
						// fills it, first match wins.
						if (ani.name.Contains(i.ToString()) && !m_animation_list.ContainsKey(i))
						{
							m_animation_list.Add(i, ani.name);	//登録
						}
					}
				}
			}
			m_end_callback = null;
			m_animend_callback = null;
			m_item_effect = null;
			m_item_ui_effect = null;
			m_update_type = UPDATE_TYPE.None;
		}

		/// <summary>
		/// 更新
		/// </summary>
		private void Update()
		{
			//アニメーション再生終了待ち
			if (m_animend_callback != null)
			{
				//アニメーションが指定されていない場合もしくは再生されていない場合はここでコール
				if (animation != null && animation.isPlaying == true)
				{
					return;
				}
				// Cleared before the call because EndCallback may arm the next state's callback.
				System.Action action = m_animend_callback;
				m_animend_callback = null;
				action();
			}
		}

		//消滅直前
		private void OnDisable()
		{
			ReleaseEffect();
			ChangeUpdate(UPDATE_TYPE.None);
		}

		//--------------------
		//アイテムを入手する
		//パラメータ:
		//  item_id		アイテムID
		// 	callback	演出終了時に呼ばれるコールバック
		//戻り値:
		//  true:パラメータエラー以外の理由で処理が始まっていないとき
		//  false:パラメータエラー
		public bool ItemGet(int item_id, System.Action callback = null)
		{
			// The format argument is the constant 1, so the effect name is "ef_Exp_ItemGet01" for
			// every item.
			TSingleton<EffectMgr>.Instance.create2DAsync(string.Format(ITEMGET_FX_NAME_FMT, 1),
				Global.ANCHOR.C, Global.LAYER.N, 0.0f, (obj) =>
				{
					// The caller's callback and the In state are set only when the asynchronous
					// load completes, even if the effect is null.
					m_item_effect = obj;
					if (m_item_effect != null)
					{
						m_item_effect.AddComponent<ParticleStopToDestroy>();
					}

					//終了後処理をコールバック関数として設定
					m_end_callback = callback;
					//Updateを演出中に設定
					ChangeUpdate(UPDATE_TYPE.In);
				}
			);
			// Returns true in every case; no id is checked here.
			return true;
		}

		//--------------------
		//アイテムを終了する
		public void ItemClose()
		{
			ChangeUpdate(UPDATE_TYPE.Out);
		}

		//--------------------
		//終了時コールバック処理
		private void EndCallback()
		{
			switch (m_update_type)
			{
				case UPDATE_TYPE.In:
					//タップ待ち状態にする
					if (TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance != null)
					{
						// The tap calls back into EndCallback while the state is Wait, so it takes
						// the Wait branch.
						TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance.touch_callback = EndCallback;
						ChangeUpdate(UPDATE_TYPE.Wait);
					}
					else
					{
						ChangeUpdate(UPDATE_TYPE.Out);
					}
					break;
				case UPDATE_TYPE.Wait:
					// The effect is destroyed when the tap arrives, before the Out animation
					// plays.
					ReleaseEffect();
					ChangeUpdate(UPDATE_TYPE.Out);
					break;
				case UPDATE_TYPE.Out:
					//終了後処理コール
					if (m_end_callback != null)
					{
						// The caller's callback runs before the effect is destroyed and the state
						// becomes End.
						System.Action action = m_end_callback;
						m_end_callback = null;
						action();
					}
					ReleaseEffect();
					ChangeUpdate(UPDATE_TYPE.End);
					break;
			}
		}

		private void ReleaseEffect()
		{
			if (m_item_ui_effect != null)
			{
				UnityEngine.Object.Destroy(m_item_ui_effect);
				m_item_ui_effect = null;
			}
			if (m_item_effect != null)
			{
				UnityEngine.Object.Destroy(m_item_effect);
				m_item_effect = null;
			}
		}

		//--------------------
		//更新に対する処理切り替え関数
		private void ChangeUpdate(UPDATE_TYPE type)
		{
			//現在と同じなら読み込まない
			if (m_update_type == type)
			{
				return;
			}
			//終了後にしたら演出を行わせない
			if (m_update_type == UPDATE_TYPE.End && type != UPDATE_TYPE.None)
			{
				return;
			}
			m_update_type = type;
			switch (m_update_type)
			{
				case UPDATE_TYPE.In:
				case UPDATE_TYPE.Out:
					//アニメーションを再生し終わったらEndCallbackを呼ぶようにする
					if (m_animation_list.ContainsKey(type)								//アニメーションリストに指定キーがある
						&& animation != null											//Animationを持っている
						&& animation.GetClip(m_animation_list[type]) != null)			//渡されたキーのアニメーションがある
					{
						animation.Play(m_animation_list[type]);							//キーのアニメを再生
						m_animend_callback = EndCallback;								//終了時コールバックを設定
						return;
					}
					// A missing clip advances at once; In without a clip moves on to Wait or Out
					// within this same call.
					EndCallback();
					break;
			}
		}

		//メンバ変数
		private UPDATE_TYPE m_update_type;												//更新タイプ
		private ui.common.ItemIcon10_00 m_item_icon = null;								//アイテムアイコン
		private System.Action m_end_callback = null;									//終了時のコールバック
		private System.Action m_animend_callback = null;								//アニメーション終了時のコールバック
		private GameObject m_item_effect = null;										//エフェクトのゲームオブジェクト
		private GameObject m_item_ui_effect = null;										//エフェクトのゲームオブジェクト
		private Dictionary<UPDATE_TYPE, string> m_animation_list = new Dictionary<UPDATE_TYPE, string>();	//アニメーションリスト
	}
}
