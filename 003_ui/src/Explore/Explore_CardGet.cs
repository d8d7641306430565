/*
 * Plays a rarity-dependent card effect and steps this object's own In/Out animations through None,
 * In, Wait, Out, End. ChangeUpdate switches state, then either plays the state's clip and arms
 * m_animend_callback for Update to fire once playback stops, or calls EndCallback at once when no
 * clip exists. EndCallback advances the state: after In it waits for a tap through
 * Explore_StageAction's touch_callback, after Wait it plays Out, and after Out it runs the
 * caller's callback and stops at End. Only OnDisable's reset to None lets the sequence run again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Explore
{
	public class Explore_CardGet : INSMonoBehaviour
	{
		/// <summary>
		/// d2 pads the rarity to two digits, so rarity 3 gives "ef_Exp_CardGet03".
		/// </summary>
		private static readonly string CARDGET_FX_NAME_FMT = "ef_Exp_CardGet{0:d2}";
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
		public ui.common.CardIcon10_00 card_icon { get { return m_card_icon; } set { m_card_icon = value; } }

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
						// Only In, Wait and Out are keyed, by substring of the clip name;
						// ChangeUpdate plays clips only for In and Out.
						if (ani.name.Contains(i.ToString()) && !m_animation_list.ContainsKey(i))
						{
							m_animation_list.Add(i, ani.name);	//登録
						}
					}
				}
			}
			m_end_callback = null;
			m_animend_callback = null;
			m_card_effect = null;
			m_card_ui_effect = null;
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
				// Cleared before the call because EndCallback may arm the next state's callback
				// through ChangeUpdate.
				System.Action action = m_animend_callback;
				m_animend_callback = null;
				action();
			}
		}

		//消滅直前
		private void OnDisable()
		{
			ReleaseEffect();
			// Setting None clears End, so re-enabling the object allows another CardGet.
			ChangeUpdate(UPDATE_TYPE.None);
		}

		//--------------------
		//カードを入手する
		//パラメータ:
		//  card_id		カードID
		// 	callback	演出終了時に呼ばれるコールバック
		//戻り値:
		//  true:パラメータエラー以外の理由で処理が始まっていないとき
		//  false:パラメータエラー
		public bool CardGet(int card_id, System.Action callback = null)
		{
			CardCsvData card_csv = TSingleton<CardDataContainer>.getInstance.getCardCsvData(card_id);
			if (card_csv == null)
			{
				// An unknown card id returns false and no effect or state change happens.
				return false;
			}
			// The load is asynchronous: the caller's callback and the In state are set only inside
			// the completion handler, which also runs when the effect is null.
			TSingleton<EffectMgr>.Instance.create2DAsync(string.Format(CARDGET_FX_NAME_FMT, card_csv.rarity),//カードのレアリティに応じてエフェクトを変える
				Global.ANCHOR.C, Global.LAYER.N, 0.0f, (eff) =>
				{
					m_card_effect = eff;
					if (m_card_effect != null)
					{
						m_card_effect.AddComponent<ParticleStopToDestroy>();
					}

					//終了後処理をコールバック関数として設定
					m_end_callback = callback;
					//Updateを演出中に設定
					ChangeUpdate(UPDATE_TYPE.In);
				}
			);
			// True means the effect load was requested, not that the sequence has started.
			return true;
		}

		//--------------------
		//カードを終了する
		public void CardClose()
		{
			// Skips the tap wait; ignored once the state is End.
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
						// The tap handler is EndCallback itself; by the time the tap arrives the
						// state is Wait, so it takes the Wait branch.
						TSceneBaseBehaviourSingleton<Explore_StageAction>.Instance.touch_callback = EndCallback;
						ChangeUpdate(UPDATE_TYPE.Wait);
					}
					else
					{
						// With no stage action there is no tap to wait for, so Out starts at once.
						ChangeUpdate(UPDATE_TYPE.Out);
					}
					break;
				case UPDATE_TYPE.Wait:
					ReleaseEffect();
					ChangeUpdate(UPDATE_TYPE.Out);
					break;
				case UPDATE_TYPE.Out:
					//終了後処理コール
					if (m_end_callback != null)
					{
						// The caller's callback runs before effects are destroyed and before the
						// state becomes End.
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
			if (m_card_ui_effect != null)
			{
				UnityEngine.Object.Destroy(m_card_ui_effect);
				m_card_ui_effect = null;
			}
			if (m_card_effect != null)
			{
				UnityEngine.Object.Destroy(m_card_effect);
				m_card_effect = null;
			}
			UnityEngine.Object.Destroy(m_card_rarity);
			m_card_rarity = null;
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
						m_animend_callback = EndCallback;                               //終了時コールバックを設定
						return;
					}
					// With no clip the state advances immediately; for example, In without a clip
					// goes straight on to Wait or Out within this same call.
					EndCallback();
					break;
			}
		}

		//メンバ変数
		private UPDATE_TYPE m_update_type;                                              //更新タイプ
		private ui.common.CardIcon10_00 m_card_icon = null;								//カードアイコン
		private System.Action m_end_callback = null;									//終了時のコールバック
		private System.Action m_animend_callback = null;								//アニメーション終了時のコールバック
		private GameObject m_card_effect = null;										//エフェクトのゲームオブジェクト
		private GameObject m_card_ui_effect = null;										//エフェクトのゲームオブジェクト
		private GameObject m_card_rarity = null;										//レアリティ表示のゲームオブジェクト
		private Dictionary<UPDATE_TYPE, string> m_animation_list = new Dictionary<UPDATE_TYPE, string>();	//アニメーションリスト
	}
}
