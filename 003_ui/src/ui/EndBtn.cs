/*
 * End button with a pass look and a finish look: update picks PASS when the player has no decided
 * hands and FINISH otherwise, playing a change animation on m_anim_objs[0] only when the mode
 * changes. Animations on m_anim_objs[1] are held at their first frame and run only in FINISH once
 * no selectable hand remains. Clicks go to HandSet only while its mode is IN.
 */
using UnityEngine;

using battle;

namespace ui {
namespace battle {
	public class EndBtn : TMonoBehaviourSingleton<EndBtn> {
		//------------------------------------------------------------
		private static readonly string	IN_ANIM_NAME			= "Cmn_Std_In02_00";
		private static readonly string	OUT_ANIM_NAME			= "Cmn_Std_Out02_00";

		private static readonly string	CHANGE_ANIM00_NAME		= "Battle_EndBtn_Change_00";
		private static readonly string	CHANGE_ANIM01_NAME		= "Battle_EndBtn_Change_01";
		
		//------------------------------------------------------------
		private enum MODE {
			PASS,
			FINISH,
		}

		[SerializeField]
		private GameObject[]	m_anim_objs;

		private MODE	m_mode;
	
		//------------------------------------------------------------
		public void	update() {
			MemberData	ally_data	= TSingleton<BattleParamMgr>.getInstance.getPlayerMemberData();

            if( ally_data.user.hand_data.decide_hands.Count <= 0 )
			{
				if(m_mode == MODE.FINISH)
				{
					// PassへFORCE切り替え
					foreach(AnimationState state in m_anim_objs[1].animation)
					{
						// Speed 0 at time 0 holds each state on its first frame.
						state.time		= 0.0f;
						state.speed		= 0.0f;
					}
	
					m_anim_objs[0].animation.Stop();
					m_anim_objs[0].animation.Play(CHANGE_ANIM01_NAME);

					m_mode				= MODE.PASS;
				}
			}
			else
			{
				if(m_mode == MODE.PASS)
				{
					// FinishへFORCE切り替え
					m_anim_objs[0].animation.Stop();
					m_anim_objs[0].animation.Play(CHANGE_ANIM00_NAME);
	
					m_mode				= MODE.FINISH;
				}
				
				// Speed 1 lets m_anim_objs[1] play once nothing more can be selected; otherwise it
				// is held at its first frame.
				if(ally_data.user.hand_data.getCountRestCanSelectHand() <= 0)
				{
					foreach(AnimationState state in m_anim_objs[1].animation)
					{
						state.speed		= 1.0f;
					}
				}
				else
				{
					foreach(AnimationState state in m_anim_objs[1].animation)
					{
						state.time		= 0.0f;
						state.speed		= 0.0f;
					}
				}
				
			}
		}

		//------------------------------------------------------------
		public void	inout(bool b) {
			if(b) {
				if(animation.IsPlaying(IN_ANIM_NAME) == false) {
					animation.Stop();
					animation.Play(IN_ANIM_NAME);

					foreach(AnimationState state in m_anim_objs[1].animation)
					{
						state.time		= 0.0f;
						state.speed		= 0.0f;
					}
					m_anim_objs[0].animation.Stop();
					m_anim_objs[0].animation.Play(CHANGE_ANIM01_NAME);

				    // Jumps the pass change animation to its end so the button shows the pass look
				    // at once instead of animating into it.
				    foreach (AnimationState state in m_anim_objs[0].animation)
				    {
				        if (state.name.CompareTo(CHANGE_ANIM01_NAME) == 0)
				        {
				            state.time = state.length;
				            break;
				        }
				    }


					m_mode					= MODE.PASS;
				}
			} else {
				if(animation.IsPlaying(OUT_ANIM_NAME) == false) {
					animation.Stop();
					animation.Play(OUT_ANIM_NAME);
				}
			}
		}
		
		//------------------------------------------------------------
		public void	onClick()
		{
			if(TMonoBehaviourSingleton<HandSet>.Instance == null)		return;
			if(TMonoBehaviourSingleton<HandSet>.Instance.mode != HandSet.MODE.IN)
				return;
			
			m_anim_objs[1].animation.Stop();
			TMonoBehaviourSingleton<HandSet>.Instance.notifySelectEnd();
		}
	}
}
}
