/*
 * Popup that shows a card's skill name, sub-name and explanation, kept as a singleton. set shows
 * the bonus skill when its data exists and the card is aroused for the current arthur type;
 * otherwise it shows the normal skill. One of two marker objects is turned on to show which skill
 * is displayed. The popup starts inactive. When shown, it is shifted so its background stays
 * within the UI screen; initPosition restores the position saved in Awake.
 */
using UnityEngine;

using battle;

namespace ui.battle
{
	public class SkillInfoPanel : TMonoBehaviourSingleton<SkillInfoPanel> {

		[SerializeField] UILabel		m_skillname_lbl = null;			//スキル名
		[SerializeField] UILabel		m_skillsubname_lbl = null;		//スキルサブ名
		[SerializeField] UILabel		m_skillexplan_lbl = null;		//スキルの説明
		
		/// <summary>
		/// Index 0 marks the normal skill and index 1 the bonus skill, so at least two entries are
		/// needed.
		/// </summary>
		[SerializeField] GameObject[]	m_skill_obj = null;				//スキルの有無

		[SerializeField] GameObject		m_bg = null;
		
		bool		m_is_show;
		Vector3		m_base_position = Vector3.zero;

		public bool is_show { get { return (m_is_show) ? true : false; } }
		
		protected static readonly string IN_ANIM_NAME = "Party_ParamPanel_In_00";
		protected static readonly string OUT_ANIM_NAME = "Party_ParamPanel_Out_00";
		
		protected override void Awake() {
			base.Awake();
			m_is_show = false;
			m_base_position = transform.localPosition;

			// Stays hidden until show is first called.
			gameObject.SetActive(false);
		}

		public void set( ref CardData card_data, ARTHUR_TYPE arthur_type )
		{
			//基本スキルの情報設定
			m_skillname_lbl.text = string.Empty;
			m_skillsubname_lbl.text = string.Empty;
			m_skillexplan_lbl.text = string.Empty;
			m_skill_obj[0].SetActive( false );
			m_skill_obj[1].SetActive( false );

			//カードからスキルIDを取得する
			CardCsvData	card_csv_data = TSingleton<CardDataContainer>.getInstance.getCardCsvData( card_data.cardid );
			if( card_csv_data == null ){
				return;
			}

			SkillCsvData	skill_csv_data = null;
			//押しとついていてかつアーサー状態に応じて取得先が異なる
			skill_csv_data = TSingleton<SkillDataContainer>.getInstance.getSkillCsvData( card_data.bonus_skill.skill_base.skillid );
			// The bonus skill is used only when both its data exists and the card is aroused for
			// this arthur type; otherwise the normal skill is used.
			if( skill_csv_data != null
			    && card_csv_data.isArousal( arthur_type )
			    ){
				m_skillname_lbl.text = skill_csv_data.name;
				m_skillsubname_lbl.text = skill_csv_data.sub_name;
				m_skillexplan_lbl.text = TSingleton<BattlePluginMgr>.getInstance.GetSkillInfo( skill_csv_data.explan, ref card_data.bonus_skill );
				m_skill_obj[1].SetActive(true);
			}
			else
			{
				skill_csv_data = TSingleton<SkillDataContainer>.getInstance.getSkillCsvData( card_data.normal_skill.skill_base.skillid );
				if( skill_csv_data != null ){
					m_skillname_lbl.text = skill_csv_data.name;
					m_skillsubname_lbl.text = skill_csv_data.sub_name;
					m_skillexplan_lbl.text = TSingleton<BattlePluginMgr>.getInstance.GetSkillInfo( skill_csv_data.explan, ref card_data.normal_skill );
					m_skill_obj[0].SetActive(true);
				}
			}
		}

		public void set( BATTLE5_MEMBER_TYPE	member_type, BATTLE5_CARD_TYPE card_type )
		{
			MemberData	member_data = TSingleton<BattleParamMgr>.getInstance.getMemberData( member_type );
			if( member_data == null ){
				return;
			}
			if( member_data.user == null ){
				return;
			}
			if( member_data.arthur == null ){
				return;
			}
			// The card comes from the arthur of the given member, after the member, user and
			// arthur checks above.
			CardBattleData	card_data = member_data.arthur.getCardBattleData( card_type );

			set( ref card_data.data, (member_data.arthur == null)? ARTHUR_TYPE.NULL : member_data.arthur.user_data.arthur_type );
		}

		public void show( bool is_show ){
			if( is_show == m_is_show ){
				return;
			}
			gameObject.SetActive( true );
			m_is_show = is_show;
			
			if( m_is_show ){
				// The position is corrected before the in clip starts.
				positionAdustment();
				if( !animation.IsPlaying( IN_ANIM_NAME ) ){
					animation.Play( IN_ANIM_NAME );
				}
			}
			else{
				if( !animation.IsPlaying( OUT_ANIM_NAME ) ){
					animation.Play( OUT_ANIM_NAME );
				}
			}
		}

		/// <summary>
		/// positionAdustment changes localPosition in place, so this resets the position saved in
		/// Awake.
		/// </summary>
		public void initPosition()
		{
			this.transform.localPosition = m_base_position;
		}

		public void notifyInputEnd()
		{
			show( false );
		}

		private void positionAdustment()
		{
			if( m_bg == null ){
				return;
			}

			Vector3	base_pos = this.transform.localPosition;
			float	scr_w = Global.UISCREEN_W;
			float	scr_h = Global.UISCREEN_H;
			// The viewport position from 0 to 1 is scaled to UI screen pixels. The background's
			// localScale is taken as its full width and height in the same units.
			Vector3 pos_viewport = Global.getUICamera().WorldToViewportPoint( this.transform.position );
			pos_viewport.x *= scr_w;
			pos_viewport.y *= scr_h;
			
			Vector3	scale = m_bg.transform.localScale;
			float	scale_w = scale.x * 0.5f;
			float	scale_h = scale.y * 0.5f;
			
			// Example: width 960, x 900 and half-width 100 give gapR = 960 - 1000 = -40, so the
			// panel moves left 40. With x 50, gapL = -50, so it moves right 50.
			float	gapR = scr_w - Mathf.Abs( pos_viewport.x + scale_w );
			float	gapL = pos_viewport.x - scale_w;
			float	gapB = pos_viewport.y - scale_h;
			float	gapU = scr_h - Mathf.Abs( pos_viewport.y + scale_h );
			
			//右切れ分を左に移動
			if( gapR < 0 ){
				base_pos.x += gapR;
			}
			//左切れ分を右に移動
			if( gapL < 0 ){
				base_pos.x -= gapL;
			}
			//下切れ分を上に移動
			if( gapB < 0 ){
				base_pos.y -= gapB;
			}
			//上切れ分を下に移動
			if( gapU < 0 ){
				base_pos.y += gapU;
			}
			
			this.transform.localPosition = base_pos;
		}
		
	}

}
