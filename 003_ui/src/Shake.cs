/*
 * Damped sine shake held by value; update advances the count time and getValue returns the offset,
 * fading linearly to zero.
 */
using UnityEngine;

/// <summary>
/// シェイク情報
/// </summary>
public struct Shake
{
	//モード
	public enum MODE
	{
		ONCE,	// 一回再生
		LOOP,	// ループ
	}

	public float      v;	// 幅
	public float      f;	// 周波数
	public float      t;    // シェイク時間
	public float     ct;	// カウントタイム
	public MODE   mode;	// 再生モード

	//値を初期化する
	public void init( float v, float f, float t, float ct = 0.0f, MODE mode = MODE.ONCE )
	{
		this.v = v;
		this.f = f;
		// Negative times become zero; a zero duration leaves the shake invalid.
		this.t = t; if( this.t < 0.0f ){ this.t = 0.0f; }
		this.ct = ct; if( this.ct < 0.0f ){ this.ct = 0.0f; }
		this.mode = mode;
	}

	//値をリセットする
	public void reset()
	{
		init(0.0f, 0.0f, 0.0f);
	}

	//更新
	public void update( float time )
	{
		if( !this.isValid() ){ return; }

		if( !this.isLoop() )
		{
			// Once mode stops the count at t, which is what makes isEnd true.
			this.ct = Mathf.Clamp( this.ct + time, 0.0f, this.t);
		}
		else
		{
			this.ct += time;
			// Loop mode wraps the count back into [0, t); t is above zero here, so this loop ends.
			while( this.ct >= this.t )
			{
				this.ct -= this.t;
			}
		}
	}

	//値を取得する
	public float getValue()
	{
		if( !this.isValid() ){ return 0.0f; }

		// Example: v=2, f=1, t=1, ct=0.25 gives 2 × 0.75 × sin(π/2) = 1.5.
		return this.v * (1.0f - this.ct / this.t) * Mathf.Sin( 2.0f * Mathf.PI * this.f * this.ct );
	}

	//値が有効か判断する
	public bool isValid(){ return (this.t > 0.0f)?  true: false; }

	//終了したか判断する
	public bool isEnd()
	{
		if( this.isLoop() ){ return false; }
		return (this.ct >= this.t)?   true: false;
	}

	//ループ再生か判断する
	public bool isLoop(){ return (this.mode == MODE.LOOP)? true: false; }
}
