/*
 * Connects the script runner, the battle modes and the battle camera. BattleScriptor adds two
 * script commands: one passes reward drop data to a member's enemy, and one pauses the script
 * until the battle reports game end, with isWait rechecking battle state on each call.
 * ScriptorVariableResultCmd lets scripts hold a deep copy of a battle result command and its
 * children and read the command and its arguments by name. BattleSoloFunction and
 * BattleTeamFunction set up single-player and server-linked battles, and each starts only once
 * both preload and battle-object creation have finished. BattleCameraBase and
 * BattleCameraAnimation form a camera step with Init, Exec, IsDone and Exit and a one-shot end
 * callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleScriptor : Scriptor
{
    /// <summary>
    /// Set by the WaitGameEnd command and cleared in isWait once the wait is over; while it is
    /// true, the script stays paused.
    /// </summary>
    protected bool m_wait_gameend = false;

    public BattleScriptor():base()
    {
    }

    /// <summary>
    /// The base wait takes priority. Otherwise the game-end wait clears when no battle is running
    /// or the battle reports game end; in team battle it also clears when the battle server manager
    /// is missing or its client is disconnected, so a lost connection does not keep the script
    /// waiting.
    /// </summary>
    public override bool isWait()
    {
        if (base.isWait())
        {
            return true;
        }

        if (m_wait_gameend == true)
        {
            if (!this.isBattleStart())
            {
                m_wait_gameend = false;
            }
            else
            {
               var game_mode = TSingleton<battle.BattleMgr>.getInstance.battle_mode;
                if (game_mode == BATTLE5_MODE.TEAMBATTLE)
                {
                    var is_svConnect = TSingleton<BattlesvMgr>.getInstance != null && TSingleton<BattlesvMgr>.getInstance.mp_battlesv_client.IsConnected();
                    if (this.isGameEnd() || !is_svConnect)
                    {
                        m_wait_gameend = false;
                    }
                }
                else
                {
                    if (this.isGameEnd())
                    {
                        m_wait_gameend = false;
                    }
                }
            }
        }

        return m_wait_gameend;
    }

    protected override int execFunctionCommand(string cmd)
    {
        // Pops four numbers, first reward and then member, num and count. Any missing value, or a
        // member with no enemy data, returns -1; success returns 1.
        if (cmd.CompareTo("EndDropDirect") == 0)
        {
            var reward = this.popScriptValue<ScriptorVariableNumber>();
            var member = this.popScriptValue<ScriptorVariableNumber>();

            var num = this.popScriptValue<ScriptorVariableNumber>();
            var count = this.popScriptValue<ScriptorVariableNumber>();

            if (count == null || num == null || member == null || reward == null)
            {
                return -1;
            }

            // The member number is read as a BATTLE5_MEMBER_TYPE value to find whose enemy
            // receives the drop data.
            battle.MemberData member_data = TSingleton<battle.BattleParamMgr>.getInstance.getMemberData((BATTLE5_MEMBER_TYPE)member.getInt());
            if (member_data == null || member_data.enemy == null)
            {
                return -1;
            }
            member_data.enemy.endDropDataDirect((REWARD_TYPE)reward.getInt(), num.getInt(), count.getInt());
            return 1;
        }
        else if (cmd.CompareTo("WaitGameEnd") == 0)
        {
            // WaitGameEnd outside a battle returns -1 without waiting. Inside one, it sets the
            // wait flag and returns 2, and isWait keeps answering true until an end condition is
            // met.
            if (!this.isBattleStart())
            {
                return -1;
            }
            m_wait_gameend = true;
            return 2;
        }

        // Commands other than these two go to the base script runner.
        return base.execFunctionCommand(cmd);
    }

    /// <summary>
    /// バトル開始されたか
    /// </summary>
    protected bool isBattleStart()
    {
        if (TSingleton<battle.BattleMgr>.getInstance != null)
        {
            return TSingleton<battle.BattleMgr>.getInstance.is_battle;
        }
        return false;
    }

    /// <summary>
    /// ゲーム終了しているか
    /// </summary>
    protected bool isGameEnd()
    {
        // BattleMgr is asked about game end only when its instance exists and is_battle is true;
        // otherwise the answer is false.
        if( this.isBattleStart() == true )
        {
            return TSingleton<battle.BattleMgr>.getInstance.isGameEnd();
        }

        return false;
    }
}

/// <summary>
/// A script value wrapping one result command plus child commands. Every constructor starts empty
/// and deep-copies its inputs, so later edits to the source commands or their args arrays do not
/// reach the script value. With a null source, it stays invalid and getValue answers null for the
/// cmd and args names.
/// </summary>
public class ScriptorVariableResultCmd : ScriptorVariableBase
{
    protected battle.ResultCmd m_res_cmd = null;
    protected List<battle.ResultCmd> m_res_cmd_child_list = new List<battle.ResultCmd>();

    public ScriptorVariableResultCmd(battle.ResultCmd res_cmd)
    {
        m_res_cmd = null;
        m_res_cmd_child_list.Clear();
        if (res_cmd == null)
        {
            return;
        }

        m_res_cmd = this.cloneResultCmd(res_cmd);
    }

    public ScriptorVariableResultCmd(battle.ResultCmd res_cmd, List<battle.ResultCmd> res_cmd_child_list)
    {
        m_res_cmd = null;
        m_res_cmd_child_list.Clear();
        if (res_cmd == null)
        {
            return;
        }

        m_res_cmd = this.cloneResultCmd(res_cmd);
        // Each child goes through addResultCmdChild, which copies it and drops null entries.
        for (int i = 0; i < res_cmd_child_list.Count; i++)
        {
            this.addResultCmdChild(res_cmd_child_list[i]);
        }
    }

    public ScriptorVariableResultCmd(battle.ResultCmdGroup res_cmd_grp)
    {
        m_res_cmd = null;
        m_res_cmd_child_list.Clear();
        if (res_cmd_grp == null)
        {
            return;
        }

        // The group's front becomes the main command, and list entries from index 1 on become
        // children; entry 0 is skipped.
        m_res_cmd = this.cloneResultCmd(res_cmd_grp.front);
        for (int i = 1; i < res_cmd_grp.res_cmd_list.Count; i++)
        {
            this.addResultCmdChild(res_cmd_grp.res_cmd_list[i]);
        }
    }

    public ScriptorVariableResultCmd(ScriptorVariableResultCmd val)
    {
        m_res_cmd = null;
        m_res_cmd_child_list.Clear();
        // Copying another wrapper duplicates its main command and children again instead of
        // sharing them; a null or invalid source leaves this one invalid.
        if (val == null || val.getResultCmd() == null)
        {
            return;
        }
        List<battle.ResultCmd> res_cmd_child_list = val.getResultCmdChild();

        m_res_cmd = this.cloneResultCmd(val.getResultCmd());
        for (int i = 0; i < res_cmd_child_list.Count; i++)
        {
            this.addResultCmdChild(res_cmd_child_list[i]);
        }
    }

    public override bool isValid()
    {
        return m_res_cmd != null;
    }
    public override ScriptorVariableBase.TYPE getType()
    {
        return ScriptorVariableBase.TYPE.RESULTCMD;
    }
    public battle.ResultCmd getResultCmd()
    {
        return m_res_cmd;
    }
    public List<battle.ResultCmd> getResultCmdChild()
    {
        return m_res_cmd_child_list;
    }

    public override ScriptorVariableBase getValue(string name)
    {
        if (name.CompareTo("cmd") == 0)
        {
            if (!this.isValid())
            {
                return null;
            }
            // The command is exposed as its integer value.
            return new ScriptorVariableInt((int)m_res_cmd.cmd);
        }
        else if (string.Compare(name, 0, "args", 0, "args".Length) == 0)
        {
            if (!this.isValid())
            {
                return null;
            }
            int index = Global.parseInt(name.Substring("args".Length, name.Length - "args".Length), 0);
            if (index < 0)
            {
                return null;
            }
            if (index >= m_res_cmd.args.Length)
            {
                return null;
            }
            return new ScriptorVariableInt((int)m_res_cmd.args[index]);
        }
        // Any other name is handled by the base variable.
        return base.getValue(name);
    }

    public void addResultCmdChild(battle.ResultCmd res_cmd)
    {
        if (res_cmd == null)
        {
            return;
        }
        m_res_cmd_child_list.Add(this.cloneResultCmd(res_cmd));
    }

    /// <summary>
    /// Copies cmd and every args element into a new ResultCmd; the source's args array must not be
    /// null.
    /// </summary>
    private battle.ResultCmd cloneResultCmd(battle.ResultCmd res_cmd)
    {
        battle.ResultCmd res_cmd_new = new battle.ResultCmd();
        res_cmd_new.cmd = res_cmd.cmd;
        res_cmd_new.args = new int[res_cmd.args.Length];
        for (int j = 0; j < res_cmd.args.Length; j++)
        {
            res_cmd_new.args[j] = res_cmd.args[j];
        }

        return res_cmd_new;
    }
}

namespace battle
{
    /// <summary>
    /// Solo battle flow. initialize fixes the local player as USER1, reads the seed from the
    /// pending explore or story start data and sizes the per-battle report arrays. cbBattleSetup
    /// loads scripts into the plugin manager, and _battleStart starts the plugin after the base
    /// start.
    /// </summary>
    public class BattleSoloFunction : BattleFunctionBase
    {
        // 以下を記録する必要あり
        protected string[] m_input_cmds = null;
        protected int[] m_enemy_dead_bits = null;

        public BattleSoloFunction()
        {
        }

        public override bool initialize( BATTLE5_MODE battle_mode , bool is_2d)
        {
            if (!base.initialize(battle_mode, is_2d))
            {
                return false;
            }

            // ひとまず1P扱い
            BattleDefs.setPlayerMemberType(BATTLE5_MEMBER_TYPE.USER1);
            TSingleton<BattleParamMgr>.getInstance.setupUserMemberdata();

            // サウンド指定
            this.addSoundListArthur(ref m_sound_bind_list);

            // バトル情報セットアップ
            switch (battle_mode)
            {
                // Explore mode fails initialization without solo start data from TeamBtMgr; with
                // that data, the seed comes from it and the battle count is the number of battles
                // it lists.
                case BATTLE5_MODE.EXPLORE:
                {
                    proto.TeamBattleSoloStartReceiveData solo_start_data = 
                        TSingleton<TeamBtMgr>.getInstance == null ? null : TSingleton<TeamBtMgr>.getInstance.mp_solo_start_data;
                    if (solo_start_data == null)
                    {
                        return false;
                    }
                    TSingleton<BattleParamMgr>.getInstance.seed = solo_start_data.seed;
                    m_battle_count = solo_start_data.battles.Length;
                }
                    break;
                // Story modes take only the seed from the main or sub story start data, and the
                // battle count stays as the base initialize left it. Story modes other than these
                // two set no seed.
                case BATTLE5_MODE.STORY:
                {
                    switch (TSingleton<StoryMgr>.getInstance.mode)
                    {
                        case StoryMgr.MODE.MAIN_STORY:
                        {
                            proto.StoryMainStartReceiveData story_start_data = TSingleton<StoryMgr>.getInstance.mainstart_data;
                            if (story_start_data == null)
                            {
                                return false;
                            }
                            TSingleton<BattleParamMgr>.getInstance.seed = story_start_data.seed;
                        }
                        break;
                        case StoryMgr.MODE.SUB_STORY:
                        {
                            proto.StorySubStartReceiveData story_start_data = TSingleton<StoryMgr>.getInstance.substart_data;
                            if (story_start_data == null)
                            {
                                return false;
                            }
                            TSingleton<BattleParamMgr>.getInstance.seed = story_start_data.seed;
                        }
                        break;
                    }
                }
                    break;

            }

            {
                // Report arrays are sized here, once the battle count is known, with one slot per
                // battle. A failed start-data check returns before this point and leaves them
                // null, so setReport then does nothing.
                m_input_cmds = new string[m_battle_count];
                m_enemy_dead_bits = new int[m_battle_count];
            }

            return true;
        }

        /// <summary>
        /// Ends the plugin before the base end, and only while a battle is running.
        /// </summary>
        public override void battleEnd()
        {
            if (!m_is_battle)
            {
                return;
            }

            TSingleton<BattlePluginMgr>.getInstance.End();

            base.battleEnd();
        }

        /// <summary>
        /// Stores the current battle's input command and enemy defeat bits. Calls made before the
        /// arrays exist, or with a battle index past their length, are dropped. Trailing NUL
        /// characters are trimmed, so "AB\0\0" is stored as "AB".
        /// </summary>
        public override void setReport(string input_cmd, int enemy_dead_bit)
        {
            if (m_input_cmds == null)
            {
                return;
            }
            if (this.m_battle_idx >= m_input_cmds.Length)
            {
                return;
            }
            if (m_enemy_dead_bits == null)
            {
                return;
            }
            if (this.m_battle_idx >= m_enemy_dead_bits.Length)
            {
                return;
            }

            m_input_cmds[battle_idx] = input_cmd.TrimEnd('\0');
            m_enemy_dead_bits[battle_idx] = enemy_dead_bit;
        }
        /// <summary>
        /// Asks the plugin for a report only while a battle is running and the plugin manager
        /// exists.
        /// </summary>
        public override void updateReport()
        {
            if (!m_is_battle)
            {
                return;
            }

            if ( TSingleton<BattlePluginMgr>.getInstance == null )
            {
                return;
            }

            TSingleton<BattlePluginMgr>.getInstance.Report();
        }

        public override string[] getInputCmds()
        {
            return m_input_cmds;
        }
        public override int[] getEnemyDeadBits()
        {
            return m_enemy_dead_bits;
        }
        /// <summary>
        /// Solo game end is the parameter manager's is_end flag; the answer is false while that
        /// manager does not exist.
        /// </summary>
        public override bool isGameEnd()
        {
            if (TSingleton<BattleParamMgr>.getInstance == null)
            {
                return false;
            }
            return TSingleton<BattleParamMgr>.getInstance.is_end;
        }

        /// <summary>
        /// User and NPC AI scripts are set only for the first battle, and enemy and hand scripts
        /// for every battle. Any failed step returns early, so the setup flag is never set and
        /// _battleStart never proceeds from here.
        /// </summary>
        protected override void cbBattleSetup()
        {
            // スクリプトセットアップ
            if (this.battle_idx == 0)
            {
                if (!TSingleton<BattlePluginMgr>.getInstance.UserSet())
                {
                    return;
                }

                if (!TSingleton<BattlePluginMgr>.getInstance.NpcAISet())
                {
                    return;
                }
            }
            if (!TSingleton<BattlePluginMgr>.getInstance.EnemySet())
            {
                return;
            }
            if (!TSingleton<BattlePluginMgr>.getInstance.HandSet())
            {
                return;
            }

            // Story battles also turn off deck shuffling and set the battle end order and help
            // cards before the battle objects are built.
            switch (this.battle_mode)
            {
                case BATTLE5_MODE.STORY:
                    TSingleton<BattlePluginMgr>.getInstance.StoryDeckShuffleOff();
                    TSingleton<BattlePluginMgr>.getInstance.StoryBattleEndOrder();
                    TSingleton<BattlePluginMgr>.getInstance.StoryHelpCardSet();
                    break;
            }

            // バトルオブジェクト生成
            this.createBattleObject(() =>
            {
                // バトルオーダーセットアップ終了
                m_is_battle_setup_end = true;

                this._battleStart();
            });
        }

        /// <summary>
        /// Proceeds only when both preload and battle setup have finished, so it can be called as
        /// each one finishes and goes on only from the call that sees both flags true.
        /// </summary>
        public override  void _battleStart()
        {
            if (!m_is_preload_end)
            {
                return;
            }
            if (!m_is_battle_setup_end)
            {
                return;
            }

            base._battleStart();

            TSingleton<BattlePluginMgr>.getInstance.Start();
        }
    }

    /// <summary>
    /// Team battle flow linked to the battle server. The local player's slot comes from the room
    /// member list and the battle count from the server's start data. Game end needs agreement from
    /// both the local flag and the server, and _battleStart reports setup finish to the server.
    /// </summary>
    public class BattleTeamFunction : BattleFunctionBase
    {
        public BattleTeamFunction()
        {
        }

        public override bool initialize(BATTLE5_MODE battle_mode, bool is_2d)
        {
            if (!base.initialize(battle_mode, is_2d))
            {
                return false;
            }

            // ユーザー情報取得
            if (TSingleton<BattlesvMgr>.getInstance != null)
            {
				proto.UserInfo user_info =  TSingleton<GameMgr>.getInstance.user_info;
                if (user_info != null)
                {
                    // Scans member types 1 to BATTLE5_USER_MAX for the room member whose user id
                    // matches this user and makes that type the local player; with no match, the
                    // player member type is left as it was.
                    for (int i = 0; i < Const.BATTLE5_USER_MAX; i++)
                    {
                        BATTLE5_MEMBER_TYPE type = (BATTLE5_MEMBER_TYPE)(1 + i);
                        RoomMemberInfo info = TSingleton<BattlesvMgr>.getInstance.GetRoomMemberInfo(type);
                        if (info != null && user_info.userid == info.userid)
                        {
                            BattleDefs.setPlayerMemberType(type);
                            break;
                        }
                    }
                }
            }

			//次に呼ばれる
            TSingleton<BattleParamMgr>.getInstance.setupUserMemberdata();

            // サウンド指定
            this.addSoundListArthur(ref m_sound_bind_list);
            
            // バトル情報セットアップ
            RoomCountdownFinish start_data = TSingleton<BattlesvMgr>.getInstance == null ? null : TSingleton<BattlesvMgr>.getInstance.mp_multi_start_data;
            // Without multi start data, the battle count stays as the base initialize left it.
            if (start_data != null)
            {
                m_battle_count = start_data.battle_num;
            }

            return true;
        }

        /// <summary>
        /// Team game end needs the local is_end flag and the server's game-end flag together; a
        /// missing manager counts as not ended.
        /// </summary>
        public override bool isGameEnd()
        {
            if (TSingleton<BattleParamMgr>.getInstance == null)
            {
                return false;
            }
            if (!TSingleton<BattleParamMgr>.getInstance.is_end)
            {
                return false;
            }

            if (TSingleton<BattlesvMgr>.getInstance == null)
            {
                return false;
            }
            return TSingleton<BattlesvMgr>.getInstance.mp_gameend;
        }

        /// <summary>
        /// バトル準備開始
        /// </summary>
        protected override void cbBattleSetup()
        {
            // バトルオブジェクト生成
            this.createBattleObject(() =>
            {
                // バトルオーダーセットアップ終了
                m_is_battle_setup_end = true;

                this._battleStart();
            });
        }

        /// <summary>
        /// バトル開始
        /// </summary>
        public override void _battleStart()
        {
            if (!m_is_preload_end)
            {
                return;
            }
            if (!m_is_battle_setup_end)
            {
                return;
            }

            // The synchronised-wait notice goes out before the base start, and the setup-finish
            // message to the server goes out after it.
            TSingleton<BattleDirectionMgr>.getInstance.notifyOpenSynchroWait();

            base._battleStart();

            // クライアントにバトルセットアップ完了
            TSingleton<BattlesvMgr>.getInstance.SendGameStartSetupFinish();
        }
    }


    ///////////////////////////////////////////////////
    ///カメラアニメ
    ///////////////////////////////////////////////////
    public class BattleCameraAnimation : BattleCameraBase
    {
        public BattleCameraAnimation() : base()
        {

        }

        /// <summary>
        /// Starts the camera animation named in camera_info, with EndCallback as its completion
        /// handler. The event animation is switched only if the camera animation started; false
        /// means neither was applied.
        /// </summary>
        bool ChangeAnimation()
        {
            if (BattleManageBase<BattleCameraManage>.instance == null)
            {
                return false;
            }

            if (!BattleManageBase<BattleCameraManage>.instance.ChangeAnimation(camera_info.anim, this.EndCallback))
            {
                return false;
            }

            BattleManageBase<BattleCameraManage>.instance.ChangeEventAnimation(camera_info.event_anim);

            return true;
        }

        void StopAnimation()
        {
            if (BattleManageBase<BattleCameraManage>.instance != null)
            {
                BattleManageBase<BattleCameraManage>.instance.StopAnimation();
            }
        }

        /// <summary>
        /// Done once the camera manager is no longer playing an animation, or at once if there is
        /// no camera manager.
        /// </summary>
        public override bool IsDone()
        {
            if(BattleManageBase<BattleCameraManage>.instance != null)
            {
                if (BattleManageBase<BattleCameraManage>.instance.IsPlayAnimation() == true)
                {
                    return false;
                }
            }
            return true;
        }
        
        private void EndCallback()
        {
            this.CalcEndCallback();
        }

        /// <summary>
        /// Attaches the camera to the configured parent before starting the animation;
        /// SetCameraInfo must be called first because both steps read camera_info.
        /// </summary>
        public override void Init()
        {
            base.Init();
            this.ChangeParent(this.camera_info.parent);
            this.ChangeAnimation();
        }
        public override void Exec()
        {
            base.Exec();
        }
        /// <summary>
        /// The base exit clears camera_info and fires any pending end callback. The animation is
        /// stopped only when change_same is false.
        /// </summary>
        public override void Exit(bool change_same)
        {
            base.Exit(change_same);
            if (!change_same)
            {
                StopAnimation();
            }
        }
    }

    ///////////////////////////////////////////////////
    ///カメラ
    ///////////////////////////////////////////////////
    public class BattleCameraBase
    {
        protected BattleCameraManage.CameraInfo camera_info;
        protected System.Action end_callback = null;
        public BattleCameraBase()
        {

        }

        public void SetCameraInfo(BattleCameraManage.CameraInfo info)
        {
            this.camera_info = info;
        }
        public void SetEndCallback(System.Action callback)
        {
            this.end_callback = callback;
        }

        public virtual bool IsDone()
        {
            return true;
        }
        public virtual void Init()
        {

        }
        public virtual void Exec()
        {

        }
        public virtual void Exit(bool change_same)
        {
            this.camera_info = null;
            this.CalcEndCallback();
        }

        /// <summary>
        /// One-shot: the callback is cleared before it is invoked, so the animation end and a later
        /// Exit cannot both fire it, and a callback that registers a new one keeps it.
        /// </summary>
        protected void CalcEndCallback()
        {
            if (end_callback != null)
            {
                System.Action callback = this.end_callback;
                this.end_callback = null;
                callback();
            }
        }

        /// <summary>
        /// Returns false when there is no camera manager; otherwise it returns whatever the
        /// manager's parent change returns.
        /// </summary>
        protected bool ChangeParent(CAMERA_PARENT parent)
        {
            if (BattleManageBase<BattleCameraManage>.instance == null)
            {
                return false;
            }
            return BattleManageBase<BattleCameraManage>.instance.ChangeCameraParent(parent);
        }

        /// <summary>
        /// Aims the camera at a point. Yaw is the XZ-plane angle from world forward to the target,
        /// and pitch is taken from the height difference over the horizontal distance about the
        /// left axis; the two are combined as yaw times pitch. Returns false without turning when
        /// there is no camera, or when the target lies straight above or below it, where the
        /// horizontal direction is zero.
        /// </summary>
        protected bool CalcRotate(Vector3 target_position)
        {
            GameObject camera_object = null;

            if (BattleManageBase<BattleCameraManage>.instance != null)
            {
                camera_object = BattleManageBase<BattleCameraManage>.instance.getCameraObject;
            }

            if (camera_object == null)
            {
                return false;
            }

            Vector3 temp_direction = target_position - camera_object.transform.position;

            Vector3 direction_xz = new Vector3(temp_direction.x, 0, temp_direction.z);
            if (direction_xz.magnitude <= 0f)
            {
                return false;
            }

            float rotate_y = StaticFunctionBattle.CalcVectorXZ2Angle(Vector3.forward, direction_xz);
            Quaternion rotate_qua_y = Quaternion.AngleAxis(rotate_y, Vector3.up);

            float rotate_x = StaticFunctionBattle.CalcAtan2Deg(temp_direction.y, direction_xz.magnitude);
            Quaternion rotate_qua_x = Quaternion.AngleAxis(rotate_x, Vector3.left);

            camera_object.transform.rotation = rotate_qua_y * rotate_qua_x;

            return true;
        }
    }

}
