/*
 * Controls the battle hand panel, a singleton over a serialized array of Hand objects, passing
 * most calls on to each hand in turn. A MODE value drives the panel's in and out animations; IN
 * and OUT also move EndBtn and raise a screen wall. Update waits until both this panel's animation
 * and EndBtn's animation stop, then removes the wall and, for IN, starts the loop clip. Selection
 * methods check card cost against the player's hand data from BattleParamMgr and notify EnemySet,
 * ArthurPanelSet, CostSet and EndBtn. In auto mode, a countdown started by notifyInputStart ends
 * input and plays cards automatically.
 */
using UnityEngine;

using battle;

namespace ui.battle
{
	public class HandSet : TMonoBehaviourSingleton<HandSet> {
		/// <summary>
		/// SHOW and HIDE only play panel clips; IN and OUT also call EndBtn.inout and raise a wall
		/// that Update later removes.
		/// </summary>
		public enum MODE
		{
			NONE = 0,
			SHOW,
			HIDE,
			IN,
			OUT,
		}
		
		private const float AUTO_WAIT_TIME = 1.0f;

		[SerializeField]
		Hand[] m_hands;

		MODE	m_mode=MODE.NONE;
		bool	m_is_modechange=false;
		/// <summary>
		/// A negative value means the auto countdown is off; notifyInputStart sets it to
		/// AUTO_WAIT_TIME and notifySelectAuto sets it to zero.
		/// </summary>
		float	m_auto_wait=-1.0f;

		//アクセサ
		public Hand[] hands{ get{ return m_hands;}}
		public MODE mode{ get{ return m_mode;} }

		
		static readonly string IN_ANIM_NAME = "Battle_CardSelPanel_In_00";
		static readonly string OUT_ANIM_NAME = "Battle_CardSelPanel_Out_00";
		static readonly string LOOP_ANIM_NAME = "Battle_CardSelPanel_Loop_00";

		protected void Update(){
			// While a mode change is pending, the auto countdown is not advanced.
			if(m_is_modechange){
				if( isAnimEnd() ){
					m_is_modechange = false;
					switch(m_mode)
					{
					case MODE.IN:
					case MODE.OUT:
						// Removes the wall that setMode raised for IN or OUT, once both animations
						// are over.
						TSingleton<ScreenEffectMgr>.getInstance.deleteWall();
						break;
					}
					
					switch(m_mode)
					{
					case MODE.IN:
						animation.Play( LOOP_ANIM_NAME );
						break;
					}
				}
			}
			else{
				if( TMonoBehaviourSingleton<AutoBtn>.Instance.is_auto ){
					switch(m_mode)
					{
					case MODE.IN:
						// After notifyInputStart, the countdown subtracts frame time until it
						// passes zero, about one second later. It then fires once and resets to
						// -1, so it does not repeat until it is set again.
						if( m_auto_wait >= 0.0f ){
							m_auto_wait -= Time.deltaTime;
							if( m_auto_wait <= 0.0f )
							{
								//命令タイム終了通知
								m_auto_wait = -1.0f;
								TSingleton<BattleDirectionMgr>.getInstance.notifyInputEnd();
								TSingleton<BattleDirectionMgr>.getInstance.notifyCardPlayAuto();
							}
						}
						break;
					}
				}
			}
		}

		protected override void OnDestroy()
		{
			release();

			// Clears the shared singleton reference before the base class cleanup runs.
			TMonoBehaviourSingleton<HandSet>.m_instance = null;
			
			base.OnDestroy();
		}


		/// <summary>
		/// Releases every hand, then initializes each one with its index. Resets the mode, locks
		/// the hands and always returns true.
		/// </summary>
		public bool initialize(){
			release();

			//	ハンドクラスInit
			for( int i=0; i<Const.BATTLE5_CARD_HAND_MAX; i++ ){
				m_hands[i].initialize(i);
			}
			initHands();
			
			// Does nothing if the mode is already NONE; otherwise it marks a change pending with
			// no clip started, so Update completes it once isAnimEnd is true.
			setMode( MODE.NONE );
			setLockHand( true );

			return true;
		}

		public void release()
		{
			for( int i=0; i<Const.BATTLE5_CARD_HAND_MAX; i++ ){
				m_hands[i].release();
			}
		}
		
		public void initHand(int idx)
		{
			// Indices at or above BATTLE5_CARD_HAND_MAX are ignored.
			if( idx >= Const.BATTLE5_CARD_HAND_MAX ){
				return;
			}
			m_hands[ idx ].initHand();
		}

		public void initHands()
		{
			for( int i=0; i<Const.BATTLE5_CARD_HAND_MAX; i++ ){
				initHand( i );
			}
		}

		public void updateDrawHands(){
			//	ハンドクラスのupdateDraw
			for( int i=0; i<Const.BATTLE5_CARD_HAND_MAX; i++ ){
				m_hands[i].updateDraw();
			}

			updateCostOver();
			updateDecide();
		}

		/// <summary>
		/// Returns the first hand with a matching card_type, or null if none matches.
		/// </summary>
		public Hand getHandForCardType( BATTLE5_CARD_TYPE	card_type )
		{
			for( int i=0; i<Const.BATTLE5_CARD_HAND_MAX; i++ ){
				if( m_hands[i].card_type == card_type ){
					return m_hands[i];
				}
			}
			return null;
		}

		public Hand getDrawTarget()
		{
			for( int i=0; i<Const.BATTLE5_CARD_HAND_MAX; i++ ){
				if( m_hands[i].draw ){
					return m_hands[i];
				}
			}
			return null;
		}
		
		
		public void setMode(MODE mode){
			// Repeating the current mode is ignored, so its animations and wall are not restarted.
			if( mode == m_mode ){
				return;
			}
			MODE last_mode = m_mode;
			// If an earlier IN or OUT change was still pending, its wall is removed here, because
			// the new change replaces the pending one that Update would have finished.
			bool is_modechange = m_is_modechange;
			
			m_mode = mode;
			m_is_modechange = true;
			
			switch(last_mode)
			{
			case MODE.IN:
				if( is_modechange ){
					TSingleton<ScreenEffectMgr>.getInstance.deleteWall();
				}
				break;
			case MODE.OUT:
				if( is_modechange ){
					TSingleton<ScreenEffectMgr>.getInstance.deleteWall();
				}
				break;
			}
			
			// Traced transitions: NONE, HIDE or OUT to SHOW plays the in clip; SHOW or IN to HIDE
			// plays the out clip. OUT to IN plays in and IN to OUT plays out; other moves into IN
			// or OUT play no panel clip but still move EndBtn and raise the wall.
			switch(m_mode)
			{
			case MODE.SHOW:
				switch(last_mode)
				{
				case MODE.NONE:
				case MODE.HIDE:
				case MODE.OUT:
					animation.Play( IN_ANIM_NAME );
					break;
				}
				break;
			case MODE.HIDE:
				switch(last_mode)
				{
				case MODE.SHOW:
				case MODE.IN:
					animation.Play( OUT_ANIM_NAME );
					break;
				}
				
				break;
			case MODE.IN:
				switch(last_mode)
				{
				case MODE.OUT:
					animation.Play( IN_ANIM_NAME );
					break;
				}
				TMonoBehaviourSingleton<EndBtn>.Instance.inout(true);
				TSingleton<ScreenEffectMgr>.getInstance.wall();
				break;
			case MODE.OUT:
				switch(last_mode)
				{
				case MODE.IN:
					animation.Play( OUT_ANIM_NAME );
					break;
				}
				TMonoBehaviourSingleton<EndBtn>.Instance.inout(false);
				TSingleton<ScreenEffectMgr>.getInstance.wall();

				break;
			}
		}

		public void showSkillInfo( bool is_show, int hand_idx )
		{
			if( hand_idx >= hands.Length ){
				return;
			}
			Hand hand = m_hands[hand_idx];
			
			hand.showSkillInfo( is_show );
		}

		/// <summary>
		/// A transition counts as finished only when neither this panel nor EndBtn is animating.
		/// </summary>
		public bool isAnimEnd(){
			return animation.isPlaying == false
				&& TMonoBehaviourSingleton<EndBtn>.Instance.animation.isPlaying == false;
		}

		/// <summary>
		/// Cancels the previously last-selected hand first, then checks the cost. Example: cost 3,
		/// used 4, limit 8 gives 7 ≤ 8, so the hand is decided; cost 5 gives 9 &gt; 8, so the error
		/// sound plays.
		/// </summary>
		public void selectDecide( Hand hand )
		{
			MemberData player_member = TSingleton<BattleParamMgr>.getInstance.getPlayerMemberData();
			UserHandData.Hand last_select_hand = player_member.user.hand_data.getLastSelectHand();

			if( last_select_hand != null ){
				selectCancel( getHandForCardType( last_select_hand.card_type ) );
			}

			if( hand.icon.cost + player_member.user.hand_data.getUseCost() <= player_member.user.hand_data.cost ){
				hand.decide();
				TMonoBehaviourSingleton<EnemySet>.Instance.notifySelectDecide( hand.icon.skill_data.target );
				TMonoBehaviourSingleton<ArthurPanelSet>.Instance.notifySelectDecide( hand.icon.skill_data.target );
				TMonoBehaviourSingleton<CostSet>.Instance.playCostUse();
			}
			else{
				Sound.onShotSE(Sound.SE_ID.BUTTON_ERROR, 1.0f) ;
			}
		}

		public void selectCancel( Hand hand )
		{
			MemberData player_member = TSingleton<BattleParamMgr>.getInstance.getPlayerMemberData();
			UserHandData.Hand hand_data = player_member.user.hand_data.getHand( hand.card_type );
			// The decided state is read before hand.cancel() runs, so the branch below reflects
			// the state before cancelling.
			bool is_decide = hand_data.isDecide();
			
			hand.cancel();
			TMonoBehaviourSingleton<EnemySet>.Instance.notifySelectCancel();
			TMonoBehaviourSingleton<ArthurPanelSet>.Instance.notifySelectCancel();
			
			// Cancelling a decided card also cancels every selected hand that is not decided, then
			// refreshes the cost and decide displays.
			if( is_decide ){
				//secondスキルの無いカードも解除
				UserHandData.Hand[] select_hands = player_member.user.hand_data.getSelectHands();

				if( select_hands != null ){
					for( int i=0,lim=select_hands.Length; i<lim; i++ ){
						UserHandData.Hand select_hand_data = select_hands[i];
						if( select_hand_data.isDecide() ){
							continue;
						}
						
						Hand select_hand = getHandForCardType( select_hand_data.card_type);
						if( select_hand == null ){
							continue;
						}
						select_hand.cancel();
					}
				}
				updateCostOver();
				updateDecide();
					
				TMonoBehaviourSingleton<CostSet>.Instance.updateUse();
				TMonoBehaviourSingleton<EndBtn>.Instance.update();
			}
			
			TMonoBehaviourSingleton<CostSet>.Instance.playCostUse();
		}
		
		/// <summary>
		/// Enters IN mode, starts the auto countdown, refreshes the displays, and unlocks the hands
		/// last.
		/// </summary>
		public void notifyInputStart(){
			setMode( MODE.IN );
			m_auto_wait = AUTO_WAIT_TIME;
			updateCostOver();
			updateDecide();
			TMonoBehaviourSingleton<EndBtn>.Instance.update();
			setLockHand( false );
		}

		/// <summary>
		/// The hands are locked before the out transition starts.
		/// </summary>
		public void notifyInputEnd(){
			setLockHand( true );
			setMode( MODE.OUT );
		}

		/// <summary>
		/// Each selected hand is played if decided, otherwise cancelled; hands with no matching
		/// Hand are skipped.
		/// </summary>
		public void notifyCardPlayDirection(){
			MemberData player_member = TSingleton<BattleParamMgr>.getInstance.getPlayerMemberData();
			UserHandData.Hand[] decide_hands = player_member.user.hand_data.getSelectHands();

			if( decide_hands != null ){
				for( int i=0; i<decide_hands.Length; i++ ){
					UserHandData.Hand decide_hand = decide_hands[i];
					Hand hand = getHandForCardType( decide_hand.card_type );
					if( hand != null ){
						if( decide_hand.isDecide() ){
							hand.cardplay();
						}
						else{
							hand.cancel();
						}
					}
				}
			}

			TMonoBehaviourSingleton<CostSet>.Instance.updateUse();
			TMonoBehaviourSingleton<CostSet>.Instance.playCostUse();
		}

		public void notifyTargetDecide()
		{
			updateCostOver();
			updateDecide();
			TMonoBehaviourSingleton<CostSet>.Instance.updateUse();
			TMonoBehaviourSingleton<CostSet>.Instance.playCostUse();
			TMonoBehaviourSingleton<EndBtn>.Instance.update();
		}
		
		public void notifyCardUpdate()
		{
			for( int i=0; i<hands.Length; ++i ){
				hands[i].updateHand();
			}
		}
		
		public void notifySelectAuto(){
			if( TMonoBehaviourSingleton<AutoBtn>.Instance.is_auto ){
				// Zero makes Update fire on the next frame, provided the mode is IN and no change
				// is pending.
				m_auto_wait = 0.0f;
			}
		}

		/// <summary>
		/// The manual end path; it sends the same two notices as the auto countdown, except
		/// notifyCardPlay in place of notifyCardPlayAuto.
		/// </summary>
		public void notifySelectEnd(){
			TSingleton<BattleDirectionMgr>.getInstance.notifyInputEnd();
			TSingleton<BattleDirectionMgr>.getInstance.notifyCardPlay();
		}

		public void notifyComeback(){
			for( int i=0; i<Const.BATTLE5_CARD_HAND_MAX; i++ ){
				m_hands[i].clearHand();
			}
		}

		public void notifyBtlDbgCmd()
		{
			initHands();
		}


		void updateCostOver()
		{
			for( int i=0; i<hands.Length; ++i ){
				hands[i].updateCostOver();
			}
		}
		void updateDecide()
		{
			for( int i=0; i<hands.Length; ++i ){
				hands[i].updateDecide();
			}
		}
		void setLockHand(bool b){
			for( int i=0; i<m_hands.Length; ++i ){
				hands[i].setLock(b);
			}
		}
	}
}
