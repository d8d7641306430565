/*
 * One card icon in a character panel: set stores a member and card type and redraws the icon, and
 * initialize wires the icon's hover and click messages back to this object. While the owning panel
 * has its cards open, hovering marks the card pressed, Update opens the skill info panel once a
 * drag follows, and moving off closes it. Clicks are passed on only when the owning panel is a
 * member panel.
 */
using UnityEngine;

namespace ui {
namespace battle {
	//============================================================
	public class ArthurSelectCard : INSMonoBehaviour {
		[SerializeField]
		private	ui.common.CardIcon40_00		m_icon;
		public ui.common.CardIcon40_00		icon { get { return m_icon; } }

		private BATTLE5_MEMBER_TYPE			m_member_type;
		private BATTLE5_CARD_TYPE			m_card_type;
	
		private ArthurPanelBase				m_panel;
	
		private bool						m_is_press;



		//-------------------------------------------------------------
		public BATTLE5_CARD_TYPE card_type { get { return m_card_type; } }
	
		//------------------------------------------------------------
		void Update() {
			// Skill info opens only when the panel exists, its cards are open, the card is
			// pressed, the info panel is not yet showing and InputMgr reports a drag.
			if(m_panel == null)		return;
			if(m_panel.is_cardopen == false) return;	// カード開き中(カードシーン中)は有効
			if(m_is_press == false)	return;

			if( !TMonoBehaviourSingleton<SkillInfoPanel>.Instance.is_show && TSingleton<InputMgr>.Instance.isDlag() )
			{
				TMonoBehaviourSingleton<SkillInfoPanel>.Instance.set(m_member_type, m_card_type);
				TMonoBehaviourSingleton<ArthurPanelSet>.Instance.showSkillInfo(true, m_member_type);
			}
		}

		//-------------------------------------------------------------
		public bool	initialize(ArthurPanelBase panel) {
			// Removing earlier button messages first keeps repeated initialize calls from stacking
			// duplicate handlers on the icon.
			release();

			{
				UIButtonMessage	ui_btn	= m_icon.gameObject.AddComponent<UIButtonMessage>();
				ui_btn.target			= gameObject;
				ui_btn.trigger			= UIButtonMessage.Trigger.OnMouseOver;
				ui_btn.functionName		= "onMouseOver";
			}
			{
				UIButtonMessage	ui_btn	= m_icon.gameObject.AddComponent<UIButtonMessage>();
				ui_btn.target			= gameObject;
				ui_btn.trigger			= UIButtonMessage.Trigger.OnMouseOut;
				ui_btn.functionName		= "onMouseOut";
			}
			{
				UIButtonMessage	ui_btn	= m_icon.gameObject.AddComponent<UIButtonMessage>();
				ui_btn.target			= gameObject;
				ui_btn.trigger			= UIButtonMessage.Trigger.OnClick;
				ui_btn.functionName		= "onClick";
			}

			m_panel					= panel;
			m_is_press				= false;
			return true;
		}
		
		//-------------------------------------------------------------
		public void	release() {
			// Clears the icon's card data and removes each UIButtonMessage on it, so it stops
			// reacting until initialize runs again.
			m_icon.setDataFromCardInfo(null);

			UIButtonMessage[]	btns= m_icon.gameObject.GetComponents<UIButtonMessage>();
			foreach(UIButtonMessage btn in btns) {
				Destroy(btn);
			}
		}
	
		//-------------------------------------------------------------
		public void	update() {
			m_icon.setDataFromBattleCardType(m_member_type, m_card_type);
		}
	
		//-------------------------------------------------------------
		public void	set(BATTLE5_MEMBER_TYPE member_type, BATTLE5_CARD_TYPE card_type) {
			m_member_type						= member_type;
			m_card_type							= card_type;

			update();
		}
	
		//-------------------------------------------------------------
		public void	onMouseOver() {
			if(m_panel == null)		return;
			if(m_panel.is_cardopen == false) return;	// カード開き中(カードシーン中)は有効

			// Only marks the card pressed; skill info itself opens from Update once a drag
			// follows.
			m_is_press			= true;
		}
		
		//-------------------------------------------------------------
		public void	onMouseOut() {
			if(m_panel == null)		return;
			if(m_panel.is_cardopen == false) return;	// カード開き中(カードシーン中)は有効

			m_is_press			= false;

			if( TMonoBehaviourSingleton<SkillInfoPanel>.Instance.is_show )
			{
				TMonoBehaviourSingleton<ArthurPanelSet>.Instance.showSkillInfo(false, m_member_type);
			}
		}

		//-------------------------------------------------------------
		public void	onClick() {
			if(m_panel == null)		return;
			if(m_panel.getPanelType() == ArthurPanelBase.PANEL_TYPE.MEMBER) {
				((ArthurMemberPanel)m_panel).notifySelectCardClick();
			}
		}
	}
}
}
