/*
 * Fades a GameObject, and optionally all its descendants, by setting the alpha of renderer
 * materials, UIPanelAlpha components and UIWidgets from a TweenBase. Each fixed step advances the
 * tween, then lerps From to To by the tween's elapsed fraction. TweenBase clamps time for one-shot
 * play and wraps it for looping play. In ping-pong mode each wrap calls swapFromTo, so the next
 * pass fades the other way, which needs Start to register that callback before the first wrap.
 */
using UnityEngine;

		/// <summary>
		/// AlphaTween
		/// </summary>
		public class AlphaTween : INSMonoBehaviour {
			public TweenBase Tween;
			public float From;
			public float To;
			public bool is_recursion = false;
			// ============================================================ //
			/// <summary>
			/// Start
			/// </summary> 
			void Start() {
				// Without this registration a ping-pong wrap cannot swap From and To, and
				// ping-pong plays like a plain loop.
				Tween.setSwapFromToFunc( swapFromTo );
			}

			// ============================================================ //
			/// <summary>
			/// FixedUpdate
			/// </summary> 
			void FixedUpdate() {
				Tween.update( Time.deltaTime );
				// getPer runs from 0 to 1, so with From 0, To 1 and a 2 second tween, 0.5 seconds
				// in gives alpha 0.25.
				apply( this.gameObject , Mathf.Lerp( From , To , Tween.getPer() ),
					is_recursion );
			}

			public void swapFromTo() {
				float temp = From;
				From = To;
				To = temp;
			}
			/// <summary>
			/// Writes alpha into every material, UIPanelAlpha and UIWidget on obj, keeping material
			/// RGB, and with recursion repeats for each child depth-first.
			/// </summary>
			void apply( GameObject obj , float alpha , bool recursion ) {
				if( obj == null ) {
					return;
				}

				if( obj.renderer != null ) {
					for( int i = 0 ; i < obj.renderer.materials.Length ; i++ ) {
						Material mat = obj.renderer.materials[ i ];

						mat.color = new Color(
							mat.color.r , mat.color.g , mat.color.b , alpha );
					}
				}
				UIPanelAlpha[] alpha_components = obj.GetComponents< UIPanelAlpha >();
				foreach( UIPanelAlpha alpha_component in alpha_components ) {
					alpha_component.alpha = alpha;
				}
				UIWidget[] ws = obj.GetComponents< UIWidget >();
				foreach( UIWidget w in ws ) {
					w.alpha = alpha;
				}
				if( recursion == true ) {
					for( int i = 0 ; i < obj.transform.childCount ; i++ ) {
						apply( obj.transform.GetChild( i ).gameObject , alpha , recursion );
					}
				}
			}
		}


[System.Serializable]
public class TweenBase {
			// ============================================================ //
			/// <summary>
			/// 補間形式
			/// </summary>
			public enum INTERPOLATE_MODE {
				INTERPOLATE_LINER ,                 // 直線補間
			};
			/// <summary>
			/// 再生形式
			/// </summary>
			public enum PLAY_MODE {
				PLAY_ONCE ,						    // リピートなし
				PLAY_LOOP ,						    // リピートあり
				PLAY_PINGPONG ,						// 戻り再生
			};
			// ============================================================ //
			public float tween_time;				// 補間時間
			public PLAY_MODE play_mode;			    // 繰り返し形式
			public INTERPOLATE_MODE interpolate_mode;// 補完形式
			// ============================================================ //
			public bool is_pause = false;			// 一時停止状態かを表す

			protected float m_current_time;         // 経過時間
			protected SwapFromToFunc m_swapfromto_func = null;

			// ============================================================ //
			/// <summary>
			/// current_time
			/// </summary>
			public float current_time {
				get { return m_current_time; }
				// A non-positive tween_time pins the time to tween_time, so the loop below does
				// not run.
				set {
					if( tween_time > 0.0f ) {
						m_current_time = value;
					}
					else {
						m_current_time = tween_time;
					}

					// A while loop handles steps longer than a period: with tween_time 2, time 1.9
					// plus 2.4 gives 4.3, which wraps to 2.3 and then 0.3; in ping-pong that swaps
					// twice, leaving the direction unchanged.
					while( m_current_time > tween_time ) {

						if( isLoop() ) {
							m_current_time -= tween_time;

							if( isPingPong() ) {
								if( m_swapfromto_func != null ) {
									m_swapfromto_func();
								}
							}
						}
						else {
							// One-shot play clamps here, so getPer stays 1 and the alpha holds at
							// To.
							m_current_time = tween_time;
						}
					}

				}
			}

			// ============================================================ //
			/// <summary>
			/// 更新
			/// </summary>
			/// <param name="t">更新時間</param>
			public void update( float t ) {
				if( isValid() == false ) {
					return;
				}
				if( is_pause == true ) {
					return;
				}

				// Goes through the current_time setter so clamping or wrapping applies.
				current_time += t;
			}

			public delegate void SwapFromToFunc();

			// ============================================================ //
			/// <summary>
			/// setSwapFromToFunc
			/// </summary>
			public void setSwapFromToFunc( SwapFromToFunc func ) {
				m_swapfromto_func = func;
			}

			// ============================================================ //
			/// <summary>
			/// 現在の経過時間が、補間時間に対する割合を出す
			/// </summary>
			public float getPer() {
				return ( tween_time > 0.0f ) ? current_time / tween_time : 0.0f;
			}
			public bool isValid() {
				return ( tween_time > 0.0f );
			}
			public bool isEnd() {
				// Looping modes never end; one-shot play ends once the clamped time reaches
				// tween_time.
				return ( false == isLoop() && current_time >= tween_time );
			}
			// 一時停止状態かを返す
			public bool isPause() {
				return ( is_pause ) ? true : false;
			}
			public bool isLoop() {
				return ( play_mode == PLAY_MODE.PLAY_LOOP || play_mode == PLAY_MODE.PLAY_PINGPONG );
			}
			public bool isPingPong() {
				return ( play_mode == PLAY_MODE.PLAY_PINGPONG );
			}
		}
