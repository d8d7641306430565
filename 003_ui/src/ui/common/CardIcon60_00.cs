/*
 * Enemy image icon that initializes itself with size 60 on Awake.
 */
namespace ui.common
{
	//! エネミーアイコン.
	public class CardIcon60_00 : EnemyImage
	{
		//===============================================
		//!	初期化.
		//===============================================
		private void Awake()
		{
			initialize(60);
		}
	}
}
