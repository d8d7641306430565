/*
 * Wraps a native battle engine reached through BattleDllImport. Each public method checks that
 * battle_api_init has run, packs its arguments into the engine's structs and calls one engine
 * entry point. It then copies the returned pointer into a UTF-8 string, logs it, and for most
 * calls splits it into lines and queues them in the BattleResultCmdMgr singleton, keyed by a
 * literal name string. Setup calls (user, cards, enemies, skills, hand, heal) call update() right
 * after add, while turn-flow calls (start, card play, phases, continue, game over, resume, PvP,
 * admin) only add, and the story and continue-set requests queue nothing. battle_api_init must
 * come first and resets any earlier engine; the two calculation helpers at the end check only that
 * the engine object exists.
 */
using UnityEngine;
using System;

namespace battle
{

public class BattlePlugin
{

    // プライベートメンバ変数

    BattleDllImport m_dll_import;     // DLLのAPIを呼び出すオブジェクト
    /// <summary>
    /// Gate for almost every API method. It is set only after ApiInit returns and is cleared by
    /// battle_api_final; while it is false, those methods return false or an empty string without
    /// touching the engine.
    /// </summary>
    private bool m_is_dll_init;
    
    /// <summary>
    /// Creates no engine; until battle_api_init runs, every API method takes its not-initialized
    /// early return.
    /// </summary>
    public BattlePlugin()
    {

    }

    // 定数定義
    private static int RESULT_BUFF_SIZE = 10000;  // 戦闘クライアント側の戻り値格納用バイト配列のサイズ
    /// <summary>
    /// Both sizes go to ApiInit, and ConvertIntPtr2String copies the larger of the two (10000 bytes
    /// with these values) from every returned pointer. Changing either value changes how many bytes
    /// are read back per call.
    /// </summary>
    private static int INPUT_BUFF_SIZE  = 10000;  // 戦闘クライアント側のコマンド入力格納用バイト配列のサイズ



    /// <summary>
    /// 戦闘クライアントのプラグイン初期化関数
    /// </summary>
    public bool battle_api_init(BATTLE5_MODE battle_mode)
    {
        // 初期化済の場合は
        battle_api_final();

        // A fresh import object is created on each init. The previous one has already been
        // finalized and dropped by the battle_api_final call above.
        m_dll_import = new BattleDllImport();

        // 戦闘システム初期化
        m_dll_import.ApiInit(RESULT_BUFF_SIZE,INPUT_BUFF_SIZE,battle_mode);
        // The flag is raised only after ApiInit has returned, so the API methods stay locked if
        // ApiInit throws.
        m_is_dll_init = true;

        Log("battle_api_init: " + battle_mode, string.Empty);

        // Always reports true; a failure inside ApiInit reaches the caller as an exception, not as
        // a false return.
        return true;
    }

    public void battle_api_final()
    {
        // Makes finalization idempotent: calling it before any init, or twice in a row, does
        // nothing and writes no log.
        if (m_dll_import == null)
        {
            return;
        }

        m_dll_import.ApiFinal();
        // Dropping the object and clearing the flag sends every later API call down its
        // early-return path, including the two helpers that test m_dll_import for null.
        m_dll_import = null;

        m_is_dll_init = false;

        Log("battle_api_final:", string.Empty);
    }


    /// <summary>
    /// ユーザーセット
    /// </summary>
    public bool battle5_api_user_set(BATTLE5_MEMBER_TYPE member_type,ref UserData user_data,int seed)
    {
        // Same guard as every other API method: when the engine is not initialized, nothing is
        // sent or queued and false comes back.
        if (!m_is_dll_init)
        {
            return false;
        }

        // ユーザーの設定
        UserSetData set_data = new UserSetData();

        set_data.user = user_data;
        // The seed travels alongside the user record in one UserSetData struct, passed to the
        // engine by ref.
        set_data.seed = seed;

        IntPtr ptr_chk = m_dll_import.UserSet(member_type,ref set_data);
        // This can be null if the copy failed. Log still concatenates it, and
        // ConvertString2ResultList then returns null, so a null line list is what gets queued.
        var result_string = ConvertIntPtr2String(ptr_chk);

        Log("battle5_api_user_set: user_id=" + user_data.userid, result_string);
        SimulatorLog(result_string);

        {
            // The method name is the queue key. update() runs right after add, so setup results
            // are processed immediately instead of waiting for a later update.
            TSingleton<BattleResultCmdMgr>.getInstance.add("battle5_api_user_set", ConvertString2ResultList(result_string));
            TSingleton<BattleResultCmdMgr>.getInstance.update();
        }

        return true;
    }


    /// <summary>
    /// カードセット(公開カード,秘匿カード用）
    /// </summary>
    public bool battle5_api_user_card_set(BATTLE5_MEMBER_TYPE member_type,BATTLE5_CARD_TYPE card_type,ref CardData card_data)
    {
        if (!m_is_dll_init)
        {
            return false;
        }

        // カードの設定
        IntPtr ptr_chk = m_dll_import.UserCardSet(member_type,card_type,ref card_data);
        // The engine's reply is decoded from the full fixed-size buffer, so it carries trailing
        // NULs until ConvertString2ResultList trims them.
        string result_string = ConvertIntPtr2String(ptr_chk); 
        Log("battle5_api_user_card_set: card_id=" + card_data.cardid, result_string);
        SimulatorLog(result_string);// シミュレーターへログを送る
		
        {
            TSingleton<BattleResultCmdMgr>.getInstance.add("battle5_api_user_card_set", ConvertString2ResultList(result_string));
            TSingleton<BattleResultCmdMgr>.getInstance.update();
        }
		
        return true;
    }


    /// <summary>
    /// エネミーセット
    /// </summary>
    public bool battle5_api_enemy_set(BATTLE5_MEMBER_TYPE member_type,ref EnemyData enemy_data)
    {
        if (!m_is_dll_init)
        {
            return false;
        }

        {
            // 魔物の設定
            IntPtr ptr_chk = m_dll_import.EnemySet(member_type,ref enemy_data);

            var result_string = ConvertIntPtr2String(ptr_chk);

            // The log header carries the enemy id, and the engine's reply follows it on the next
            // line.
            Log("battle5_api_enemy_set: enemy_id=" + enemy_data.enemyid, result_string);
            SimulatorLog(result_string);

            {
                TSingleton<BattleResultCmdMgr>.getInstance.add("battle5_api_enemy_set", ConvertString2ResultList(result_string));
                TSingleton<BattleResultCmdMgr>.getInstance.update();
            }
        }
		
        return true;
    }


    /// <summary>
    /// エネミー全クリア
    /// </summary>
    public bool battle5_api_enemy_clear_all()
    {
        if (!m_is_dll_init)
        {
            return false;
        }


        // The engine's return value is not read here, so nothing is decoded or queued for this
        // call; only an empty log body is written.
        m_dll_import.EnemyClearAll();
        Log("battle5_api_enemy_clear_all:", string.Empty);
        SimulatorLog(string.Empty);


        return true;
    }


    /// <summary>
    /// エネミースキルセット
    /// </summary>
    public bool battle5_api_enemy_skill_set(BATTLE5_MEMBER_TYPE member_type,BATTLE5_ENEMY_SKILL_TYPE enemy_skill_type,ref EnemySkillData enemyskill_data)
    {
        if (!m_is_dll_init)
        {
            return false;
        }

        // スキルの設定
        IntPtr ptr_chk = m_dll_import.EnemySkillSet(member_type,enemy_skill_type,ref enemyskill_data);

        // 結果文字列の解析
        var result_string = ConvertIntPtr2String(ptr_chk);
        // The log header reads the id through the nested skill.skill_base path of the enemy skill
        // struct.
        Log("battle5_api_enemy_skill_set: skill_id=" + enemyskill_data.skill.skill_base.skillid, result_string);
        SimulatorLog(result_string); // シミュレーターへログを送る


        {
            TSingleton<BattleResultCmdMgr>.getInstance.add("battle5_api_enemy_skill_set", ConvertString2ResultList(result_string));
            TSingleton<BattleResultCmdMgr>.getInstance.update();
        }

        return true;
    }


    /// <summary>
    /// NPC AIを追加（NPC AIを1行ずつ転送）
    /// </summary>
    public bool battle5_api_npc_ai_add(ref NpcAIListData npc_ai_list_data)
    {
        if (!m_is_dll_init)
        {
            return false;
        }

        // Sends a single AI row per call, so a caller with a full AI list calls this once per row;
        // each row gets its own queue entry.
        IntPtr ptr_chk = m_dll_import.NPCAIAdd(ref npc_ai_list_data);
        var result_string = ConvertIntPtr2String(ptr_chk);

        Log("battle5_api_npc_ai_add:", result_string);
        SimulatorLog(result_string);

        {
            TSingleton<BattleResultCmdMgr>.getInstance.add("battle5_api_npc_ai_add", ConvertString2ResultList(result_string));
            TSingleton<BattleResultCmdMgr>.getInstance.update();
        }

        return true;
    }


    /// <summary>
    /// 手札
    /// </summary>
    public bool battle5_api_hand_set(BATTLE5_MEMBER_TYPE member_type,BATTLE5_CARD_TYPE[] card_types)
    {
        if (!m_is_dll_init)
        {
            return false;
        }

        HandData hand_data = new HandData();
        // card_types must hold at least five entries, or an IndexOutOfRangeException is thrown
        // before the engine is called. Entries past index 4 are ignored.
        hand_data.hand_card0 = card_types[0];
        hand_data.hand_card1 = card_types[1];
        hand_data.hand_card2 = card_types[2];
        hand_data.hand_card3 = card_types[3];
        hand_data.hand_card4 = card_types[4];

        IntPtr ptr_chk = m_dll_import.HandSet(member_type,ref hand_data);
        var result_string = ConvertIntPtr2String(ptr_chk);

        Log("battle5_api_hand_set:", result_string);
        SimulatorLog(result_string);

        {
            TSingleton<BattleResultCmdMgr>.getInstance.add("battle5_api_hand_set", ConvertString2ResultList(result_string));
            TSingleton<BattleResultCmdMgr>.getInstance.update();
        }

        return true;
    }


    /// <summary>
    /// カードの攻撃力アップ％をプラグインに登録（アイテム用）
    /// </summary>
    public bool battle5_api_card_atkp_up(int up_per)
    {
        if (!m_is_dll_init)
        {
            return false;
        }

        // up_per is a percentage; it appears in the log followed by a "%" sign.
        IntPtr ptr_chk = m_dll_import.CardAtkpUp(up_per);
        var result_string = ConvertIntPtr2String(ptr_chk);

        Log("attle5_api_card_atkp_up: "+ up_per + "%", result_string);
        SimulatorLog(result_string);

        {
            // Both the log header and this queue key use the literal "attle5_api_card_atkp_up", so
            // anything looking up this entry by key has to match that exact text.
            TSingleton<BattleResultCmdMgr>.getInstance.add("attle5_api_card_atkp_up", ConvertString2ResultList(result_string));
            TSingleton<BattleResultCmdMgr>.getInstance.update();
        }

        return true;
    }


    /// <summary>
    /// 戦闘の開始
    /// </summary>
    public bool battle5_api_start()
    {
        if (!m_is_dll_init)
        {
            return false;
        }

        // Reads the current battle function from the BattleMgr singleton and passes its enemy type
        // to Start. BattleMgr.function therefore has to be set before this call.
        BattleFunctionBase cur_func = TSingleton<BattleMgr>.getInstance.function;

        IntPtr ptr_chk = m_dll_import.Start(cur_func.getEnemyType()); // 戦闘の初期処理

        string result_string = ConvertIntPtr2String(ptr_chk); 
        Log("battle5_api_start:", result_string); 
        SimulatorLog(result_string); // シミュレーターへログを送る

        {
            // Unlike the setup calls, no update() follows. Turn-flow results stay queued until
            // something else drives BattleResultCmdMgr.
            TSingleton<BattleResultCmdMgr>.getInstance.add("battle5_api_start", ConvertString2ResultList(result_string));
        }

        return true;
    }


    /// <summary>
    /// ユーザーのカード使用登録処理
    /// </summary>
    public bool battle5_api_user_card_play(BATTLE5_MEMBER_TYPE member_type,BATTLE5_CARD_TYPE[] hands,BATTLE5_MEMBER_TYPE[] targets)
    {
        if (!m_is_dll_init)
        {
            return false;
        }

        // Cards and targets are paired by index, so hands[i] is played at targets[i]. Both arrays
        // need at least five entries.
        CardPlayData ucp_data = new CardPlayData();
        ucp_data.card_type0 = hands[0];
        ucp_data.target0    = targets[0];
        ucp_data.card_type1 = hands[1];
        ucp_data.target1    = targets[1];
        ucp_data.card_type2 = hands[2];
        ucp_data.target2    = targets[2];
        ucp_data.card_type3 = hands[3];
        ucp_data.target3    = targets[3];
        ucp_data.card_type4 = hands[4];
        ucp_data.target4    = targets[4];

        IntPtr ptr_chk = m_dll_import.UserCardPlay(member_type,ref ucp_data);
        string result_string = ConvertIntPtr2String(ptr_chk); 
        Log("battle5_api_user_card_play:", result_string); 
        SimulatorLog(result_string);

        {
            TSingleton<BattleResultCmdMgr>.getInstance.add("battle5_api_user_card_play", ConvertString2ResultList(result_string));
        }

        return true;
    }


    /// <summary>
    /// CPUのカード作成処理
    /// </summary>
    public bool battle5_api_cpu_card_play(BATTLE5_MEMBER_TYPE member_type)
    {
        if (!m_is_dll_init)
        {
            return false;
        }

        // Only the member type is sent; the engine chooses the CPU's cards itself, and its reply
        // is queued like a user play.
        IntPtr ptr_chk = m_dll_import.CPUCardPlay(member_type);
        string result_string = ConvertIntPtr2String(ptr_chk); 
        Log("battle5_api_cpu_card_play:", result_string); 
        SimulatorLog(result_string);

        {
            TSingleton<BattleResultCmdMgr>.getInstance.add("battle5_api_cpu_card_play", ConvertString2ResultList(result_string));
        }

        return true;
    }


    /// <summary>
    /// ユーザー攻撃処理
    /// </summary>
    public bool battle5_api_user_attack()
    {
        if (!m_is_dll_init)
        {
            return false;
        }

        // Takes no arguments; the attack works on whatever state the earlier set and play calls
        // left in the engine.
        IntPtr ptr_chk = m_dll_import.UserAttack();
        string result_string = ConvertIntPtr2String(ptr_chk); 
        Log("battle5_api_user_attack:", result_string); 
        SimulatorLog(result_string);
        {
            TSingleton<BattleResultCmdMgr>.getInstance.add("battle5_api_user_attack", ConvertString2ResultList(result_string));
        }

        return true;
    }


    /// <summary>
    /// ユーザーフェイズ処理
    /// </summary>
    public bool battle5_api_user_phase()
    {
        if (!m_is_dll_init)
        {
            return false;
        }

        // ユーザーフェイズ呼び出し
        IntPtr ptr_chk = m_dll_import.UserPhase();
        string result_string = ConvertIntPtr2String(ptr_chk); 
        Log("battle5_api_user_phase:", result_string); 
        SimulatorLog(result_string);
        {
            TSingleton<BattleResultCmdMgr>.getInstance.add("battle5_api_user_phase", ConvertString2ResultList(result_string));
        }

        return true;
    }
	

    /// <summary>
    /// エネミーフェイズ処理
    /// </summary>
    public bool battle5_api_enemy_phase()
    {
        if (!m_is_dll_init)
        {
            return false;
        }

        // Mirrors the user phase for the enemy side, queuing under its own key.
        IntPtr ptr_chk = m_dll_import.EnemyPhase();
        string result_string = ConvertIntPtr2String(ptr_chk); 
        Log("battle5_api_enemy_phase:", result_string);
        SimulatorLog(result_string);

        {
            TSingleton<BattleResultCmdMgr>.getInstance.add("battle5_api_enemy_phase", ConvertString2ResultList(result_string));
        }

        return true;        
    }


    /// <summary>
    /// 全行動終了
    /// </summary>
    public bool battle5_api_turn_phase()
    {
        if (!m_is_dll_init)
        {
            return false;
        }

        // Closes the turn after all actions. Its reply is queued without an update, like the other
        // phase calls.
        IntPtr ptr_chk = m_dll_import.TurnPhase();
        string result_string = ConvertIntPtr2String(ptr_chk);
        Log("battle5_api_turn_phase:", result_string);
        SimulatorLog(result_string);

        {
            TSingleton<BattleResultCmdMgr>.getInstance.add("battle5_api_turn_phase", ConvertString2ResultList(result_string));
        }

        return true;
    }


    /// <summary>
    /// コンティニュー設定（継続で開始／全快で開始）
    /// </summary>
    public bool battle5_api_continue(BATTLE5_MEMBER_TYPE member_type)
    {
        if (!m_is_dll_init)
        {
            return false;
        }

        // The member type is also written into the log header, so the log shows which side
        // continued.
        IntPtr ptr_chk = m_dll_import.Continue(member_type);
        string result_string = ConvertIntPtr2String(ptr_chk); 
        Log("battle5_api_continue: " + member_type, result_string);
        SimulatorLog(result_string);

        {
            TSingleton<BattleResultCmdMgr>.getInstance.add("battle5_api_continue", ConvertString2ResultList(result_string));
        }

        return true;
    }


    /// <summary>
    /// ゲームオーバー設定
    /// </summary>
    public bool battle5_api_gameover(BATTLE5_MEMBER_TYPE member_type)
    {
        if (!m_is_dll_init)
        {
            return false;
        }

        // Same flow as continue, sent through the GameOver entry point and queued under its own
        // key.
        IntPtr ptr_chk = m_dll_import.GameOver(member_type);
        string result_string = ConvertIntPtr2String(ptr_chk); 
        Log("battle5_api_gameover: " + member_type, result_string);
        SimulatorLog(result_string);

        {
            TSingleton<BattleResultCmdMgr>.getInstance.add("battle5_api_gameover", ConvertString2ResultList(result_string));
        }

        return true;
    }


    /// <summary>
    /// コンティニューフラグを直接設定する
    /// </summary>
    public bool battle5_api_continue_set(bool is_continue)
    {
        if (!m_is_dll_init)
        {
            return false;
        }

        // Sets the continue flag directly. The reply is logged but not queued.
        IntPtr ptr_chk = m_dll_import.ContinueSet(is_continue);
        string result_string = ConvertIntPtr2String(ptr_chk); 
        Log("battle5_api_continue_set: " + is_continue, result_string);
        SimulatorLog(result_string);
        // 結果は保存しない。情報要求なので。

        return true;
    }

    /// <summary>
    /// 実行コマンドを取得する
    /// </summary>
    public string battle5_api_input_cmd_get()
    {
        // Checked before the init flag, so outside a battle this returns an empty string even
        // while the engine is running.
        if (!TSingleton<BattleMgr>.getInstance.is_battle)
        {
            return string.Empty;
        }

        if (!m_is_dll_init)
        {
            return string.Empty;
        }

        IntPtr ptr_chk = m_dll_import.InputCmdGet();
        string result_string = ConvertIntPtr2String(ptr_chk);
        // Cuts the reply at its first NUL, because the decoded buffer is always the full fixed
        // size. For example, "A\0\0…" becomes "A". A null reply stays null.
        int end_null = (result_string == null) ? -1 : result_string.IndexOf('\0');
        if (end_null != -1) result_string = result_string.Substring(0,end_null);
        Log("battle5_api_input_cmd_get:", result_string);
        SimulatorLog(result_string);
        // 結果は保存しない。情報要求なので。

        return result_string;
    }

    /// <summary>
    /// プレイヤーのＨＰ回復処理
    /// </summary>
    public bool battle5_api_user_hp_heal(int heal_rate)
    {
        if (!m_is_dll_init)
        {
            return false;
        }

        IntPtr ptr_chk = m_dll_import.UserHealHp(heal_rate);
        string result_string = ConvertIntPtr2String(ptr_chk); 
        Log("battle5_api_user_hp_heal: " + heal_rate + "%", result_string);
        SimulatorLog(result_string);

        {
            TSingleton<BattleResultCmdMgr>.getInstance.add("battle5_api_user_hp_heal", ConvertString2ResultList(result_string));
            TSingleton<BattleResultCmdMgr>.getInstance.update();
        }

        return true;
    }	
    /// <summary>
    /// パッシブスキルセット
    /// </summary>
    public bool battle5_api_passive_skill_set(BATTLE5_MEMBER_TYPE member_type, ref SkillData skill_data)
    {
        if (!m_is_dll_init)
        {
            return false;
        }

        // A skill id of zero or less counts as no skill: nothing is sent or queued, and the method
        // still returns true.
        if (skill_data.skill_base.skillid <= 0)
        {
            return true;
        }


        IntPtr ptr_chk = m_dll_import.PassiveSkillSet(member_type,ref skill_data);

        // 結果文字列の解析
        string result_string = ConvertIntPtr2String(ptr_chk); 
        Log("battle5_api_passive_skill_set: skill_id=" + skill_data.skill_base.skillid, result_string);
        SimulatorLog(result_string); // シミュレーターへログを送る


        {
            TSingleton<BattleResultCmdMgr>.getInstance.add("battle5_api_passive_skill_set", ConvertString2ResultList(result_string));
            TSingleton<BattleResultCmdMgr>.getInstance.update();
        }

        return true;
    }


    /// <summary>
    /// フィールドスキルセット
    /// </summary>
    public bool battle5_api_filed_skill_set(ref FieldSkillData field_skill)
    {
        if (!m_is_dll_init)
        {
            return false;
        }
        // フィールドスキルのセット
        IntPtr ptr_chk = m_dll_import.FieldSkillSet(ref field_skill);

        // 結果文字列の解析
        string result_string = ConvertIntPtr2String(ptr_chk); 
        // The field skill id goes into the log header; the struct itself was handed to the engine
        // by ref above.
        Log("battle5_api_filed_skill_set: field_skillid=" + field_skill.field_skillid, result_string);
        SimulatorLog(result_string); // シミュレーターへログを送る

        {
            TSingleton<BattleResultCmdMgr>.getInstance.add("battle5_api_filed_skill_set", ConvertString2ResultList(result_string));
            TSingleton<BattleResultCmdMgr>.getInstance.update();

        }

        return true;
    }
 
   /// <summary>
   /// 戦闘再開用データを要求
   /// </summary>
    public bool battle5_api_resume_data_get()
    {
        if (!m_is_dll_init)
        {
            return false;
        }

        // The reply is queued like turn-flow results, without an update.
        IntPtr ptr_chk = m_dll_import.ResumeDataGet();
        string result_string = ConvertIntPtr2String(ptr_chk); 
        Log("battle5_api_resume_data_get:", result_string); 
        SimulatorLog(result_string);

        {
            TSingleton<BattleResultCmdMgr>.getInstance.add("battle5_api_resume_data_get", ConvertString2ResultList(result_string));
        }

        return true;
    }
 


    /// <summary>
    /// ストーリーバトルエンドオーダー
    /// </summary>
    public bool battle5_api_story_battle_end_order(ref BattleEndOrderData end_order_data)
    {
        if (!m_is_dll_init)
        {
            return false;
        }

        // The end order is passed by ref, and the engine's reply is only logged.
        IntPtr ptr_chk = m_dll_import.StoryBattleEndOrder(ref end_order_data);
        string result_string = ConvertIntPtr2String(ptr_chk); 
        Log("battle5_api_story_battle_end_order:", result_string); 
        SimulatorLog(result_string);
        // 結果は保存しない。情報要求なので。

        return true;
    }


    /// <summary>
    /// ストーリーバトルエンド時のhelp card
    /// </summary>
    public bool battle5_api_story_help_card_set(HelpCardBattleData helpcardbattle_data)
    {
        if (!m_is_dll_init)
        {
            return false;
        }

        // Only the data member of the help-card record is passed by ref, with target_type sent as
        // a separate argument.
        IntPtr ptr_chk = m_dll_import.StoryHelpCardSet(ref helpcardbattle_data.data, helpcardbattle_data.target_type);
        string result_string = ConvertIntPtr2String(ptr_chk); 
        Log("battle5_api_story_help_card_set:", result_string); 
        SimulatorLog(result_string);
        // 結果は保存しない。情報要求なので。

        return true;
    }


    /// <summary>
    /// ストーリーバトルエンド時のデッキシャッフルOFF
    /// </summary>
    public bool battle5_api_story_deck_shuffle_off()
    {
        if (!m_is_dll_init)
        {
            return false;
        }

        IntPtr ptr_chk = m_dll_import.StoryDeckShuffleOff();
        string result_string = ConvertIntPtr2String(ptr_chk); 
        Log("battle5_api_story_deck_shuffle_off:", result_string); 
        SimulatorLog(result_string);
        // 結果は保存しない。情報要求なので。

        return true;
    }





    /// <summary>
    /// 戦闘の開始
    /// </summary>
    public bool battle5_api_pvp_start()
    {
        if (!m_is_dll_init)
        {
            return false;
        }

        // Unlike battle5_api_start, the PvP start sends no enemy type and reads nothing from
        // BattleMgr.
        IntPtr ptr_chk = m_dll_import.PvPStart();
        string result_string = ConvertIntPtr2String(ptr_chk);
        Log("battle5_api_pvp_start:", result_string);
        SimulatorLog(result_string);

        {
            TSingleton<BattleResultCmdMgr>.getInstance.add("battle5_api_pvp_start", ConvertString2ResultList(result_string));
        }

        return true;
    }


    /// <summary>
    /// ユーザー攻撃処理(PVP戦)
    /// </summary>
    public bool battle5_api_pvp_user_attack()
    {
        if (!m_is_dll_init)
        {
            return false;
        }

        // PvP counterpart of battle5_api_user_attack, queued under its own PvP key.
        IntPtr ptr_chk = m_dll_import.PvPUserAttack();
        string result_string = ConvertIntPtr2String(ptr_chk); 
        Log("battle5_api_pvp_user_attack:", result_string); 
        SimulatorLog(result_string);
        {
            TSingleton<BattleResultCmdMgr>.getInstance.add("battle5_api_pvp_user_attack", ConvertString2ResultList(result_string));
        }

        return true;
    }


    /// <summary>
    /// ユーザーフェイズ処理(PVP戦)
    /// </summary>
    public bool battle5_api_pvp_user_phase()
    {
        if (!m_is_dll_init)
        {
            return false;
        }

        // ユーザーフェイズ呼び出し
        IntPtr ptr_chk = m_dll_import.PvPUserPhase();
        string result_string = ConvertIntPtr2String(ptr_chk); 
        Log("battle5_api_pvp_user_phase:", result_string); 
        SimulatorLog(result_string);
        {
            TSingleton<BattleResultCmdMgr>.getInstance.add("battle5_api_pvp_user_phase", ConvertString2ResultList(result_string));
        }

        return true;
    }
	


    /// <summary>
    /// 全行動終了
    /// </summary>
    public bool battle5_api_pvp_turn_phase()
    {
        if (!m_is_dll_init)
        {
            return false;
        }

        // PvP turn close; like the other PvP calls, its reply is queued without an update.
        IntPtr ptr_chk = m_dll_import.PvPTurnPhase();
        string result_string = ConvertIntPtr2String(ptr_chk);
        Log("battle5_api_pvp_turn_phase:", result_string);
        SimulatorLog(result_string);
        {
            TSingleton<BattleResultCmdMgr>.getInstance.add("battle5_api_pvp_turn_phase", ConvertString2ResultList(result_string));
        }

        return true;
    }


    /// <summary>
    /// 管理者権限用コマンド
    /// </summary>
    public bool battle5_api_admin_cmd(string str_cmd)
    {
        if (!m_is_dll_init)
        {
            return false;
        }

        // The command text is passed through to the engine unchanged, and the reply is queued
        // under the admin key.
        IntPtr ptr_chk = m_dll_import.AdminCmd(str_cmd);
        string result_string = ConvertIntPtr2String(ptr_chk);
        Log("battle5_api_admin_cmd:", result_string);
        SimulatorLog(result_string);

        {
            TSingleton<BattleResultCmdMgr>.getInstance.add("battle5_api_admin_cmd", ConvertString2ResultList(result_string));
        }

        return true;
    }
 


    /// <summary>
    /// スキル説明文情報の取得
    /// </summary>
    public string battle5_api_get_skill_info_param(ref SkillData skill_data)
    {
        // Checks only that the engine object exists, not the init flag. Before init it returns
        // null; the reply is returned to the caller and never queued.
        if (m_dll_import == null)
        {
            return null;
        }

        IntPtr ptr_chk = m_dll_import.GetSkillInfoParam(ref skill_data);
        string result_string = ConvertIntPtr2String(ptr_chk); 
        Log("battle5_api_get_skill_info_param:", result_string); 
        SimulatorLog(result_string);

        return result_string;
    }

    /// <summary>
    /// カードのパラメータ計算
    /// </summary>
    public bool battle5_api_card_param_calc(int lv,int love,ref CardParamBaseData param_base,ref CardParamCalcResultData result)
    {
        // Also checks only the object. The engine fills result by ref, no reply string is decoded,
        // and true means the call was made.
        if (m_dll_import == null)
        {
            return false;
        }

        m_dll_import.CardParamCalc(lv,love,ref param_base,ref result);

        return true;
    }


    /// <summary>
    /// DLLのAPIを呼びだした時の詳しいログを出力
    /// </summary>
    void Log(string head,string main)
    {
        // The header and the reply body are joined with a newline, so each engine call logs as a
        // header line followed by its raw reply.
        Dbg.LogBattle(head + Environment.NewLine + main,false);
    }

    /// <summary>
    /// DLLのシミュレーター用のログを出力
    /// </summary>
    void SimulatorLog(string result_cmd)
    {
        // Viewでは何もしない
    }


    /// <summary>
    /// Splits on commas and drops empty pieces; for example, "a,,b" gives ["a","b"]. A null or
    /// empty input returns null, not an empty array.
    /// </summary>
    static public string[] ConvertResultString2CommandList(string result)
    {
        if (string.IsNullOrEmpty(result))
        {
            return null;
        }

        // コマンドとコマンドの間の区切り文字が「,」
        return result.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
    }


    /// <summary>
    /// 取得結果の文字列を配列に変換する処理。
    /// 特にデバッグ用ログの出力。
    /// </summary>
    static public string[] ConvertString2ResultList(string result_all)
    {
        // Null or empty input gives null, which callers queue as is.
        if (string.IsNullOrEmpty(result_all))
        {
            return null;
        }

        // Truncates at the first NUL before splitting. An all-NUL reply becomes "" here and yields
        // an empty array, not null.
        int end_null = result_all.IndexOf('\0');
        var rall_string = (end_null == -1) ? result_all : result_all.Substring(0,end_null);

        // たまにresult_allの末尾にヌルが入っちゃってる
        return rall_string.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
    }

    static public string ConvertIntPtr2String(IntPtr r)
    {
        try
        {
            // Always copies the larger buffer size, 10000 bytes, from the pointer, no matter how
            // long the reply actually is. Any exception from the copy or decode is logged and
            // turns into a null return.
            int buff_size = (INPUT_BUFF_SIZE >= RESULT_BUFF_SIZE) ? INPUT_BUFF_SIZE : RESULT_BUFF_SIZE;
            byte[] bytes = new byte[buff_size];
            System.Runtime.InteropServices.Marshal.Copy(r,bytes,0,buff_size);

            // Decodes all bytes, so unused buffer space comes back as trailing '\0' characters,
            // which the callers trim.
            return System.Text.Encoding.UTF8.GetString(bytes);
        }
        catch (Exception e)
        {
            Dbg.LogBattle("ConvertIntPtr2String:" + e, true);
            return null;
        }
    }

}

} // end namespace
