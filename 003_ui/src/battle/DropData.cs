/*
 * Holds one reward, starting as an empty RewardInfo, plus an is_direct flag.
 */
using UnityEngine;

namespace battle {
	public class DropData {
		public bool is_direct;
		public proto.RewardInfo reward_info = new proto.RewardInfo();

		public DropData(){}
	}
}
