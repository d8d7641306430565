/*
 * Coordinates the battle's row of character panels in m_arthurpanels, passing each call on to
 * every panel or to the one whose member_type matches. Battle flow code drives it through the
 * notify methods, which mostly switch per-panel target highlights and the single whole-party
 * target effect on or off. That effect loads asynchronously, so its callback checks
 * m_target_state, the shared flag. changePlayer swaps the member shown in the first, self panel
 * with the member panel that held the new player.
 */
using System;
using UnityEngine;

using battle;

namespace ui {
namespace battle {
	//=========================================================================
	// ArthurPanelSet
	//=========================================================================
	public class ArthurPanelSet  : TMonoBehaviourSingleton<ArthurPanelSet> {
		private static readonly string	ALLTARGET_FX_NAME		= "ef_Btl_Target_04";

		[SerializeField]														// ArthurPanel
		private ArthurPanelBase[]				m_arthurpanels;

		/// <summary>
		/// Live whole-party target effect, or null; owned here and destroyed on every setAllTarget
		/// call and in OnDestroy.
		/// </summary>
		private GameObject						m_alltarget_fx			= null;
		/// <summary>
		/// Last state requested through setAllTarget; the async load callback checks it to discard
		/// an effect that finished loading after targeting was switched off.
		/// </summary>
		private ArthurPanelBase.TARGET_STATE	m_target_state			= ArthurPanelBase.TARGET_STATE.OFF;

		//-------------------------------------------------------------
		public ArthurPanelBase[]	arthurpanels	{ get { return m_arthurpanels; } }

		//-------------------------------------------------------------
		/*! 
		 *  @brief  開放処理
		 *  
		 */
		protected override void OnDestroy()
		{
			// Destroys each panel component, then the whole-party effect, and only then runs the
			// singleton base teardown.
			for(int i = 0;i < m_arthurpanels.Length;i++)
			{
				Destroy( m_arthurpanels[i] );
			}
			m_arthurpanels		= null;

			Destroy( m_alltarget_fx );		m_alltarget_fx		= null;
			
			base.OnDestroy();
		}


		//-------------------------------------------------------------
		public void				resetHand() {
			for(int i = 0; i < arthurpanels.Length; ++i) {
				arthurpanels[i].resetHand();
			}
		}
		
		//-------------------------------------------------------------
		public void				inout(bool is_in) {
			for(int i = 0; i < arthurpanels.Length; ++i) {
				arthurpanels[i].inout(is_in);
			}
		}

		//-------------------------------------------------------------
		public ArthurPanelBase	getSelfArthurPanel() {
			// Looks the panel up by the member type BattleDefs currently records as the player;
			// returns null if no panel carries that type.
			return getArthurPanel( BattleDefs.getPlayerMemberType() );
		}
		
		//-------------------------------------------------------------
		public ArthurPanelBase	getArthurPanel(BATTLE5_MEMBER_TYPE member_type)
		{
			// Linear scan returning the first panel with a matching member_type, or null when none
			// matches.
			for(int i = 0;i < m_arthurpanels.Length;i++)
			{
				ArthurPanelBase	artur_panel	= m_arthurpanels[i];
				if(member_type == artur_panel.member_type)
					return artur_panel;
			}

			return null;
		}
		
		//-------------------------------------------------------------
		public void				setTarget(ArthurPanelBase.TARGET_STATE target_state) {
			for(int i = 0; i < arthurpanels.Length; ++i) {
				ArthurPanelBase	artur_panel = m_arthurpanels[i];
				artur_panel.setTarget(target_state);
			}
		}
		
		//-------------------------------------------------------------
		public void				setAllTarget(ArthurPanelBase.TARGET_STATE target_state) {
			// The old effect is destroyed first, so any state other than ON just clears the
			// marker.
			Destroy( m_alltarget_fx );		m_alltarget_fx	= null;
			m_target_state	= target_state;

			switch(m_target_state) {
			case ArthurPanelBase.TARGET_STATE.ON:
				{
					TSingleton<EffectMgr>.Instance.create2DAsync(
						ALLTARGET_FX_NAME,
						Global.ANCHOR.L,
						Global.LAYER.N,
						0.0f,
						fx => {
							if( fx == null ) return;

							// Destroyed again because two ON calls in a row can both start loads;
							// the later callback replaces the earlier effect rather than leaving
							// two.
							Destroy( m_alltarget_fx );
							// If OFF was requested while the load was pending, the new effect is
							// thrown away instead of shown.
							if( m_target_state != ArthurPanelBase.TARGET_STATE.ON )
							{
								Destroy( fx );
								return;
							}
							m_alltarget_fx	= fx;

							// Clicking the effect sends "onClickAllTarget" to this object, which
							// is how a whole-party target is chosen.
							UIButtonMessage ui_btn	= m_alltarget_fx.AddComponent<UIButtonMessage>();
							ui_btn.target			= gameObject;
							ui_btn.trigger			= UIButtonMessage.Trigger.OnClick;
							ui_btn.functionName		= "onClickAllTarget";
						}
					);
					break;
				}
			}
		}

		//-------------------------------------------------------------
		public void				setTargetChangePlayer(ArthurPanelBase.TARGET_STATE target_state, Action<BATTLE5_MEMBER_TYPE> cb_select) {
			for(int i = 0; i < arthurpanels.Length; ++i) {
				ArthurPanelBase	artur_panel = m_arthurpanels[i];

				artur_panel.setTargetChangePlayer(target_state, cb_select);
			}
		}
		
		//-------------------------------------------------------------
		public void				setLockParamPanel(bool b) {
			for(int i = 0; i < arthurpanels.Length; ++i) {
				ArthurPanelBase	artur_panel = arthurpanels[i];
				artur_panel.setLockParamPanel(b);
			}
		}
		
		//-------------------------------------------------------------
		public void				setShowParamPanel(bool b) {
			for(int i = 0; i < arthurpanels.Length; ++i) {
				ArthurPanelBase	artur_panel = arthurpanels[i];
				if(artur_panel.parampanel != null) {
					artur_panel.parampanel.show(b);
				}
			}
		}
		
		//-------------------------------------------------------------
		public void				showSkillInfo(bool is_show, BATTLE5_MEMBER_TYPE member_type) {
			// Only member panels have skill info; a missing panel or any other type makes this a
			// no-op.
			ArthurPanelBase	artur_panel = getArthurPanel(member_type);
			if(artur_panel == null) return;
			if(artur_panel.getPanelType() != ArthurPanelBase.PANEL_TYPE.MEMBER) return;
			ArthurMemberPanel	member_panel	= (ArthurMemberPanel)artur_panel;
			member_panel.showSkillInfo(is_show);
		}

		//-------------------------------------------------------------
		public bool				isAllCardPlay() {
			// Dead panels are skipped, so this is true when every live panel has played a card,
			// and also when none is live.
			for(int i = 0; i < arthurpanels.Length; ++i) {
				ArthurPanelBase	artur_panel = m_arthurpanels[i];
				if(artur_panel.is_live == false) continue;
				if(artur_panel.is_cardplay == false) return false;
			}
			return true;
		}
		//-------------------------------------------------------------
		public void				changePlayer(BATTLE5_MEMBER_TYPE member_type) {
			// The previous player is read before BattleDefs changes because the swapped-out panel
			// is refilled with it below.
			BATTLE5_MEMBER_TYPE	prev_member		= BattleDefs.getPlayerMemberType();
			BattleDefs.setPlayerMemberType(member_type);

			// Panel 0 must be an ArthurPanel and panels 1 to Const.BATTLE5_USER_MAX - 1
			// ArthurMemberPanels, or the casts throw InvalidCastException.
			ArthurPanel			active_panel	= (ArthurPanel)arthurpanels[0];
			MemberData			member_data		= TSingleton<BattleParamMgr>.getInstance.getMemberData(member_type);
			active_panel.initialize(member_type, member_data);
			active_panel.setBuffData(member_data);
			active_panel.inout(true);
			active_panel.show(true);
			TMonoBehaviourSingleton<HandSet>.Instance.initHands();
			TMonoBehaviourSingleton<HandSet>.Instance.updateDrawHands();

			// Example: with USER1 as player and USER3 chosen, panel 0 becomes USER3 and the member
			// panel that showed USER3 becomes USER1; if no panel matches, only panel 0 changes.
			for(int i = 1; i < Const.BATTLE5_USER_MAX; ++i) {
				ArthurMemberPanel	inactive_panel	= (ArthurMemberPanel)arthurpanels[i];
				if(inactive_panel.member_type == member_type) {
					MemberData		inactive_data	= TSingleton<BattleParamMgr>.getInstance.getMemberData(prev_member);
					inactive_panel.initialize(prev_member, inactive_data);
					inactive_panel.setBuffData(inactive_data);
					inactive_panel.inout(true);
					inactive_panel.show(true);
					break;
				}
			}
		}
		
		//-------------------------------------------------------------
		public void				onClickAllTarget() {
			// Works on the player's last selected hand; with none selected the click does nothing.
			MemberData	ally_data	= TSingleton<BattleParamMgr>.getInstance.getPlayerMemberData();
			UserHandData.Hand		last_hand	= ally_data.user.hand_data.getLastSelectHand();
			if(last_hand == null) return;

			ally_data.user.hand_data.setHandTarget(last_hand.card_type, BATTLE5_MEMBER_TYPE.USER1);	// 全体なのでユーザー1を設定しておく

			// The hand set, this set and the enemy set are then told; this set's own
			// notifyTargetDecide clears all highlights, destroying the clicked effect.
			Sound.onShotSE(Sound.SE_ID.BATTLE_TARGET_DECIDE, 1.0f);
			TMonoBehaviourSingleton<HandSet>.Instance.notifyTargetDecide();
			TMonoBehaviourSingleton<ArthurPanelSet>.Instance.notifyTargetDecide();
			TMonoBehaviourSingleton<EnemySet>.Instance.notifyTargetDecide();
		}
		
		//-------------------------------------------------------------
		public void	notifyUserPhase() {
			for(int i = 0;i < m_arthurpanels.Length;i++)
			{
				ArthurPanelBase	artur_panel = arthurpanels[i];
				switch(artur_panel.getPanelType())
				{
				case ArthurPanelBase.PANEL_TYPE.MEMBER:
					{
						ArthurMemberPanel	member_panel	= artur_panel as ArthurMemberPanel;
						member_panel.selectHand();
						break;
					}
				}
			}
		}
		
		//-------------------------------------------------------------
		public void	notifyInputStart() {
			// Only self panels reset their hand; parameter panels are then unlocked for input.
			for(int i = 0;i < m_arthurpanels.Length;i++)
			{
				ArthurPanelBase	artur_panel = arthurpanels[i];
				switch(artur_panel.getPanelType())
				{
				case ArthurPanelBase.PANEL_TYPE.SELF:
					{
						artur_panel.resetHand();
						break;
					}
				}
			}
			
			setLockParamPanel(false);
		}
		
		//-------------------------------------------------------------
		public void	notifyInputEnd() {
			// Clears all target highlights, then locks and hides the parameter panels, undoing
			// notifyInputStart.
			setTarget(ArthurPanelBase.TARGET_STATE.OFF);
			setAllTarget(ArthurPanelBase.TARGET_STATE.OFF);
			setLockParamPanel(true);
			setShowParamPanel(false);
		}
		
		//-------------------------------------------------------------
		public void	notifyActionStart() {
			for(int i = 0;i < m_arthurpanels.Length;i++)
			{
				ArthurPanelBase	artur_panel = arthurpanels[i];
				artur_panel.notifyActionStart();
			}
		}

		//-------------------------------------------------------------
		public void	notifySelectDecide(SKILL_TARGET skill_target) {
			// Both highlight kinds are cleared first; SELF then lights only the player's panel,
			// USER_ONE every panel, USER_ALL the whole-party marker, and any other value leaves
			// all off.
			setTarget(ArthurPanelBase.TARGET_STATE.OFF);
			setAllTarget(ArthurPanelBase.TARGET_STATE.OFF);

			ArthurPanelBase	artur_panel;
			switch(skill_target) {
				case SKILL_TARGET.SELF:
					artur_panel = getSelfArthurPanel();
					artur_panel.setTarget(ArthurPanelBase.TARGET_STATE.ON);
					break;

				case SKILL_TARGET.USER_ONE:
					setTarget(ArthurPanelBase.TARGET_STATE.ON);
					break;

				case SKILL_TARGET.USER_ALL:
					setAllTarget(ArthurPanelBase.TARGET_STATE.ON);
					break;
			}
		}

		//-------------------------------------------------------------
		public void	notifySelectCancel() {
			setTarget(ArthurPanelBase.TARGET_STATE.OFF);
			setAllTarget(ArthurPanelBase.TARGET_STATE.OFF);
		}
		
		//-------------------------------------------------------------
		public void	notifyTargetDecide() {
			setTarget(ArthurPanelBase.TARGET_STATE.OFF);
			setAllTarget(ArthurPanelBase.TARGET_STATE.OFF);
		}

		//-------------------------------------------------------------
		public void	notifyTargetChangePlayerDecide() {
			setTargetChangePlayer(ArthurPanelBase.TARGET_STATE.OFF, null);
		}

		//-------------------------------------------------------------
		public void	notifySelectAuto() {
			for(int i = 0;i < m_arthurpanels.Length;i++) {
				ArthurPanelBase	artur_panel = arthurpanels[i];
				switch(artur_panel.getPanelType()) {
					case ArthurPanelBase.PANEL_TYPE.SELF:
						{
							ArthurPanel		self_panel	= artur_panel as ArthurPanel;
							// Reads AutoBtn's current flag, so AutoBtn must toggle is_auto before
							// calling this.
							self_panel.setAuto( TMonoBehaviourSingleton<AutoBtn>.Instance.is_auto );
							break;
						}
				}
			}
		}

		//-------------------------------------------------------------
		public void	notifyCardUpdate() {
			for(int i = 0; i < arthurpanels.Length; ++i) {
				arthurpanels[i].updateSelectCard();
			}
		}

		//-------------------------------------------------------------
		public void	notifyComeback() {
			for(int i = 0;i < m_arthurpanels.Length;i++)
			{
				ArthurPanelBase	artur_panel = arthurpanels[i];
				artur_panel.notifyComeback();
			}
		}

		//-------------------------------------------------------------
		public void	notifyBtlDbgCmd() {
			for(int i = 0;i < m_arthurpanels.Length;i++)
			{
				ArthurPanelBase	artur_panel		= arthurpanels[i];
				// Reloads HP and base and battle stats from BattleParamMgr; members with no data
				// are skipped.
				MemberData		member_data		= TSingleton<BattleParamMgr>.getInstance.getMemberData(artur_panel.member_type);
				if(member_data == null)			continue;
				artur_panel.setHP(member_data.hp, member_data.param.hp_max);
				if(artur_panel.parampanel != null) {
					artur_panel.parampanel.setBaseParam(member_data.param_base.hp_max, member_data.param_base.atkp, member_data.param_base.intp, member_data.param_base.mndp);
					artur_panel.parampanel.setBattleParam(member_data.param.hp_max, member_data.param.atkp, member_data.param.intp, member_data.param.mndp);
				}
			}
		}
	}
}
}
