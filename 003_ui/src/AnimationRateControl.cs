/*
 * Scales the playback speed of the legacy Animation states and UVAnimator tweens under this object
 * by one shared rate, either at once or ramped linearly over time. Start records each state's base
 * speed and each tween's base duration, skipping objects in disableChangeList, and then applies
 * start_rate. ChangeRate sets a target, and Update steps toward it through UpdateChange until it
 * is reached, then fires the callback once. Base values are written back on destroy.
 */
using UnityEngine;
using System.Collections.Generic;


public class AnimationRateControl : INSMonoBehaviour 
{
	//更新タイプ
	public enum UPDATE_TYPE 
	{
		Change,
		None,
	}

	//得られる情報
	struct AnimationInfo
	{
		public AnimationState state;
		public float speed;
	}

	//UVアニメーションの初期値
	struct UVAnimatorInfo
	{
		public UVAnimator.Anim anim;
		public float tween_time;
	}

	//リストの無効化対象
	public GameObject[] disableChangeList;


	//開始時の速度
	public float start_rate = 1.0f;


	//指定された更新速度
	float update_rate = -1.0f;

	//目標とする更新速度
	float change_rate = 1.0f;

	//１秒ごとに変化する速度
	float rate_per_sec = 0.0f;

	//変更完了時に呼ばれる関数
	private System.Action end_callback = null;

	//設定された再生速度更新タイプ
	public UPDATE_TYPE updateType;

	//開始したかどうかのフラグ
	private bool is_start = false;

	//再生速度更新関数
	System.Action[] updateFunctions = new System.Action[1];
	
	//変更対象のコンポーネント
	List<AnimationInfo> animationList = new List<AnimationInfo>();	
	List<UVAnimatorInfo> uvAnimatorList = new List<UVAnimatorInfo>();
	

	//もっとも初期に呼ばれる
	void Awake()
	{
		animationList.Clear();
		uvAnimatorList.Clear ();

		// updateFunctions has one slot, filled at index Change (0); Update checks for None before
		// indexing, so None (1) is never used as an index.
		updateFunctions[(int)UPDATE_TYPE.Change] = this.UpdateChange;
		updateType = UPDATE_TYPE.None;
	}
	
	//更新開始時に　呼ばれる
	void Start()
	{
		//アニメーションの初期値を取得
		foreach(Animation animation in gameObject.GetComponentsInChildren<Animation>())
		{
			if(true == CheckDisable(animation.gameObject))
			{
				continue;
			}

			foreach (AnimationState state in animation)
			{
				AnimationInfo info = new AnimationInfo();
				info.state = state;
				info.speed = state.speed;

				animationList.Add(info);
    		}
		}

		//UVアニメーションの初期値を取得
		foreach(UVAnimator anim in gameObject.GetComponentsInChildren<UVAnimator>())
		{
			if(true == CheckDisable(anim.gameObject))
			{
				continue;
			}
			
			foreach(UVAnimator.Anim uvanim in anim.anims)
			{
				UVAnimatorInfo info = new UVAnimatorInfo();
				info.anim = uvanim;
				info.tween_time = uvanim.Tween.tween_time;

				uvAnimatorList.Add(info);
			}
		}

		//初期速度を設定
		UpdateRate(start_rate);

		//開始フラグを有効化
		is_start = true;

	}

	//更新関数
	void Update()
	{
		//再生速度変更
		if(updateType != UPDATE_TYPE.None && updateFunctions[(int)updateType] != null)
		{
			updateFunctions[(int)updateType]();
		}
	}
	
	//目標とする再生速度に変更されるまでの更新処理
	void UpdateChange()
	{
		// rate_per_sec is a per-second amount, so multiplying by deltaTime gives this frame's
		// step.
		float rate = update_rate + rate_per_sec * Time.deltaTime;

		//値を正規化
		float min = Mathf.Min (update_rate, rate);
		float max = Mathf.Max (update_rate, rate);
		
		// Snaps when the target lies between this frame's old and new rate, in either direction.
		// Example going down: current 0.6, next 0.45, target 0.5 falls in [0.45, 0.6), so the rate
		// is set exactly to 0.5 instead of passing it.
		if(change_rate >= min && change_rate < max)
		{
			UpdateRate(change_rate);
			ChangeUpdate(UPDATE_TYPE.None);
			
			if(end_callback != null)
			{
				//完了時の関数を呼び出す
				System.Action callback = end_callback;
				// Cleared before the call, so a callback that starts a new ChangeRate keeps its
				// own fresh callback.
				end_callback = null;
				callback();
			}
		}
		else
		{
			UpdateRate(rate);
		}
	}

	//再生速度を変更する
	public void ChangeRate(float rate, float sec, System.Action callback)
	{

		//初期化がされていなければ即時変更
		if(false == is_start)
		{
			// Before Start no base values are recorded, so the rate is only stored for Start to
			// apply, and the callback runs immediately.
			start_rate = rate;
			if(callback != null)
			{
				callback();
			}
			return;
		}

		rate_per_sec = rate - update_rate;
		if(rate_per_sec != 0.0f)
		{	
			//徐変を行うコマンド
			if(0 < sec)
			{
				// With sec above zero the change spans sec seconds; with zero or less the full
				// difference is applied per second, so it takes one second. Example: from 1.0 to
				// 0.5 over 2 s gives -0.25 per second.
				rate_per_sec /= sec;
			}

			change_rate = rate;
			end_callback = callback;

			ChangeUpdate(UPDATE_TYPE.Change);
		}
		else
		{
			//徐変を行わないコマンド
			ChangeUpdate(UPDATE_TYPE.None);
			// Already at the target: any ramp in progress stops, its pending callback is dropped,
			// and only the new callback runs.
			end_callback = null;
			if(callback != null)
			{
				callback();
			}
		}
	}

	//再生速度の更新
	void UpdateRate(float rate)
	{
		// update_rate starts at -1, so the first call from Start always applies unless start_rate
		// is also -1.
		if(update_rate != rate)
		{
			//アニメーションの速度更新
			foreach (AnimationInfo info in animationList)
			{
				// Multiplies the recorded base speed rather than the current one, so repeated
				// changes do not compound.
				info.state.speed = info.speed * rate;
			}

			//UVアニメーションの速度更新
			foreach (UVAnimatorInfo info in uvAnimatorList)
			{
				//0にするとUVアニメーションが止まるのでそれ抑制する
				if(0.0f < rate)
				{
					info.anim.Tween.is_pause = false;
					float before = info.anim.Tween.tween_time;

					// The duration is divided by the rate, so tweens run faster as the rate grows.
					// current_time is rescaled by the same ratio to keep the progress fraction.
					// Example: a 2 s base at rate 1 with current 0.5 becomes 1 s with current 0.25
					// at rate 2.
					info.anim.Tween.tween_time = info.tween_time / rate;

					if(0.0f < before)
					{
						//現在進行度を変更
						info.anim.Tween.current_time = info.anim.Tween.current_time * info.anim.Tween.tween_time / before;
					}
				}
				else
				{
					// A rate of zero or less pauses the tween instead of dividing by it.
					info.anim.Tween.is_pause = true;
				}
			}

			update_rate = rate;
		}
	}

	//更新に対象していない物を調べる
	bool CheckDisable(GameObject obj)
	{
		
		if(disableChangeList != null)
		{
			foreach(GameObject disableObj in disableChangeList)
			{
				// Only exact object matches are excluded; children of a listed object are still
				// included.
				if(obj == disableObj)
				{
					return true;
				}
			}
		}
		return false;
	}

	//更新タイプを変更
	void ChangeUpdate(UPDATE_TYPE type)
	{
		if(updateType != type)
		{
			updateType = type;
		}
	}

	//破棄された時に呼ばれる
	protected override void OnDestroy()
	{
		//終了時に最初の値にする
		foreach (AnimationInfo info in animationList)
		{
			// Restores the base speeds and tween durations recorded in Start.
			info.state.speed = info.speed;
		}
		foreach (UVAnimatorInfo info in uvAnimatorList)
		{
			info.anim.Tween.tween_time = info.tween_time;
		}

		base.OnDestroy();
	}
}
