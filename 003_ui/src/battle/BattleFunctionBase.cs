/*
 * Runs the battle lifecycle shared by the battle modes: it creates and tears down the battle
 * manager singletons, binds and unbinds sound CPK files, tracks the current battle index, and
 * looks up per-battle data (map, enemy party, enemy type) from whichever manager the mode uses.
 * initialize must run first; it resets state, creates managers, sets up plugins, computes the
 * continue mode and queues card voices. battleStart binds the voice list asynchronously with
 * cbBattleSetup as its callback, and the battle only counts as running once _battleStart sees both
 * the preload and setup flags set. battleEnd unbinds enemy voices and advances the index, and
 * release frees everything. Mode-specific behaviour goes in overrides of the virtual hooks.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;


namespace battle
{

/// <summary>
/// バトルの処理群.
/// モード固有の処理は継承先に記載する.
/// </summary>
public class BattleFunctionBase
{
    // 変数.
    private BATTLE5_MODE m_battle_mode;              //!< モード.
    /// <summary>
    /// Set by updateContinueMode; NONE means the current boss allows no continue.
    /// </summary>
    protected CONTINUE_MODE m_continue_mode;
    protected bool m_is_battle;                      //!< trueの時はバトル中.
    protected bool m_is_boss;                        //!< trueの時はボス戦.
    /// <summary>
    /// Defaults to true until initialize overwrites it; it picks between the 2D and 3D object
    /// creation paths and decides which managers createMgrInstance builds.
    /// </summary>
    protected bool m_is_2d = true;                   //!< 二次元かどうか.
    /// <summary>
    /// Both this flag and the setup flag must be true before _battleStart marks the battle as
    /// running; battleStart clears the setup flag, and this class never sets it true, so a derived
    /// class must do so.
    /// </summary>
    protected bool m_is_preload_end;                 //!< プリロード終わった.
    protected bool m_is_battle_setup_end;            //!< BattleSetup終わった.
    /// <summary>
    /// Stays -1 until initialize sets the index to 0 and the count to 1; battleEnd increments the
    /// index, and isNextBattle compares the two.
    /// </summary>
    protected int m_battle_idx = -1;                  //!< バトルインデックス.
    protected int m_battle_count = -1;                //!< バトル回数.
    /// <summary>
    /// CPK names handed to the sound manager for binding; release unbinds every entry, while
    /// battleEnd removes only the enemy ones.
    /// </summary>
    protected List<string> m_sound_bind_list = new List<string>(); //!< バインドするCpkリスト.


    // モード.
    public BATTLE5_MODE battle_mode
    {
        get { return m_battle_mode; }   //get.
    }
    //
    public CONTINUE_MODE continue_mode
    {
        get { return m_continue_mode; }   //get.
    }
    public bool is_2d { get { return m_is_2d; } }                    //!< trueの時は2Dモード.

    /// <summary>
    /// trueの時はボス戦
    /// </summary>
    public bool is_boss{
        get { return m_is_boss; }
        set { m_is_boss = value;}
    }

    /// <summary>
    /// trueの時はバトルが開始している
    /// </summary>
    public bool is_battle {
        get { return m_is_battle; }
    }

    public int battle_idx { get { return m_battle_idx; } }           //!< バトルインデックス.
    public int battle_count { get { return m_battle_count; } }       //!< バトル回数.


    //----- メソッド -----.
    // 初期化.
    public virtual bool initialize(BATTLE5_MODE battle_mode, bool is_2d)
    {
        // 変数設定.
        m_battle_mode = battle_mode;            //!< モード.
        m_continue_mode = CONTINUE_MODE.NONE;
        m_is_2d = is_2d;                        //!< 二次元かどうか.
        m_battle_idx = 0;                       //!< バトルインデックス.
        m_battle_count = 1;                     //!< バトル回数.
        m_sound_bind_list.Clear();              //!< バインドするCpkリスト.
        m_is_preload_end = false;               //!< プリロード終わった.
        m_is_battle_setup_end = false;           //!< BattleSetup終わった.
        m_is_battle = false;                    //!< trueの時はバトル中.

        // Clears the static player slot so a value from an earlier battle does not carry over.
        BattleDefs.setPlayerMemberType(BATTLE5_MEMBER_TYPE.NONE);
        //
        if (!createMgrInstance()) {
            // Failure here, such as a missing BattleMgrWork object, aborts before the parameter
            // manager is cleared or plugins start.
            return false;
        }

        // 情報クリア.
        TSingleton<BattleParamMgr>.getInstance.clear();

        // プラグイン初期化.
        if (!TSingleton<BattlePluginMgr>.Instance.initialize(battle_mode)) {
            return false;
        }

        // Must run after plugin setup because it reports its result to BattlePluginMgr through
        // ContinueSet.
        updateContinueMode();

        // SEの登録
        addSoundListCard(ref m_sound_bind_list);

        // Card voices are only queued here; binding happens in battleStart together with the enemy
        // voices.
        return true;
    }

    // ★解放.
    public virtual void release()
    {
        // Each singleton is released only if it exists, so release can be called after a partial
        // initialize.
        if(TSingleton<BattleActionMgr>.getInstance != null) {
            TSingleton<BattleActionMgr>.getInstance.release();
        }
        if(TSingleton<chr.ChrLoader>.getInstance != null) {
            TSingleton<chr.ChrLoader>.getInstance.Release();
        }
        if(TSingleton<MapLoader>.getInstance != null) {
            TSingleton<MapLoader>.getInstance.Release();
        }

        if(TSingleton<BattlePluginMgr>.getInstance != null) {
            TSingleton<BattlePluginMgr>.getInstance.release();
        }
        if(TSingleton<BattleResultCmdMgr>.getInstance != null) {
            TSingleton<BattleResultCmdMgr>.getInstance.release();
        }
        if (TSingleton<BattleParamMgr>.getInstance != null) {
            TSingleton<BattleParamMgr>.getInstance.release();
        }
        if (TSingleton<BattleDamageMgr>.getInstance != null) {
            TSingleton<BattleDamageMgr>.getInstance.release();
        }
        if(TSingleton<BattleDirectionMgr>.getInstance != null) {
            TSingleton<BattleDirectionMgr>.getInstance.release();
        }

        ServiceLocator<BattleMgrWork>.delete();

        SoundMgr sound_mgr = ServiceLocator<SoundMgr>.Instance;
        // Unbinds every name still in the list, then clears it, so a second release does nothing
        // to sound.
        foreach (var cpk_name in m_sound_bind_list)
        {
            sound_mgr.unbindCpkFile(cpk_name);
        }
        m_sound_bind_list.Clear();
    }

    //
    public void update(float elapsed_time, float real_elapsed_time)
    {
        // Ticks the action manager before the result command manager; the elapsed-time arguments
        // are not used here.
        if(TSingleton<BattleActionMgr>.getInstance != null) {
            TSingleton<BattleActionMgr>.getInstance.update();
        }

        if(TSingleton<BattleResultCmdMgr>.getInstance != null) {
            TSingleton<BattleResultCmdMgr>.getInstance.update();
        }
    }


    /// <summary>
    /// バトルの開始を宣言する
    /// </summary>
    public virtual void battleStart()
    {
        // Ignored while a battle is running; otherwise it clears the setup flag, starts the battle
        // in the parameter manager, appends this battle's enemy voices and binds the whole list,
        // calling cbBattleSetup when done.
        if (is_battle) {
            return;
        }
        m_is_battle_setup_end = false;
        TSingleton<BattleParamMgr>.getInstance.battleStart();
        addSoundListEnemy(ref m_sound_bind_list);
        ServiceLocator<SoundMgr>.Instance.bindCpkFiles(m_sound_bind_list, cbBattleSetup);
    }

    /// <summary>
    /// バトル終了
    /// </summary>
    public virtual void battleEnd()
    {
        if(!is_battle) {
            return;
        }

        // The running flag is cleared first and the index advanced last: with battle_count 1,
        // index 0 becomes 1 and isNextBattle turns false.
        m_is_battle = false;

        SoundMgr sound_mgr = ServiceLocator<SoundMgr>.Instance;
        // Enemy names are recomputed from the parameter manager's current enemy IDs, not
        // remembered, so they must still match those added in battleStart for the same files to be
        // unbound.
        List<string> new_list = new List<string>();
        addSoundListEnemy(ref new_list);
        foreach (var cpk_name in new_list)
        {
            sound_mgr.unbindCpkFile(cpk_name);
            // List.Remove drops a single occurrence, so a name added twice for two identical
            // enemies is removed once for each matching entry in new_list.
            m_sound_bind_list.Remove(cpk_name);
        }

        //
        TSingleton<BattleParamMgr>.getInstance.battleEnd();

        // バトルインデックスを進める.
        m_battle_idx++;
    }

    /// <summary>
    /// 現在の状態に基づいてコンテニューモードを更新します。
    /// </summary>
    public void updateContinueMode()
    {
        // Starts from NONE; only a selected boss with nonzero is_continue enables continues.
        // Unlimited free continues give FREE; otherwise 2 free continues left gives PREMIUM and 0
        // left gives COIN.
        m_continue_mode = CONTINUE_MODE.NONE;

        var team_bt = TSingleton<TeamBtMgr>.getInstance;
        if ((team_bt != null) && (team_bt.mp_select_boss_info != null)) {
            if (team_bt.mp_select_boss_info.is_continue != 0) {
                bool      is_unlimited_free_continue = team_bt.mp_is_unlimited_free_continue;
                int       free_continue_remain       = team_bt.mp_free_continue_remain;
                m_continue_mode = CONTINUE_MODE.COIN;
                if (is_unlimited_free_continue) {
                    m_continue_mode = CONTINUE_MODE.FREE;
                }
                else if (free_continue_remain > 0) {
                    m_continue_mode = CONTINUE_MODE.PREMIUM;
                }
            }

            // The plugin is told continues are on whenever the mode is not NONE; with no selected
            // boss it is told false.
            if(TSingleton<BattlePluginMgr>.getInstance != null) {
                TSingleton<BattlePluginMgr>.getInstance.ContinueSet(continue_mode != CONTINUE_MODE.NONE);
            }
            return;
        }

        if(TSingleton<BattlePluginMgr>.getInstance != null) {
            TSingleton<BattlePluginMgr>.getInstance.ContinueSet(false);
        }
    }
    //
    public virtual void setReport(string input_cmd, int enemy_dead_bit) {}
    /// <summary>
    /// Empty in this class; overrides supply any reporting.
    /// </summary>
    public virtual void updateReport() {}
    //
    public virtual string[] getInputCmds() { return null; }
    /// <summary>
    /// Both getters return null here, so callers must handle null when the mode does not override
    /// them.
    /// </summary>
    public virtual int[] getEnemyDeadBits() { return null; }

    /// <summary>
    /// マップのIDを取得
    /// </summary>
    public int getMapID()
    {
        // STORY takes the 2D map when the battle is not 3D or system memory is low, otherwise the
        // 3D map; EXPLORE and TEAMBATTLE use the selected boss's bg_num; any other mode, or
        // missing data, gives -1.
        switch (battle_mode) {
        case BATTLE5_MODE.STORY:
            {
                StoryBattleCsvData btl_csvdata = (TSingleton<StoryMgr>.getInstance==null? null :
                    TSingleton<StoryMgr>.getInstance.btl_csvdata);
                if(btl_csvdata != null) {
                    return (!btl_csvdata.is_3d || Global.CheckSystemMemoryLow() ?
                        btl_csvdata.map2d_id : btl_csvdata.map3d_id);
                }
            }
            break;
        case BATTLE5_MODE.EXPLORE:
        case BATTLE5_MODE.TEAMBATTLE:
            {
                proto.TeamBattleBossInfo boss_info = (TSingleton<TeamBtMgr>.getInstance == null ? null :
                    TSingleton<TeamBtMgr>.getInstance.mp_select_boss_info);
                if(boss_info!= null) {
                    return boss_info.bg_num;
                }
            }
            break;
        }
        return -1;
    }

    /// <summary>
    /// 敵のパーティID取得.
    /// </summary>
    public int getEnemyPartyID()
    {
        // Both array-backed modes check battle_idx against the array length first; with two solo
        // battles, index 2 falls through to the error log and -1.
        switch (battle_mode) {
        case BATTLE5_MODE.EXPLORE:
            {
                proto.TeamBattleSoloStartReceiveData start_data = (TSingleton<TeamBtMgr>.getInstance == null ? null :
                    TSingleton<TeamBtMgr>.getInstance.mp_solo_start_data);
                if(start_data != null && battle_idx < start_data.battles.Length) {
                    proto.TeamBattleSoloBattleInfo battle_info = start_data.battles[battle_idx];
                    return battle_info.enemy_partyid;
                }
                break;
            }
        case BATTLE5_MODE.STORY:
            {
                StoryBattleCsvData btl_csvdata = (TSingleton<StoryMgr>.getInstance==null? null :
                    TSingleton<StoryMgr>.getInstance.btl_csvdata);
                if(btl_csvdata != null) {
                    return btl_csvdata.enemyparty_id;
                }
                break;
            }
        case BATTLE5_MODE.TEAMBATTLE:
            {
                RoomCountdownFinish start_data = (TSingleton<BattlesvMgr>.getInstance == null ? null :
                    TSingleton<BattlesvMgr>.getInstance.mp_multi_start_data);
                if(start_data != null && battle_idx < start_data.enemy_partyid.Length) {
                    return start_data.enemy_partyid[battle_idx];
                }
                break;
            }
        }
        // Reached for an unhandled mode or for missing or out-of-range data; the log records only
        // the method name and mode.
        Dbg.LogBattle(MethodBase.GetCurrentMethod().Name + ": error! battle_mode=" + battle_mode, true);
        return -1;
    }

    /// <summary>
    /// 敵のタイプ取得.
    /// </summary>
    public ENEMY_TYPE getEnemyType()
    {
        // STORY always reports BOSS without reading data; every failure logs and returns MOB.
        switch (battle_mode) {
        case BATTLE5_MODE.EXPLORE: {
                proto.TeamBattleSoloStartReceiveData start_data = (TSingleton<TeamBtMgr>.getInstance == null ? null :
                    TSingleton<TeamBtMgr>.getInstance.mp_solo_start_data);
                if(start_data != null && battle_idx < start_data.battles.Length) {
                    proto.TeamBattleSoloBattleInfo battle_info = start_data.battles[battle_idx];
                    return (ENEMY_TYPE)battle_info.enemy_type;
                }
                break;
            }
        case BATTLE5_MODE.STORY:
            return ENEMY_TYPE.BOSS;
        case BATTLE5_MODE.TEAMBATTLE: {
                RoomCountdownFinish start_data = (TSingleton<BattlesvMgr>.getInstance == null ? null :
                    TSingleton<BattlesvMgr>.getInstance.mp_multi_start_data);
                if(start_data != null && battle_idx < start_data.enemy_type.Length) {
                    return (ENEMY_TYPE)start_data.enemy_type[battle_idx];
                }
                break;
            }
        }
        Dbg.LogBattle(MethodBase.GetCurrentMethod().Name + ": error! battle_mode=" + battle_mode, true);
        return ENEMY_TYPE.MOB;
    }

    /// <summary>
    /// オンライン・バトルか.
    /// </summary>
    public bool isOnlineBattle()
    {
        // Only TEAMBATTLE counts as online; EXPLORE also reads TeamBtMgr data but returns false
        // here.
        switch(battle_mode) {
        case BATTLE5_MODE.TEAMBATTLE:
            return true;
        }
        return false;
    }
    
    //
    public bool isNextBattle() { return (battle_idx < battle_count); }
    //
    public virtual bool isGameEnd() { return true; }

    //
    public void notifyPreLoadEnd()
    {
        // プリロード終了.
        m_is_preload_end = true;
        // Whichever of preload and setup finishes last starts the battle, since _battleStart does
        // nothing until both flags are set.
        _battleStart();
    }

    /// <summary>
    /// サウンドのバインド完了時に呼ばれるコールバック.
    /// </summary>
    protected virtual void cbBattleSetup() {}

    /// <summary>
    /// Requires the BattleMgrWork object; each manager is created only when its singleton is
    /// missing. The damage manager, field setter and action manager are created only in 3D mode.
    /// </summary>
    protected virtual bool createMgrInstance()
    {
        // 必要な情報を先に作る
        GameObject go = ServiceLocator<BattleMgrWork>.Instance.gameObject;
        if(go == null) {
            return false;
        }

        if(TSingleton<BattleParamMgr>.getInstance == null) {
            TSingleton<BattleParamMgr>.Instance.initialize(battle_mode);
        }

        if(TSingleton<BattleResultCmdMgr>.getInstance == null) {
            TSingleton<BattleResultCmdMgr>.Instance.initialize(battle_mode, is_2d);
        }

        if(!is_2d) {
            if(TSingleton<BattleDamageMgr>.getInstance == null) {
                TSingleton<BattleDamageMgr>.Instance.initialize();
            }

            if(BattleManageBase<BattleFieldSetter>.instance == null) {
                // The component is attached to the BattleMgrWork object; if the instance is still
                // null afterwards, setup fails.
                go.AddComponent<BattleFieldSetter>();
                if(BattleManageBase<BattleFieldSetter>.instance == null) {
                    return false;
                }
            }

            if(TSingleton<BattleActionMgr>.getInstance == null) {
                TSingleton<BattleActionMgr>.Instance.initialize();
            }
        }
        //
        if(TSingleton<BattleDirectionMgr>.getInstance == null) {
            TSingleton<BattleDirectionMgr>.Instance.initialize(battle_mode, is_2d);
        }

        return true;
    }

    protected void addSoundListArthur(ref List<string> sound_bind_list)
    {
        // プレイヤー語録
        for(int i = 0 ; i < Const.ARTHUR_TYPE_MAX ; ++i) {
            // Player slots are USER1 plus i, so the loop walks ARTHUR_TYPE_MAX consecutive slots
            // starting at USER1.
            BATTLE5_MEMBER_TYPE me_type = (BATTLE5_MEMBER_TYPE)((int)BATTLE5_MEMBER_TYPE.USER1 + i);
            MemberData md = TSingleton<BattleParamMgr>.getInstance.getMemberData(me_type);
            // The default voice number is the slot position plus one; a nonzero costume with a CSV
            // row replaces it with its own voice_id, so slot 2 with no costume uses voice 3.
            var voice_id = 1 + i;
            if (md.arthur.user_data.costume_id != 0 && TSingleton<CostumeContainer>.getInstance != null) {
                CostumeCsvData costume_data = TSingleton<CostumeContainer>.getInstance.getData(md.arthur.user_data.costume_id);
                if (costume_data != null) {
                    voice_id = costume_data.voice_id;
                }
            }
            var cpk_fname = string.Format(SoundMgr.ARTHUR_VOICE_FILE_NAME_FORMAT, voice_id);
            // Players that share a voice add its file only once.
            if (!sound_bind_list.Exists(item => { return string.Compare(item, cpk_fname) == 0; })) {
                sound_bind_list.Add(cpk_fname);
            }
        }
    }

    /// <summary>
    /// Adds every card voice CPK name from the container, with no duplicate check.
    /// </summary>
    protected void addSoundListCard(ref List<string> sound_bind_list)
    {
        // カードボイス
        sound_bind_list.AddRange(TSingleton<CpkFileDataContainer>.getInstance.getCpkFileNameList(CpkFileType.CARD_VOICE));
    }

    protected void addSoundListEnemy(ref List<string> sound_bind_list)
    {
        // 敵ボイス.
        EnemyDataContainer edc = TSingleton<EnemyDataContainer>.getInstance;
        // Walks each enemy slot from ENEMY1; slots with no CSV row or no CPK name are skipped, and
        // names are not deduplicated.
        for(int i = 0 ; i < Const.ENEMY_BATTLE_MAX; ++i) {
            BATTLE5_MEMBER_TYPE member_type = (BATTLE5_MEMBER_TYPE)((int)BATTLE5_MEMBER_TYPE.ENEMY1 + i);
            int enemy_id = TSingleton<BattleParamMgr>.getInstance.getEnemyID(member_type);
            EnemyCsvData enemy_data = edc.getEnemyCsvData(enemy_id);
            if(enemy_data == null) {
                continue;
            }
            if (string.IsNullOrEmpty(enemy_data.cpk_file_name))
            {
                continue;
            }
            sound_bind_list.Add(enemy_data.cpk_file_name);
        }
    }

    private void create2DBattleObject(System.Action end_callback)
    {
        // Only battle index 0 loads the map; later indices call back at once without loading.
        if (battle_idx != 0) {
            end_callback();
            return;
        }

        // end_callback runs once on every path, including a null model, so the caller always
        // continues.
        TSingleton<MapLoader>.Instance.LoadFieldMapModelAsync(getMapID(), (model) => { 
            if (model == null) { 
                end_callback();
                return;
            }

            //
            if (model.anim_rate_control != null) {
                // Passes zero for both rates to the model's animation rate control when it has
                // one.
                model.anim_rate_control.ChangeRate(0.0f, 0.0f, null);
            }

            // The main camera gets an Explore_Camera component only if it lacks one.
            GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
            if (go != null) {
                var ee_camera = go.GetComponent<Explore.Explore_Camera>();
                if (ee_camera == null) {
                    ee_camera = go.AddComponent<Explore.Explore_Camera>();
                }
            }

            end_callback();
        });
    }

    private void create3DBattleObject(System.Action end_callback)
    {
        BattleFieldSetter field_setter = BattleManageBase<BattleFieldSetter>.instance;

        // An unknown party ID gives an empty placement string rather than null.
        EnemyPartyCsvData party_data = TSingleton<EnemyPartyDataContainer>.getInstance.getEnemyPartyCsvData(getEnemyPartyID());
        field_setter.SettingPlacement(party_data == null ? string.Empty : party_data.placement, (bool ret) =>
        {
            // A failed placement ends at once without loading any models.
            if(!ret) {
                end_callback();
                return;
            }

            // One pending load per player slot plus one for the map; a present enemy adds one
            // more. Each completion decrements the count, and the one that reaches zero calls
            // end_callback: with a user max of 4 and an enemy, the count goes 5, then 6, and the
            // sixth completion finishes.
            int load_model_count = Const.BATTLE5_USER_MAX + 1;

            // カメラ
            field_setter.SettingCamera(BattleCameraManage.CAMERA_TYPE.All, 0.0f);
            // マップ読み込み
            field_setter.SettingMap(getMapID(), () => {
                load_model_count--;
                if (load_model_count <= 0) {
                    end_callback();
                }
            });

            // 敵読み込み.
            MemberData member_data = TSingleton<BattleParamMgr>.getInstance.getMemberData(BATTLE5_MEMBER_TYPE.ENEMY1);
            // ENEMY1 is the only enemy model loaded here.
            if (member_data != null && member_data.enemy != null) {
                load_model_count++;
                field_setter.SettingEnemy(BATTLE5_MEMBER_TYPE.ENEMY1, member_data.enemy.battle_data.model_id, member_data.enemy.battle_data.data.enemyid,
                    (bool res) =>
                    {
                        load_model_count--;
                        if (load_model_count <= 0) {
                            end_callback();
                        }
                    });
            }
            
            // プレイヤー読み込み
            for (int i = 0; i < Const.BATTLE5_USER_MAX; ++i)
            {
                BATTLE5_MEMBER_TYPE me_type = (BATTLE5_MEMBER_TYPE)((int)BATTLE5_MEMBER_TYPE.USER1 + i);
                MemberData md = TSingleton<BattleParamMgr>.getInstance.getMemberData(me_type);
                // Every user slot is loaded with its member's arthur type and costume; res is not
                // checked, so a failed load still counts as done.
                field_setter.SettingPlayer(me_type, md.arthur.user_data.arthur_type, md.arthur.user_data.costume_id,
                    (bool res) =>
                    {
                        load_model_count--;
                        if (load_model_count <= 0) {
                            end_callback();
                        }
                    });
            }
        });
    }

    protected void createBattleObject(System.Action end_callback)
    {
        // Picks the 2D or 3D path from the mode fixed at initialize; both report completion
        // through end_callback.
        if(is_2d) {
            create2DBattleObject(end_callback);
        }
        else {
            create3DBattleObject(end_callback);
        }
    }

    /// <summary>
    /// Called from notifyPreLoadEnd and open to overrides; it only sets m_is_battle, and only once
    /// both the preload and setup flags are true.
    /// </summary>
    public virtual void _battleStart(){
        //全てのロード準備が終わったら始めたいので
        if (!m_is_preload_end) {
            return;
        }
        if (!m_is_battle_setup_end) {
            return;
        }
        m_is_battle = true;
    }
}

} // namespace battle
