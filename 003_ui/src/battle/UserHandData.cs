/*
 * Tracks the player's hand as a fixed array of Hand slots, one per card type, each with cost,
 * power, state flags, arousal and per-user chain flags. initialize must be called before anything
 * else, since it creates the Hand objects. Choosing a card has two stages. setHandSelect marks the
 * hand selected and records it as last_hand. setHandTarget sets its target, marks it decided and
 * adds it to decide_hands, whose costs add up to the used cost. notifyTurnPhase drops selections,
 * and notifyUserAttackEnd empties the decided slots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace battle {
	public class UserHandData {
		public class Hand {
            public BATTLE5_CARD_TYPE card_type;
			public int cost;
			public int power;
            public STATE state;
			public bool is_arousal;
			/// <summary>
			/// One flag per user slot. isChain reaches it through the member type minus 1.
			/// </summary>
			public bool[] chains = new bool[(int)Const.BATTLE5_USER_MAX];

			private bool is_select;
			private bool is_decide;

			private BATTLE5_MEMBER_TYPE target;

			public Hand(){}

			public void clear()
			{
                card_type = BATTLE5_CARD_TYPE.NONE;
				cost = 0;
				power = 0;
				state.flags = 0;
				state.turn = 0;
				clearArousal();
				clearChain();
				is_select = false;
				is_decide = false;
                target = BATTLE5_MEMBER_TYPE.NONE;
			}

			public void clearArousal()
			{
				is_arousal = false;
			}


			public void clearChain()
			{
				for (int i = 0; i < Const.BATTLE5_USER_MAX; ++i) {
					chains[i] = false;
				}
			}

			public void reset()
			{
				setSelect(false);
				clearArousal();
				clearChain();
			}

			public bool isEmpty()
			{
				return card_type == BATTLE5_CARD_TYPE.NONE;
			}

			public bool setSelect(bool select)
			{
				// An empty slot cannot be selected. Deselecting also clears the target, which
				// through setTarget clears is_decide too.
				if (select && isEmpty()) { return false; }
				is_select = select;
				if (!isSelect()) {
					setTarget(BATTLE5_MEMBER_TYPE.NONE);
				}

				return true;
			}

            public void setTarget(BATTLE5_MEMBER_TYPE target)
			{
				this.target = target;
				// is_decide follows the current selection, so targeting a hand that is not
				// selected leaves it undecided.
				is_decide = isSelect();
			}

            public BATTLE5_MEMBER_TYPE getTarget()
			{
				if (isSelect()) {
					return this.target;
				}
                return BATTLE5_MEMBER_TYPE.NONE;
			}

			public int getStateTurn(BATTLE_CARD_STATE card_state)
			{
				return state.turn;
			}

			public int getChainNum()
			{
				int num = 0;
				for (int i = 0; i < Const.BATTLE5_USER_MAX; ++i) {
					if (chains[i]) { num++; }
				}

				return num;
			}


			public bool isSelect()
			{
				return !isEmpty() && is_select;
			}

			public bool isDecide()
			{
				return isSelect() && is_decide;
			}

			public bool isArousal()
			{
				return is_arousal;
			}

			public bool isChain(BATTLE5_MEMBER_TYPE member_type)
			{
				// Member type value 1 maps to chains[0]. Values outside 1..BATTLE5_USER_MAX return
				// false.
				int idx = (int)member_type - 1;
				if (idx < 0 || idx >= Const.BATTLE5_USER_MAX) { return false; }
				return chains[idx];
			}

			public bool isChain()
			{
				for (int i = 0; i < Const.BATTLE5_USER_MAX; ++i) {
					if (chains[i]) { return true;}
				}
				return false;
			}

			public bool isState(BATTLE_CARD_STATE card_state)
			{
				// Each BATTLE_CARD_STATE is one bit: state 2 tests 1<<2 = 4, so flags 5 (binary
				// 101) hold states 0 and 2.
				return ((1 << (int)card_state) & state.flags) != 0;
			}


			public struct STATE{
				public int flags;
				public int turn;
			}
		}


		/// <summary>
		/// Every entry is null until initialize fills it, so each other method depends on that
		/// call.
		/// </summary>
		public Hand[] hands = new Hand[Const.BATTLE5_CARD_HAND_MAX];

		public BATTLE5_CARD_TYPE last_hand;
		public int cost;

		public List<Hand> decide_hands = new List<Hand>();

		public UserHandData(){}

		public bool initialize()
		{
			for (int i = 0; i < Const.BATTLE5_CARD_HAND_MAX; ++i) {
				hands[i] = new Hand();
			}

			clear();
			return true;
		}

		public void clear()
		{
			for (int i = 0; i < Const.BATTLE5_CARD_HAND_MAX; ++i) {
				hands[i].clear();
			}

			last_hand = BATTLE5_CARD_TYPE.NONE;
			cost = 0;

			decide_hands.Clear();
		}

		/// <summary>
		/// 状態をリセット
		/// </summary>
		public void reset()
		{
			// Card types, costs, powers, states and the total cost are kept. Only selection,
			// arousal, chains, last_hand and the decided list are cleared.
			for (int i = 0; i < hands.Length; ++i) {
				hands[i].reset();
			}

			last_hand = BATTLE5_CARD_TYPE.NONE;

			decide_hands.Clear();
		}

		public Hand getHand(int idx)
		{
			if (idx < 0 || idx >= hands.Length) { return null; }
			return hands[idx];
		}

		public Hand getHand(BATTLE5_CARD_TYPE card_type)
		{
			// An unknown card type or NONE gives index -1, which getHand(int) turns into null.
			return getHand(getCardType2CardNo(card_type));
		}

		public Hand[] getSelectHands()
		{
			List<Hand> tmp_hands = new List<Hand>();
			for (int i = 0; i < Const.BATTLE5_CARD_HAND_MAX; ++i) {
				Hand hand = hands[i];
				if (hand.isSelect()) {
					tmp_hands.Add(hand);
				}
			}

			return tmp_hands.ToArray();
		}


		public Hand getLastSelectHand()
		{
			return getHand(last_hand);
		}

		public int getCountRestCanSelectHand()
		{
			// Remaining cost is the total minus the decided hands' costs. With cost 5 and decided
			// hands costing 2 and 1, the remaining cost is 2, so each non-empty, undecided hand
			// costing 2 or less counts, including hands that are only selected.
			int cost = this.cost - getUseCost();
			int num = 0;
			for (int i = 0; i < Const.BATTLE5_CARD_HAND_MAX; ++i) {
				Hand hand = hands[i];
				if (hand.isEmpty() || hand.isDecide()) { continue; }
				if (hand.cost <= cost) {
					num++;
				}
			}
			return num;
		}

		public int getCardType2CardNo(BATTLE5_CARD_TYPE card_type)
		{
			// NONE returns -1 right away, so empty slots are never matched.
			if (BATTLE5_CARD_TYPE.NONE != card_type) {
				for (int i = 0; i < Const.BATTLE5_CARD_HAND_MAX; ++i) {
					Hand hand = hands[i];
					if (hand.card_type == card_type) {
						return i;
					}
				}
			}

			return -1;
		}

		public int getUseCost()
		{
			int use_cost = 0;
			for (int i = 0; i < decide_hands.Count; ++i) {
				Hand hand = decide_hands[i];
				use_cost += hand.cost;
			}

			return use_cost;
		}


		public bool setHand(int idx, BATTLE5_CARD_TYPE card_type)
		{
			Hand hand = getHand(idx);
			if (hand == null) { return false; }

			// Only the type changes. Cost, power, state and chains stay as they were, and the slot
			// is left unselected.
			hand.card_type = card_type;

			hand.setSelect(false);

			return true;
		}

		public void setHandSelect(BATTLE5_CARD_TYPE card_type, bool is_select)
		{
			Hand hand = getHand(card_type);
			// last_hand is cleared first, so it names the hand only if the hand is still selected
			// afterwards. A deselected hand also leaves the decided list.
			this.last_hand = BATTLE5_CARD_TYPE.NONE;

			if (hand != null) {
				hand.setSelect(is_select);

				if (hand.isSelect()) {
					this.last_hand = hand.card_type;
				} else {
					decide_hands.Remove(hand);
				}
			}
		}

        public void setHandTarget(BATTLE5_CARD_TYPE card_type, BATTLE5_MEMBER_TYPE target)
		{
			Hand hand = getHand(card_type);
			// Targeting also clears last_hand. The Contains check keeps a re-targeted hand from
			// being added, and its cost counted, twice.
			this.last_hand = BATTLE5_CARD_TYPE.NONE;

			if (hand != null) {
				hand.setTarget(target);

				if (!decide_hands.Contains(hand))
				{
					decide_hands.Add(hand);
				}
			}

		}

		public void setHandChain(BATTLE5_CARD_TYPE card_type, int[] args)
		{
			if (args == null) { return; }

			Hand hand = getHand(card_type);
			if (hand != null) {
				// Index 2 is the arousal flag and index 3 + i is the chain flag for user i;
				// nonzero means true. With args {x, y, 1, 0, 1} and three users, arousal is true,
				// chains[0] false, chains[1] true, and chains[2] unchanged.
				if (args.Length > 2) {
					hand.is_arousal = args[2] != 0;
				}
				for (int i = 0; i < Const.BATTLE5_USER_MAX; ++i) {
					if (args.Length > 3 + i) {
						hand.chains[i] = args[3 + i] != 0;
					}
				}
			}
		}

		public void setHandCost(BATTLE5_CARD_TYPE card_type, int cost)
		{
			Hand hand = getHand(card_type);
			if (hand != null) {
				hand.cost = cost;
			}
		}

		public void setHandPower(BATTLE5_CARD_TYPE card_type, int power)
		{
			Hand hand = getHand(card_type);
			if (hand != null) {
				hand.power = power;
			}
		}

		public void setHandState(BATTLE5_CARD_TYPE card_type, int flags, int turn)
		{
			Hand hand = getHand(card_type);
			if (hand != null) {
				hand.state.flags = flags;
				hand.state.turn = turn;
			}
		}

		public bool addHand(BATTLE5_CARD_TYPE card_type)
		{
			// Slots are scanned in order and the first empty slot is filled. Returns false if the
			// type is found before reaching an empty slot, or if every slot is filled.
			for (int i = 0; i < Const.BATTLE5_CARD_HAND_MAX; ++i) {
				Hand hand = hands[i];
				if (hand.card_type == card_type) { return false; }
				if (hand.isEmpty()) {
					setHand(i, card_type);
					return true;
				}
			}

			return false;
		}

		public void notifyTurnPhase()
		{
			// Works like reset, except that decide_hands is left unchanged.
			for (int i = 0; i < hands.Length; ++i) {
				hands[i].reset();
			}

			last_hand = BATTLE5_CARD_TYPE.NONE;
		}

		public void notifyUserAttackEnd()
		{
			// Each decided hand is fully cleared, including its card type, so it becomes an empty
			// slot that addHand can reuse.
			for (int i = 0; i < decide_hands.Count; ++i) {
				decide_hands[i].clear();
			}

			decide_hands.Clear();
			last_hand = BATTLE5_CARD_TYPE.NONE;
		}
	}
}
