/*
 * Static sound facade that forwards each call to the registered SoundMgr. changeSceneBGM picks
 * background music from a scene ID and, for stages, from the selected map type. Arthur voices are
 * first resolved to a battle voice ID through BattleVoiceCsvDataContainer and then played like any
 * voice. Every entry point reads the services with getInstance, so none of them creates a manager.
 * When a service is missing, each call does nothing or returns -1, false or null.
 */
using UnityEngine;

public sealed class Sound
{
    public const float DEFAULT_BGM_VOL = 1.0f;
    public const float DEFAULT_SE_VOL = 1.0f;
    public const float DEFAULT_VOICE_VOL = 1.0f;
    public const float DEFAULT_BGM_FADE_TIME = 2.0f;

    public enum SOUND_CATEGORY
    {
        BGM,
        SE,
        SE3D,
        VOICE,
        VOICE3D,
        JINGLE,
    }

    /// <summary>
    /// Several names share a value and therefore play the same track: STORY_SELECT, SUBSTORY_SELECT
    /// and EXPLORE_STAGESELECT all equal HOME (10010).
    /// </summary>
    public enum BGM_ID
    {
        HOME = 10010,
        STORY_SELECT = HOME,
        SUBSTORY_SELECT = HOME,
        EXPLORE_STAGESELECT = HOME,
        EXPLORE_STAGE00 = 10020,
        EXPLORE_STAGE01 = 10030,
        EXPLORE_STAGE02 = 10040,
        EXPLORE_STAGE03 = 10050,
        EXPLORE_STAGE04 = 10060,
        EXPLORE_STAGE05 = 10070,
        EXPLORE_STAGE06 = 10080,
        EXPLORE_STAGE07 = 10090,
        EXPLORE_STAGE08 = 10100,
        TEAMBATTLE_BATTLE00 = 10200,
        TEAMBATTLE_BATTLE01 = 10210,
        TEAMBATTLE_BATTLE02 = 10220,
        STORY_BATTLE00 = 10250,
        STORY_BOSS00 = 10260,
    }

    public enum SE_ID
    {
        BUTTON_DECIDE00 = 1001000,
        BUTTON_CANCEL00 = 1003000,
        BUTTON_CANCEL01 = 1004000,
        BUTTON_ERROR = 1005000,
        BUTTON_SCROLL = 1006000,
        BUTTON_CHANGE = 1007000,
        BUTTON_SLIDE = 1008000,
        ITEM_GET00 = 1012000,
        GOLD_GET00 = 1009000,
        EVENT_POINT_GET00 = 1011000,
        ARTHUR_LVUP = 1037002,
        FRIEND_ENTRY00 = 1055000,
        FRIEND_EXIT00 = 1056000,
        GATYA_NORMAL_CARD = 1016100,
        GATYA_SUPER_CARD = 1016200,
        GATYA_ULTRA_CARD = 1016300,
        GATYA_MILLION_CARD = 1016400,
        GATYA_SPHERE_EVENT = 1029000,
        MIXED_SUCCESS00 = 1023000,
        MIXED_SUCCESS01 = 1024000,
        MIXED_SUCCESS02 = 1025000,
        MIXED_LVUP00 = 1026000,
        MIXED_LVUP01 = 1027000,
        MIXED_CARD_FLY = 1028100,
        EXPLORE_START = 1017000,
        /// <summary>
        /// BATTLE_HAND_SELECT and BATTLE_HAND_CANCEL are both 1003003, and BATTLE_HAND_SELECT_ERROR
        /// equals BUTTON_ERROR (1005000). Shared values mean ToString on such a value can return
        /// either name; only the int reaches SoundMgr.
        /// </summary>
        BATTLE_HAND_SELECT = 1003003,
        BATTLE_HAND_CANCEL = 1003003,
        BATTLE_HAND_SELECT_ERROR = 1005000,
        BATTLE_TARGET_DECIDE = 1043000,
        BATTLE_TIME_COUNT = 1052000,            // 残り時間演出
    }
    
    #region BGM
    //--------------------------------------------------------------------
    public static void setVolumeBGM(float vol)
    {
        // getInstance is used instead of Instance, so a missing SoundMgr makes this a no-op rather
        // than creating one.
        var soundmgr = ServiceLocator<SoundMgr>.getInstance;
        if( soundmgr == null ) return;

        soundmgr.setCategoryVolume( SOUND_CATEGORY.BGM, vol );
    }

    public static int getBGMID()
    {
        var soundmgr = ServiceLocator<SoundMgr>.getInstance;
        // -1 means no SoundMgr is registered.
        if( soundmgr == null ) return -1;
        return soundmgr.current_bgm_id;
    }

    /// <summary>
    /// Returns false without a SoundMgr; otherwise it returns whatever playBGM reports.
    /// </summary>
    public static bool changeBGM(int id, float fade_time = DEFAULT_BGM_FADE_TIME)
    {
        var soundmgr = ServiceLocator<SoundMgr>.getInstance;
        if( soundmgr == null ) return false;

        return soundmgr.playBGM( id, fade_time );
    }
    /// <summary>
    /// Casts the enum to its int value, so BGM_ID.STORY_SELECT plays track 10010, the same as HOME.
    /// </summary>
    public static bool changeBGM( BGM_ID id, float fade_time = DEFAULT_BGM_FADE_TIME )
    {
        return changeBGM( (int)id, fade_time );
    }

    public static void changeSceneBGM(scene.SCENE_ID scene_id, int page_id)
    {
        int bgm_id = -1;
        switch (scene_id)
        {
            case scene.SCENE_ID.SCENE_HOME:
            case scene.SCENE_ID.SCENE_RESULT:
            case scene.SCENE_ID.SCENE_DECK:
            case scene.SCENE_ID.SCENE_CARDEXPFUSION:
            case scene.SCENE_ID.SCENE_CARDEVOFUSION:
            case scene.SCENE_ID.SCENE_CARDFUSIONRESULT:
            case scene.SCENE_ID.SCENE_CARDSELL:
            case scene.SCENE_ID.SCENE_GACHARESULT:
            case scene.SCENE_ID.SCENE_FRIEND:
            case scene.SCENE_ID.SCENE_PROFILE_BG:
            case scene.SCENE_ID.SCENE_CARDCL:
            case scene.SCENE_ID.SCENE_SHOP:
            case scene.SCENE_ID.SCENE_ITEMINVENTORY:
            case scene.SCENE_ID.SCENE_PRESENT:
            case scene.SCENE_ID.SCENE_TEAM_START_ONE:
            case scene.SCENE_ID.SCENE_TEAM_START_MAKE:
            case scene.SCENE_ID.SCENE_TEAM_START_SEARCH:
                bgm_id = (int)Sound.BGM_ID.HOME;
                break;
            case scene.SCENE_ID.SCENE_STORY_SELECT:
                bgm_id = (int)Sound.BGM_ID.STORY_SELECT;
                break;
            case scene.SCENE_ID.SCENE_SUBSTORY_SELECT:
                bgm_id = (int)Sound.BGM_ID.SUBSTORY_SELECT;
                break;
            // Title and story scenes still go through changeBGM, with -1 as the id.
            case scene.SCENE_ID.SCENE_TITLE:
            case scene.SCENE_ID.SCENE_STORY:
                bgm_id = -1;
                break;
            // The stage track depends on the map the explore manager has selected.
            case scene.SCENE_ID.SCENE_STAGE:
                bgm_id = getStageBGMID();            
                break;
            // Returning here skips changeBGM, so whatever track is playing keeps playing.
            default:
                // 曲を変更しないシーン
                return;
        }

        changeBGM(bgm_id);
    }

    /// <summary>
    /// Maps the selected stage's map type to a track, for example MOUNTAIN to 10030. It returns -1
    /// only when no ExploreMgr is registered.
    /// </summary>
    public static int getStageBGMID() {
        var explore_mgr = ServiceLocator<ExploreMgr>.getInstance;
        if (explore_mgr == null) return -1;
        var select_stage = explore_mgr.select_stage_map_data;
        // With no selected stage, or a map type not listed below, the code falls through to
        // EXPLORE_STAGE00 (10020).
        if (select_stage != null)
        {
            switch (select_stage.map_type)
            {
                case ExploreStageMapCsvData.MAP_TYPE.GRASS:
                    return (int)BGM_ID.EXPLORE_STAGE00;       // 草原
                case ExploreStageMapCsvData.MAP_TYPE.MOUNTAIN:
                    return (int)BGM_ID.EXPLORE_STAGE01;        // 山岳
                case ExploreStageMapCsvData.MAP_TYPE.BEACH:
                    return (int)BGM_ID.EXPLORE_STAGE02;      // 砂浜
                case ExploreStageMapCsvData.MAP_TYPE.FOREST:
                    return (int)BGM_ID.EXPLORE_STAGE03;       // 森
                case ExploreStageMapCsvData.MAP_TYPE.CAVE:
                    return (int)BGM_ID.EXPLORE_STAGE04;        // 洞窟
                case ExploreStageMapCsvData.MAP_TYPE.DUNE:
                    return (int)BGM_ID.EXPLORE_STAGE05;       // 砂丘
                case ExploreStageMapCsvData.MAP_TYPE.REMAINS:
                    return (int)BGM_ID.EXPLORE_STAGE06;    // 遺跡
                case ExploreStageMapCsvData.MAP_TYPE.LABYLINTH:
                    return (int)BGM_ID.EXPLORE_STAGE07;    // 迷宮
                case ExploreStageMapCsvData.MAP_TYPE.TEMPLE:
                    return (int)BGM_ID.EXPLORE_STAGE08;    // 神殿
            }
        }

        // セーフ
        return (int)BGM_ID.EXPLORE_STAGE00;
    }
    #endregion

    #region SE
    public static void setVolumeSE(float vol)
    {
        var soundmgr = ServiceLocator<SoundMgr>.getInstance;
        if( soundmgr == null ) return;

        soundmgr.setCategoryVolume( SOUND_CATEGORY.SE, vol );
    }

    public static SoundData2D onShotSE(int id, float vol = DEFAULT_SE_VOL)
    {
        var soundmgr = ServiceLocator<SoundMgr>.getInstance;
        if( soundmgr == null ) return null;

        return soundmgr.playSE( id, vol );
    }

    public static SoundData2D onShotSE( SE_ID id, float vol = DEFAULT_SE_VOL )
    {
        return onShotSE( (int)id, vol );
    }
    #endregion

    #region VOICE (ボイス)
    public static void setVolumeVoice(float vol)
    {
        var soundmgr = ServiceLocator<SoundMgr>.getInstance;
        if (soundmgr == null) return;

        soundmgr.setCategoryVolume(SOUND_CATEGORY.VOICE, vol);
    }

    public static SoundData2D onShotVoice(int id, float vol = DEFAULT_VOICE_VOL)
    {
        var soundmgr = ServiceLocator<SoundMgr>.getInstance;
        if (soundmgr == null) return null;

        return soundmgr.playVoice(id, vol);
    }

    /// <summary>
    /// アーサーボイスを再生します.
    /// </summary>
    /// <returns>The arthur voice.</returns>
    /// <param name="arthur_voice_id">音声ID 例：SA000010201.</param>
    /// <param name="arthur_type">アーサー種族.</param>
    /// <param name="costume_id">コスチュームID.</param>
    /// <param name="vol">Vol.</param>
    public static SoundData2D onShotArthurVoice(string arthur_voice_id, ARTHUR_TYPE arthur_type, int costume_id = 0, float vol = DEFAULT_VOICE_VOL)
    {
        // アーサーのボイスID
        var battlevoice = TSingleton<BattleVoiceCsvDataContainer>.getInstance;
        // getInstance is null until something has read
        // TSingleton<BattleVoiceCsvDataContainer>.Instance, and in that case no voice plays.
        if (battlevoice == null) return null;
        int battle_voice_id = battlevoice.getBattleVoiceID(arthur_voice_id, arthur_type, costume_id);
        // A lookup result of 0 means there is no matching voice, so nothing is played.
        if (battle_voice_id == 0) return null;

        return onShotVoice(battle_voice_id, vol);
    }
    #endregion

    #region JINGLE
    /// <summary>
    /// The default volume is a literal 1.0 rather than one of the DEFAULT_*_VOL constants.
    /// </summary>
    public static SoundData2D onShotJingle(int id, float vol = 1.0f)
    {
        var soundmgr = ServiceLocator<SoundMgr>.getInstance;
        if( soundmgr == null ) return null;

        return soundmgr.playJingle( id, vol );
    }
    #endregion

    #region Common
    /// <summary>
    /// Returns false when no SoundMgr is registered.
    /// </summary>
    public static bool isPlayableSound(int id) {

        var soundmgr = ServiceLocator<SoundMgr>.getInstance;
        if( soundmgr == null ) return false;

        return soundmgr.isPlayableSound(id);
    }
    #endregion
}
