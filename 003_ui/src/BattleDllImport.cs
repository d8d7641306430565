/*
 * Binds the native battle library through P/Invoke: each private extern declaration has a public
 * instance wrapper that forwards its arguments unchanged and returns the native IntPtr result
 * without reading it. The class holds no state, so any instance reaches the same native library.
 * The native side owns the battle state, so the caller must order calls: ApiInit first to size the
 * buffers and mode, then the user, card, enemy, skill and field setup, Start, and the phase calls
 * each turn, with a separate PvP set. ApiFinal ends the battle. pluginName is resolved by the
 * runtime to the platform's native library file.
 */
using UnityEngine;
using System.Runtime;
using System.Runtime.InteropServices;
using battle;

/*
 * バトルDLLメソッド.
 */
public class BattleDllImport {

	// ライブラリ名.
	public const string pluginName = "battle5-android";

	/*
	 * バトルDLL初期化.
	 * ・バトルで使用されるメモリを確保する
	 * ・バトル中に最低限必要なユーザー設定を初期化する
	 */
	[DllImport(pluginName)]
	private static extern void battle5_api_init(int result_buff_size, int input_buff_size, BATTLE5_MODE mode);

	/*
	 * バトル終了処理.
	 */
	[DllImport(pluginName)]
	private static extern void battle5_api_final();

	/*
	 * ユーザー情報設定.
	 */
	[DllImport(pluginName)]
	private static extern System.IntPtr battle5_api_user_set(BATTLE5_MEMBER_TYPE user_type, [In] ref UserSetData user_set_data);

	/*
	 * ユーザーカード情報設定.
	 */
	[DllImport(pluginName)]
	private static extern System.IntPtr battle5_api_user_card_set(BATTLE5_MEMBER_TYPE user_type, BATTLE5_CARD_TYPE card_type, [In] ref CardData card_data);

	/*
	 * エネミーのカード情報設定.
	 */
	[DllImport(pluginName)]
	private static extern System.IntPtr battle5_api_enemy_set(BATTLE5_MEMBER_TYPE enemy_type, [In] ref EnemyData enemy_data);

	/*
	 * エネミー情報を全て削除する.
	 */
	[DllImport(pluginName)]
	private static extern void battle5_api_enemy_clear_all();

	/*
	 * エネミー魔法情報設定・更新.
	 */
	[DllImport(pluginName)]
	private static extern System.IntPtr battle5_api_enemy_skill_set(BATTLE5_MEMBER_TYPE enemy_type, BATTLE5_ENEMY_SKILL_TYPE enemy_skill_type, [In] ref EnemySkillData skill_data);
	
	/*
	 * コンピュータ操作追加.
	 */
	[DllImport(pluginName)]
	private static extern System.IntPtr battle5_api_npc_ai_add([In] ref NpcAIListData npc_ai_list);

	/*
	 * 手札積み込み.
	 */
	[DllImport(pluginName)]
	private static extern System.IntPtr battle5_api_hand_set(BATTLE5_MEMBER_TYPE user_type, HandData hand_data);

	/*
	 * カード攻撃力アップ率設定.
	 */
	[DllImport(pluginName)]
	private static extern System.IntPtr battle5_api_card_atkp_up(int up_per);

	/*
	 * バトル開始.
	 */
	[DllImport(pluginName)]
	private static extern System.IntPtr battle5_api_start(ENEMY_TYPE enemy_type);

	/*
	 * プレイヤーカード設定.
	 */
	[DllImport(pluginName)]
	private static extern System.IntPtr battle5_api_user_card_play(BATTLE5_MEMBER_TYPE user_type, [In] ref CardPlayData play_data);

	/*
	 * コンピュータカード設定.
	 */
	[DllImport(pluginName)]
	private static extern System.IntPtr battle5_api_cpu_card_play(BATTLE5_MEMBER_TYPE user_type);

	/*
	 * コンピュータカード設定で使用するカード指定.
	 */
	[DllImport(pluginName)]
	private static extern System.IntPtr battle5_api_cpu_card_play_set_card(BATTLE5_MEMBER_TYPE user_type, BATTLE5_CARD_TYPE card_type);


	/*
	 * ユーザー攻撃.
	 */
	[DllImport(pluginName)]
	private static extern System.IntPtr battle5_api_user_attack();

	/*
	 * ユーザーフェイズ.
	 * ユーザーターンフェイズ の行動を実行する
	 */
	[DllImport(pluginName)]
	private static extern System.IntPtr battle5_api_user_phase();

	/*
	 * 敵フェイズ.
	 * 敵ターンフェイズ の行動を実行する
	 */
	[DllImport(pluginName)]
	private static extern System.IntPtr battle5_api_enemy_phase();

	/*
	 * ターンフェイズ.
	 * バトル開始、ユーザターン終了、敵ターン終了 の行動を実行する
	 */
	[DllImport(pluginName)]
	private static extern System.IntPtr battle5_api_turn_phase();

	/*
	 * コンティニュー処理.
	 */
	[DllImport(pluginName)]
	private static extern System.IntPtr battle5_api_continue(BATTLE5_MEMBER_TYPE user_type);

	/*
	 * ゲームオーバー処理.
	 */
	[DllImport(pluginName)]
	private static extern System.IntPtr battle5_api_gameover(BATTLE5_MEMBER_TYPE user_type);

	/*
	 * コンティンュー
	 */
	[DllImport(pluginName)]
	private static extern System.IntPtr battle5_api_continue_set(bool is_continue);

	/*
	 * ユーザー操作情報取得
	 */
	[DllImport(pluginName)]
	private static extern System.IntPtr battle5_api_input_cmd_get();

	/*
	 * ユーザー操作情報のリセット
	 */
	[DllImport(pluginName)]
	private static extern void battle5_api_input_cmd_reset();

	/*
	 * プレイヤーの回復
	 */
	[DllImport(pluginName)]
	private static extern System.IntPtr battle5_api_user_hp_heal(int heal_rate);

	/*
	 * パッシブスキル設定.
	 */
	[DllImport(pluginName)]
	private static extern System.IntPtr battle5_api_passive_skill_set(BATTLE5_MEMBER_TYPE member_type, [In] ref SkillData skill_data);
	
	/*
	 * フィールド特性設定.
	 */
	[DllImport(pluginName)]
	private static extern System.IntPtr battle5_api_field_skill_set([In] ref FieldSkillData field_skill);

	/*
	 * フィールド特性削除.
	 */
	[DllImport(pluginName)]
	private static extern System.IntPtr battle5_api_field_skill_clear_all();

	/*
	 * レジューム用データの取得.
	 */
	[DllImport(pluginName)]
	private static extern System.IntPtr battle5_api_resume_data_get();

	/*
	 * ストーリーバトル　バトル終了指示.
	 */
	[DllImport(pluginName)]
	private static extern System.IntPtr battle5_api_story_battle_end_order([In] ref BattleEndOrderData end_order);

	/*
	 * ストーリーバトル　救援設定.
	 */
	[DllImport(pluginName)]
	private static extern System.IntPtr battle5_api_story_help_card_set([In] ref HelpCardData help_card_data, BATTLE5_HELP_CARD_TARGET_TYPE target);

	/*
	 * デッキシャッフルオフ.
	 */
	[DllImport(pluginName)]
	private static extern System.IntPtr battle5_api_story_deck_shuffle_off();

	/*
	 * 対人戦バトル開始.
	 */
	[DllImport(pluginName)]
	private static extern System.IntPtr battle5_api_pvp_start();

	/*
	 * 対人戦ユーザー攻撃.
	 */
	[DllImport(pluginName)]
	private static extern System.IntPtr battle5_api_pvp_user_attack();

	/*
	 * 対人戦ユーザーフェイズ.
	 * ユーザーターンフェイズ の行動を実行する
	 */
	[DllImport(pluginName)]
	private static extern System.IntPtr battle5_api_pvp_user_phase();

	/*
	 * 対人戦ターンフェイズ.
	 * バトル開始、ユーザターン終了 の行動を実行する
	 */
	[DllImport(pluginName)]
	private static extern System.IntPtr battle5_api_pvp_turn_phase();

	/*
	 * 管理者コマンド.
	 */
	[DllImport(pluginName)]
	private static extern System.IntPtr battle5_api_admin_cmd(string cmd_str);
	
	/*
	 * スキル情報から効果値取得.
	 */
	[DllImport(pluginName)]
	private static extern System.IntPtr battle5_api_get_skill_info_param([In] ref SkillData skill);

	/*
	 * カードパラメータの計算
	 */
	[DllImport(pluginName)]
	private static extern void battle5_api_card_param_calc(int lv, int love, [In] ref battle.CardParamBaseData param_base, ref battle.CardParamCalcResultData result);

	/// <summary>
	/// Must precede every other call here; result_buff_size and input_buff_size size the native
	/// buffers that later calls fill.
	/// </summary>
	public void ApiInit(int result_buff_size, int input_buff_size, BATTLE5_MODE mode)
	{
		battle5_api_init(result_buff_size, input_buff_size, mode);
	}

	/// <summary>
	/// Ends the native battle; after it, calls need a new ApiInit.
	/// </summary>
	public void ApiFinal()
	{
		battle5_api_final();
	}

	/// <summary>
	/// The struct is marshalled by reference; the returned pointer is passed back as is, and
	/// reading it is left to callers.
	/// </summary>
	public System.IntPtr UserSet(BATTLE5_MEMBER_TYPE user_type, ref UserSetData data)
	{
		return battle5_api_user_set(user_type, ref data);
	}
	/// <summary>
	/// Sets one card slot, chosen by card_type, for the given user before the battle starts.
	/// </summary>
	public System.IntPtr UserCardSet(BATTLE5_MEMBER_TYPE user_type, BATTLE5_CARD_TYPE card_type, ref CardData data)
	{
		return battle5_api_user_card_set(user_type, card_type, ref data);
	}

	/// <summary>
	/// Registers one enemy for the slot named by enemy_type.
	/// </summary>
	public System.IntPtr EnemySet(BATTLE5_MEMBER_TYPE enemy_type, ref EnemyData enemy_data)
	{
		return battle5_api_enemy_set(enemy_type, ref enemy_data);
	}

	/// <summary>
	/// Removes all registered enemies, for example before setting a new wave through EnemySet.
	/// </summary>
	public void EnemyClearAll()
	{
		battle5_api_enemy_clear_all();
	}

	/// <summary>
	/// Sets or updates one enemy skill slot for the given enemy.
	/// </summary>
	public System.IntPtr EnemySkillSet(BATTLE5_MEMBER_TYPE enemy_type, BATTLE5_ENEMY_SKILL_TYPE enemy_skill_type, ref EnemySkillData skill_data)
	{
		return battle5_api_enemy_skill_set(enemy_type, enemy_skill_type, ref skill_data);
	}

	/// <summary>
	/// Adds a list of computer-control entries in one call.
	/// </summary>
	public System.IntPtr NPCAIAdd(ref NpcAIListData npc_ai_list)
	{
		return battle5_api_npc_ai_add(ref npc_ai_list);
	}

	/// <summary>
	/// hand_data goes to the native side by value, so the native call works on a copy and never
	/// changes the caller's struct.
	/// </summary>
	public System.IntPtr HandSet(BATTLE5_MEMBER_TYPE user_type, ref HandData hand_data)
	{
		return battle5_api_hand_set(user_type, hand_data);
	}

	/// <summary>
	/// up_per is forwarded as a plain int; its scale is set by the native side.
	/// </summary>
	public System.IntPtr CardAtkpUp(int up_per)
	{
		return battle5_api_card_atkp_up(up_per);
	}

	/// <summary>
	/// Begins the battle once setup calls are done; enemy_type picks the kind of opponent.
	/// </summary>
	public System.IntPtr Start(ENEMY_TYPE enemy_type)
	{
		return battle5_api_start(enemy_type);
	}

	/// <summary>
	/// Submits the card play chosen by the given user.
	/// </summary>
	public System.IntPtr UserCardPlay(BATTLE5_MEMBER_TYPE user_type, ref CardPlayData play_data)
	{
		return battle5_api_user_card_play(user_type, ref play_data);
	}

	/// <summary>
	/// Lets the native side pick and play a card for the given member.
	/// </summary>
	public System.IntPtr CPUCardPlay(BATTLE5_MEMBER_TYPE user_type)
	{
		return battle5_api_cpu_card_play(user_type);
	}

	/// <summary>
	/// Runs the user's attack after cards are played.
	/// </summary>
	public System.IntPtr UserAttack()
	{
		return battle5_api_user_attack();
	}

	/// <summary>
	/// Runs the user turn phase; UserPhase, EnemyPhase and TurnPhase each return native results for
	/// that step.
	/// </summary>
	public System.IntPtr UserPhase()
	{
		return battle5_api_user_phase();
	}

	public System.IntPtr EnemyPhase()
	{
		return battle5_api_enemy_phase();
	}

	/// <summary>
	/// Covers battle start and the end of either side's turn.
	/// </summary>
	public System.IntPtr TurnPhase()
	{
		return battle5_api_turn_phase();
	}

	/// <summary>
	/// Applies a continue for the given user.
	/// </summary>
	public System.IntPtr Continue(BATTLE5_MEMBER_TYPE user_type)
	{
		return battle5_api_continue(user_type);
	}

	/// <summary>
	/// Applies game over for the given user.
	/// </summary>
	public System.IntPtr GameOver(BATTLE5_MEMBER_TYPE user_type)
	{
		return battle5_api_gameover(user_type);
	}

	/// <summary>
	/// bool marshals by default as a 4-byte BOOL value.
	/// </summary>
	public System.IntPtr ContinueSet(bool is_continue)
	{
		return battle5_api_continue_set(is_continue);
	}

	/// <summary>
	/// Returns the native buffer of recorded user input; InputCmdReset clears it.
	/// </summary>
	public System.IntPtr InputCmdGet()
	{
		return battle5_api_input_cmd_get();
	}
	
	public void InputCmdReset()
	{
		battle5_api_input_cmd_reset();
	}

	/// <summary>
	/// heal_rate is forwarded unchanged; how it is scaled is up to the native side.
	/// </summary>
	public System.IntPtr UserHealHp(int heal_rate)
	{
		return battle5_api_user_hp_heal(heal_rate);
	}

	/// <summary>
	/// Sets one passive skill for the given member.
	/// </summary>
	public System.IntPtr PassiveSkillSet(BATTLE5_MEMBER_TYPE member_type, ref SkillData skill_data)
	{
		return battle5_api_passive_skill_set(member_type, ref skill_data);
	}

	/// <summary>
	/// Adds one field effect; FieldSkillClearAll removes every effect.
	/// </summary>
	public System.IntPtr FieldSkillSet(ref FieldSkillData field_skill)
	{
		return battle5_api_field_skill_set(ref field_skill);
	}

	public System.IntPtr FieldSkillClearAll()
	{
		return battle5_api_field_skill_clear_all();
	}

	/// <summary>
	/// Returns native data for resuming a battle; its layout is read by callers.
	/// </summary>
	public System.IntPtr ResumeDataGet()
	{
		return battle5_api_resume_data_get();
	}

	/// <summary>
	/// Tells a story battle to end according to end_order_data.
	/// </summary>
	public System.IntPtr StoryBattleEndOrder(ref BattleEndOrderData end_order_data)
	{
		return battle5_api_story_battle_end_order(ref end_order_data);
	}
	/// <summary>
	/// Places a help card for the given target in a story battle.
	/// </summary>
	public System.IntPtr StoryHelpCardSet(ref HelpCardData help_card_data, BATTLE5_HELP_CARD_TARGET_TYPE target)
	{
		return battle5_api_story_help_card_set(ref help_card_data,target);
	}

	/// <summary>
	/// Turns off deck shuffling for story battles.
	/// </summary>
	public System.IntPtr StoryDeckShuffleOff()
	{
		return battle5_api_story_deck_shuffle_off();
	}

	/// <summary>
	/// Starts a PvP battle, which uses its own attack, user phase and turn phase calls below.
	/// </summary>
	public System.IntPtr PvPStart()
	{
		return battle5_api_pvp_start();
	}

	public System.IntPtr PvPUserAttack()
	{
		return battle5_api_pvp_user_attack();
	}
	
	public System.IntPtr PvPUserPhase()
	{
		return battle5_api_pvp_user_phase();
	}

	public System.IntPtr PvPTurnPhase()
	{
		return battle5_api_pvp_turn_phase();
	}

	/// <summary>
	/// The string marshals by default as a null-terminated ANSI string.
	/// </summary>
	public System.IntPtr AdminCmd(string cmd_str)
	{
		return battle5_api_admin_cmd(cmd_str);
	}

	/// <summary>
	/// Asks the native side for the effect value of one skill.
	/// </summary>
	public System.IntPtr GetSkillInfoParam(ref SkillData skill)
	{
		return battle5_api_get_skill_info_param(ref skill);
	}

	/// <summary>
	/// param_base is input only, while result is passed by ref without [In], so the values computed
	/// from lv and love are written back into the caller's struct.
	/// </summary>
	public void CardParamCalc(int lv, int love, ref battle.CardParamBaseData param_base, ref battle.CardParamCalcResultData result)
	{
		battle5_api_card_param_calc(lv, love, ref param_base, ref result);
	}
}
