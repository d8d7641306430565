/*
 * Tracks a unit's active and passive buffs as two lists of Buff entries, each holding a kind, a
 * parameter flag, an attribute flag and four parameters. setBuff and setPassiveBuff add a new
 * entry when the flag is true. When it is false, they remove every entry with the same kind and
 * flags, whatever its parameters. setAllBuff rebuilds both lists as copies of another BuffData.
 * getCondList turns the active buffs into distinct icon ids through BuffIconDataContainer.
 */
using System.Collections.Generic;
using UnityEngine;

namespace battle {
	public class BuffData {
		public class Buff {
			public BATTLE_BUFF battle_buff;
			public int param_flag;
			/// <summary>
			/// attr_flag stays 1 until set is called.
			/// </summary>
			public int attr_flag = 1;
			public int[] buff_params = new int[4];

			public void set(BATTLE_BUFF _battle_buff, int _param_flag, int _attr_flag, int[] _buff_params)
			{
				battle_buff = _battle_buff;
				param_flag = _param_flag;
				attr_flag = _attr_flag;
				// Copies element by element into the Buff's own array, so later changes to the
				// caller's array do not affect it. Input longer than 4 throws. Shorter input
				// leaves the remaining elements as they were.
				for (int i = 0; i < _buff_params.Length; ++i) {
					buff_params[i] = _buff_params[i];
				}
			}

			public bool isEqual(BATTLE_BUFF _battle_buff, int _param_flag, int _attr_flag, int[] _buff_params, bool is_ignore_buff_params)
			{
				if (_battle_buff != battle_buff) { return false; }
				if (_param_flag != param_flag) { return false; }
				if (_attr_flag != attr_flag) { return false; }
				if (!is_ignore_buff_params) {
					for (int i = 0; i < _buff_params.Length; ++i) {
						// A -1 on either side matches anything. For example, stored {5,-1,0,0}
						// equals query {5,7,0,0}, but {5,3,0,0} does not equal {6,3,0,0}.
						if ((_buff_params[i] != -1) && (buff_params[i] != -1) && (_buff_params[i] != buff_params[i])) { return false; }
					}
				}

				return true;
			}

			/// <summary>
			/// battleバフをキャラクターエディットのバフにコンバート
			/// </summary>
			public int convBtlBuff2Cond()
			{
                // Returns -1 when the container has no instance or no icon row matches this buff.
                BuffIconCsvData data = (BuffIconDataContainer.getInstance == null) ? null : BuffIconDataContainer.getInstance.getBuffIconCsvData(battle_buff, param_flag, attr_flag, buff_params);
                if (data == null) {
                    return -1;
                }
				return data.icon_id;
			}
		}

		public List<Buff> buff_list = new List<Buff>();
		public List<Buff> passivebuff_list = new List<Buff>();

		public BuffData()
		{
			clear();
		}

		public void clear()
		{
			buff_list.Clear();
			passivebuff_list.Clear();
		}

		public void setBuff(BATTLE_BUFF battle_buff, int param_flag, int attr_flag, int[] buff_params, bool b)
		{
			if (b) {
				Buff buff = new Buff();
				buff.set(battle_buff, param_flag, attr_flag, buff_params);
				buff_list.Add(buff);
			} else {
                // The index advances only when nothing was removed, so consecutive matches are all
                // deleted. Passing true ignores buff_params in the comparison.
                for (int i = 0; i < buff_list.Count; ) {
					if (buff_list[i].isEqual(battle_buff, param_flag, attr_flag, buff_params, true)) {
						buff_list.RemoveAt(i);
                    } else {
                        ++i;
                    }
				}
			}
		}

        public void setPassiveBuff(BATTLE_BUFF battle_buff, int param_flag, int attr_flag, int[] buff_params, bool b) {
            if (b) {
				Buff buff = new Buff();
				buff.set(battle_buff, param_flag, attr_flag, buff_params);
				passivebuff_list.Add(buff);
			} else {
                for (int i = 0; i < passivebuff_list.Count; ) {
					if (passivebuff_list[i].isEqual(battle_buff, param_flag, attr_flag, buff_params, true)) {
						passivebuff_list.RemoveAt(i);
                    } else {
                        ++i;
                    }
				}
			}
        }

		public void setAllBuff(BuffData buff_data)
		{
			// The lists are cleared first so this object mirrors the source exactly. New Buff
			// objects are created, so the two BuffData instances never share entries.
			clear();

			for (int i = 0; i < buff_data.buff_list.Count; ++i) {
				Buff buff = buff_data.buff_list[i];
				Buff target_buff = new Buff();
				target_buff.set(buff.battle_buff, buff.param_flag, buff.attr_flag, buff.buff_params);
				this.buff_list.Add(target_buff);
			}

			for (int i = 0; i < buff_data.passivebuff_list.Count; ++i) {
				Buff buff = buff_data.passivebuff_list[i];
				Buff target_buff = new Buff();
				target_buff.set(buff.battle_buff, buff.param_flag, buff.attr_flag, buff.buff_params);
				this.passivebuff_list.Add(target_buff);
			}
		}

		public List<uint> getCondList()
		{
			List<uint> cond_list = new List<uint>();

			for (int i = 0; i < buff_list.Count; ++i) {
				var buff = buff_list[i];
				int cond = buff.convBtlBuff2Cond();
				// Buffs with no icon, reported as -1, are left out. Only the active list is used,
				// never the passive one.
				if (cond >= 0) { cond_list.Add((uint)cond); }
			}

			// 重複を削除
			for (int i = 0; i < cond_list.Count; ++i) {
				// Duplicates are removed and first occurrences kept in order: [3,5,3,7,5] becomes
				// [3,5,7]. j advances only when nothing was removed.
				for (int j = i+1; j < cond_list.Count; ) {
					if (cond_list[j] == cond_list[i]) {
						cond_list.RemoveAt(j);
					} else {
						++j;
					}
				}
			}

			return cond_list;
		}

		/// <summary>
		/// Matches on buff kind alone, ignoring flags and parameters.
		/// </summary>
		public bool isBuff(BATTLE_BUFF battle_buff)
		{
			for (int i = 0; i < buff_list.Count; ++i) {
				if (buff_list[i].battle_buff == battle_buff) { return true; }
			}

			return false;
		}

		public bool isPassiveBuff(BATTLE_BUFF battle_buff)
		{
			for (int i = 0; i < passivebuff_list.Count; ++i) {
				if (passivebuff_list[i].battle_buff == battle_buff) { return true; }
			}

			return false;
		}
	}
}
