using UnityEngine;

namespace ui.common
{
	/// <summary>
	/// HPバーとかEXPバーで使うベース
	/// </summary>
	public class BarBase : INSMonoBehaviour
	{
		/// <summary>
		/// バーの伸びていく方向
		/// </summary>
		public enum DIR
		{
			//!< 左→右
			H = 0,
			//!< 下→上
			V,
			//!< 右→左
			RH,
			//!< 上→下
			RV,
			//!< 左→右かつ下→上
			HV,
			//!< 右→左かつ下→上
			RHV,
			//!< 左→右かつ上→下
			HRV,
			//!< 右→左かつ上→下
			RHRV
		}

		/// <summary>
		/// バーの伸びていく方向
		/// </summary>
		[SerializeField]
		protected DIR m_dir;

		/// <summary>
		/// 現在の数値
		/// </summary>
		/// <value>The value.</value>
		public float val { get { return m_val; } }
		[SerializeField]
		protected float m_val;

		/// <summary>
		/// 最小値
		/// </summary>
		/// <value>The minimal.</value>
		public float min { get { return m_min; } }
		[SerializeField]
		protected float m_min;

		/// <summary>
		/// 最大値
		/// </summary>
		/// <value>The max.</value>
		public float max { get { return m_max; } }
		[SerializeField]
		protected float m_max = 100.0f;

		/// <summary>
		/// 最大値と最小値の幅
		/// </summary>
		/// <value>The range.</value>
		public float range
		{
			get { return m_max - m_min; }
		}

		/// <summary>
		/// 最大値に対する割合
		/// </summary>
		/// <value>The per.</value>
		public float per { get { return m_per; } }

		/// <summary>
		/// 初期化済みか
		/// </summary>
		/// <value>The initialized.</value>
		public bool initialized{ get { return m_initialized; } }

		/// <summary>
		/// 初期化済み
		/// </summary>
		protected bool m_initialized;

		/// <summary>
		/// 起動
		/// </summary>
		private void Start()
		{
			// Runs setup on the first frame so m_o and m_length are captured from the transform
			// before any Update rescales it.
			initialize();
		}

		/// <summary>
		/// 更新
		/// </summary>
		private void Update()
		{
			// Recomputes every frame, so a value written straight into m_val in the inspector
			// still shows.
			calcBar();
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <returns><c>true</c>=初期済み<c>false</c>=実行できない </returns>
		public bool initialize()
		{
			if (m_initialized)
				return true;
			
			// A failed derived setup leaves m_initialized false, so a later call to initialize()
			// tries again.
			if(!_initialize())
				return false;
			
			m_initialized = true;
			return true;
		}

		#region interface

		/// <summary>
		/// サイズを決める
		/// </summary>
		/// <param name="length">サイズ</param>
		public void setLength(Vector3 length)
		{
			// m_length is the full-value scale; calcBar always shrinks from this, never from the
			// current localScale.
			m_length.Set(
				length.x,
				length.y,
				length.z);
			calcBar();
		}

		/// <summary>
		/// 最大値、最小値を決める
		/// </summary>
		/// <param name="min">最小</param>
		/// <param name="max">最大</param>
		public void setRange(float min, float max)
		{
			m_min = min;
			m_max = max;
			// An inverted range collapses to a single point, e.g. (10, 5) becomes min 10, max 10,
			// which makes per 1.
			if (m_min > m_max)
			{
				m_max = m_min;
			}
			// Re-clamps the stored value into the new range, e.g. val 80 with range (0, 50)
			// becomes 50.
			setValue(val);
		}

		/// <summary>
		/// 値を決める
		/// </summary>
		/// <param name="val">値</param>
		public void setValue(float val)
		{
			m_val = Mathf.Clamp(val, min, max);
			calcBar();
		}

		/// <summary>
		/// 伸びていく方向を決める
		/// </summary>
		/// <param name="dir">伸びていく方向</param>
		public void setDir(DIR dir)
		{
			m_dir = dir;
			calcBar();
		}

		/// <summary>
		/// 横方向に伸びているか
		/// </summary>
		/// <returns><c>true</c>横方向<c>false</c>縦方向</returns>
		public bool isDirH()
		{
			return (m_dir == DIR.H ||
			        m_dir == DIR.HV ||
			        m_dir == DIR.HRV)
				? true
				: false;
		}

		/// <summary>
		/// 横方向に伸びているか
		/// </summary>
		/// <returns><c>true</c>横方向<c>false</c>縦方向</returns>
		public bool isDirRH()
		{
			return (m_dir == DIR.RH ||
			        m_dir == DIR.RHV ||
			        m_dir == DIR.RHRV)
				? true
				: false;
		}

		/// <summary>
		/// 縦方向に伸びているか
		/// </summary>
		/// <returns><c>true</c>縦方向<c>false</c>横方向</returns>
		public bool isDirV()
		{
			return (m_dir == DIR.V ||
			        m_dir == DIR.HV ||
			        m_dir == DIR.RHV)
				? true
				: false;
		}

		/// <summary>
		/// 縦方向に伸びているか
		/// </summary>
		/// <returns><c>true</c>縦方向<c>false</c>横方向</returns>
		public bool isDirRV()
		{
			return (m_dir == DIR.RV ||
			        m_dir == DIR.HRV ||
			        m_dir == DIR.RHRV)
				? true
				: false;
		}
		#endregion

		#region protected

		/// <summary>
		/// 派生先の初期化
		/// </summary>
		protected virtual bool _initialize()
		{
			// 基準点を調べる
			var widget = gameObject.GetComponent<UIWidget>();
			// Without a UIWidget the bar is treated as anchored top-left, so only the size changes
			// and no pivot shift is applied.
			m_pivot = (widget != null) ?
					widget.pivot :
					UIWidget.Pivot.TopLeft;
			
			// 基準点位置保存
			m_o.Set(	transform.localPosition.x,
				        transform.localPosition.y,
				        transform.localPosition.z);
			
			// 初期サイズセット
			setLength(transform.localScale);
			
			return true;
		}

		/// <summary>
		/// バーを計算
		/// </summary>
		protected virtual void calcBar()
		{
			var o		= Vector3.zero;
			var size	= new Vector3(
				m_length.x,
				m_length.y,
				m_length.z);


			// 割合計算
			if (m_max != m_min)
			{
				// Guards the division when the range is zero; e.g. val 25 in range 0..100 gives
				// per 0.25.
				m_per = Mathf.Clamp((m_val - m_min) / (m_max - m_min), 0.0f, 1.0f);
			}
			else
			{
				m_per = 1.0f;
			}
			
			// 横基準
			if (isDirH())
			{
				size.x *= m_per;
			}
			if (isDirRH())
			{
				size.x *= m_per;
				// Reversed horizontal bars grow from the right: full length 200 at per 0.25 gives
				// size 50 and shifts x by 150.
				o.x += m_length.x - size.x;
			}
			
			// 縦基準
			if (isDirV())
			{
				size.y *= m_per;
			}
			if (isDirRV())
			{
				size.y *= m_per;
				// Y is subtracted because the shrunk bar must move down to stay attached to the
				// bottom edge.
				o.y -= m_length.y - size.y;
			}
			
			// 基準点位置ずらし
			var offs = m_length - size;
			// The shift keeps the visible edge fixed when the widget pivot is not top-left; offs
			// is the amount cut off each axis.
			switch (m_pivot)
			{
			case UIWidget.Pivot.TopLeft:
				break;
			case UIWidget.Pivot.Top:
				o.x += -(offs.x * 0.5f);
				break;
			case UIWidget.Pivot.TopRight:
				o.x += -offs.x;
				break;
			case UIWidget.Pivot.Left:
				o.y += (offs.y * 0.5f);
				break;
			case UIWidget.Pivot.Center:
				o.x += -(offs.x * 0.5f);
				o.y += (offs.y * 0.5f);
				break;
			case UIWidget.Pivot.Right:
				o.x += -offs.x;
				o.y += (offs.y * 0.5f);
				break;
			case UIWidget.Pivot.BottomLeft:
				o.y += offs.y;
				break;
			case UIWidget.Pivot.Bottom:
				o.x += -(offs.x * 0.5f);
				o.y += offs.y;
				break;
			case UIWidget.Pivot.BottomRight:
				o.x += -offs.x;
				o.y += offs.y;
				break;
			}
			
			// 移動量
			transform.localPosition = m_o + transform.localRotation * o;
			
			// 長さ再設定
			transform.localScale = size;
		}

		/// <summary>
		/// 基準点
		/// </summary>
		protected UIWidget.Pivot m_pivot;
		
		/// <summary>
		/// 基準点位置記録
		/// </summary>
		protected Vector3 m_o = Vector3.zero;
		
		/// <summary>
		/// 本来のサイズ
		/// </summary>
		protected Vector3 m_length = Vector3.one;
		
		/// <summary>
		/// 大きさに対する割合
		/// </summary>
		protected float m_per;

		#endregion
	}
}
