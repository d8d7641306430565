/*
 * Static helpers for battle code: they sort member slots, enemy types and result commands into
 * groups, and copy CSV master data into the runtime skill, card and NPC AI records. One static
 * field holds the player's own member slot; BattleFunctionBase.initialize resets it to NONE, and
 * the compare helper reads it. The card converters chain downward: a card ID resolves to its card
 * CSV, which fills level and rarity, converts the normal and bonus skills by ID, then copies the
 * profile. Each skill fills five extend slots, and each extend resolves its role CSV to fill five
 * role slots. Where a CSV row is missing, the target's fields are mostly left as they were rather
 * than cleared.
 */
using System.Collections.Generic;
using text = System.Text;
using UnityEngine;
using TsMemberList = System.Collections.Generic.List<BATTLE5_MEMBER_TYPE>;

//--------------------------------.
//  バトル定義.
//--------------------------------.
namespace battle
{
/// <summary>
/// バトルデフォルト値.
/// </summary>
public sealed class BattleDefs
{
    //----- static 変数 -----.
    private static BATTLE5_MEMBER_TYPE player_member_type  = BATTLE5_MEMBER_TYPE.NONE; // プレイヤーのメンバータイプ.

    // プレイヤーのメンバータイプ取得.
    public static BATTLE5_MEMBER_TYPE getPlayerMemberType()
    {
        return player_member_type;
    }

    // プレイヤーのメンバータイプ設定.
    public static void setPlayerMemberType(BATTLE5_MEMBER_TYPE member_type)
    {
        // The value is shared by every caller and stays until set again, so it carries over
        // between battles unless initialize resets it.
        player_member_type = member_type;
        return;
    }


    /// <summary>
    /// Compares against the stored slot, so while it is NONE only a NONE argument returns true.
    /// </summary>
    public static bool isPlayerMemberType(BATTLE5_MEMBER_TYPE member_type)
    {
        return (getPlayerMemberType() == member_type);
    }

    // 引数のメンバータイプがプレイヤーチームであればtrueが返る.
    public static bool isUserMember(BATTLE5_MEMBER_TYPE member_type)
    {
        // Relies on the enum's numeric order: any value from USER1 to USER4 inclusive counts as a
        // player-team slot.
        return ((BATTLE5_MEMBER_TYPE.USER1 <= member_type)
            && (BATTLE5_MEMBER_TYPE.USER4 >= member_type));
    }

    // 引数のメンバータイプがエネミーチームであればtrueが返る.
    public static bool isEnemyMember(BATTLE5_MEMBER_TYPE member_type)
    {
        // Same inclusive range test, for ENEMY1 through ENEMY4.
        return ((BATTLE5_MEMBER_TYPE.ENEMY1 <= member_type) && (BATTLE5_MEMBER_TYPE.ENEMY4 >= member_type));
    }

    // 引数のメンバータイプがヘルプカードサポートであればtrueが返る.
    public static bool isHelpCardMember(BATTLE5_MEMBER_TYPE member_type)
    {
        return (member_type == BATTLE5_MEMBER_TYPE.HELP_CARD);
    }

    // 引数のエネミータイプがボスであればtrueが返る.
    public static bool isBoss(ENEMY_TYPE enemy_type)
    {
        // BOSS and RARE_BOSS both count; every other enemy type, including MOB, returns false.
        switch(enemy_type) {
        case ENEMY_TYPE.BOSS:
        case ENEMY_TYPE.RARE_BOSS:
            return true;
        default:
            return false;
        }
    }

    // 引数のコマンドが単発技かチェック.
    public static bool isResultCmdSingle(BATTLE5_RESULT_CMD res_cmd)
    {
        // Commands in this list stand alone; together with the group list below they form the
        // partition set, which the child and grandson checks reject.
        switch(res_cmd) {
        case BATTLE5_RESULT_CMD.ERR:         //!< エラー.
        case BATTLE5_RESULT_CMD.TURN:        //!< ターン開始.
        case BATTLE5_RESULT_CMD.END:         //!< バトル終了.
        case BATTLE5_RESULT_CMD.WAIT_AND_SEE: //!< 静観.
        case BATTLE5_RESULT_CMD.STORY_END:    //!< ストーリー終了.
        case BATTLE5_RESULT_CMD.CONTINUE_PHASE: //!< フェーズコンティニュー.
        case BATTLE5_RESULT_CMD.ENABLE_TARGET:  //!< ターゲット可能位置変更.
        case BATTLE5_RESULT_CMD.CHARM:        //!指定メンバーのターゲットを変更する
        case BATTLE5_RESULT_CMD.STAN:   //!時間速度停止
        case BATTLE5_RESULT_CMD.BUFF_PARTITION:  //!< パーティション.
        case BATTLE5_RESULT_CMD.INPUT_CMD: //!< 入力コマンド.
            return true;
        default:
            return false;
        }
    }

    // 引数のコマンドが群発技かチェック.
    public static bool isResultCmdGroup(BATTLE5_RESULT_CMD res_cmd)
    {
        // Group commands head a batch; isResultCmdPartition also accepts them, which keeps them
        // out of the child and grandson lists.
        switch(res_cmd) {
        case BATTLE5_RESULT_CMD.SKILL:      //!< スキル.
        case BATTLE5_RESULT_CMD.CARD_SKILL: //!< チェインボーナススキル.
        case BATTLE5_RESULT_CMD.BUFF_EFFECT:  //!< バフ効果.
        case BATTLE5_RESULT_CMD.CARD_ATTACK: //!カード攻撃
            return true;
        default:
            return false;
        }
    }

    // 引数のコマンドが単発技+群発技かチェック.
    public static bool isResultCmdPartition(BATTLE5_RESULT_CMD res_cmd)
    {
        // Union of the two lists above: TURN is single, so this returns true, while DMG is in
        // neither list and returns false.
        return (isResultCmdSingle(res_cmd) || isResultCmdGroup(res_cmd));
    }

    // 引数のコマンドが群発技子供かチェック.
    public static bool isResultCmdGroupChild(BATTLE5_RESULT_CMD res_cmd)
    {
        // Any partition command is rejected before the switch, so a command can never be reported
        // as both a partition and a child.
        if(isResultCmdPartition(res_cmd)) {
            return false;
        }

        switch(res_cmd) {
        case BATTLE5_RESULT_CMD.DMG:      //!< ダメージ.
        case BATTLE5_RESULT_CMD.HEAL:      //!< 回復.
        case BATTLE5_RESULT_CMD.BUFF:     //!< バフ付加.
        case BATTLE5_RESULT_CMD.DEBUFF_FAILED: //!< デバフ付加失敗.
        case BATTLE5_RESULT_CMD.BUFF_RELEASE:     //!#バフ解除-追加
        case BATTLE5_RESULT_CMD.BUFF_RELEASE_FAILED: //!< デバフ解除失敗
        case BATTLE5_RESULT_CMD.SKILL_REVIVE:  //!< スキル枠の復活. 　
        case BATTLE5_RESULT_CMD.PASSIVE_BUFF: //!<こだわり効果ENDをパッシブBuffに書き換えた
        case BATTLE5_RESULT_CMD.PARTS_BREAK:
        case BATTLE5_RESULT_CMD.ENEMY_BREAK:
            return true;
        default:
            return false;
        }
    }

    // 引数のコマンドが群発技孫かチェック.
    public static bool isResultCmdGroupGrandson(BATTLE5_RESULT_CMD res_cmd)
    {
        // Same guard as the child check; this list holds HP, parameter, buff-loss, drop, rewrite
        // and buff-turn-count updates.
        if(isResultCmdPartition(res_cmd)) {
            return false;
        }

        switch(res_cmd) {
        case BATTLE5_RESULT_CMD.HP:       //!< HP.
        case BATTLE5_RESULT_CMD.BASE_PARAM:   //!< ベースパラメータ.
        case BATTLE5_RESULT_CMD.BATTLE_PARAM: //!< バトルパラメータ.
        case BATTLE5_RESULT_CMD.BUFF_LOST:      //!< バフ消滅.
        case BATTLE5_RESULT_CMD.BUFF_LOST_ONE:      //!< 解除から単体に.
        case BATTLE5_RESULT_CMD.PARTS_BREAK_DROP:
        case BATTLE5_RESULT_CMD.ENEMY_BREAK_DROP:
        case BATTLE5_RESULT_CMD.REWRITE: //!リライトパラメータ
        case BATTLE5_RESULT_CMD.BUFF_EFFECT_COUNT: //!バフ持続ターン数
            return true;
        default:
            return false;
        }
    }

    //----- static 関数 -----.
    // CsvDataをSkillDataに変換.
    public static void cnvSkillCsvData2SkillData(ref SkillData skill_data, SkillCsvData skill_csvdata, int skill_lv)
    {
        // With no CSV row the call returns at once and skill_data keeps all its earlier values,
        // including lv.
        if(skill_csvdata == null) {
            return;
        }

        skill_data.skill_base.skillid = skill_csvdata.id;
        skill_data.skill_base.type = skill_csvdata.type;
        skill_data.skill_base.kind = skill_csvdata.kind;
        skill_data.skill_base.attr = skill_csvdata.attr;
        skill_data.skill_base.job_type = skill_csvdata.job_type;
        skill_data.skill_base.arthur_type = skill_csvdata.GetArthurType();
        skill_data.skill_base.physics_type = skill_csvdata.physics_type;
        skill_data.skill_base.cost = skill_csvdata.cost;
        skill_data.skill_base.priority = skill_csvdata.priority;
        skill_data.skill_base.hate_rate = skill_csvdata.hate_rate;
        skill_data.skill_base.target = skill_csvdata.target;

        // Each extend slot reads its own index from extends and from chain.rate and looks up its
        // own role data, so slots 0 to 4 are filled independently.
        setSkillExtendData(ref skill_data.skill_base.extend0, skill_csvdata, 0);
        setSkillExtendData(ref skill_data.skill_base.extend1, skill_csvdata, 1);
        setSkillExtendData(ref skill_data.skill_base.extend2, skill_csvdata, 2);
        setSkillExtendData(ref skill_data.skill_base.extend3, skill_csvdata, 3);
        setSkillExtendData(ref skill_data.skill_base.extend4, skill_csvdata, 4);

        // The level is stored as given; nothing here checks it against a range.
        skill_data.lv = skill_lv;

        return;
    }

    // スキルIDからSkillDataに変換.
    public static void cnvSkillCsvData2SkillData(ref SkillData skill_data, int skill_id, int skill_lv)
    {
        // A missing container is treated like a missing row: both lead to the else branch.
        SkillCsvData skill_csvdata = (TSingleton<SkillDataContainer>.getInstance == null ? null :
            TSingleton<SkillDataContainer>.getInstance.getSkillCsvData(skill_id, false));

        if(skill_csvdata != null) {
            BattleDefs.cnvSkillCsvData2SkillData(ref skill_data, skill_csvdata, skill_lv);
        }else{
            // The fallback writes only the ID and level; every other skill_base field keeps
            // whatever it held before, for example from an earlier conversion into the same
            // record.
            skill_data.skill_base.skillid = skill_id;
            skill_data.lv = skill_lv;
        }
        return;
    }


    /// <summary>
    /// Converts one card CSV row: ID, level and rarity (an integer cast to RARITY), then both
    /// skills at the same skill_lv, then the profile. A null row leaves card_data untouched.
    /// </summary>
    public static void cnvCardCsvData2CardData(ref CardData card_data, CardCsvData card_csvdata, int card_lv, int skill_lv)
    {
        if(card_csvdata == null) {
            return;
        }

        card_data.cardid = card_csvdata.id;
        card_data.lv = card_lv;
        card_data.rarity = (RARITY)card_csvdata.rarity;

        cnvSkillCsvData2SkillData(ref card_data.normal_skill, card_csvdata.skill_id.normal_skillid, skill_lv);
        // The bonus skill ID comes from GetBonusSkillID rather than the skill_id field; if either
        // skill ID has no CSV row, only that skill's ID and level are written.
        cnvSkillCsvData2SkillData(ref card_data.bonus_skill, card_csvdata.GetBonusSkillID(), skill_lv);

        setProfileData(ref card_data.profile, card_csvdata);

        return;
    }

    public static void cnvCardCsvData2CardData(ref CardData card_data, int card_id, int card_lv, int skill_lv)
    {
        // A missing container or unknown card_id returns early and leaves card_data exactly as
        // passed in; the method returns nothing, so the caller gets no signal of this.
        CardCsvData card_csvdata = (TSingleton<CardDataContainer>.getInstance == null ? null :
            TSingleton<CardDataContainer>.getInstance.getCardCsvData(card_id));
        if(card_csvdata == null) {
            return;
        }

        cnvCardCsvData2CardData(ref card_data, card_csvdata, card_lv, skill_lv);

        return;
    }

    // CardInfoをCardDataに変換.
    public static void cnvCardInfo2CardData(ref CardData card_data, proto.CardInfo card_info)
    {
        if(card_info == null) {
            return;
        }

        // The card's lv is used as both card level and skill level, so a level 30 card gets level
        // 30 normal and bonus skills.
        cnvCardCsvData2CardData(ref card_data, card_info.cardid, card_info.lv, card_info.lv);

        return;
    }


    // CsvDataをNpcAIDataに変換.
    public static void cnvNpcAICsvData2NpcAIData(ref NpcAIData npcai_data, NpcAICsvData npcai_csvdata)
    {
        if(npcai_csvdata == null) {
            return;
        }

        npcai_data.npc_aiid = npcai_csvdata.id;
        npcai_data.enemy_type = npcai_csvdata.enemy_type;
        npcai_data.situation = npcai_csvdata.situation;
        // situation_param and priority are read by fixed index, so both CSV arrays need at least
        // five entries; priority indices 1 to 4 fill the four named priorities and index 0 is not
        // read.
        npcai_data.situation_param0 = npcai_csvdata.situation_param[0];
        npcai_data.situation_param1 = npcai_csvdata.situation_param[1];
        npcai_data.situation_param2 = npcai_csvdata.situation_param[2];
        npcai_data.situation_param3 = npcai_csvdata.situation_param[3];
        npcai_data.situation_param4 = npcai_csvdata.situation_param[4];
        npcai_data.select_skill = npcai_csvdata.select_skill;
        npcai_data.priority_mercenary = npcai_csvdata.priority[1];
        npcai_data.priority_millionaire = npcai_csvdata.priority[2];
        npcai_data.priority_thief = npcai_csvdata.priority[3];
        npcai_data.priority_singer = npcai_csvdata.priority[4];

        return;
    }

    // スキル役割情報の設定.
    private static void setSkillRoleData(ref SkillRoleData role_data, SkillRoleCsvData role_csvdata, int idx)
    {
        // roles must have an entry at idx; a null entry leaves role_data unchanged.
        SkillRoleCsvData.ROLE role = role_csvdata.roles[idx];
        if(role == null) {
            return;
        }

        role_data.role          = role.role;
        role_data.role_target   = role.role_target;
        role_data.target_rule.is_ignore_self   = role.target_rule.is_ignore_self;
        role_data.target_rule.attr_bit    = role.target_rule.attr_bit;
        // The ten role parameters are copied by index 0 to 9, so role_params needs at least ten
        // entries.
        role_data.role_param0    = role.role_params[0];
        role_data.role_param1    = role.role_params[1];
        role_data.role_param2    = role.role_params[2];
        role_data.role_param3    = role.role_params[3];
        role_data.role_param4    = role.role_params[4];
        role_data.role_param5    = role.role_params[5];
        role_data.role_param6    = role.role_params[6];
        role_data.role_param7    = role.role_params[7];
        role_data.role_param8    = role.role_params[8];
        role_data.role_param9    = role.role_params[9];
        role_data.is_deck_combo_rate_use    = role.is_deck_combo_rate_use;
        role_data.hate_limit    = role.hate_limit;
        role_data.pvp_rate = role.pvp_rate;

        return;
    }

    // スキル詳細情報の設定.
    private static void setSkillExtendData(ref SkillExtendData extend_data, SkillCsvData skill_csvdata, int idx)
    {
        // extends and chain.rate are read at the same idx, so both need at least idx+1 entries; a
        // null extend leaves extend_data, including its roles, untouched.
        SkillCsvData.EXTEND extend = skill_csvdata.extends[idx];
        if(extend == null) {
            return;
        }

        extend_data.order = extend.order;
        extend_data.order_param0 = extend.order_params[0];
        extend_data.order_param1 = extend.order_params[1];
        // The chain rate is stored per extend slot: extend 2 takes chain.rate[2].
        extend_data.deck_combo_rate_per_card = skill_csvdata.chain.rate[idx];
        extend_data.priority = extend.priority;
        extend_data.skill_value_role_no = extend.skill_value_role_no;
        extend_data.roleid = extend.roleid;

        // The role lookup uses the roleid just copied; with no role row the extend fields above
        // are kept, but role0 to role4 keep their earlier contents.
        SkillRoleCsvData role_csvdata = TSingleton<SkillDataContainer>.getInstance.getSkillRoleCsvData(extend_data.roleid);
        if(role_csvdata == null) {
            return;
        }

        setSkillRoleData(ref extend_data.role0, role_csvdata, 0);
        setSkillRoleData(ref extend_data.role1, role_csvdata, 1);
        setSkillRoleData(ref extend_data.role2, role_csvdata, 2);
        setSkillRoleData(ref extend_data.role3, role_csvdata, 3);
        setSkillRoleData(ref extend_data.role4, role_csvdata, 4);

        return;
    }

    /// <summary>
    /// No null check here; the only caller reaches it after checking card_csvdata. Tags 0 to 7 are
    /// copied by index, so profile.tags needs eight entries.
    /// </summary>
    private static void setProfileData(ref ProfileData profile_data, CardCsvData card_csvdata)
    {
        profile_data.sex    = card_csvdata.profile.sex;
        profile_data.bust    = card_csvdata.profile.bust;
        profile_data.waist    = card_csvdata.profile.waist;
        profile_data.hip    = card_csvdata.profile.hip;
        profile_data.height    = card_csvdata.profile.height;
        profile_data.weight    = card_csvdata.profile.weight;
        profile_data.hand    = card_csvdata.profile.hand;
        profile_data.tag0    = card_csvdata.profile.tags[0];
        profile_data.tag1    = card_csvdata.profile.tags[1];
        profile_data.tag2    = card_csvdata.profile.tags[2];
        profile_data.tag3    = card_csvdata.profile.tags[3];
        profile_data.tag4    = card_csvdata.profile.tags[4];
        profile_data.tag5    = card_csvdata.profile.tags[5];
        profile_data.tag6    = card_csvdata.profile.tags[6];
        profile_data.tag7    = card_csvdata.profile.tags[7];
    }
};

} // namespace battle
