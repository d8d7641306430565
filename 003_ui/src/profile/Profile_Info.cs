/*
 * Fills the info panel of a profile with the name, level and comment from the given profile data.
 * When the profile is the local player's, it also shows an experience group, whose values come
 * from GameMgr's own user info rather than from the profile data. The exp bar stays hidden from
 * Awake until SetExp shows it.
 */
using UnityEngine;
using ui.common;

namespace profile
{
	public class Profile_Info : INSMonoBehaviour
	{
		protected void Awake(){
			// 最初は非表示
			m_exp_bar.gameObject.SetActive( false );
		}

		public void Setup( Profile.USER open_user, proto.UserProfileInfo info )
		{
			SetActiveExpGroup( open_user == Profile.USER.Player );
			SetName( info.name );
			SetLvNum( info.lv );
			SetComment( info.comment );
		}

		private void SetActiveExpGroup( bool b )
		{
			m_exp_group.SetActive( b );
			if( b == true ) {
				proto.UserInfo user_info = TSingleton<GameMgr>.getInstance.user_info;
				if( user_info != null ) {
					// The bar's maximum is the current level's exp plus what remains to the next
					// level, so the bar shows progress within the level.
					SetExp( user_info.now_lv_exp, user_info.now_lv_exp + user_info.next_lv_exp );
					SetNextExp( user_info.next_lv_exp );
					if( TSceneBaseBehaviourSingleton<menu.Menu>.Instance != null ) {
						TSceneBaseBehaviourSingleton<menu.Menu>.Instance.status.SetParam( user_info );
					}
				}
			}
		}

		private void SetName( string name )
		{
			m_player_name.text = name;
		}
	
		private void SetLvNum( int num )
		{
			m_lv_label.text = num.ToString();
		}

		private void SetExp( int now, int max )
		{
			m_exp_bar.gameObject.SetActive( true );
			if( m_exp_bar.initialized == false ) {
				m_exp_bar.initialize();
			}
			if( m_exp_bar.initialized == true ) {
				// Example: now 30 and max 100 give 0.3; a zero max shows a full bar. If initialize
				// leaves the bar uninitialized, no value is set.
				float a = max == 0 ? 1f : (float)now / (float)max;
				m_exp_bar.setValue( a );
			}
		}

		private void SetNextExp( int exp )
		{
			m_next_exp_num.text = exp.ToString();
		}

		private void SetComment( string text )
		{
			m_comment_label.text = text;
		}

		[SerializeField] private UILabel m_player_name = null;
		[SerializeField] private NumberTipSpriteLong m_lv_num = null;
		[SerializeField] private UILabel m_lv_label = null;
		[SerializeField] private GameObject m_exp_group = null;
		[SerializeField] private SpriteBar m_exp_bar = null;
		[SerializeField] private UILabel m_next_exp_num = null;
		[SerializeField] private UILabel m_comment_label = null;
	}
}
