/*
 * Holds the result commands of one battle action for one acting member and plays them out as a
 * queue of animation batches. setDamageData stores the groups that res_cmd_grp.split(1) returns.
 * Damage, Heal, Buff, BuffRelease, BuffEffect and DummyAttack each build batches from the groups
 * of their command kinds and append them to a FIFO queue; all but DummyAttack also remove those
 * groups from the stored list. execResultCommand plays the head batch only when no batch is
 * running, sending each child command to a model control and, for non-dummy batches, reporting to
 * BattleDirectionMgr. The next batch starts only on notifyUIDirectEnd, which also clears all state
 * once the queue is empty and no stored groups remain.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace battle
{
/**
 * @class BattleDamageMgr
 * @brief Damage周り管理
 */
public class BattleDamageMgr : TSingleton<BattleDamageMgr>
{
    /// <summary>
    /// The stored result of one action. Its group list shrinks as the addExecData methods move
    /// groups into batches, so the getters below only see groups not yet queued.
    /// </summary>
    private class DamageData
    {
        public int role_id                          = -1;                       // ID(Member, Enemyと対象すべき値)
        public BATTLE5_MEMBER_TYPE member_type;		                            // 対象メンバー種別
        public List<ResultCmdGroup> rescmdgrp_list;				                // ResultCmdの配列

        public void clear()
        {
            member_type                             = BATTLE5_MEMBER_TYPE.NONE;
            role_id                                 = -1;
            rescmdgrp_list                          = null;
        }

        /// <summary>
        /// A null list means no action is loaded; clear() and setDamageData control this.
        /// </summary>
        public bool isValid()
        {
            return (rescmdgrp_list != null);
        }

        /// <summary>
        /// Treats no data the same as a list with every group consumed, so notifyUIDirectEnd can
        /// clear in both cases.
        /// </summary>
        public bool isEmpty()
        {
            if(!isValid()) { return true; }
            return (rescmdgrp_list.Count <= 0);
        }
    }

    /// <summary>
    /// One batch played by a single execResultCommand call. Groups with the same front command and
    /// the same args[1] share a batch.
    /// </summary>
    private class ExecData
    {
        public int role_id                          = -1;                       // ID(Member, Enemyと対象すべき値)
        public DAMAGE_TYPE damage_type              = DAMAGE_TYPE.Lower;        // ダメージタイプ
        /// <summary>
        /// Dummy batches only play the first command of each group, send nothing to
        /// BattleDirectionMgr and end at once without waiting for a UI notification.
        /// </summary>
        public bool is_dummy;                                                   // dummyかどうか
        public List<ResultCmdGroup> rescmdgrp_list  = new List<ResultCmdGroup>();    // ResultCmdの配列
    }

    /// <summary>
    /// Gate that keeps a second batch from starting before notifyUIDirectEnd reports the current
    /// one finished.
    /// </summary>
    private bool m_is_exec;								                    // 実行中かどうか
    private System.Action<bool> m_anim_start_callback;
    private System.Action m_anim_end_callback;

    private DamageData m_damage_data                = new DamageData();     // ダメージ情報
    /// <summary>
    /// FIFO: execResultCommand always takes index 0, and the add methods append in the order their
    /// groups first appear.
    /// </summary>
    private List<ExecData> m_execdata_list          = new List<ExecData>(); // 実行待ち
    /// <summary>
    /// True for the first batch that plays an action after data is loaded; execResultCommand turns
    /// it off afterwards, so later batches pass is_play_hit_fx false to the models.
    /// </summary>
    private bool m_is_play_hit_fx                   = true;

    /**
     * @fn set_anim_start_callback
     * @brief アニメーション開始時のコールバックをセット
     */
    public System.Action<bool> set_anim_start_callback
    {
        set { m_anim_start_callback = value; }
    }

    /**
     * @fn set_anim_end_callback
     * @brief アニメーション終了時のコールバックをセット
     */
    public System.Action set_anim_end_callback
    {
        set { m_anim_end_callback = value; }
    }

    /**
     * @fn initialize
     * @brief 初期化
     * @return 実行結果(成功:true/失敗:false)
     */
    public bool initialize()
    {
        // Resets data, queue, running flag and hit-effect flag before dropping both callbacks;
        // there is no failing path, so the result is always true.
        clearDamageData();
        m_anim_start_callback = null;
        m_anim_end_callback = null;

        return true;
    }

    /**
     * @fn release
     * @brief 解放
     */
    public void release()
    {
        delete();
    }

    /**
     * @fn clearDamageData
     * @brief Damage情報クリア
     */
    public void clearDamageData()
    {
        // Resetting m_is_exec as well means a batch still animating when new data is set no longer
        // blocks the next execResultCommand.
        m_damage_data.clear();
        m_execdata_list.Clear();
        m_is_exec = false;
        // Re-arms the hit effect so the first batch of the next action plays it.
        m_is_play_hit_fx = true;
    }

    /**
     * @fn getTargetTop
     * @brief ダメージ対象の先頭取得
     * @return 対象種別(NONEならなし)
     */
    public BATTLE5_MEMBER_TYPE getTargetTop()
    {
        // Scans groups in stored order and returns args[0] of the first one whose front command
        // BattleDefs counts as a child; groups already moved into batches are no longer here, so
        // the answer changes as Damage, Heal and the rest are called.
        if(m_damage_data.isValid()) {
            for(int i=0; i<m_damage_data.rescmdgrp_list.Count; ++i) {
                var work = m_damage_data.rescmdgrp_list[i];
                if(BattleDefs.isResultCmdGroupChild(work.front.cmd)) {
                    return (BATTLE5_MEMBER_TYPE)work.front.args[0];
                }
            }
        }

        return BATTLE5_MEMBER_TYPE.NONE;
    }

    /**
     * @fn getTargetList
     * @brief ダメージ対象のリスト取得
     * @return 対象リスト
     */
    public List<BATTLE5_MEMBER_TYPE> getTargetList()
    {
        // Same scan as getTargetTop but collects every distinct target, in order of first
        // appearance; for targets USER1, ENEMY1, USER1 it returns [USER1, ENEMY1]. An empty list
        // means no data or no child groups remain.
        List<BATTLE5_MEMBER_TYPE> ret_list = new List<BATTLE5_MEMBER_TYPE>();

        if(m_damage_data.isValid()) {
            for(int i=0; i<m_damage_data.rescmdgrp_list.Count; ++i) {
                var work = m_damage_data.rescmdgrp_list[i];
                if(BattleDefs.isResultCmdGroupChild(work.front.cmd)) {
                    BATTLE5_MEMBER_TYPE target = (BATTLE5_MEMBER_TYPE)work.front.args[0];
                    if(!ret_list.Contains(target)) {
                        ret_list.Add(target);
                    }
                }
            }
        }

        return ret_list;
    }

    /**
     * @fn getResultCmdGroupTop
     * @brief 指定コマンドのResultCmdGroupの先頭取得
     * @param res_cmd コマンド
     * @return ResultCmdGroup(nullならなし)
     */
    public ResultCmdGroup getResultCmdGroupTop(BATTLE5_RESULT_CMD res_cmd)
    {
        // Matches on the front command only; returns the first remaining group or null.
        if(m_damage_data.isValid()) {
            for(int i=0; i<m_damage_data.rescmdgrp_list.Count; ++i) {
                var work = m_damage_data.rescmdgrp_list[i];
                if(work.front.cmd == res_cmd) {
                    return work;
                }
            }
        }

        return null;
    }

    /**
     * @fn getResultCmdGroupList
     * @brief 指定コマンドのResultCmdGroupのリスト取得
     * @param res_cmd コマンド
     * @return ResultCmdGroupリスト
     */
    public List<ResultCmdGroup> getResultCmdGroupList(BATTLE5_RESULT_CMD res_cmd)
    {
        // Never returns null; the list is empty when there is no data or no match.
        List<ResultCmdGroup> ret_list = new List<ResultCmdGroup>();

        if(m_damage_data.isValid()) {
            for(int i=0; i<m_damage_data.rescmdgrp_list.Count; ++i) {
                var work = m_damage_data.rescmdgrp_list[i];
                if(work.front.cmd == res_cmd) {
                    ret_list.Add(work);
                }
            }
        }

        return ret_list;
    }

    /**
     * @fn setDamageData
     * @brief Damage情報セット
     * @param member_type 対象
     * @param res_cmd_grp ResultCmdGroup
     */
    public void setDamageData(BATTLE5_MEMBER_TYPE member_type, int role_id, ResultCmdGroup res_cmd_grp)
    {
        // A null group leaves any data already loaded in place.
        if(res_cmd_grp == null) { return; }		                    // データなし

        // 各種設定
        clearDamageData();
        m_damage_data.member_type = member_type;
        m_damage_data.role_id = role_id;
        m_damage_data.rescmdgrp_list = res_cmd_grp.split(1);
    }

    /**
     * @fn isEmptyDamageData
     * @brief DamageData情報が空か
     */
    public bool isEmptyDamageData()
    {
        return true;
    }

    /**
     * @fn notifyUIDirectEnd
     * @brief UI演出終了通知
     */
    public void notifyUIDirectEnd()
    {
        // Without loaded data the notification is ignored and m_is_exec keeps its value.
        if(!m_damage_data.isValid()) {
            return;
        }

        m_is_exec = false;
        if(m_execdata_list.Count > 0) {
            // Starting the next queued batch takes priority; state is only cleared on a later
            // notification once the queue is empty.
            execResultCommand();
            return;
        }

        // Groups still stored are waiting for a later Damage, Heal or Buff call, so the data must
        // survive.
        if(!m_damage_data.isEmpty()) {
            return;
        }

        clearDamageData();
    }

    /**
     * @fn DummyAttack
     * @param damage_type 種別
     * @brief ダミー攻撃アニメ
     */
    public void DummyAttack(DAMAGE_TYPE damage_type)
    {
        // The dummy batches copy the DMG groups without removing them, so a later Damage call
        // still finds the same groups.
        addExecDataTheDummyAttack(damage_type);
        execResultCommand();
    }

    /**
     * @fn Damage
     * @param damage_type 種別
     * @brief Damage
     */
    public void Damage(DAMAGE_TYPE damage_type)
    {
        addExecDataTheDamage(damage_type);
        execResultCommand();
    }

    /**
     * @fn Heal
     * @param damage_type 種別
     * @brief Heal
     */
    public void Heal(DAMAGE_TYPE damage_type)
    {
        addExecDataTheHeal(damage_type);
        execResultCommand();
    }

    /**
     * @fn Buff
     * @param damage_type 種別
     * @brief Buff
     */
    public void Buff(DAMAGE_TYPE damage_type)
    {
        addExecDataTheBuff(damage_type);
        execResultCommand();
    }

    /**
     * @fn BuffRelease
     * @param damage_type 種別
     * @brief BuffRelease
     */
    public void BuffRelease(DAMAGE_TYPE damage_type)
    {
        addExecDataTheBuffRelease(damage_type);
        execResultCommand();
    }

    /**
     * @fn BuffEffect
     * @param damage_type 種別
     * @brief BuffEffect
     */
    public void BuffEffect(DAMAGE_TYPE damage_type)
    {
        // 他のダメージ系との順番が詰っているかもしれないので、先にDamageとHeal込みで実行
        addExecDataTheBuffEffect(damage_type);
        // All three are queued before the single execResultCommand call, so the batches play in
        // this order: buff effect, damage, heal.
        addExecDataTheDamage(damage_type);
        addExecDataTheHeal(damage_type);

        execResultCommand();
    }

    /**
     * @fn execResultCommand
     * @brief 演出処理
     */
    private void execResultCommand()
    {
        // Only one batch runs at a time; queued batches wait until notifyUIDirectEnd calls this
        // again.
        if(m_is_exec) { return; }								// 実行中
        if(m_execdata_list.Count <= 0) { return; }              // 実行待ちなし

        var exec_data = m_execdata_list[0];
        m_is_exec = true;
        // The batch is removed before playing, so a re-entrant call from notifyUIDirectEnd takes
        // the next one.
        m_execdata_list.RemoveAt(0);

        // 実行
        bool is_prev_play_hit_fx = false;
        for(int idx=0; idx<exec_data.rescmdgrp_list.Count; ++idx) {
            ResultCmdGroup res_cmd_grp = exec_data.rescmdgrp_list[idx];
            for(int i=0; i<res_cmd_grp.res_cmd_list.Count; ++i) {
                var res_cmd = res_cmd_grp.res_cmd_list[i];
                // Only buff-effect commands and child commands drive a model animation; other
                // commands in the group are passed on only through BattleDirectionMgr.
                if( res_cmd.cmd == BATTLE5_RESULT_CMD.BUFF_EFFECT ||
                    res_cmd.cmd == BATTLE5_RESULT_CMD.BUFF_EFFECT_COUNT ||
                    BattleDefs.isResultCmdGroupChild(res_cmd.cmd)
                ) {
                    is_prev_play_hit_fx = true;
                    BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)res_cmd.args[0];
                    // The first command of a group is played with no parent; each later command
                    // gets the group's front command as its parent.
                    playAction(
                        member_type,
                        (i == 0 ? null : res_cmd_grp.front),
                        res_cmd,
                        exec_data.role_id,
                        exec_data.damage_type
                        );
                }
                // Stops after the first command of the group, so a dummy batch plays at most one
                // action per group.
                if(exec_data.is_dummy) {
                    break;
                }
            }

            if(!exec_data.is_dummy) {
                // The continue skips the BattleDirectionMgr report for these front commands and
                // moves to the next group.
                switch(res_cmd_grp.front.cmd) {
                case BATTLE5_RESULT_CMD.SKILL:              // スキルは特別対応のため、コールバック無し
                case BATTLE5_RESULT_CMD.CARD_SKILL:         // カードスキルは特別対応のため、コールバック無し
                case BATTLE5_RESULT_CMD.BUFF_EFFECT:        // BUFF効果は特別対応のため、コールバック無し
                    continue;
                }

                TSingleton<BattleDirectionMgr>.getInstance.notifyBtlActResultCmd(res_cmd_grp);
            }
        }

        // The hit effect is only turned off if this batch actually played an action; a batch of
        // only non-child commands leaves it on for the next one.
        if(is_prev_play_hit_fx) {
            m_is_play_hit_fx = false;
        }

        if(!exec_data.is_dummy) {
            TSingleton<BattleDirectionMgr>.getInstance.notifyBtlActResultCmdEnd();
        }
        else {
            // Dummy batches end straight away, so a queue of dummy batches runs through in one
            // call chain.
            notifyUIDirectEnd();
        }
    }

    /**
     * @fn addExecDataTheDummyAttack
     * @brief 実行データの設定(DummyAttack)
     * @param damage_type 種別
     */
    private void addExecDataTheDummyAttack(DAMAGE_TYPE damage_type)
    {
        // Does not remove groups from m_damage_data, unlike the other add methods.
        if(!m_damage_data.isValid()) { return; }
        List<ExecData> tmp_list = new List<ExecData>();
        for(int i=0; i<m_damage_data.rescmdgrp_list.Count; ++i) {
            ResultCmdGroup cur_grp = m_damage_data.rescmdgrp_list[i];
            switch(cur_grp.front.cmd) {
            case BATTLE5_RESULT_CMD.DMG:
                ExecData exec_data = null;
                // Looks for an earlier batch whose first group is DMG with the same args[1];
                // exec_data is reset to null on each mismatch so it is non-null after the loop
                // only on a match.
                for(int j=0; j<tmp_list.Count; ++j) {
                    exec_data = tmp_list[j];
                    if( exec_data.rescmdgrp_list[0].front.cmd == BATTLE5_RESULT_CMD.DMG &&
                        exec_data.rescmdgrp_list[0].front.args[1] == cur_grp.front.args[1]
                    ) {
                        break;
                    }
                    else {
                        exec_data = null;
                    }
                }

                if(exec_data != null) {
                    exec_data.rescmdgrp_list.Add(cur_grp);
                }
                else {
                    exec_data = new ExecData();
                    exec_data.role_id = m_damage_data.role_id;
                    exec_data.damage_type = damage_type;
                    exec_data.is_dummy = true;
                    exec_data.rescmdgrp_list.Add(cur_grp);
                    tmp_list.Add(exec_data);
                }
                break;
            }
        }
        m_execdata_list.AddRange(tmp_list);
    }

    /**
     * @fn addExecDataTheDamage
     * @brief 実行データの設定(Damage)
     * @param damage_type 種別
     */
    private void addExecDataTheDamage(DAMAGE_TYPE damage_type)
    {
        if(!m_damage_data.isValid()) { return; }
        List<ExecData> tmp_list = new List<ExecData>();
        // The index only advances when a group is kept; after RemoveAt the next group slides into
        // position i.
        for(int i=0; i<m_damage_data.rescmdgrp_list.Count; ) {
            ResultCmdGroup cur_grp = m_damage_data.rescmdgrp_list[i];
            bool is_update = false;
            switch(cur_grp.front.cmd) {
            // Each break command gets a batch of its own and is never merged with another.
            case BATTLE5_RESULT_CMD.PARTS_BREAK:                // パーツ破壊
            case BATTLE5_RESULT_CMD.ENEMY_BREAK:                // 敵破壊
                is_update = true;
                ExecData break_data = new ExecData();
                break_data.role_id = m_damage_data.role_id;
                break_data.damage_type = damage_type;                
                break_data.is_dummy = false;
                break_data.rescmdgrp_list.Add(cur_grp);
                tmp_list.Add(break_data);
                break;
            case BATTLE5_RESULT_CMD.DMG:                        // ダメージ
                is_update = true;
                ExecData exec_data = null;
                // Example: DMG groups with args[1] of 0, 1, 0 make two batches, [first, third] and
                // [second], queued in that order. Break batches are skipped because their front
                // command differs.
                for(int j=0; j<tmp_list.Count; ++j) {
                    exec_data = tmp_list[j];
                    if( exec_data.rescmdgrp_list[0].front.cmd == cur_grp.front.cmd &&
                        exec_data.rescmdgrp_list[0].front.args[1] == cur_grp.front.args[1]
                    ) {
                        break;
                    }
                    else {
                        exec_data = null;
                    }
                }

                if(exec_data != null) {
                    exec_data.rescmdgrp_list.Add(cur_grp);
                }
                else {
                    exec_data = new ExecData();
                    exec_data.role_id = m_damage_data.role_id;
                    exec_data.damage_type = damage_type;
                    exec_data.is_dummy = false;
                    exec_data.rescmdgrp_list.Add(cur_grp);
                    tmp_list.Add(exec_data);
                }
                break;
            }

            if(is_update) {
                m_damage_data.rescmdgrp_list.RemoveAt(i);
            }
            else {
                ++i;
            }
        }

        m_execdata_list.AddRange(tmp_list);
    }

    /**
     * @fn addExecDataTheHeal
     * @brief 実行データの設定(Heal)
     * @param damage_type 種別
     */
    private void addExecDataTheHeal(DAMAGE_TYPE damage_type)
    {
        if(!m_damage_data.isValid()) { return; }
        List<ExecData> tmp_list = new List<ExecData>();

        for(int i=0; i<m_damage_data.rescmdgrp_list.Count; ) {
            ResultCmdGroup cur_grp = m_damage_data.rescmdgrp_list[i];
            bool is_update = false;
            switch(cur_grp.front.cmd) {
            case BATTLE5_RESULT_CMD.HEAL:       // 回復
            case BATTLE5_RESULT_CMD.SKILL_REVIVE:       // スキル蘇生
                is_update = true;
                ExecData exec_data = null;
                // HEAL and SKILL_REVIVE share batches: a group of either kind joins the first
                // batch whose first group is HEAL or SKILL_REVIVE with the same args[1].
                for(int j=0; j<tmp_list.Count; ++j) {
                    exec_data = tmp_list[j];
                    if(exec_data.rescmdgrp_list[0].front.cmd == BATTLE5_RESULT_CMD.HEAL) {
                        if(exec_data.rescmdgrp_list[0].front.args[1] == cur_grp.front.args[1]) {
                            break;
                        }
                    }
                    else if(exec_data.rescmdgrp_list[0].front.cmd == BATTLE5_RESULT_CMD.SKILL_REVIVE) {
                        if(exec_data.rescmdgrp_list[0].front.args[1] == cur_grp.front.args[1]) {
                            break;
                        }
                    }
                    // Reached only when neither test matched, so the next iteration starts with no
                    // candidate.
                    exec_data = null;
                }

                if(exec_data != null) {
                    exec_data.rescmdgrp_list.Add(cur_grp);
                }
                else {
                    exec_data = new ExecData();
                    exec_data.role_id = m_damage_data.role_id;
                    exec_data.damage_type = damage_type;
                    exec_data.is_dummy = false;
                    exec_data.rescmdgrp_list.Add(cur_grp);
                    tmp_list.Add(exec_data);
                }
                break;
            }

            if(is_update) {
                m_damage_data.rescmdgrp_list.RemoveAt(i);
            }
            else {
                ++i;
            }
        }

        m_execdata_list.AddRange(tmp_list);
    }

    /**
     * @fn addExecDataTheBuff
     * @brief 実行データの設定(Buff)
     * @param damage_type 種別
     */
    private void addExecDataTheBuff(DAMAGE_TYPE damage_type)
    {
        if(!m_damage_data.isValid()) { return; }
        List<ExecData> tmp_list = new List<ExecData>();

        for(int i=0; i<m_damage_data.rescmdgrp_list.Count; ) {
            ResultCmdGroup cur_grp = m_damage_data.rescmdgrp_list[i];
            bool is_update = false;
            switch(cur_grp.front.cmd) {
            case BATTLE5_RESULT_CMD.BUFF:               // BUFF
                is_update = true;
                ExecData exec_data = null;
                // BUFF groups with the same args[1] are merged into one batch.
                for(int j=0; j<tmp_list.Count; ++j) {
                    exec_data = tmp_list[j];
                    if( exec_data.rescmdgrp_list[0].front.cmd == BATTLE5_RESULT_CMD.BUFF &&
                        exec_data.rescmdgrp_list[0].front.args[1] == cur_grp.front.args[1]
                    ) {
                        break;
                    }
                    else {
                        exec_data = null;
                    }
                }

                if(exec_data != null) {
                    exec_data.rescmdgrp_list.Add(cur_grp);
                }
                else {
                    exec_data = new ExecData();
                    exec_data.role_id = m_damage_data.role_id;
                    exec_data.damage_type = damage_type;
                    exec_data.is_dummy = false;
                    exec_data.rescmdgrp_list.Add(cur_grp);
                    tmp_list.Add(exec_data);
                }
                break;
            // These commands each get a batch of their own, queued among the BUFF batches in
            // stored order.
            case BATTLE5_RESULT_CMD.DEBUFF_FAILED:      // DEBUFF 失敗
            case BATTLE5_RESULT_CMD.BASE_PARAM:         // ベースパラメータ
            case BATTLE5_RESULT_CMD.BATTLE_PARAM:       // バトルパラメータ
            case BATTLE5_RESULT_CMD.BUFF_LOST:          // BUFFロスト
                is_update = true;
                ExecData exec_data_a = new ExecData();
                exec_data_a.role_id = m_damage_data.role_id;
                exec_data_a.damage_type = damage_type;
                exec_data_a.is_dummy = false;
                exec_data_a.rescmdgrp_list.Add(cur_grp);
                tmp_list.Add(exec_data_a);
                break;
            }

            if(is_update) {
                m_damage_data.rescmdgrp_list.RemoveAt(i);
            }
            else {
                ++i;
            }
        }

        m_execdata_list.AddRange(tmp_list);
    }

    /**
     * @fn addExecDataTheBuffRelease
     * @brief 実行データの設定(BuffRelease)
     * @param damage_type 種別
     */
    private void addExecDataTheBuffRelease(DAMAGE_TYPE damage_type)
    {
        if(!m_damage_data.isValid()) { return; }
        List<ExecData> tmp_list = new List<ExecData>();

        for(int i=0; i<m_damage_data.rescmdgrp_list.Count; ) {
            ResultCmdGroup cur_grp = m_damage_data.rescmdgrp_list[i];
            bool is_update = false;
            switch(cur_grp.front.cmd) {
            case BATTLE5_RESULT_CMD.BUFF_RELEASE:       // BUFF解除
                is_update = true;
                // BUFF_RELEASE groups with the same args[1] are merged, as in addExecDataTheBuff.
                ExecData exec_data_b = null;
                for(int j=0; j<tmp_list.Count; ++j) {
                    exec_data_b = tmp_list[j];
                    if( exec_data_b.rescmdgrp_list[0].front.cmd == BATTLE5_RESULT_CMD.BUFF_RELEASE &&
                        exec_data_b.rescmdgrp_list[0].front.args[1] == cur_grp.front.args[1]
                    ) {
                        break;
                    }
                    else {
                        exec_data_b = null;
                    }
                }

                if(exec_data_b != null) {
                    exec_data_b.rescmdgrp_list.Add(cur_grp);
                }
                else {
                    exec_data_b = new ExecData();
                    exec_data_b.role_id = m_damage_data.role_id;
                    exec_data_b.damage_type = damage_type;
                    exec_data_b.is_dummy = false;
                    exec_data_b.rescmdgrp_list.Add(cur_grp);
                    tmp_list.Add(exec_data_b);
                }
                break;
            // Each of these commands gets its own batch; BUFF_RELEASE_FAILED appears here but not
            // in addExecDataTheBuff, and DEBUFF_FAILED the other way round.
            case BATTLE5_RESULT_CMD.BASE_PARAM:         // ベースパラメータ
            case BATTLE5_RESULT_CMD.BATTLE_PARAM:       // バトルパラメータ
            case BATTLE5_RESULT_CMD.BUFF_RELEASE_FAILED: // BUFF解除失敗
            case BATTLE5_RESULT_CMD.BUFF_LOST:          // BUFFロスト
                is_update = true;
                ExecData exec_data_e = new ExecData();
                exec_data_e.role_id = m_damage_data.role_id;
                exec_data_e.damage_type = damage_type;
                exec_data_e.is_dummy = false;
                exec_data_e.rescmdgrp_list.Add(cur_grp);
                tmp_list.Add(exec_data_e);
                break;
            }

            if(is_update) {
                m_damage_data.rescmdgrp_list.RemoveAt(i);
            }
            else {
                ++i;
            }
        }

        m_execdata_list.AddRange(tmp_list);
    }

    /**
     * @fn addExecDataTheBuffEffect
     * @brief 実行データの設定(BuffEffect)
     */
    private void addExecDataTheBuffEffect(DAMAGE_TYPE damage_type)
    {
        if(!m_damage_data.isValid()) { return; }
        List<ExecData> tmp_list = new List<ExecData>();

        for(int i=0; i<m_damage_data.rescmdgrp_list.Count; ) {
            ResultCmdGroup cur_grp = m_damage_data.rescmdgrp_list[i];
            bool is_update = false;
            switch(cur_grp.front.cmd) {
            case BATTLE5_RESULT_CMD.BUFF_EFFECT:        // BUFF効果
                is_update = true;
                ExecData exec_data_e = new ExecData();
                // Buff-effect batches carry role_id -1 instead of the stored role_id.
                exec_data_e.role_id = -1;
                exec_data_e.damage_type = damage_type;
                exec_data_e.is_dummy = false;
                exec_data_e.rescmdgrp_list.Add(cur_grp);
                tmp_list.Add(exec_data_e);
                break;
            }

            if(is_update) {
                m_damage_data.rescmdgrp_list.RemoveAt(i);
            }
            else {
                ++i;
            }
        }

        m_execdata_list.AddRange(tmp_list);
    }

    /**
     * @fn playAction
     * @brief アクション再生
     * @param member_type 対象
     * @param res_cmd_parent ResultCmd(親)
     * @param res_cmd ResultCmd(子)
     * @param damage_type ダメージタイプ
     */
    private void playAction(BATTLE5_MEMBER_TYPE member_type, ResultCmd res_cmd_parent, ResultCmd res_cmd, int role_id, DAMAGE_TYPE damage_type)
    {
        // Without the model manager nothing is played, but the callers still go on and report
        // results.
        if( BattleManageBase<BattleModelManage>.instance == null ) {
            return;
        }

        switch(member_type) {
        case BATTLE5_MEMBER_TYPE.USER1:
        case BATTLE5_MEMBER_TYPE.USER2:
        case BATTLE5_MEMBER_TYPE.USER3:
        case BATTLE5_MEMBER_TYPE.USER4:
        {
            // Each user slot has its own model; a missing model skips the action silently.
            var model_info = BattleManageBase<BattleModelManage>.instance.GetModelInfo(member_type);
            if(model_info == null) {
                return;
            }

            ModelControlBase.DirectionData direct_data = new ModelControlBase.DirectionData();
            direct_data.member_type = member_type;
            direct_data.res_cmd_parent = res_cmd_parent;
            direct_data.res_cmd = res_cmd;
            direct_data.role_id = role_id;
            // For users the motion number is the DAMAGE_TYPE value passed to Damage, Heal and the
            // others.
            direct_data.motion_no = (int)damage_type;
            direct_data.is_play_hit_fx = m_is_play_hit_fx;
            model_info.control.playDirection(
                direct_data,
                delegate(bool res){
                    if(m_anim_start_callback != null) {
                        m_anim_start_callback(res);
                    }
                },
                m_anim_end_callback
                );
        }
            break;
        case BATTLE5_MEMBER_TYPE.ENEMY1:        // 敵1と同じ敵を再生
        case BATTLE5_MEMBER_TYPE.ENEMY2:        // 敵1と同じ敵を再生
        case BATTLE5_MEMBER_TYPE.ENEMY3:        // 敵1と同じ敵を再生
        case BATTLE5_MEMBER_TYPE.ENEMY4:        // 敵1と同じ敵を再生
        {
            // Every enemy slot is played through the ENEMY1 model, and the DirectionData is tagged
            // ENEMY1 as well.
            var model_info = BattleManageBase<BattleModelManage>.instance.GetModelInfo(BATTLE5_MEMBER_TYPE.ENEMY1);
            if(model_info == null) {
                return;
            }

            ModelControlBase.DirectionData direct_data = new ModelControlBase.DirectionData();
            direct_data.member_type = BATTLE5_MEMBER_TYPE.ENEMY1;           // 敵1固定で管理
            direct_data.res_cmd_parent = res_cmd_parent;
            direct_data.res_cmd = res_cmd;
            direct_data.role_id = role_id;
            // Unlike the user branch, the enemy motion number comes from the command's target
            // value minus 5, and damage_type is not used.
            direct_data.motion_no = res_cmd.args[0] - 5;
            direct_data.is_play_hit_fx = m_is_play_hit_fx;
            model_info.control.playDirection(
                direct_data,
                delegate(bool res){
                    if(m_anim_start_callback != null) {
                        m_anim_start_callback(res);
                    }
                },
                m_anim_end_callback
                );
        }
            break;
        }
    }

    /**
     * @fn cnvDamageType
     * @brief 名前からダメージタイプを返す
     * @param name 対象の名前
     * @return DAMAGE_TYPE
     */
    public static DAMAGE_TYPE cnvDamageType(string name)
    {
        // Casting the loop index assumes the DAMAGE_TYPE values run from 0 without gaps. The first
        // type whose name appears anywhere in name wins, so when one type name is contained in
        // another, the lower value is chosen. A null name throws on Contains.
        for(int i=0; i<System.Enum.GetNames(typeof(DAMAGE_TYPE)).Length; ++i) {
            DAMAGE_TYPE type = (DAMAGE_TYPE)i;
            if(name.Contains(type.ToString())) {
                return type;
            }
        }

        // Upper is the fallback when no type name appears in name.
        return DAMAGE_TYPE.Upper;
    }
}

}
