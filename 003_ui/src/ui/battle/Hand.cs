/*
 * Controls one card slot in the player's hand on the battle screen. initialize attaches hover,
 * leave and click handlers to the card icon, and release strips them again, so a slot can be
 * re-initialized without stacking handlers. The slot's card type comes from the player's hand data
 * at its index, and selection and seal state are read from and written back to that data. Hovering
 * starts a skill-info request that Update turns into a displayed panel once a drag is detected.
 * Clicks go to HandSet, which decides and cancels through decide and cancel.
 */
namespace ui.battle
{
	using global::battle;
	using weltador;
	using UnityEngine;
	using ui.common;

	// 手札
	public class Hand : INSMonoBehaviour
	{
		static private readonly string CARDPLAY_FX_NAME = "ef_Btl_2D_CardChoice_01";
		static private readonly string STATE_SEAL_FX_NAME = "ef_Btl_2D_SealCard00";
		static private readonly string UP_ANIM_NAME = "Card40_All_UP_00";
		static private readonly string DOWN_ANIM_NAME = "Card40_All_Down_00";

		[SerializeField] private CardIcon40_00 m_icon;
		[SerializeField] private GameObject m_skillinfolink_obj;
		[SerializeField] private GameObject m_sealcounter_obj;
		[SerializeField] private NumberTipSpriteLong m_sealcounter_num;

		private int m_index;
		private BATTLE5_CARD_TYPE m_card_type;

		/// <summary>
		/// Set by updateDraw when an empty slot now has a card in the hand data; this class only
		/// stores it.
		/// </summary>
		private bool m_draw;

		/// <summary>
		/// Set by hovering, and consumed by Update once a drag begins.
		/// </summary>
		private bool m_update_skillinfo = false;

		private bool m_is_lock = false;	//	対象選択中はtrue

		/// <summary>
		/// Effect shown while the card is sealed; when the seal ends, the reference is dropped
		/// instead of destroyed, so the effect can finish its loop.
		/// </summary>
		private GameObject m_seal_fx = null;

		//--------------------------------
		//	プロパティ
		//--------------------------------
		public CardIcon40_00 icon { get { return m_icon; } }
		public CardCsvData card_data { get { return m_icon.data; } }
		public proto.CardInfo card_info { get { return m_icon.info; } }
		public int index { get { return m_index; } }
		public BATTLE5_CARD_TYPE card_type { get { return m_card_type; } }
		public bool draw { get { return (m_draw ? true : false); } set { m_draw = value; } }

		protected void Update()
		{
			//	スキル情報更新
			if(m_update_skillinfo){
				// The skill panel is shown only once input reports a drag; the flag is then
				// cleared so it is shown only once per hover.
				if(TSingleton<InputMgr>.Instance.isDlag()){
					TMonoBehaviourSingleton<SkillInfoPanel>.Instance.set(BattleDefs.getPlayerMemberType(), this.card_type);
					TMonoBehaviourSingleton<HandSet>.Instance.showSkillInfo(true, this.index);
					m_update_skillinfo = false;
				}
			}
		}

		public bool initialize(int index)
		{
			release();

			UIButtonMessage msg;
			// The three handlers route hover, leave and click on the icon to the matching methods
			// on this object.
			msg = m_icon.gameObject.AddComponent<UIButtonMessage>();
			msg.target = this.gameObject;
			msg.trigger = UIButtonMessage.Trigger.OnMouseOver;
			msg.functionName = "onMouseOver";

			msg = m_icon.gameObject.AddComponent<UIButtonMessage>();
			msg.target = this.gameObject;
			msg.trigger = UIButtonMessage.Trigger.OnMouseOut;
			msg.functionName = "onMouseOut";

			msg = m_icon.gameObject.AddComponent<UIButtonMessage>();
			msg.target = this.gameObject;
			msg.trigger = UIButtonMessage.Trigger.OnClick;
			msg.functionName = "onClick";

			
			m_index = index;
			draw = false;

			// The slot starts hidden until initHand or updateHand finds a card for it.
			this.gameObject.SetActive( false );
			updateHandState();

			m_is_lock = false;
			return true;
		}

		public void release()
		{
			m_card_type = BATTLE5_CARD_TYPE.NONE;
			m_icon.setDataFromCardInfo( null );

			{
				// Removes every UIButtonMessage on the icon, including ones added by initialize,
				// so the next initialize does not stack duplicate handlers.
				UIButtonMessage[] btns = m_icon.gameObject.GetComponents<UIButtonMessage>();
				foreach(UIButtonMessage msg in btns){
					Destroy(msg);
				}
			}

			m_update_skillinfo = false;

			Destroy( m_seal_fx );
			m_seal_fx = null;
		}

		public bool isValid()
		{
			if( card_info == null || card_data == null ){
				return false;
			}
			return true;
		}

		public void initHand()
		{
			MemberData player_member_data = TSingleton<BattleParamMgr>.getInstance.getPlayerMemberData();
			// The hand is looked up by slot index here, but by card type in updateHandState and
			// onClick.
			UserHandData.Hand hand = player_member_data.user.hand_data.getHand(m_index);
			if(hand == null){
				m_card_type = BATTLE5_CARD_TYPE.NONE;
			}else{
				m_card_type = hand.card_type;
			}
			updateHand();
			m_update_skillinfo = false;
		}

		public void clearHand()
		{
			m_card_type = BATTLE5_CARD_TYPE.NONE;
			updateHand();
			m_update_skillinfo = false;
		}

		public void updateHand()
		{
			// Both branches update the seal display; an empty slot is hidden and its icon cleared.
			if( this.card_type != BATTLE5_CARD_TYPE.NONE ){
				base.gameObject.SetActive( true );
				updateHandState();
				m_icon.setDataFromBattleCardType( BattleDefs.getPlayerMemberType(), m_card_type );
			}else{
				base.gameObject.SetActive( false );
				updateHandState();
				m_icon.setDataFromBattleCardType( BattleDefs.getPlayerMemberType(), BATTLE5_CARD_TYPE.NONE );
			}
		}

		public void updateDraw()
		{
			// Only empty slots check whether a new card has arrived at this index.
			if(this.card_type != BATTLE5_CARD_TYPE.NONE){ return; }

			MemberData player_member_data = TSingleton<BattleParamMgr>.getInstance.getPlayerMemberData();
			UserHandData.Hand hand = player_member_data.user.hand_data.getHand(m_index);
			if(hand == null){
				draw = false;
				return;
			}

			draw = (hand.card_type != BATTLE5_CARD_TYPE.NONE)? true: false;
		}

		public void updateCostOver()
		{
			m_icon.updateCostOver( BattleDefs.getPlayerMemberType(), card_type );
		}

		public void updateDecide()
		{
			m_icon.updateDecide( BattleDefs.getPlayerMemberType(), card_type );
		}

		//	封印状態の更新
		public void updateHandState()
		{
			MemberData member_data = TSingleton<BattleParamMgr>.getInstance.getMemberData(BattleDefs.getPlayerMemberType());
			UserHandData.Hand hand = member_data.user.hand_data.getHand(card_type);

			// The loop runs once, for the card state whose value is 0; only SEAL is handled in the
			// switches.
			for(int i=0; i< 1; ++i){
				BATTLE_CARD_STATE state = (BATTLE_CARD_STATE)i;
				if(hand != null && hand.isState(state)){
					switch(state){
					case BATTLE_CARD_STATE.SEAL:
						//	封印中
						if(m_seal_fx == null){
							//	演出
							TSingleton<EffectMgr>.Instance.create2DAsync(STATE_SEAL_FX_NAME, m_icon.transform, 0, ( GameObject fx )=>{
								//	削除
								Destroy(m_seal_fx);
								//	設定
								m_seal_fx = fx;
								// The callback destroys any effect already stored, so if two loads
								// overlap only the latest is kept.
								m_sealcounter_num.updateNumber( hand.getStateTurn(BATTLE_CARD_STATE.SEAL) );
								m_sealcounter_obj.SetActive( true );
							});
						}else{
							//	もう出してるので、ターン数の更新だけ
							m_sealcounter_num.updateNumber( hand.getStateTurn(BATTLE_CARD_STATE.SEAL) );
						}
						break;
					}
				}else{
					switch(state){
					case BATTLE_CARD_STATE.SEAL:
						m_sealcounter_obj.SetActive( false );
						if(m_seal_fx != null){
							//	ループ終了させるだけ
							zenderiaFX fx = m_seal_fx.GetComponent<zenderiaFX>();
							// Setting LoopEnd lets the effect finish on its own; the reference is
							// then cleared, so a later seal starts a new effect.
							fx.LoopEnd = true;
							//	エフェクトは消えるまで管理はする
							m_seal_fx = null;
						}
						break;
					}
				}
			}
		}

		//	対象選択中のロック
		public void setLock(bool b)
		{
			m_is_lock = b;
		}

		//	決定
		public void decide()
		{
			MemberData member_data = TSingleton<BattleParamMgr>.getInstance.getMemberData(BattleDefs.getPlayerMemberType());
			// Marks the card as selected in the hand data, then raises the icon.
			member_data.user.hand_data.setHandSelect(this.card_type, true);

			//	ＵＩ
			m_icon.animation.Play(UP_ANIM_NAME);

			//	音
			Sound.onShotSE(Sound.SE_ID.BATTLE_HAND_SELECT, 1);
		}
		//	選択解除
		public void cancel()
		{
			MemberData member_data = TSingleton<BattleParamMgr>.getInstance.getMemberData(BattleDefs.getPlayerMemberType());
			// Clears the selection flag in the hand data, then lowers the icon.
			member_data.user.hand_data.setHandSelect(this.card_type, false);

			//	ＵＩ
			m_icon.animation.Play(DOWN_ANIM_NAME);

			//	音
			Sound.onShotSE(Sound.SE_ID.BATTLE_HAND_SELECT, 1);
		}

		public void cardplay()
		{
			//	演出
			TSingleton<EffectMgr>.Instance.create2DAsync(CARDPLAY_FX_NAME, m_icon.transform, 0, ( GameObject fx )=>{
				//	エフェクト移動
				GameObject go = fx;
				// The effect is moved under the left-top anchor so that it is no longer attached
				// to the card icon.
				GameObjectMgr.setTransform(ref go, Global.getAnchor(Global.ANCHOR.LT).transform, false, true);

				//	切り抜いてＵＩを通常に戻す
				m_icon.animation.Play(DOWN_ANIM_NAME);
				//	ここから、下げるだけなら再生させないと手札が増えるまで見えない
				AnimationState anim = m_icon.animation[DOWN_ANIM_NAME];
				if(anim != null){
					// Jumping to the end of the down animation puts the icon back in place at
					// once, so it stays visible without waiting for the hand to refill.
					anim.time = anim.length;
				}
			});
		}

		public void showSkillInfo(bool is_show)
		{
			//	スキル情報.
			if(TMonoBehaviourSingleton<SkillInfoPanel>.Instance == null){ return; }

			GameObject go = TMonoBehaviourSingleton<SkillInfoPanel>.Instance.gameObject;

			//	表示位置変更.
			if(is_show){
				TMonoBehaviourSingleton<SkillInfoPanel>.Instance.initPosition();
			}

			// The shared skill panel is re-parented under this slot's link object each time; its
			// position is reset only when it is being shown.
			GameObjectMgr.setTransform(ref go, m_skillinfolink_obj.transform, true, true);
			TMonoBehaviourSingleton<SkillInfoPanel>.Instance.show(is_show);
		}

		//	ボタン
		public void onMouseOver()
		{
			// While a target is being chosen, hover and click are ignored so the selection cannot
			// change.
			if(m_is_lock){
				return;
			}

			m_update_skillinfo = true;
		}

		public void onMouseOut()
		{
			if(m_is_lock){
				return;
			}

			m_update_skillinfo = false;
			TMonoBehaviourSingleton<HandSet>.Instance.showSkillInfo(false, this.index);
		}

		public void onClick()
		{
			if(m_is_lock){
				return;
			}

			// A click that ends a drag is ignored, so dragging to view skill info does not also
			// select the card.
			if(TSingleton<InputMgr>.Instance.isDlag()){ return; }

			//	カード取得.
			MemberData member_data = TSingleton<BattleParamMgr>.getInstance.getPlayerMemberData();
			UserHandData.Hand hand = member_data.user.hand_data.getHand(this.card_type);
			if(hand == null){
				return;
			}

			//	封印状態ならクリックできない.
			if(hand.isState(BATTLE_CARD_STATE.SEAL)){
				//	音
				Sound.onShotSE(Sound.SE_ID.BUTTON_ERROR, 1);
				return;
			}

			// Clicking a selected card cancels it through HandSet, and clicking any other card
			// selects it.
			if(hand.isSelect()){
				//	選択解除
				HandSet.Instance.selectCancel(this);
			}else{
				//	選択
				HandSet.Instance.selectDecide(this);
			}
		}
	}
}
