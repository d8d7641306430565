/*
 * A value-type linear tween. init sets the range, duration and delay, update advances the elapsed
 * count, and getValue maps that count onto s to e. isEnd reports completion unless the tween
 * loops.
 */
using UnityEngine;

/// <summary>
/// 線形補間情報
/// </summary>
public struct Lerp
{
	//モード
	public enum MODE
	{
		ONCE,	// 一回再生
		LOOP,	// ループ
	}

	public float      s;	// 開始値
	public float      e;	// 終了値
	public float      t;	// 補間時間
	public float      d;	// 開始までの遅延
	public float     ct;	// カウントタイム
	public MODE   mode;	// 再生モード

	//値を初期化する
	public void init( float s, float e, float t, float d = 0.0f, MODE mode = MODE.ONCE )
	{
		this.s = s;
		this.e = e;
		this.t = t; if( this.t < 0.0f ){ this.t = 0.0f; }
		this.d = d; if( this.d < 0.0f ){ this.d = 0.0f; }
		this.ct = 0.0f;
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
		if( this.isEnd() ){ return; }

		this.ct += time;
		if( this.isLoop() && this.t > 0.0f )
		{
			// Looping subtracts whole durations but keeps the delay, so with d=1 and t=2 a count
			// of 3.5 wraps to 1.5 and the delay never plays again.
			while( this.ct >= this.d + this.t )
			{
				this.ct -= this.t;
			}
		}
		else if( this.ct > this.d + this.t )
		{
			this.ct = this.d + this.t;
		}
	}

	//値を取得する
	public float getValue()
	{
		// A zero duration jumps straight from s to e once the delay has passed.
		if( this.t <= 0.0f ){ return ( this.ct >= this.d )? this.e: this.s; }
		return Mathf.Lerp( this.s, this.e, ( this.ct - this.d ) / this.t );
	}

	//終了したか判断する
	public bool isEnd()
	{
		if( this.isLoop() && this.t > 0.0f ){ return false; }
		return (this.ct >= this.d + this.t)?   true: false;
	}

	//ループ再生か判断する
	public bool isLoop(){ return (this.mode == MODE.LOOP)? true: false; }
}
