/*
 * Frame for an in-app web view that fades in and out with its own animations and shows or hides a
 * close button and a loading indicator. The close button hands the actual closing to WebMgr.
 */
using System;
using UnityEngine;
using ui.common;

namespace ui
{
	namespace cmn
	{
		////////////////////////////////////////////////////////////////////////////////////////
		// クラス
		public class CmnWindowWebView : INSMonoBehaviour
		{
			static private String		OPEN_ANIM_NAME		= "Cmn_Fade_In_00";
			static private String		CLOSE_ANIM_NAME		= "Cmn_Fade_Out_00";

			// インスペクタで設定しているもの
			[SerializeField]
			private GameObject			m_close_btn_obj		= null;
		
			[SerializeField]
			private GameObject			m_indicator_obj     = null;

			/// <summary>
			/// Set in the inspector and exposed only read-only through width.
			/// </summary>
			[SerializeField]
			private int					m_width;

			//　Get,Set
			public int					width		{ get { return m_width; } }			
			
			// ************************************************************************ //

			// 開く
			public void open()
			{
				// Stopping first lets an open interrupt a running close fade, and close does the
				// same in reverse.
				animation.Stop();
				animation.Play( OPEN_ANIM_NAME );
			}

			// 閉じる
			public void close()
			{
				animation.Stop();
				animation.Play( CLOSE_ANIM_NAME );
			}

			// 閉じるボタン表示
			public void showCloseButton( bool b )
			{
				m_close_btn_obj.SetActive( b );
			}

			public void showIndicator( bool b )
			{
				m_indicator_obj.SetActive( b );
			}
			
			public void onClickClose()
			{
				TSingleton< WebMgr >.getInstance.closeWeb();
			}
		}
	}
}
