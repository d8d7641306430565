/*
 * Holds battle result commands, each a command kind with integer arguments, and named groups of
 * them, with helpers to split a group, pull out one kind and test for combos. BattleDefs
 * classifiers drive the splitting: at depth 0 a group-starting command gathers the child and
 * grandson commands after it, and at depth 1 child commands mark where groups break. Groups
 * produced by split take their parent's name, which ResultCmdGroup.isCombo compares.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace battle {
public class ResultCmd {
	public BATTLE5_RESULT_CMD	cmd;
	public int[]				args;

	/// <summary>
	/// 結果コマンドが実行型のＣｏＭｂｏがあるかどうか
	/// </summary>
	/// <returns>実行型のＣｏＭｂｏならtrueを返す</returns>
	public bool isCombo() {
		// Only commands that BattleDefs marks as partitions can be combos; among those, the eight
		// kinds listed below return true.
		if ( !BattleDefs.isResultCmdPartition( cmd )){
			return false;
		}
		switch (cmd) {
			case BATTLE5_RESULT_CMD.SKILL:
			case BATTLE5_RESULT_CMD.CARD_SKILL:
			case BATTLE5_RESULT_CMD.CHARM:
			case BATTLE5_RESULT_CMD.STAN:
			case BATTLE5_RESULT_CMD.BUFF_EFFECT:
			case BATTLE5_RESULT_CMD.WAIT_AND_SEE:
			case BATTLE5_RESULT_CMD.CARD_ATTACK:
			case BATTLE5_RESULT_CMD.ENABLE_TARGET:
				return true;
		}
		return false;
	}
}

public class ResultCmdGroup {
	public string			name			= string.Empty;
	public List<ResultCmd>	res_cmd_list	= new List<ResultCmd>();

	//--------------------------------------
	// フロントアクセス
	//--------------------------------------

	public ResultCmd front {
		get {
			// Returns null instead of throwing when the list is empty; back does the same.
			return isEmpty() ? null : res_cmd_list[0];
		}
	}

	//--------------------------------------
	// バックアクセス
	//--------------------------------------

	public ResultCmd back {
		get {
			return isEmpty() ? null : res_cmd_list[res_cmd_list.Count-1];
		}
	}

	//--------------------------------
	// 弾き
	//--------------------------------

	public List<ResultCmdGroup> split( int depth ) {
		List<ResultCmdGroup>	group_list	= new List<ResultCmdGroup>();

		// Any depth other than 0 or 1 returns an empty list.
		switch( depth ) {
		case 0:
			{
				for ( int i=0; i<res_cmd_list.Count; ) {
					ResultCmd		res_cmd		= res_cmd_list[i];

					ResultCmdGroup	res_grp		= new ResultCmdGroup();
					group_list.Add( res_grp );
					res_grp.name				= name;
					res_grp.res_cmd_list.Add( res_cmd );
					i++;

					// Any other command forms a group of its own; a group starter also takes the
					// following run of child or grandson commands, so [G, C, C, X] with X outside
					// those kinds gives [G, C, C] and [X].
					if ( BattleDefs.isResultCmdGroup( res_cmd.cmd ) ) {
						for ( ; i<res_cmd_list.Count; i++ ) {
							res_cmd		= res_cmd_list[i];
							if ( !BattleDefs.isResultCmdGroupChild( res_cmd.cmd ) && !BattleDefs.isResultCmdGroupGrandson( res_cmd.cmd ) ) {
								break;
							}
							res_grp.res_cmd_list.Add( res_cmd );
						}
					}
				}
			}
			break;
		case 1:
			{
				for ( int i=0; i<res_cmd_list.Count; ) {
					ResultCmd		res_cmd		= res_cmd_list[i];
					switch( res_cmd.cmd ) {
					// At depth 1, SKILL and CARD_SKILL are dropped when they would start a group,
					// but they can still be added inside a group that is already open.
					case BATTLE5_RESULT_CMD.SKILL:
					case BATTLE5_RESULT_CMD.CARD_SKILL:
						i++;
						break;
					default:
						{
							ResultCmdGroup	res_grp		= new ResultCmdGroup();
							group_list.Add( res_grp );
							res_grp.name				= name;
							res_grp.res_cmd_list.Add( res_cmd );
							i++;

							// A grandson starter stays alone; any other starter gathers commands
							// up to the next child kind, so [SKILL, C, A, B, C2] gives [C, A, B]
							// and [C2] when C and C2 are children but not grandsons.
							if ( !BattleDefs.isResultCmdGroupGrandson( res_cmd.cmd ) ) {
								for ( ; i<res_cmd_list.Count; i++ ) {
									res_cmd		= res_cmd_list[i];
									if ( BattleDefs.isResultCmdGroupChild( res_cmd.cmd ) ) {
										break;
									}
									res_grp.res_cmd_list.Add( res_cmd );
								}
							}
						}
						break;
					}
				}
			}
			break;
		}

		return group_list;
	}

	//--------------------------------------
	// 抽出
	//--------------------------------------

	public List<ResultCmd> extract(BATTLE5_RESULT_CMD cmd, bool is_delete) {
		List<ResultCmd>	findres_cmd_list	= new List<ResultCmd>();
		for ( int i=0; i<res_cmd_list.Count; ) {
			ResultCmd	res_cmd		= res_cmd_list[i];
			if ( res_cmd.cmd == cmd ) {
				findres_cmd_list.Add( res_cmd );
				if ( is_delete ) {
					// i is not advanced after RemoveAt because the next element shifts into index
					// i; matches keep their order, and without is_delete the list is unchanged.
					res_cmd_list.RemoveAt( i );
					continue;
				}
			}
			i++;
		}

		return findres_cmd_list;
	}

	//--------------------------------------
	// 空リスト
	//--------------------------------------

	public bool isEmpty() {
		return ( res_cmd_list.Count <= 0 ) ? true : false;
	}

	/// <summary>
	/// 結果コマンドがＣｏＭｂｏグループどうか
	/// </summary>
	/// <returns>ＣｏＭｂｏグループならtrueを返す</returns>
	public bool isCombo() {
		// Decided by the group name alone, which split copies to every part.
		switch (name) {
			case "battle5_api_cpu_card_play":
				return true;
		}
		return false;
	}
}

}
