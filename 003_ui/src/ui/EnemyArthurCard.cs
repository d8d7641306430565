/*
 * One card slot in the enemy's hand. It forwards pointer events from its icon and frame to itself
 * through UIButtonMessage components. A click is passed on to the owning enemy. Hovering while the
 * owner's card panel is open sets a flag. Each frame with that flag set, starting a drag positions
 * and shows the skill info panel for this card, and moving the pointer out hides the panel again.
 */
using UnityEngine;

namespace ui
{
	namespace battle
	{
		// 敵カードクラス
		public class EnemyArthurCard : INSMonoBehaviour
		{
			[SerializeField] private ui.common.CardIcon40_00	m_icon;
			[SerializeField] private GameObject					m_dmy_frame;

			/// <summary>
			/// Owner set by initialize. Clicks and the panel-open check are routed through it.
			/// </summary>
			private EnemyArthur		m_admin;
			private BATTLE5_MEMBER_TYPE	m_member_type;
			/// <summary>
			/// Set by onMouseOver only while the panel is open, and cleared by onMouseOut.
			/// </summary>
			private bool			m_is_press = false;

			// アクセサ
			public BATTLE5_CARD_TYPE mp_card_type
			{
				get;
				protected set;
			}

			protected void Update()
			{
				if( m_is_press == false ) return;


				// スキル情報表示
				if( TMonoBehaviourSingleton<SkillInfoPanel>.Instance.is_show == false && TSingleton<InputMgr>.Instance.isDlag() == true )
				{
					GameObject obj = TMonoBehaviourSingleton<SkillInfoPanel>.Instance.gameObject;
					Global.ANCHOR anchor_type;
					// ENEMY1 and ENEMY2 put the panel 350 to the left of the right anchor. ENEMY3
					// and ENEMY4 put it 350 to the right of the left anchor. Any other member type
					// centres it.
					switch( m_member_type )
					{
					case BATTLE5_MEMBER_TYPE.ENEMY1:
					case BATTLE5_MEMBER_TYPE.ENEMY2:
						obj.transform.localPosition = new Vector3( -350f, 0f, 0f );
						anchor_type = Global.ANCHOR.R;
						break;

					case BATTLE5_MEMBER_TYPE.ENEMY3:
					case BATTLE5_MEMBER_TYPE.ENEMY4:
						obj.transform.localPosition = new Vector3( 350f, 0f, 0f );
						anchor_type = Global.ANCHOR.L;
						break;

					default:
						obj.transform.localPosition = new Vector3( 0f, 0f, 0f );
						anchor_type = Global.ANCHOR.C;
						break;
					}
					// The panel is reparented under the chosen anchor after its local position is
					// set.
					GameObjectMgr.setTransform( ref obj, Global.getAnchor( anchor_type ).transform, true, true );

					TMonoBehaviourSingleton<SkillInfoPanel>.Instance.set( m_member_type, mp_card_type );
					TMonoBehaviourSingleton<SkillInfoPanel>.Instance.show( true );
				}
			}

			// 初期化
			public void initialize( EnemyArthur admin, int idx )
			{
				m_admin = admin;
				// ボタン初期化
				UIButtonMessage button = m_icon.gameObject.AddComponent<UIButtonMessage>();
				button.target = gameObject;
				button.trigger = UIButtonMessage.Trigger.OnMouseOver;
				button.functionName = "onMouseOver";
				button = m_icon.gameObject.AddComponent<UIButtonMessage>();
				button.target = gameObject;
				button.trigger = UIButtonMessage.Trigger.OnMouseOut;
				button.functionName = "onMouseOut";
				button = m_icon.gameObject.AddComponent<UIButtonMessage>();
				button.target = gameObject;
				button.trigger = UIButtonMessage.Trigger.OnClick;
				button.functionName = "onClick";

				// The dummy frame sends only clicks.
				button = m_dmy_frame.gameObject.AddComponent<UIButtonMessage>();
				button.target = gameObject;
				button.trigger = UIButtonMessage.Trigger.OnClick;
				button.functionName = "onClick";

				// Slot 0 shows the dummy frame in place of the icon; every other slot shows the
				// icon.
				if( idx == 0 )
				{
					m_dmy_frame.SetActive( true );
					m_icon.gameObject.SetActive( false );
				}
				else
				{
					m_dmy_frame.SetActive( false );
					m_icon.gameObject.SetActive( true );
				}
			}

			// カード用セッター
			public void setCardType( BATTLE5_MEMBER_TYPE member_type, BATTLE5_CARD_TYPE card_type )
			{
				m_member_type = member_type;
				mp_card_type = card_type;

				// The icon is refreshed from the member and card type, including when the type is
				// NONE.
				m_icon.setDataFromBattleCardType( member_type, card_type );
			}

			// マウスが上に乗った
			public void onMouseOver()
			{
				if( m_admin != null && m_admin.is_card_open == true )
				{
					m_is_press = true;
				}
			}
			// マウスが外れた
			public void onMouseOut()
			{
				// Leaving the card stops the drag check and hides the skill panel if it is
				// visible.
				m_is_press = false;

				if( TMonoBehaviourSingleton<SkillInfoPanel>.Instance.is_show == true )
				{
					TMonoBehaviourSingleton<SkillInfoPanel>.Instance.show( false );
				}
			}
			// カードがクリックされた
			public void onClick()
			{
				if( m_admin != null )
				{
					m_admin.notifySelectCardClick();
				}
			}
		};
	}
}
