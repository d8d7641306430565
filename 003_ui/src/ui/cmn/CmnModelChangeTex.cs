/*
 * Preview of the chosen costume: setImage passes the picture id and type to the model image with
 * variant 0, where list rows use 1.
 */
using UnityEngine;

namespace ui.cmn
{
	//!< 衣装変更テクスチャクラス.
	public class CmnModelChangeTex : UI_InOutObject
	{
	#region private変数.
		[SerializeField] private ui.common.ModelChangeImage m_change_model_img = null;//!< 変更モデル画像.
		#endregion

	#region Function.
		//! 画像を指定.
		public void setImage(int model, ARTHUR_TYPE type)
		{
			m_change_model_img.setImage(
				model,
				type,
				0	//スクール.
			);
		}	
		#endregion
	}
}
