/*
 * Each frame, also in the editor, forces the sibling UIRoot into fixed-size scaling with a height
 * tall enough to keep the set width visible.
 */
using UnityEngine;

/// <summary>
/// UIRoot コンポーネントの拡張クラス.
/// UIRoot.Scaling.FixedSize モードで高さ基準をマニュアル設定で保つ.
/// </summary>
[ExecuteInEditMode]
public class UIRootScale : INSMonoBehaviour
{
	private UIRoot uiRoot_;
	public int manualWidth = 1136;
	public int manualHeight = 640;
	public float ratio
	{
		get
		{
			if(!uiRoot_)
			{
				return 1;
			}
			// Screen pixels per UI unit; 1 without a UIRoot.
			return (float)Screen.height / (float)uiRoot_.manualHeight;
		}
	}

	private void Awake()
	{
		this.uiRoot_ = this.GetComponent<UIRoot>();
	}

	// Update is called once per frame
	void Update()
	{
		if(!this.uiRoot_ || this.manualWidth <= 0 || this.manualHeight <= 0)
		{
			return;
		}

		var manualHeight = this.manualHeight;
		// Above 1 when the screen is narrower than the set shape: 1024×768 gives 768×1136 /
		// (1024×640) ≈ 1.33, raising the height from 640 to about 852.
		var widthOverRatio = (float)(Screen.height * this.manualWidth) / (float)(Screen.width * this.manualHeight);
		if(widthOverRatio > 1.0f)
		{
			// 横が基準より長いのでその比率に応じて高さも補う
			manualHeight = (int)(manualHeight * widthOverRatio);
		}

		if(this.uiRoot_.scalingStyle != UIRoot.Scaling.FixedSize)
		{
			this.uiRoot_.scalingStyle = UIRoot.Scaling.FixedSize;
		}
		if(this.uiRoot_.manualHeight != manualHeight)
		{
			this.uiRoot_.manualHeight = manualHeight;
		}
		// Minimum and maximum are opened fully so they never clamp the computed height.
		if(this.uiRoot_.minimumHeight > 1)
		{
			this.uiRoot_.minimumHeight = 1;
		}
		if(this.uiRoot_.maximumHeight < int.MaxValue)
		{
			this.uiRoot_.maximumHeight = int.MaxValue;
		}
	}
}
