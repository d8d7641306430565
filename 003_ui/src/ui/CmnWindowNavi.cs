/*
 * Message window that shows a talking character, built from a body texture and an optional face
 * overlay. setTalkData loads the character through setChr and writes the message only from its
 * callback. isWait reports busy while textures are still loading. setChr remembers the last chr_id
 * and face_id, so a repeated call skips loading, and a change of face alone reloads only the
 * overlay.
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
		public class CmnWindowNavi : MessageWindowBase
		{
			// インスペクタで設定しているもの
			[SerializeField]
			protected GameObject		m_chr_obj		= null;
			[SerializeField]
			protected UITexture			m_chr_img		= null;
			[SerializeField]
			protected UITexture			m_face_img		= null;

			// ************************************************************************ //

			// メンバ変数
			protected bool				m_is_chr_loading		= false;

			/// <summary>
			/// Starts at -1, so the first setChr with a non-negative chr_id never takes the
			/// same-character shortcut and always loads.
			/// </summary>
			protected int				m_chr_id				= -1;
			protected int				m_face_id				= -2;

			public bool is_chr_loading
			{
				get { return m_is_chr_loading ? true : false; }
			}

			// 会話データからセットします
			public void setTalkData( NPCEventMgr.TalkCsvData talk_data )
			{
				if( talk_data == null ) return;
				
				setChr( talk_data.chr_id, talk_data.face_id, delegate(){
					setMsg( talk_data.msg );
				});
			}

			// キャラセット
			public void setChr( int chr_id, int face_id, Action cb )
			{
				// A negative chr_id hides the character, keeps the remembered IDs and calls back
				// at once.
				bool is_active = ( chr_id >= 0 );
				m_chr_obj.SetActive( is_active );
				
				if( is_active )
				{
					// 前回と同じキャラか確認（あとは呼出元を疑え）
					if( chr_id == m_chr_id
					 && face_id == m_face_id	)
					{
						m_is_chr_loading = false;

						if( cb != null ) cb();
						return;
					}
					
					bool is_same_chr = false;
					if( chr_id == m_chr_id )
					{
						is_same_chr = true;
					}
					
					// Set before any load so isWait holds the window until the textures are
					// applied; every path below clears it before calling cb.
					m_is_chr_loading = true;

					// キャラ更新
					m_chr_id = chr_id;
					m_face_id = face_id;
				
					if( !is_same_chr )
					{
						// キャラと表情付きで読み込む
						TextureMgr.loadCharIconAsync( 71, 40, m_chr_id, 0, 0, delegate( Texture2D chr_texture )
						{
							// The fields are read when the body texture arrives, so a setChr call
							// made in the meantime changes which face is fetched. A face ID of 0
							// or less hides the overlay.
							if( m_face_id > 0 )
							{
								TextureMgr.loadCharIconAsync( 71, 40, m_chr_id, 0, m_face_id, delegate( Texture2D face_texture )
								{
										// Body and face are assigned together only after both
										// loads finish, so the previous character stays on screen
										// until then.
										m_chr_img.mainTexture = chr_texture;
										m_face_img.mainTexture = face_texture;
										
										m_chr_img.enabled = true;
										m_face_img.enabled = true;
										
										m_is_chr_loading = false;

										if( cb != null ) cb();
								}, this );
							}
							else
							{
								m_chr_img.mainTexture = chr_texture;
										
								m_chr_img.enabled = true;
								m_face_img.enabled = false;

								m_is_chr_loading = false;

								if( cb != null ) cb();
							}
						}, this );
					} 
					else 
					{
						if( m_face_id > 0 )
						{
							TextureMgr.loadCharIconAsync( 71, 40, m_chr_id, 0, m_face_id, delegate( Texture2D face_texture )
							{
									m_face_img.mainTexture = face_texture;
									
									m_face_img.enabled = true;
									
									m_is_chr_loading = false;

									if( cb != null ) cb();
							}, this );
						}
						else
						{
							m_face_img.enabled = false;

							m_is_chr_loading = false;

							if( cb != null ) cb();
						}
					}
				}
				else
				{
					m_is_chr_loading = false;

					if( cb != null ) cb();
				}
			}

			// ウィンドウ操作を受け付けるかを返します
			public override bool isWait()
			{
				if( base.isWait() ) 
				{
					return true;
				}
				
				if( is_chr_loading )
				{
					return true;
				}
			
				return false;
			}

			// 開くアニメ名
			protected override string getOpenAnimName()
			{
				return "Cmn_NaviWin_In_00";
			}

			// 閉じるアニメ名
			protected override string getCloseAnimName()
			{
				return "Cmn_NaviWin_Out_00";
			}
			
			protected override void _init ()
			{
				base._init ();

				// Assigned after base._init, so this value wins over anything the base setup sets.
				m_is_autoclose = false;
			}
		}
	}
}
