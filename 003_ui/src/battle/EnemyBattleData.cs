/*
 * Holds one enemy's data, twenty skill slots, a passive skill and a model id. After clear, the
 * enemy id is -1, which isValid reads as no enemy, and every skill id is 0.
 */
using UnityEngine;

namespace battle {
	public class EnemyBattleData {
		public EnemyData data;
		public EnemySkillData[] skill_datas = new EnemySkillData[20];
		public SkillData passive_skill_data;
		public string model_id = string.Empty;

		public EnemyBattleData(){}

		public bool initialize()
		{
			clear();
			return true;
		}

		public bool isValid()
		{
			return data.enemyid != -1;
		}

		public void clear()
		{
			data = new EnemyData();
			data.enemyid = -1;
			for (int i = 0; i < skill_datas.Length; ++i) {
				skill_datas[i] = new EnemySkillData();
				skill_datas[i].skill.skill_base.skillid = 0;
			}
			passive_skill_data.skill_base = new SkillData.SkillBase();
			passive_skill_data.skill_base.skillid = 0;
			model_id = string.Empty;
		}

		public void setDropNum(int drop_num)
		{
			data.drop_num = drop_num;
		}

		public void setDropInfo(int drop_index, proto.RewardInfo reward)
		{
			EnemyDropData drop_data = new EnemyDropData();
			// The reward's type, typeid and count are copied into a new drop entry.
			drop_data.type = (REWARD_TYPE)reward.type;
			drop_data.reward_typeid = reward.reward_typeid;
			drop_data.num = reward.num;
			// Only indexes 0, 1 and 2 are stored, into drop1, drop2 and drop3. Any other index
			// builds the entry and then discards it.
			switch (drop_index) {
			case 0:
				data.drop1 = drop_data;
				break;
			case 1:
				data.drop2 = drop_data;
				break;
			case 2:
				data.drop3 = drop_data;
				break;
			}
		}

		public void resetDropInfo()
		{
			setDropNum(0);
			// Sets the drop count to zero and overwrites each drop slot, up to ENEMY_DROP_MAX,
			// with an empty reward.
			for (int i = 0; i < Const.ENEMY_DROP_MAX; ++i) {
				setDropInfo(i, new proto.RewardInfo());
			}
		}
	}
}
