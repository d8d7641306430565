/*
 * Test harness for a battle plugin: TestBattleRun calls the static TestBattle.Main at Start.
 * TestBattle reads the plugin's result text, one comma-separated command per line, and updates
 * per-member hands of five card slots, a static HP table and an end flag. It also builds SkillData
 * and EnemySkillData records filled with fixed values.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using battle;

public class TestBattleRun : MonoBehaviour
{
    void Start()
    {
        TestBattle.Main();
    }

    void Update()
    {
    }
}

public class testASimplePlugin
{
}

public class TestBattle
{
    static int m_result_buff_size = 1000;
    static int m_input_buff_size = 1000;
    /// <summary>
    /// Set to 1 by an END or STORY_END line; nothing here resets it.
    /// </summary>
    int m_is_end = 0;

    /// <summary>
    /// Static, so shared by every TestBattle; DMG lines only update members already present, and no
    /// code here adds any.
    /// </summary>
    static private Dictionary<BATTLE5_MEMBER_TYPE, int> hp_list = new Dictionary<BATTLE5_MEMBER_TYPE, int>();
    /// <summary>
    /// One hand per room member, indexed by the 1-based member number from CARD_DEAL and CARD_PLAY
    /// lines minus one.
    /// </summary>
    battle.HandData[] m_hand = new battle.HandData[(int)Const.TEAMBATTLE_ROOM_MEMBER_MAX];

    /// <summary>
    /// Returns 0 unless an ERR line appears; its code is returned at once and later lines are not
    /// read.
    /// </summary>
    public int parse_result_cmd(string func_name, IntPtr r)
    {
        int result = 0;
        string res_str = battle.BattlePlugin.ConvertIntPtr2String(r);
        Debug.Log(func_name + " : \n" + res_str);
        var lines = res_str.Split('\n');
        foreach (string line in lines) {
            // Skips empty lines, such as the piece after a trailing newline, and lines starting
            // with a NUL character.
            if (0 >= line.Length) {
                continue;
            }
            if ('\0' == line[0]) {
               continue;
            }
            var list = line.Split(',');
            if (list.Length <= 0) {
                return -1;
            }
            // Enum.Parse matches the first field against member names or numeric strings and
            // throws ArgumentException for anything else.
            BATTLE5_RESULT_CMD cmd = (BATTLE5_RESULT_CMD) Enum.Parse(typeof(BATTLE5_RESULT_CMD), list[0]);
            switch (cmd) {
            case BATTLE5_RESULT_CMD.ERR:
                result = Int32.Parse(list[1]);
                Debug.Log("ERR " + result);
                return result;
            case BATTLE5_RESULT_CMD.TURN:
                var turn = Int32.Parse(list[1]);
                var side = Int32.Parse(list[2]);
                Debug.Log("TURN " + turn + " SIDE " + side);
                break;
            case BATTLE5_RESULT_CMD.END:
                var is_player_win = Int32.Parse(list[1]);
                m_is_end = 1;
                Debug.Log("END " + is_player_win);
                break;
            case BATTLE5_RESULT_CMD.CARD_DEAL:
                // The five slots are separate fields, so they are copied into an array to be
                // scanned in a loop and then written back.
                var deal_idx = Int32.Parse(list[1]) - 1;
                BATTLE5_CARD_TYPE[] deal_hand_list = {
                    m_hand[deal_idx].hand_card0,
                    m_hand[deal_idx].hand_card1,
                    m_hand[deal_idx].hand_card2,
                    m_hand[deal_idx].hand_card3,
                    m_hand[deal_idx].hand_card4,
                };
                // The card fills the first NONE slot: hand [3, NONE, 5, NONE, NONE] dealt 7
                // becomes [3, 7, 5, NONE, NONE]; with no empty slot the card is not stored.
                for (int i = 0; i < Const.BATTLE5_CARD_HAND_MAX; i++) {
                    if (BATTLE5_CARD_TYPE.NONE == deal_hand_list[i]) {
                        deal_hand_list[i] = (BATTLE5_CARD_TYPE)Int32.Parse(list[2]);
                        break;
                    }
                }
                m_hand[deal_idx].hand_card0 = deal_hand_list[0];
                m_hand[deal_idx].hand_card1 = deal_hand_list[1];
                m_hand[deal_idx].hand_card2 = deal_hand_list[2];
                m_hand[deal_idx].hand_card3 = deal_hand_list[3];
                m_hand[deal_idx].hand_card4 = deal_hand_list[4];
                break;
            case BATTLE5_RESULT_CMD.CARD_PLAY:
                var play_idx = Int32.Parse(list[1]) - 1;
                var play_card = (BATTLE5_CARD_TYPE)Int32.Parse(list[2]);
                BATTLE5_CARD_TYPE[] play_hand_list = {
                    m_hand[play_idx].hand_card0,
                    m_hand[play_idx].hand_card1,
                    m_hand[play_idx].hand_card2,
                    m_hand[play_idx].hand_card3,
                    m_hand[play_idx].hand_card4,
                };
                // Clears only the first slot holding the played card: [3, 7, 3, …] playing 3 gives
                // [NONE, 7, 3, …]; a card not in the hand leaves it unchanged.
                for (int i = 0; i < Const.BATTLE5_CARD_HAND_MAX; i++) {
                    if (play_card == play_hand_list[i]) {
                        play_hand_list[i] = BATTLE5_CARD_TYPE.NONE;
                        break;
                    }
                }
                m_hand[play_idx].hand_card0 = play_hand_list[0];
                m_hand[play_idx].hand_card1 = play_hand_list[1];
                m_hand[play_idx].hand_card2 = play_hand_list[2];
                m_hand[play_idx].hand_card3 = play_hand_list[3];
                m_hand[play_idx].hand_card4 = play_hand_list[4];
                break;
            case BATTLE5_RESULT_CMD.DMG:
                // Field 1 is the member and field 3 the stored HP; field 2 is not read.
                var member = (BATTLE5_MEMBER_TYPE) Int32.Parse(list[1]);
                if (true == hp_list.ContainsKey(member)) {
                    hp_list[member] = Int32.Parse(list[3]);
                }
                break;
            case BATTLE5_RESULT_CMD.HEAL:
                // These commands are accepted and ignored.
                break;
            case BATTLE5_RESULT_CMD.BUFF:
                break;
            case BATTLE5_RESULT_CMD.PARTS_BREAK:
                break;
            case BATTLE5_RESULT_CMD.ENEMY_BREAK:
                break;
            case BATTLE5_RESULT_CMD.SKILL:
                break;
            case BATTLE5_RESULT_CMD.SKILL_REVIVE:
                break;
            case BATTLE5_RESULT_CMD.STORY_END:
                m_is_end = 1;
                Debug.Log("STORY END");
                break;
            default:
                break;
            }
        }
        return result;
    }

    public SkillData GetSkillData(int skillid, int lv, SKILL_TARGET target)
    {
        SkillData skill = new SkillData();
        skill.skill_base.skillid = skillid;
        // Enemy-target skills get one fixed preset and every other target gets a second preset
        // with more fields set; both use ATTACK_AA.
        switch (target) {
            case SKILL_TARGET.ENEMY_ONE:
            case SKILL_TARGET.ENEMY_ALL:
                skill.skill_base.type = SKILL_TYPE.NORMAL;
                skill.skill_base.kind = SKILL_KIND.ATTACK;
                skill.skill_base.attr = ATTR.FIRE;
                skill.skill_base.priority = 1;
                skill.skill_base.target = target;
                skill.skill_base.extend0.role0.target_rule.attr_bit = 63;
                skill.skill_base.extend0.role0.role = SKILL_ROLE.ATTACK_AA;
                skill.skill_base.extend0.role0.role_param0 = 100;
                skill.skill_base.extend0.role0.role_param1 = 0;
                skill.skill_base.extend0.role0.role_param2 = 1000;
                skill.skill_base.extend0.role0.role_param3 = 0;
                skill.skill_base.extend0.role0.role_param4 = 1;
                break;
            default:
                skill.skill_base.type = SKILL_TYPE.NORMAL;
                skill.skill_base.kind = SKILL_KIND.ATTACK;
                skill.skill_base.attr = ATTR.FIRE;
                skill.skill_base.job_type = JOB_TYPE.NULL;
                skill.skill_base.physics_type = SKILL_PHYSICS_TYPE.PHYSICS;
                skill.skill_base.priority = 71;
                skill.skill_base.hate_rate = 0;
                skill.skill_base.target = target;
                skill.skill_base.extend0.role0.role = SKILL_ROLE.ATTACK_AA;
                skill.skill_base.extend0.role0.role_target = SKILL_ROLE_TARGET.SELECT;
                skill.skill_base.extend0.role0.target_rule.is_ignore_self = false;
                skill.skill_base.extend0.role0.target_rule.attr_bit = 1022;
                skill.skill_base.extend0.role0.role_param0 = 0;
                skill.skill_base.extend0.role0.role_param1 = 0;
                skill.skill_base.extend0.role0.role_param2 = 1000;
                skill.skill_base.extend0.role0.role_param3 = 0;
                skill.skill_base.extend0.role0.role_param4 = 1;
                skill.skill_base.extend0.role0.role_param5 = 3;
                break;
        }
        // The level is applied for either preset.
        skill.lv = lv;
        return skill;
    }

    public EnemySkillData GetEnemySkillData(SkillData skill)
    {
        // Wraps the given skill in an enemy AI entry with fixed priority, execution limits and
        // rate, every turn flag set to 1 and no trigger.
        EnemySkillData enemy_skill = new EnemySkillData();
        enemy_skill.skill = skill;
        enemy_skill.priority = 9;
        enemy_skill.target_type = ENEMY_AI_TARGET.HATE1_OR_RANDOM;
        enemy_skill.consume_action_num = 1;
        enemy_skill.exec_max = 10;
        enemy_skill.exec_rate = 100;
        enemy_skill.is_rate_failed_add_flag = 0;
        enemy_skill.order.party = ENEMY_AI_ORDER_PARTY.NULL;
        enemy_skill.order.hp_low = 0;
        enemy_skill.order.hp_high = 0;
        enemy_skill.order.turn0 = 1;
        enemy_skill.order.turn1 = 1;
        enemy_skill.order.turn2 = 1;
        enemy_skill.order.turn3 = 1;
        enemy_skill.order.turn4 = 1;
        enemy_skill.order.turn5 = 1;
        enemy_skill.order.turn6 = 1;
        enemy_skill.order.turn7 = 1;
        enemy_skill.order.turn8 = 1;
        enemy_skill.order.turn9 = 1;
        enemy_skill.order.trigger = ENEMY_AI_ORDER_TRIGGER.NULL;
        enemy_skill.order.trigger_param0 = 0;
        enemy_skill.order.trigger_param1 = 0;
        enemy_skill.order.trigger_param2 = 0;
        return enemy_skill;
    }

    public int ExecBattle()
    {
        return 0;
    }

    public static void Main()
    {
    }
}
