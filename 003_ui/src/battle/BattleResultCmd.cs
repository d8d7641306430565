/*
 * Queues battle result commands by named group, applies each command to the shared battle state
 * singletons, and passes batches to the direction manager, pausing the queue until
 * notifyDirectionEnd arrives. Received text is split into command strings, parsed into ResultCmd
 * objects by add, and appended to the group list. Each frame, update first honours the wait flags,
 * then ends a drained front group, starts the next one, and lets exec run commands up to a
 * boundary. BattleResultCmdMgr picks a mode-specific subclass and forwards every call to it. The
 * solo subclass uses the group start, group end and direction-end hooks to request the next battle
 * phase from the plugin.
 */
namespace battle {

	/// <summary>
	/// Owns the FIFO of command groups and the wait flags; subclasses react to group boundaries by
	/// overriding execResultCmdGrpStart, execResultCmdGrpEnd, execDirectionEnd and isWait.
	/// </summary>
	public class BattleResultCmdFunctionBase {
		/// <summary>
		/// Set to true whenever a batch or phase is handed to the direction manager; only
		/// notifyDirectionEnd and initialize clear it, so it holds the queue for the whole of a
		/// direction.
		/// </summary>
		protected bool							m_wait_direction		= false;
		/// <summary>
		/// While true, isWait reports false even if a direction is pending, so commands keep
		/// flowing; the solo subclass sets it at the end of the user phase and clears it when the
		/// user attack group starts.
		/// </summary>
		protected bool							m_ignore_wait_direction	= false;
		/// <summary>
		/// The element at index 0 is the group in progress; groups leave the list only through
		/// update, after they have been drained.
		/// </summary>
		protected System.Collections.Generic.List<ResultCmdGroup>	m_res_cmd_grp_list		= new System.Collections.Generic.List<ResultCmdGroup>();
		/// <summary>
		/// Name of the started front group; empty means no group has been started, and update
		/// relies on this to decide between starting and ending a group.
		/// </summary>
		protected string						m_res_cmd_grp_name		= string.Empty;
		/// <summary>
		/// Name of the group most recently ended, read by the end and direction-end hooks once the
		/// current name has been cleared.
		/// </summary>
		protected string						m_last_res_cmd_grp_name	= string.Empty;
		/// <summary>
		/// Member types whose drop list has already been cleared in the current group; emptied at
		/// every group start.
		/// </summary>
		private System.Collections.Generic.List<BATTLE5_MEMBER_TYPE>	m_resume_drop_cleared	= new System.Collections.Generic.List<BATTLE5_MEMBER_TYPE>();

		//--------------------------------
		// 初期化.
		//--------------------------------
		public virtual bool initialize() {
			// Restores the empty, non-waiting state so a reused instance starts with no pending
			// group.
			this.m_res_cmd_grp_list.Clear();
			m_res_cmd_grp_name	= string.Empty;
			m_last_res_cmd_grp_name	= string.Empty;
			m_wait_direction	= false;
			m_ignore_wait_direction	= false;
			return true;
		}

		//--------------------------------
		// 解放.
		//--------------------------------
		public virtual void release() {
		}

		//--------------------------------
		// 更新.
		//--------------------------------
		public void update() {
			// 待ち判定に引っかかっているのであれば終了.
			if( isWait() ) {
				// Nothing runs while a direction is pending, so state changes never get ahead of
				// what is on screen.
				return;
			}

			// 処理グループが存在していたら消す処理を入れる.
			if( this.m_res_cmd_grp_list.Count > 0 && !string.IsNullOrEmpty(this.m_res_cmd_grp_name) ) {
				// A front group is removed only after it was started and exec has drained it.
				// Example: groups [A, B], with A drained last frame: A's end hook runs, A is
				// removed, and B can start in this same frame.
				ResultCmdGroup group = this.m_res_cmd_grp_list[0];
				if( group.isEmpty() ) {
					execResultCmdGrpEnd();
					this.m_res_cmd_grp_list.RemoveAt(0);
					// The end hook may have begun a direction, such as the solo phase-end notices;
					// returning here keeps the next group from starting until that direction
					// finishes.
					if (isWait())
					{
						return;
					}
				}
			}
			// 処理グループが無かったら取得する.
			if( this.m_res_cmd_grp_list.Count > 0 && string.IsNullOrEmpty(this.m_res_cmd_grp_name) ) {
				// Starting stores the group name, so this branch runs once per group; a start hook
				// that sets the wait flag stops the group's commands from running in the same
				// frame.
				execResultCmdGrpStart();
				if (isWait())
				{
					return;
				}
			}
			// 処理実行.
			exec();
		}

		//--------------------------------
		// 追加.
		//--------------------------------
		public void add(string res_cmd_grp_name, string[] res_cmd_strs) {
			ResultCmdGroup inst = null;
			// Only the last group can absorb new commands, so batches with the same name merge
			// only while they arrive back to back.
			ResultCmdGroup tail = (this.m_res_cmd_grp_list.Count <= 0 ? null : this.m_res_cmd_grp_list[this.m_res_cmd_grp_list.Count-1]);
			// Merging can extend the group currently being executed, because the tail and the
			// front are the same group when only one is queued.
			if( tail != null && tail.isCombo() && tail.name.CompareTo(res_cmd_grp_name) == 0 ) {
				// 同一かつ連続して実行してよいグループが存在していたら割り当てる.
				inst = tail;
			}
			if( inst == null ) {
				inst = new ResultCmdGroup();
				inst.name = res_cmd_grp_name;
				// A new group is appended even when res_cmd_strs is null or every string fails to
				// parse; it is started, found empty by exec, and ended on a later frame.
				inst.res_cmd_list.Clear();
				// 新しくリストに要素を追加する.
				this.m_res_cmd_grp_list.Add(inst);
			}

			if( res_cmd_strs != null ) {
				for( int i = 0; i < res_cmd_strs.Length; i++ ) {
					ResultCmd res_cmd = convResCmdStr2ResCmd(res_cmd_strs[i]);
					// Strings that are empty or do not parse are dropped, so the group holds only
					// valid commands.
					if( res_cmd == null ) continue;
					inst.res_cmd_list.Add(res_cmd);
				}
			}
		}

		//--------------------------------
		// 演出終了通知.
		//--------------------------------
		public void notifyDirectionEnd() {
			this.m_wait_direction = false;
			execDirectionEnd();
		}

		//--------------------------------
		// リザルトコマンドの文字列をリザルトコマンドに変換.
		//--------------------------------
		protected ResultCmd convResCmdStr2ResCmd(string res_cmd_str) {
			if( string.IsNullOrEmpty(res_cmd_str) ) return null;
			// The plugin splits one command string into fields: the first field is the command id
			// and the rest are integer arguments.
			string[] param = BattlePlugin.ConvertResultString2CommandList(res_cmd_str);
			if( param == null ) return null;
			if( param.Length <= 0 ) return null;
			ResultCmd res_cmd	= new ResultCmd();
			// Global.parseInt falls back to 0 for any field it cannot read. Example: fields
			// ["5","2","10"] give cmd 5 and args [2,10]; a single field gives an empty args array.
			res_cmd.cmd			= (BATTLE5_RESULT_CMD)Global.parseInt(param[0], 0);
			res_cmd.args		= new int[param.Length-1];
			for( int i = 0; i < res_cmd.args.Length; i++ ) {
				res_cmd.args[i] = Global.parseInt(param[i+1], 0);
			}
			return res_cmd;
		}

		//--------------------------------
		// 実行.
		//--------------------------------
		protected void exec() {
			// Called every frame that is not waiting, so an empty list is normal and does nothing.
			if( m_res_cmd_grp_list.Count <= 0 ) return;
			ResultCmdGroup group	= m_res_cmd_grp_list[0];
			// Collects the commands run in this pass so the direction manager receives exactly the
			// batch whose state changes were just applied.
			ResultCmdGroup res_cmd_grp = new ResultCmdGroup();	// 演出を行うためのコマンドグループ.
			BATTLE5_RESULT_CMD cmd	= BATTLE5_RESULT_CMD.ERR;
			bool combo_enable		= false;
			res_cmd_grp.name		= group.name;
			// Each command is removed from the front, applied, and then recorded. The loop stops
			// at a single command or before a partition command, unless the next command continues
			// a combo.
			while( !group.isEmpty() ) {
				ResultCmd res_cmd	= group.front;
				bool combo			= false;
				group.res_cmd_list.RemoveAt(0);
				execResultCmd(res_cmd);
				res_cmd_grp.res_cmd_list.Add(res_cmd);
				// 見境なく即終了にするとFIFO感がなくなるので、単独処理と２個目のみ入れています.
				if( res_cmd.isCombo() ) {
					combo_enable	= true;
					cmd				= res_cmd.cmd;
				}
				// After any combo command has been seen, a following command with the same cmd
				// skips the boundary checks. Example: [A, A, B], where A is a combo command and B
				// is a partition: both A commands run, the check after the second A sees B, and
				// the batch is [A, A].
				if( combo_enable && group.res_cmd_list.Count > 0 ) {
					ResultCmd res_cmd2	= group.front;
					if( res_cmd2.cmd == cmd ) {
						combo		= true;
					}
				}
				if( !combo ) {
					// A single command always ends the batch on its own unless the next command
					// continues a combo.
					if( BattleDefs.isResultCmdSingle(res_cmd.cmd) ) {
						// 単独処理なら終了.
						break;
					}
					if( !group.isEmpty() ) {
						ResultCmd res_cmd2	= group.front;
						if( BattleDefs.isResultCmdPartition(res_cmd2.cmd) ) {
							// 区切り処理やった場合は終了.
							break;
						}
					}
				}
			}
			// When the group was already empty nothing is sent and no wait is set, so the next
			// update can end the group.
			if( !res_cmd_grp.isEmpty() ) {
				// The flag is set before the notices, so an end notice that arrives during these
				// calls still clears it.
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.getInstance.notifyResultCmd(res_cmd_grp);
				TSingleton<BattleDirectionMgr>.getInstance.notifyResultCmdEnd();
			}
		}

		//--------------------------------
		// 先頭グループから取り出して実行.
		//--------------------------------
		protected void extractExec(BATTLE5_RESULT_CMD extract_cmd, bool is_delete, bool is_notify) {
			// The caller must ensure a front group exists; the solo start hook calls this only
			// after execResultCmdGrpStart has read index 0.
			ResultCmdGroup group	= m_res_cmd_grp_list[0];
			// Pulls the commands of one type out of the front group, with is_delete forwarded to
			// extract, and lets them run ahead of the normal FIFO order.
			System.Collections.Generic.List<ResultCmd> list	= group.extract(extract_cmd, is_delete);
			ResultCmdGroup res_cmd_grp = new ResultCmdGroup();	// 演出を行うためのコマンドグループ.
			while( list.Count != 0 ) {
				ResultCmd res_cmd	= list[0];
				list.RemoveAt(0);
				execResultCmd(res_cmd);
				res_cmd_grp.res_cmd_list.Add(res_cmd);
			}
			// With is_notify false the state changes are applied without a direction and the wait
			// flag is left alone, as the solo turn phase does.
			if( is_notify && !res_cmd_grp.isEmpty() ) {
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.getInstance.notifyResultCmd(res_cmd_grp);
				TSingleton<BattleDirectionMgr>.getInstance.notifyResultCmdEnd();
			}
		}

		//--------------------------------
		// 待ち判定.
		//--------------------------------
		protected virtual bool isWait() {
			// Returns false while the ignore flag is set, even with a direction pending.
			if( !m_ignore_wait_direction && m_wait_direction ) return true;
			return false;
		}

		//--------------------------------
		// リザルトコマンドを実行.
		//--------------------------------
		protected virtual void execResultCmd(ResultCmd res_cmd) {
			if( res_cmd == null) return;
			// Each case reads its arguments at fixed positions taken from the protocol layout in
			// the case comments; commands not listed here have no state effect.
			switch( res_cmd.cmd ) {
			case BATTLE5_RESULT_CMD.TURN:				// バトルのターン(何回目のアクションかではない)：ターン数/コマンド選択.
				// The same turn and phase update is repeated for RESUME_TURN further down.
				TSingleton<BattleParamMgr>.getInstance.turn					= res_cmd.args[0];
				TSingleton<BattleParamMgr>.getInstance.phase				= (BATTLE_SIDE)res_cmd.args[1];
				break;
			case BATTLE5_RESULT_CMD.DMG:				// ダメージコマンド：対象MemberType/攻撃種類/回復量/体力(HP).
			{
				BATTLE5_MEMBER_TYPE type	= (BATTLE5_MEMBER_TYPE)res_cmd.args[0];
				MemberData member			= TSingleton<BattleParamMgr>.getInstance.getMemberData( type );
				if( member != null ) {
					// Only the final HP at args[3] is stored; the attack type and amount at
					// args[1] and args[2] are not read here.
					member.hp				= res_cmd.args[3];
				}
				break;
			}
			case BATTLE5_RESULT_CMD.HEAL:				// ヒールコマンド：対象MemberType/攻撃種類/回復量/体力(HP).
			{
				BATTLE5_MEMBER_TYPE type	= (BATTLE5_MEMBER_TYPE)res_cmd.args[0];
				MemberData member			= TSingleton<BattleParamMgr>.getInstance.getMemberData( type );
				if( member != null ) {
					member.hp				= res_cmd.args[3];
				}
				break;
			}
			case BATTLE5_RESULT_CMD.HP:					// HPコマンド：対象MemberType/HPの最大値/現体力.
			{
				BATTLE5_MEMBER_TYPE type	= (BATTLE5_MEMBER_TYPE)res_cmd.args[0];
				MemberData member			= TSingleton<BattleParamMgr>.getInstance.getMemberData( type );
				if( member != null ) {
					// Current HP is at args[2] and max HP at args[1], the reverse of the order in
					// which they are assigned.
					member.hp				= res_cmd.args[2];
					member.param.hp_max		= res_cmd.args[1];
				}
				break;
			}
			case BATTLE5_RESULT_CMD.BASE_PARAM:
			{
				BATTLE5_MEMBER_TYPE type	= (BATTLE5_MEMBER_TYPE)res_cmd.args[0];
				MemberData member			= TSingleton<BattleParamMgr>.getInstance.getMemberData( type );
				if( member != null ) {
					// Six base parameter values at args[1] to args[6] are passed through in order.
					member.param_base.set(res_cmd.args[1], res_cmd.args[2], res_cmd.args[3], res_cmd.args[4], res_cmd.args[5], res_cmd.args[6]);
				}
				break;
			}
			case BATTLE5_RESULT_CMD.BATTLE_PARAM:
			{
				BATTLE5_MEMBER_TYPE type	= (BATTLE5_MEMBER_TYPE)res_cmd.args[0];
				MemberData member			= TSingleton<BattleParamMgr>.getInstance.getMemberData( type );
				if( member != null ) {
					// Unlike BASE_PARAM, args[1] is HP and the six battle parameters follow at
					// args[2] to args[7].
					member.hp				= res_cmd.args[1];
					member.param.set(res_cmd.args[2], res_cmd.args[3], res_cmd.args[4], res_cmd.args[5], res_cmd.args[6], res_cmd.args[7]);
				}
				break;
			}
			case BATTLE5_RESULT_CMD.BUFF:				// バフコマンド：対象MemberType/効果ID/効果値/ターン数/状態異常耐性/耐性詳細.
			{
				BATTLE5_MEMBER_TYPE type	= (BATTLE5_MEMBER_TYPE)res_cmd.args[0];
				// args[1] and args[3] are skipped; the effect id is at args[2] and the value at
				// args[4].
				BATTLE_BUFF id				= (BATTLE_BUFF)res_cmd.args[2];
				int value					= res_cmd.args[4];
				int turn					= res_cmd.args[5];
				int defn					= res_cmd.args[6];
				int param0					= res_cmd.args[7];
				int param1					= res_cmd.args[8];
				int param2					= res_cmd.args[9];
				MemberData member			= TSingleton<BattleParamMgr>.getInstance.getMemberData( type );
				if( member != null ) {
					// The resistance value and three detail parameters are packed into one
					// four-element array; true marks the buff as applied.
					member.buff_data.setBuff(id, value, turn, new int[]{defn, param0, param1, param2}, true);
				}
				break;
			}
			case BATTLE5_RESULT_CMD.BUFF_EFFECT_COUNT:	// バフコマンド：対象MemberType/効果ID/効果回数/エフェクト名.
				break;
			case BATTLE5_RESULT_CMD.BUFF_LOST:
			{
				BATTLE5_MEMBER_TYPE type	= (BATTLE5_MEMBER_TYPE)res_cmd.args[0];
				BATTLE_BUFF id				= (BATTLE_BUFF)res_cmd.args[1];
				int value					= res_cmd.args[2];
				int turn					= res_cmd.args[3];
				MemberData member			= TSingleton<BattleParamMgr>.getInstance.getMemberData( type );
				if( member != null ) {
					// Loss reuses setBuff with false and -1 placeholders, because no resistance
					// details accompany a removal.
					member.buff_data.setBuff(id, value, turn, new int[]{-1, -1, -1, -1}, false );
				}
				break;
			}

			case BATTLE5_RESULT_CMD.SKILL:				// スキル演出：対象MemberType/スキルID.
			{
				BATTLE5_MEMBER_TYPE type	= (BATTLE5_MEMBER_TYPE)res_cmd.args[0];
				ui.battle.Enemy enemy		= (TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance==null) ? null : TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.getEnemyForMemberType(type);
				// Resets the charge role that CHARGE_START set, so the enemy's charge display ends
				// when the skill fires.
				if (enemy != null)			enemy.status.charge.role_id = -1;
				break;
			}
			case BATTLE5_RESULT_CMD.SKILL_REVIVE:		// スキル演出による蘇生：対象MemberType/復活コマンドを使用したMemberType/回数/体力(HP).
			{
				BATTLE5_MEMBER_TYPE type	= (BATTLE5_MEMBER_TYPE)res_cmd.args[0];
				MemberData member			= TSingleton<BattleParamMgr>.getInstance.getMemberData( type );
				if( member != null ) {
					member.hp				= res_cmd.args[3];
					if( member.user != null ) {
						// Clearing is_gameover puts a revived user back in play.
						member.user.is_gameover	= false;
					}
				}
				break;
			}

			case BATTLE5_RESULT_CMD.CARD_DEAL:			// カード配布：対象MemberType/配布したカードNo/追加位置.
			{
				BATTLE5_MEMBER_TYPE type	= (BATTLE5_MEMBER_TYPE)res_cmd.args[0];
				BATTLE5_CARD_TYPE card_id	= (BATTLE5_CARD_TYPE)res_cmd.args[1];
				MemberData member			= TSingleton<BattleParamMgr>.getInstance.getMemberData( type );
				if( member.user != null && member.user.hand_data != null ) {
					member.user.hand_data.addHand(card_id);
				}
				break;
			}
			case BATTLE5_RESULT_CMD.CARD_PLAY:			// カード選択：対象MemberType/使用したカードNo.
			{
				BATTLE5_MEMBER_TYPE type	= (BATTLE5_MEMBER_TYPE)res_cmd.args[0];
				BATTLE5_CARD_TYPE card_id	= (BATTLE5_CARD_TYPE)res_cmd.args[1];
				MemberData member			= TSingleton<BattleParamMgr>.getInstance.getMemberData( type );
				if( member.user != null && member.user.hand_data != null ) {
					member.user.hand_data.setHandSelect(card_id, true);
					// args[2] records the member type the played card was aimed at.
					member.user.hand_data.setHandTarget(card_id, (BATTLE5_MEMBER_TYPE)res_cmd.args[2]);
				}
				break;
			}
			case BATTLE5_RESULT_CMD.CARD:				// カード：使用者MemberType/カードNo/役Rank/枠No.
			{
				BATTLE5_MEMBER_TYPE type	= (BATTLE5_MEMBER_TYPE)res_cmd.args[0];
				BATTLE5_CARD_TYPE card_id	= (BATTLE5_CARD_TYPE)res_cmd.args[1];
				int role_rank				= res_cmd.args[2];
				int no						= res_cmd.args[3];
				// Only non-player members store card battle data here; player cards are updated
				// through hand_data by the other card commands.
				if( !BattleDefs.isPlayerMemberType(type) ) {
					TSingleton<BattleParamMgr>.getInstance.setCardBattleData(type, card_id, role_rank, no);
				}
				break;
			}
			case BATTLE5_RESULT_CMD.CARD_WEAK:			// カード相性.
				break;
			case BATTLE5_RESULT_CMD.CARD_UPDATE:		// カード更新：対象MemberType/カードNo/役ID/役Rank/対象軸ATTR/ATTR/威力/攻撃力(ATK).
			{
				BATTLE5_MEMBER_TYPE type	= (BATTLE5_MEMBER_TYPE)res_cmd.args[0];
				BATTLE5_CARD_TYPE card_id	= (BATTLE5_CARD_TYPE)res_cmd.args[1];
				// Of the eight fields, only the attack at args[7] is used, to refresh the card's
				// shown power.
				int attack					= res_cmd.args[7];
				MemberData member			= TSingleton<BattleParamMgr>.getInstance.getMemberData( type );
				if( member.user != null && member.user.hand_data != null ) {
					member.user.hand_data.setHandPower(card_id, attack);
				}
				break;
			}
			case BATTLE5_RESULT_CMD.CARD_COST:			// カードコスト：対象MemberType/カードNo/コスト.
			{
				BATTLE5_MEMBER_TYPE type	= (BATTLE5_MEMBER_TYPE)res_cmd.args[0];
				BATTLE5_CARD_TYPE card_id	= (BATTLE5_CARD_TYPE)res_cmd.args[1];
				int cost					= res_cmd.args[2];
				MemberData member			= TSingleton<BattleParamMgr>.getInstance.getMemberData( type );
				if( member.user != null && member.user.hand_data != null ) {
					member.user.hand_data.setHandCost(card_id, cost);
				}
				break;
			}
			case BATTLE5_RESULT_CMD.CARD_STATE:			// カード状態：対象MemberType/カードNo/カード同一効果発動回数/重複カード数.
			{
				BATTLE5_MEMBER_TYPE type	= (BATTLE5_MEMBER_TYPE)res_cmd.args[0];
				BATTLE5_CARD_TYPE card_id	= (BATTLE5_CARD_TYPE)res_cmd.args[1];
				int same_num				= res_cmd.args[2];
				int same_card_num			= res_cmd.args[3];
				MemberData member			= TSingleton<BattleParamMgr>.getInstance.getMemberData( type );
				if( member.user != null && member.user.hand_data != null ) {
					member.user.hand_data.setHandState(card_id, same_num, same_card_num);
				}
				break;
			}
			case BATTLE5_RESULT_CMD.HITNUMADD:			// カード同一効果発動回数加算.
				break;
			case BATTLE5_RESULT_CMD.REWRITE:			// スキルによる書き換え.
				{
				BATTLE5_MEMBER_TYPE type    = (BATTLE5_MEMBER_TYPE)res_cmd.args[0];
					ATTR rewrite_attr		= (ATTR)res_cmd.args[1];
					MemberData member			= TSingleton<BattleParamMgr>.getInstance.getMemberData( type );
					if( member != null ) {
						member.attr				= rewrite_attr;
					}
				}
				break;
			case BATTLE5_RESULT_CMD.CHARGE_START:		// チャージ受付開始.
				{
					BATTLE5_MEMBER_TYPE type	= (BATTLE5_MEMBER_TYPE)res_cmd.args[0];
					ui.battle.Enemy member		= (TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance==null) ? null : TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.getEnemyForMemberType(type);
					// The role id at args[2] stays on the enemy until a SKILL command resets it to
					// -1.
					if (member != null)			member.status.charge.role_id = res_cmd.args[2];
				}
				break;
			case BATTLE5_RESULT_CMD.GAME_OVER:			// 倒された演出へ移行するかの確認：対象MemberType.
			{
				BATTLE5_MEMBER_TYPE type	= (BATTLE5_MEMBER_TYPE)res_cmd.args[0];
				TSingleton<BattleParamMgr>.getInstance.notifyGameOver( type );
				break;
			}

			case BATTLE5_RESULT_CMD.PARTS_BREAK:		// 稼働停止判定.
			case BATTLE5_RESULT_CMD.ENEMY_BREAK:
			{
				BATTLE5_MEMBER_TYPE type	= (BATTLE5_MEMBER_TYPE)res_cmd.args[0];
				// Any non-zero value at args[4] is read as true.
				bool is_valid_dead_bit		= (res_cmd.args[4]==0 ? false : true);
                MemberData md        		= TSingleton<BattleParamMgr>.getInstance.getMemberData(type);
				if(md != null){
						md.enemy.is_valid_dead_bit = is_valid_dead_bit;
				}
				break;
			}

			case BATTLE5_RESULT_CMD.PARTS_BREAK_DROP:	// 稼働停止報酬情報.
			case BATTLE5_RESULT_CMD.ENEMY_BREAK_DROP:
			{
				BATTLE5_MEMBER_TYPE type	= (BATTLE5_MEMBER_TYPE)res_cmd.args[0];
				REWARD_TYPE reward_type		= (REWARD_TYPE)res_cmd.args[2];
				int reward_id				= res_cmd.args[3];
				int reward_num				= res_cmd.args[4];
				MemberData md				= TSingleton<BattleParamMgr>.getInstance.getMemberData(type);
				if(md != null){
					// These drops are appended without a clear, unlike RESUME_ENEMY_DROP, so each
					// live drop command adds to the list.
					md.enemy.addDropData(reward_type, reward_id, reward_num);
				}
				break;
			}


			case BATTLE5_RESULT_CMD.PASSIVE_BUFF:		// バフ未表示コマンド：対象MemberType/効果ID/効果値/ターン数/状態異常耐性/耐性詳細.
			{
				BATTLE5_MEMBER_TYPE type	= (BATTLE5_MEMBER_TYPE)res_cmd.args[0];
				BATTLE_BUFF id				= (BATTLE_BUFF)res_cmd.args[2];
				int value					= res_cmd.args[4];
				int turn					= res_cmd.args[5];
				int defn					= res_cmd.args[6];
				int param0					= res_cmd.args[7];
				int param1					= res_cmd.args[8];
				int param2					= res_cmd.args[9];
				MemberData member			= TSingleton<BattleParamMgr>.getInstance.getMemberData( type );
				if( member != null ) {
					// Same argument layout as BUFF, but stored as a passive buff through
					// setPassiveBuff.
					member.buff_data.setPassiveBuff(id, value, turn, new int[]{defn, param0, param1, param2}, true );
				}
				break;
			}

			case BATTLE5_RESULT_CMD.RIVIVE:				//!< 蘇生対象.
			{
				BATTLE5_MEMBER_TYPE type	= (BATTLE5_MEMBER_TYPE)res_cmd.args[0];
				TSingleton<BattleParamMgr>.getInstance.notifyRevive( type );
				break;
			}

			case BATTLE5_RESULT_CMD.STORY_END:			// ストーリー終了.
			{
				// Marks the battle as ended by an event, which execDirectionEnd reads through
				// is_end.
				TSingleton<BattleParamMgr>.getInstance.setBattleEndType(BATTLE_END_TYPE.EVENT_END);
				break;
			}

			case BATTLE5_RESULT_CMD.CONTINUE_PHASE:	//!< コンティニューフェーズ.
			{
				// Read by the solo execDirectionEnd to show the continue direction instead of
				// moving to the next phase.
				TSingleton<BattleParamMgr>.getInstance.is_continue = true;
				break;
			}

			case BATTLE5_RESULT_CMD.COST:				// コスト.
			{
				BATTLE5_MEMBER_TYPE type	= (BATTLE5_MEMBER_TYPE)res_cmd.args[0];
				int cost					= res_cmd.args[1];
				MemberData member			= TSingleton<BattleParamMgr>.getInstance.getMemberData( type );
				if( member.user != null && member.user.hand_data != null ) {
					member.user.hand_data.cost	= cost;
				}
				break;
			}

			case BATTLE5_RESULT_CMD.ENABLE_TARGET:		// ターゲット対象の選択許可/禁止判定.
			{
				BATTLE5_MEMBER_TYPE type	= (BATTLE5_MEMBER_TYPE)res_cmd.args[0];
				bool enable					= (res_cmd.args[1]==0 ? false : true);
				MemberData member			= TSingleton<BattleParamMgr>.getInstance.getMemberData( type );
				// args[1] is read as a flag: zero forbids and non-zero allows selecting this
				// member as a target.
				member.enable_target		= enable;
				break;
			}

			case BATTLE5_RESULT_CMD.RESUME_TURN:		//!< バトルのターン(何回目のアクションかではない)：ターン数/コマンド選択.
			{
				TSingleton<BattleParamMgr>.getInstance.turn					= res_cmd.args[0];
				TSingleton<BattleParamMgr>.getInstance.phase				= (BATTLE_SIDE)res_cmd.args[1];
				break;
			}

			case BATTLE5_RESULT_CMD.RESUME_CARD_HAND:	//!< 手札.
			{
				BATTLE5_MEMBER_TYPE type	= (BATTLE5_MEMBER_TYPE)res_cmd.args[0];
				MemberData member			= TSingleton<BattleParamMgr>.getInstance.getMemberData( type );
				if( member.user != null && member.user.hand_data != null ) {
					// Arguments come in pairs per hand slot: slot i has its card at args[2*i+1]
					// and power at args[2*i+2]. Example: slot 0 uses args[1] and args[2], slot 1
					// uses args[3] and args[4].
					for(int i=0;i<(int)Const.BATTLE5_CARD_HAND_MAX;i++){
						int count = i*2;
						BATTLE5_CARD_TYPE card_no		= (BATTLE5_CARD_TYPE)res_cmd.args[count+1];
						int attack						= res_cmd.args[count+2];
						member.user.hand_data.setHand(i,card_no);
						member.user.hand_data.setHandPower(card_no, attack);
					}
				}
				break;
			}

			case BATTLE5_RESULT_CMD.RESUME_BUFF:		//!< バフ表示コマンド.
				{
					BATTLE5_MEMBER_TYPE type    = (BATTLE5_MEMBER_TYPE)res_cmd.args[0];
					// The layout differs from BUFF: the id is at args[1], while value and turn
					// stay at args[4] and args[5].
					BATTLE_BUFF id              = (BATTLE_BUFF)res_cmd.args[1];
					int value                   = res_cmd.args[4];
					int turn                    = res_cmd.args[5];
					MemberData member           = TSingleton<BattleParamMgr>.getInstance.getMemberData(type);
					if (member != null)
					{
						member.buff_data.setBuff(id, value, turn, new int[] { -1, -1, -1, -1 }, true);
					}
				}
				break;

			case BATTLE5_RESULT_CMD.RESUME_ENEMY:		//!< 稼働停止判定.
			{
				BATTLE5_MEMBER_TYPE type	= (BATTLE5_MEMBER_TYPE)res_cmd.args[0];
				// In the resume layout the dead flag is at args[6], not at args[4] as in the live
				// break commands.
				bool is_valid_dead_bit		= (res_cmd.args[6]==0 ? false : true);
				MemberData md				= TSingleton<BattleParamMgr>.getInstance.getMemberData(type);
				if(md != null){
					md.enemy.is_valid_dead_bit = is_valid_dead_bit;
				}
				break;
			}

			case BATTLE5_RESULT_CMD.RESUME_ENEMY_DROP:	//!< 稼働停止報酬情報.
			{
				BATTLE5_MEMBER_TYPE type	= (BATTLE5_MEMBER_TYPE)res_cmd.args[0];
				REWARD_TYPE reward_type		= (REWARD_TYPE)res_cmd.args[2];
				int reward_id				= res_cmd.args[3];
				int reward_num				= res_cmd.args[4];
				MemberData md				= TSingleton<BattleParamMgr>.getInstance.getMemberData(type);
				if(md != null){
					// The list is cleared before the first add for an enemy in the current group,
					// so a resume that sends several drop commands for one enemy keeps them all.
					if( !m_resume_drop_cleared.Contains(type) ) {
						m_resume_drop_cleared.Add(type);
						md.enemy.drop_data_list.Clear();
					}
					md.enemy.addDropData(reward_type, reward_id, reward_num);
				}
				break;
			}

			case BATTLE5_RESULT_CMD.RESUME_GAME_OVER:	//!< 倒された演出へ移行するか.
			{
				BATTLE5_MEMBER_TYPE type	= (BATTLE5_MEMBER_TYPE)res_cmd.args[0];
				TSingleton<BattleParamMgr>.getInstance.notifyGameOver( type );
				break;
			}
			case BATTLE5_RESULT_CMD.END:
				// args[0] is cast to the end kind handed to BattleParamMgr.
				TSingleton<BattleParamMgr>.getInstance.setBattleEnd((BATTLE_END)res_cmd.args[0]);
				break;

			case BATTLE5_RESULT_CMD.ERR:			//!< 空.
				break;
			}
		}

		//--------------------------------
		// リザルトコマンドの処理グループの開始.
		//--------------------------------
		protected virtual void execResultCmdGrpStart() {
			// Storing the name marks the front group as started; the drop-clear set is reset so
			// each group clears an enemy's drops at most once.
			m_res_cmd_grp_name			= m_res_cmd_grp_list[0].name;
			m_resume_drop_cleared.Clear();
		}

		//--------------------------------
		// リザルトコマンドの処理グループの終端.
		//--------------------------------
		protected virtual void execResultCmdGrpEnd() {
			// Keeps the finished name for the hooks and empties the current one, which lets update
			// start the next group.
			m_last_res_cmd_grp_name		= m_res_cmd_grp_name;
			m_res_cmd_grp_name			= string.Empty;
		}

		//--------------------------------
		// リザルトコマンドの処理グループの演出終了通知.
		//--------------------------------
		protected virtual void execDirectionEnd() {
		}
	}


	//--------------------------------
	// パーティバトルリザルトコマンド管理.
	//--------------------------------
	public class BattleResultCmdMgr :  TSingleton<BattleResultCmdMgr> {
		/// <summary>
		/// Null when initialize has not run, was given an unhandled mode, or release has been
		/// called; every forwarding method then does nothing.
		/// </summary>
		private BattleResultCmdFunctionBase	m_function;

		//--------------------------------
		// コンストラクタ.
		//--------------------------------
		public BattleResultCmdMgr() {
		}

		//--------------------------------
		// 初期化.
		//--------------------------------
		public bool initialize(BATTLE5_MODE battle_mode, bool is_2d) {
			// Releases any previous handler so that repeated initialization never keeps two
			// queues.
			if( m_function != null ) {
				m_function.release();
				m_function = null;
			}
			switch( battle_mode ) {
			case BATTLE5_MODE.PVP:
				m_function = new BattleResultCmdPvPFunction();
				break;
			case BATTLE5_MODE.TEAMBATTLE:
				m_function = new BattleResultCmdTeamFunction();
				break;
			case BATTLE5_MODE.EXPLORE:
			case BATTLE5_MODE.STORY:
				m_function = new BattleResultCmdSoloFunction();
				break;
			}
			// Modes not listed above leave m_function null, so initialization reports failure.
			return (m_function!=null && m_function.initialize());
		}

		//--------------------------------
		// 解放.
		//--------------------------------
		public void release() {
			if( m_function != null ) {
				m_function.release();
				m_function = null;
			}
			// Removes the singleton instance itself, so a later getInstance call works on a new
			// manager.
			TSingleton<BattleResultCmdMgr>.delete();
		}

		//--------------------------------
		// 更新.
		//--------------------------------
		public void update() {
			if( m_function != null ) {
				m_function.update();
			}
		}

		//--------------------------------
		// 追加.
		//--------------------------------
		public void add(string res_cmd_grp_name, string[] res_cmd_strs) {
			if( m_function == null )		return;
			m_function.add(res_cmd_grp_name, res_cmd_strs);
		}

		//--------------------------------
		// 演出終了通知.
		//--------------------------------
		public void notifyDirectionEnd() {
			if( m_function == null )		return;
			m_function.notifyDirectionEnd();
		}

		//--------------------------------
		// リザルトコマンド受信.
		//--------------------------------
		public void onRecvAdd(string res_cmd_grp_name, string csvdata) {
			// The plugin splits the received CSV text into one string per command before they are
			// grouped under res_cmd_grp_name.
			add(res_cmd_grp_name, BattlePlugin.ConvertString2ResultList(csvdata));
		}
	}


	//--------------------------------
	// パーティバトルリザルトコマンド.
	//--------------------------------
	public class BattleResultCmdSoloFunction : BattleResultCmdFunctionBase {

		//--------------------------------
		// リザルトコマンドの処理グループの開始.
		//--------------------------------
		protected override void execResultCmdGrpStart() {
			base.execResultCmdGrpStart();
			// Group names select the phase direction to begin; any other name starts with no
			// direction and no wait.
			switch( m_res_cmd_grp_name ) {
			case "battle5_api_start":
				// No wait is set, so this group's commands run in the same frame.
				TSingleton<BattleDirectionMgr>.getInstance.notifyBattleStart();
				break;
			case "battle5_api_turn_phase":
				TSingleton<BattleParamMgr>.getInstance.notifyTurnPhase();
				// Turn commands are applied first and without a direction, so the turn value read
				// next is up to date; the cost commands are applied early only on turn 1 or lower.
				extractExec(BATTLE5_RESULT_CMD.TURN, false, false);
				if( TSingleton<BattleParamMgr>.getInstance.turn <= 1 ) {
					extractExec(BATTLE5_RESULT_CMD.COST, false, false);
				}
				// Waiting here makes update return before exec, so the remaining commands in the
				// group run only after the turn phase direction ends.
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.getInstance.notifyTurnPhase();
				break;
			case "battle5_api_user_phase":
				// ユーザーフェイズはスキップ.
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.getInstance.notifyUserPhase();
				break;
			case "battle5_api_user_attack":
				// ユーザー攻撃フェイズ.
				m_ignore_wait_direction = false;
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.getInstance.notifyUserAttack();
				break;

			case "battle5_api_enemy_phase":
				// 敵攻撃フェイズ.
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.getInstance.notifyEnemyPhase();
				break;
			}
		}

		//--------------------------------
		// リザルトコマンドの処理グループの終端.
		//--------------------------------
		protected override void execResultCmdGrpEnd() {
			base.execResultCmdGrpEnd();
			switch( m_last_res_cmd_grp_name ) {
			case "battle5_api_turn_phase":
				// ターンフェイズ終了.
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.getInstance.notifyTurnPhaseEnd();
				break;
			case "battle5_api_user_phase":
				// ユーザーフェイズ終了.
				m_ignore_wait_direction = true;
				TSingleton<BattleDirectionMgr>.getInstance.notifyInputStart();
				break;
			case "battle5_api_user_attack":
				// ユーザー攻撃フェイズ終了.
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.getInstance.notifyUserAttackEnd();
				break;
			case "battle5_api_enemy_phase":
				// 敵攻撃フェイズ終了.
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.getInstance.notifyEnemyPhaseEnd();
				break;
			case "battle5_api_continue":
				// コンティニュー終了.
				m_wait_direction = true;
				TSingleton<BattleDirectionMgr>.getInstance.notifyContinueEnd();
				break;
			case "battle5_api_gameover":
				// 倒された終了.
				if( TSingleton<BattleParamMgr>.getInstance.getContinueWaitNum() <= 0 ) {
					m_wait_direction = true;
					TSingleton<BattleDirectionMgr>.getInstance.notifyContinueEnd();
				}
				break;
			case "battle5_api_resume_data_get":
				// バトル再開データ取得終了.
				TMonoBehaviourSingleton<ui.battle.CostSet>.Instance.notifyComeback();
				TMonoBehaviourSingleton<ui.battle.HandSet>.Instance.notifyComeback();
				TMonoBehaviourSingleton<ui.battle.ArthurPanelSet>.Instance.notifyComeback();
				TMonoBehaviourSingleton<ui.battle.EnemySet>.Instance.notifyComeback();
				// No wait is set; the UI sets refresh from the restored state and play continues
				// from a new turn phase request.
				TSingleton<BattlePluginMgr>.getInstance.TurnPhase();//バトル開始からの再開はターンフェイズから再開する
				break;
			}
		}
		
		//--------------------------------
		// リザルトコマンドの処理グループの演出終了通知.
		// override.
		//--------------------------------
		protected override void execDirectionEnd() {
			// Direction ends are ignored once the battle is no longer active.
			if( !TSingleton<BattleMgr>.getInstance.is_battle ) return;
			// Acts only between groups, which is when the direction of a group end hook finishes;
			// an end during a group leaves the phase flow alone.
			if( string.IsNullOrEmpty(m_res_cmd_grp_name) ) {	// 現在のリザルトコマンドグループ名を確認して.処理継続.
				// The battle end takes priority over a continue, and either one stops the request
				// for the next phase below.
				if( TSingleton<BattleParamMgr>.getInstance.is_end ) {
					TSingleton<BattleDirectionMgr>.getInstance.notifyBattleEnd();
				} else if( TSingleton<BattleParamMgr>.getInstance.is_continue ) {
					TSingleton<BattleDirectionMgr>.getInstance.notifyContinue();
				}
				if( !TSingleton<BattleParamMgr>.getInstance.is_end && !TSingleton<BattleParamMgr>.getInstance.is_continue ) {
					// Chooses the next server phase from the group that just ended: turn to user,
					// user attack to enemy, enemy back to turn, continue to resume data, and game
					// over to turn once no continue is pending.
					switch( m_last_res_cmd_grp_name ) {
					case "battle5_api_turn_phase":
						TSingleton<BattlePluginMgr>.getInstance.UserPhase();
						break;
					case "battle5_api_user_attack":
						TSingleton<BattlePluginMgr>.getInstance.EnemyPhase();
						break;
					case "battle5_api_enemy_phase":
						TSingleton<BattlePluginMgr>.getInstance.TurnPhase();
						break;
					case "battle5_api_continue":
						{
							TSingleton<BattleParamMgr>.getInstance.notifyRoomComeback();
							TSingleton<BattlePluginMgr>.getInstance.ResumeDataGet();
						}
						break;
					case "battle5_api_gameover":
						if( TSingleton<BattleParamMgr>.getInstance.getContinueWaitNum() <= 0 ) {	// コンティニュー待ち数を確認して.処理継続.
							TSingleton<BattlePluginMgr>.getInstance.TurnPhase();
						}
						break;
					}
				}
			}
		}
	}
}
