/*
 * Holds the game's shared constants and static helpers, and a small cache of scene objects and
 * screen metrics that they share. getUIRoot and getUICamera find the UI root and its camera by
 * name and keep them; getAnchor looks up anchor objects under that camera. The coordinate
 * converters pass positions between Unity screen, world and anchor-local space through that chain.
 * _calcScreen uses the same chain once to fill the screen-size fields behind the SCREEN_ and
 * UISCREEN_ properties. The rest is stand-alone: time and date formatting, quote-aware string
 * splitting, flag and parse helpers, level and achievement lookups, and Logout, which clears
 * session state across several managers.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class Global
{
    #region Enumerators.

    /// <summary>
    /// getLayerZ maps each member to a Z value; sizeof_LAYER sits last, so its value (38) is the
    /// count of the others and it has no Z of its own.
    /// </summary>
    public enum LAYER
    {
        N_BG,
        N_FX,
        N_FX_TOP,
        N,
        N_LBL,
        N_NUM,
        N_TOP,
        BTL_BG,
        BTL_FX4,
        BTL_FX4_TOP,
        BTL_ENEMY,
        BTL_FX3,
        BTL_FX3_TOP,
        BTL_N3,
        BTL_N3_LBL,
        BTL_DECK,
        BTL_FX2,
        BTL_FX2_TOP,
        BTL_N2_NUM,
        BTL_N,
        BTL_N_NUM,
        BTL_N_LBL,
        BTL_FX,
        BTL_FX_TOP,
        A0,
        A0_LBL,
        MOVIE,
        B0,
        B0_LBL,
        FX2,
        FX2_TOP,
        FX,
        FX_TOP,
        FADE,
        C0,
        C0_LBL,
        WEB,
        TOP,
        sizeof_LAYER
    };


    /// <summary>
    /// Nine positions of a 3x3 grid in row order, from left-top to right-bottom; getAnchorName maps
    /// each one to a child name under the UI camera.
    /// </summary>
    public enum ANCHOR
    {
        LT,
        T,
        RT,
        L,
        C,
        R,
        LB,
        B,
        RB
    };

    /// <summary>
    /// sizeof_LANGAUGE sits last, so its value 2 is the number of languages.
    /// </summary>
    public enum LANGUAGE
    {
        JP,
        EN,
        sizeof_LANGAUGE
    };

    /// <summary>
    /// Value kept under "init_dl_complete" once the first download has finished.
    /// </summary>
    public enum DOWNLOAD_COMPLETE
    {
        COMPLETE = 1
    };

    /// <summary>
    /// Thresholds for getLevelAchieveId and getAdbrixCode; only 30, 50 and 100 are used by both,
    /// and each other member is used by just one of them.
    /// </summary>
    private enum LEVEL : int
    {
        STANDARD_3 = 3,
        STANDARD_5 = 5,
        STANDARD_10 = 10,
        STANDARD_15 = 15,
        STANDARD_30 = 30,
        STANDARD_50 = 50,
        STANDARD_70 = 70,

        STANDARD_75 = 75,
        STANDARD_90 = 90,
        STANDARD_100 = 100
    }

    #endregion

    #region Consts.

    #region Fenvirio.

    public static readonly int FENVIRIO_GAME_ID      = 0;
    public static readonly int FENVIRIO_PUBULISH_ID  = 0;
    public static readonly string GOOGLE_APP_CODE     = "YOUR_GOOGLE_APP_CODE";
    public static readonly string GOOGLE_CLIENT_ID     = "YOUR_GOOGLE_CLIENT_ID";
    public static readonly string FACEBOOK_APPID      = "YOUR_FACEBOOK_APP_ID";
    public static readonly string IOS_APP_CODE        = "YOUR_IOS_APP_CODE";

    #endregion
    #region Party Track.

    public static readonly int PARTY_TRACK_APP_ID = 0;
    public static readonly string PARTY_TRACK_APP_KEY = "YOUR_PARTY_TRACK_APP_KEY";

    #endregion
    #region Resource.
    public const string RES_ROOT_PATH = "";
    public const string ASSETS_URL = "";
    public const int ASSETS_VERSION = 0;
    public static readonly int FRAME_RATE = 30;

    public const int CHECK_LOW_MEMORY_SIZE = 200;

    #endregion
    #region Device.

    public static readonly string key_uuid = "uuid";
    public static readonly string key_pre_uuid = "pre_uuid";

    #endregion
    #region Object.

    #region Camera.

    public const string MAIN_CAMERA_NAME = "Main Camera";
    /// <summary>
    /// These names are matched exactly. The root is found with GameObject.Find, the camera as a
    /// direct child of the root, and each anchor as a direct child of the camera.
    /// </summary>
    public const string UI_ROOT_NAME = "UI Root (2D)";
    public const string UI_CAMERA_NAME = "Camera";
    public const string UI_ANCHOR_LT_NAME = "Left Top Anchor";
    public const string UI_ANCHOR_T_NAME = "Top Anchor";
    public const string UI_ANCHOR_RT_NAME = "Right Top Anchor";
    public const string UI_ANCHOR_L_NAME = "Left Anchor";
    public const string UI_ANCHOR_C_NAME = "Center Anchor";
    public const string UI_ANCHOR_R_NAME = "Right Anchor";
    public const string UI_ANCHOR_LB_NAME = "Left Bottom Anchor";
    public const string UI_ANCHOR_B_NAME = "Bottom Anchor";
    public const string UI_ANCHOR_RB_NAME = "Right Bottom Anchor";

    #endregion
    #region Screen.

    #endregion
    #region Scene.

    public const string SCENE_TITLE_NAME = "Title";
    public const string SCENE_HOME_NAME = "Home";
    public const string SCENE_INTRO = "Intro";
	public const string SCENE_INTRO_SLPL_NAME = "IntroSlPl";
    public const string SCENE_PARTY_NAME = "Party";
    public const string SCENE_GETITEM_NAME = "GetItem";
    public const string SCENE_BATTLE_NAME = "Battle";
	public const string SCENE_BATTLE_UI_NAME = "BattleUI";
    public const string SCENE_BATTLE_TEAMUI_NAME = "TeamBtUI";
    public const string SCENE_STORY_SELECT_NAME = "StMainSl";
    public const string SCENE_SUBSTORY_SELECT_NAME = "StSubSl";
    public const string SCENE_STORY_NAME = "Story";
    public const string SCENE_RESULT_NAME = "Result";
    public const string SCENE_STAGE_NAME = "Explore";
    public const string SCENE_DECK_NAME = "Deck";
    public const string SCENE_CARDEXPFUSION_NAME = "Fusion";
    public const string SCENE_CARDEVOFUSION_NAME = "FusionEv";
    public const string SCENE_CARDFUSIONRESULT_NAME = "FusionRe";
    public const string SCENE_CARDSELL_NAME = "CardSell";
    public const string SCENE_GACHARESULT_NAME = "GachaRe";
    public const string SCENE_TEAM_ROOM_NAME = "TeamRm";
    public const string SCENE_DOWNLOAD = "Download";
    public const string SCENE_FRIEND = "Friend";
    public const string SCENE_PROFILE_BG_NAME = "ProfileBG";
    public const string SCENE_CARDCL_NAME = "CardCl";
    public const string SCENE_SHOP_NAME = "Shop";
    public const string SCENE_ITEMINVENTORY_NAME = "ItemInve";
    public const string SCENE_PRESENT_NAME = "Present";

    public const string SCENE_TEAM_START_ONE_NAME = "TeamStOne";

    public const string SCENE_TEAM_START_MAKE_NAME = "TeamStMake";

    public const string SCENE_TEAM_START_SEARCH_NAME = "TeamStSearch";
	
	public const string SCENE_PVP_START_NPC_NAME = "PvPStNPC";

    public const string SCENE_MISSION_NAME = "Mission";
	public const string SCENE_EMPTY = "Empty";
	public const string SCENE_CRIWARE_NAME = "CriWare";
	public const string SCENE_MENU_NAME = "Menu";
	public const string SCENE_GACHA_NAME = "Gacha";
	public const string SCENE_DECK_SELECT_NAME = "DeckSl";
	public const string SCENE_TEAM_SELCTPALYER_NAME = "TeamSlPl";
	public const string SCENE_CARDINVENTORY_NAME = "CardInve";
	public const string SCENE_PROFILE_NAME = "Profile";
	public const string SCENE_CARDINFO_NAME = "CardInfo";
	public const string SCENE_CHAT_NAME = "Chat";
	public const string SCENE_TEAM_SELECTSTAGE_NAME = "TeamSlSt";
    public const string SCENE_TEAM_LOBBY_NAME = "TeamLo";
    public const string SCENE_FLATFORM_FENVIRIO = "Fenvirio";
    #endregion
    #region Prefab.

    #endregion

    #endregion
    #region Part.

    #region Path of head.

    public const string SOUND_HEAD_FILE_PATH = "android/sound/";

    #endregion

    #endregion
    #region Parameter.

    #region Time unit.

    /// <summary>
    /// All time units count seconds: MINUTE is 60, HOUR 3600 and DAY 86400, the divisors used by
    /// convIntToTime.
    /// </summary>
    public const int SECOND = 1;
    public const int MINUTE = SECOND * 60;
    public const int HOUR = MINUTE * 60;
    public const int DAY = HOUR * 24;

    #endregion

    #region TimeScale.

    public const float TIMESCALE_SYSTEM_DEFAULT = 1.0f;
    public const float TIMESCALE_SYSTEM_STOP = 0.0f;
    public const float TIMESCALE_SYSTEM_SLOW = 0.5f;
    public const float TIMESCALE_GAME_DEFAULT = 1.0f;

    #endregion

    #region BattleScene.

    #endregion

    #region CardInfo.

    public const float CARDINFO_OPEN_TIME = 0.3f;

    #endregion

    #endregion

    #region Achieve.

    #endregion

    #endregion

    #region Storage.

    /// <summary>
    /// Kept by getUIRoot and getUICamera; Unity's == null is also true for destroyed objects, so a
    /// lookup runs again once the cached object is gone.
    /// </summary>
    private static GameObject m_uiroot_obj;
    private static Camera m_ui_cam;

    /// <summary>
    /// Filled by _calcScreen on first use and read by the properties below; each half value is its
    /// full value times 0.5.
    /// </summary>
    private static bool m_calced_screen = false;
    private static float m_screen_w = 0.0f;
    private static float m_screen_h = 0.0f;
    private static float m_screen_wh = 0.0f;
    private static float m_screen_hh = 0.0f;
    private static float m_uiscreen_w = 0.0f;
    private static float m_uiscreen_h = 0.0f;
    private static float m_uiscreen_wh = 0.0f;
    private static float m_uiscreen_hh = 0.0f;

    #endregion

    #region 外部リークプロパティ / サーバー通信情報

    /// <summary>
    /// Clears the cache flag so sizes are read again, for example after the resolution changes or
    /// once the UI camera exists, since a result computed without it stays cached.
    /// </summary>
    public static void calcScreen(){
        m_calced_screen = false; 
        _calcScreen();
    }
	
	public static float SCREEN_W
    {
        // Every getter calls _calcScreen first, so whichever property is read first fills all
        // eight values.
        get { _calcScreen(); return m_screen_w; }
	}
	
	public static float SCREEN_H
    {
        get { _calcScreen(); return m_screen_h; }
    }

    public static float SCREEN_W_HALF
    {
        get { _calcScreen(); return m_screen_wh; }
    }

    public static float SCREEN_H_HALF
    {
        get { _calcScreen(); return m_screen_hh; }
    }

    public static float UISCREEN_W
    {
        get { _calcScreen(); return m_uiscreen_w; }
    }

    public static float UISCREEN_H
    {
        get { _calcScreen(); return m_uiscreen_h; }
    }

    public static float UISCREEN_W_HALF
    {
        get { _calcScreen(); return m_uiscreen_wh; }
    }

    public static float UISCREEN_H_HALF
    {
        get { _calcScreen(); return m_uiscreen_hh; }
    }

    public static string DALTALOR_BRIDGE_URL
    {
        get
        {
            // Read from the SettingsMgr singleton on each access; nothing is cached here.
            return TSingleton<SettingsMgr>.getInstance.daltalor_bridge_url;
        }
    }

    public static string DALTALOR_BRIDGE_UPDATE_URL
    {
        get
        {
            return TSingleton<SettingsMgr>.getInstance.daltalor_bridge_update_url;
        }
    }

    #endregion

	#region Function.

	#region Layer.

	/// <summary>
	/// 階層別でのZ座標取得.
	/// </summary>
	/// <param name="layer">取得する階層名.</param>
	/// <returns>取得したZ座標.</returns>
	public static float getLayerZ(LAYER layer)
	{
		// Within each group (N_, BTL_, then A0 to TOP) values fall as the enum goes down, with
		// ties at 260 and -405. The N_ and BTL_ ranges overlap, and everything from A0 on lies
		// below -99. An unlisted value such as sizeof_LAYER returns 0, the same as N and BTL_FX.
		LAYER _layer = layer;
		if(_layer==LAYER.N_BG) return 300;
		if(_layer==LAYER.N_FX) return 99;
		if(_layer==LAYER.N_FX_TOP) return 50;
		if(_layer==LAYER.N) return 0;
		if(_layer==LAYER.N_LBL) return -5;
		if(_layer==LAYER.N_NUM) return -25;
		if(_layer==LAYER.N_TOP) return -99;
		
		if(_layer==LAYER.BTL_BG) return 650;
		if(_layer==LAYER.BTL_FX4) return 600;
		if(_layer==LAYER.BTL_FX4_TOP) return 500;
		if(_layer==LAYER.BTL_ENEMY) return 450;
		if(_layer==LAYER.BTL_FX3) return 400;
		if(_layer==LAYER.BTL_FX3_TOP) return 300;
		if(_layer==LAYER.BTL_N3) return 260;
		if(_layer==LAYER.BTL_N3_LBL) return 260;
		if(_layer==LAYER.BTL_DECK) return 230;
		if(_layer==LAYER.BTL_FX2) return 200;
		if(_layer==LAYER.BTL_FX2_TOP) return 100;
		if(_layer==LAYER.BTL_N2_NUM) return 90;
		if(_layer==LAYER.BTL_N) return 50;
		if(_layer==LAYER.BTL_N_NUM) return 10;
		if(_layer==LAYER.BTL_N_LBL) return 10;
		if(_layer==LAYER.BTL_FX) return 0;
		if(_layer==LAYER.BTL_FX_TOP) return -99;
		
		if(_layer==LAYER.A0) return -100;
		if(_layer==LAYER.A0_LBL) return -105;
		if(_layer==LAYER.MOVIE) return -180;
		if(_layer==LAYER.B0) return -200;
		if(_layer==LAYER.B0_LBL) return -205;
		if(_layer==LAYER.FX2) return -250;
		if(_layer==LAYER.FX2_TOP) return -299;
		if(_layer==LAYER.FX) return -310;
		if(_layer==LAYER.FX_TOP) return -329;
		if(_layer==LAYER.FADE) return -390;
		if(_layer==LAYER.C0) return -400;
		if(_layer==LAYER.C0_LBL) return -405;
		if(_layer==LAYER.WEB) return -405;
		if(_layer==LAYER.TOP) return -500;
		
		return 0;
	}

	/// <summary>
	/// 最初に見つかったメインカメラ.
	/// </summary>
	public static Camera getMainCamera()
	{
		// Not cached: each call searches again, and GameObject.Find sees only active objects.
		// Returns null if none is found.
		GameObject camera_obj = GameObject.Find(MAIN_CAMERA_NAME);
		if(camera_obj!=null) return camera_obj.GetComponent<Camera>();
		return null;
	}
	
	/// <summary>
	/// 最初に見つかったUIのルートオブジェクト.
	/// </summary>
	public static GameObject getUIRoot()
    {
        if (m_uiroot_obj == null)
        {
            // Lazy lookup; stays null until an object with that name exists.
            m_uiroot_obj = GameObject.Find(UI_ROOT_NAME);
        }

        return m_uiroot_obj;
    }

	/// <summary>
	/// 最初に見つかったUIのカメラ.
	/// </summary>
	public static Camera getUICamera()
    {
        if (m_ui_cam == null)
        {
            GameObject uiroot_obj = getUIRoot();
            // Transform.Find with a plain name searches direct children only. If the root or
            // camera is missing, null is stored and the next call tries again.
            Transform tmp = uiroot_obj != null ? uiroot_obj.transform.Find(UI_CAMERA_NAME) : null;
            m_ui_cam = tmp != null ? tmp.GetComponent<Camera>() : null;
        }

        return m_ui_cam;
    }
    
	#endregion
	#region Anchor.

    public static string getAnchorName(global::Global.ANCHOR anchor)
    {
        switch (anchor)
        {
            case ANCHOR.LT: return UI_ANCHOR_LT_NAME;
            case ANCHOR.T: return UI_ANCHOR_T_NAME;
            case ANCHOR.RT: return UI_ANCHOR_RT_NAME;
            case ANCHOR.L: return UI_ANCHOR_L_NAME;
            case ANCHOR.C: return UI_ANCHOR_C_NAME;
            case ANCHOR.R: return UI_ANCHOR_R_NAME;
            case ANCHOR.LB: return UI_ANCHOR_LB_NAME;
            case ANCHOR.B: return UI_ANCHOR_B_NAME;
            case ANCHOR.RB: return UI_ANCHOR_RB_NAME;
        }
        // A value outside the nine, such as a cast integer, yields an empty name, which getAnchor
        // and getAnchorInverse treat as not found.
        return string.Empty;
    }

	/// <summary>
	/// 指定したアンカー位置のオブジェクト取得.
	/// </summary>
	/// <param name="anchor">取得したいアンカー位置.</param>
	/// <returns>取得したオブジェクト.</returns>
	public static GameObject getAnchor(global::Global.ANCHOR anchor)
    {
        string anchor_name = getAnchorName(anchor);
        if (!string.IsNullOrEmpty(anchor_name))
        {
            Camera ui_cam = getUICamera();
            // Anchors must be direct children of the UI camera; null if the camera or the child is
            // missing.
            Transform tmp = ui_cam != null ? ui_cam.transform.Find(anchor_name) : null;

            return tmp != null ? tmp.gameObject : null;
        }
        return null;
    }

    /// <summary>
    /// 逆引きアンカー
    /// </summary>
    public static GameObject getAnchorInverse(Transform start_trans, ANCHOR anchor)
    {
        // Walks up from start_trans's parent, checking each ancestor's direct children by name, so
        // the nearest match wins. The loop stops at an object with no parent, so the top-level
        // object's children and start_trans's own children are never searched.
        string anchor_name = getAnchorName(anchor);
        if (string.IsNullOrEmpty(anchor_name))
        {
            return null;
        }

        if (start_trans == null)
        {
            return null;
        }

        Transform current = start_trans.parent;
        if (current == null)
        {
            return null;
        }

        while (current.parent != null)
        {
            foreach (Transform t in current)
            {
                if (t.name == anchor_name)
                {
                    return t.gameObject;
                }
            }
            current = current.parent;
        }

        return null;
    }
	#endregion
    #region Character.

    public static Vector3 getCharaPosition(string position)
    {
        // Slots step 150 units along x, e.g. "C3" gives (300,0,0). Any other string, including
        // null or empty, gives the zero vector, the same as "C1".
        if (!string.IsNullOrEmpty(position))
        {
            switch (position)
            {
                case "C1": return new Vector3(0f, 0f, 0f);
                case "C2": return new Vector3(150f, 0f, 0f);
                case "C3": return new Vector3(300f, 0f, 0f);
                case "C4": return new Vector3(450f, 0f, 0f);
                case "C5": return new Vector3(600f, 0f, 0f);
            }
        }
        return Vector3.zero;
    }

    #endregion
    #region Convert Position.

    /// <summary>
    /// Unityの画面座標からワールド座標へ変換する.
    /// </summary>
    /// <param name="pos">Unityの画面座標.</param>
    public static Vector3 convPosUnityScreenTo3D(Vector3 pos)
    {
        Camera cam = getUICamera();
        // Uses the UI camera, not the main one; pos.z is the distance from that camera for
        // ScreenToWorldPoint. Without a camera pos comes back unchanged.
        return cam != null ? cam.ScreenToWorldPoint(pos) : pos;
    }

    /// <summary>
    /// Unityの画面座標からNGUIの画面座標へ変換する.
    /// </summary>
    /// <param name="pos">Unityの画面座標.</param>
    public static Vector3 convPosUnityScreenToNGUIScreen(Vector3 pos)
    {
        // Two steps: screen to world through the UI camera, then world to the local space of the
        // left-top anchor. _calcScreen builds the UI screen size from this.
        return convPos3DToRoot2DAnchor(convPosUnityScreenTo3D(pos));
	}

    /// <summary>
    /// ワールド座標からUnity座標へ変換する.
    /// </summary>
    /// <param name="cam">変換に使用するカメラ.</param>
    /// <param name="pos">ワールド座標.</param>
    public static Vector3 convPos3DToUnityScreen(Camera cam, Vector3 pos)
    {
        // A null cam falls back to the main camera; if neither exists, pos is returned as given.
        if (cam == null) cam = getMainCamera();
        return cam != null ? cam.WorldToScreenPoint(pos) : pos;
    }

    /// <summary>
    /// ワールド座標からNGUI座標へ変換する.
    /// </summary>
    /// <param name="cam">変換に使用するカメラ.</param>
    /// <param name="pos">ワールド座標.</param>
    public static Vector3 convPos3DToNGUIScreen(Camera cam, Vector3 pos)
    {
        // Unlike convPos3DToUnityScreen, a null cam returns pos untouched here. The point is
        // projected with cam, then back-projected with the UI camera, so a point seen by a 3D
        // camera lands in anchor space.
        return cam != null ? convPosUnityScreenToNGUIScreen(convPos3DToUnityScreen(cam, pos)) : pos;
    }

	/// <summary>
	/// ワールド座標からRoot2D基準のアンカー座標への変換処理.
	/// </summary>
	/// <param name="pos">変換する座標.</param>
	/// <param name="anchor">Root2Dのアンカー位置.</param>
	/// <returns>変換後の座標.</returns>
    public static Vector3 convPos3DToRoot2DAnchor(Vector3 pos, global::Global.ANCHOR anchor = global::Global.ANCHOR.LT)
    {
		GameObject anchor_obj = getAnchor(anchor);
        // InverseTransformPoint undoes the anchor's position, rotation and scale; a missing anchor
        // leaves pos unchanged.
        return anchor_obj != null ? anchor_obj.transform.InverseTransformPoint(pos) : pos;
    }

    /// <summary>
    /// NGUIの画面座標からUnityの画面座標へ変換を行う.
    /// </summary>
    /// <param name="pos">NGUIの画面座標.</param>
    /// <param name="anchor">アンカー位置.</param>
    public static Vector3 convNGUIScreenToUnityScreen(Vector3 pos, global::Global.ANCHOR anchor = global::Global.ANCHOR.LT)
    {
        GameObject anchor_obj = getAnchor(anchor);
        if (anchor_obj == null) return pos;

        // A temporary child lets the anchor's full transform carry pos into world space; its local
        // scale is one so the object adds no scaling of its own.
        GameObject tmp_obj = new GameObject();
        tmp_obj.transform.parent = anchor_obj.transform;
        tmp_obj.transform.localScale = Vector3.one;
        tmp_obj.transform.localPosition = pos;

        // The world position is correct right away because Transform updates immediately when the
        // parent and local position are set.
        pos = convPos3DToUnityScreen(getUICamera(), tmp_obj.transform.position);

        // Destroy is deferred to the end of the frame, so each call leaves one extra object in the
        // hierarchy until then.
        GameObject.Destroy(tmp_obj);

        return pos;
    }

    #endregion
	#region Convert String.

	/// <summary>
	/// 秒をフォーマットに合わせて変換.
	/// </summary>
	/// <param name="t">秒.</param>
	/// <param name="d">日付.</param>
	/// <param name="h">時間.</param>
	/// <param name="m">分.</param>
	/// <param name="s">秒.</param>
	public static string convIntToTime(int t, bool d, bool h, bool m, bool s)
	{
		// Each enabled unit prints t divided by its size. The remainder is only taken when a
		// smaller unit follows, so the largest shown unit is unbounded. Example t=90061 with all
		// flags gives "1 01:01:01", while h and m alone give "25:01". Days are unpadded; the other
		// units use two digits.
		string time = string.Empty;
		if(d)
		{
			time += (t / DAY).ToString("D");
			if(h || m || s)
			{
				time += " ";
				t %= DAY;
			}
		}
		if(h)
		{
			time += (t / HOUR).ToString("D2");
			if(m || s)
			{
				time += ":";
				t %= HOUR;
			}
		}
		if(m)
		{
			time += (t / MINUTE).ToString("D2");
			if(s)
			{
				time += ":";
				t %= MINUTE;
			}
		}
		if(s)
		{
			time += (t / SECOND).ToString("D2");
		}
		
		return time;
	}

	/// <summary>
	/// UNIX時間をフォーマットに合わせて変換.
	/// </summary>
	/// <param name="t">UNIX時間.</param>
	/// <param name="y">年.</param>
	/// <param name="d">月/日.</param>
	/// <param name="h">時間.</param>
	/// <param name="m">分.</param>
	/// <param name="s">秒.</param>
	/// <returns>変換した文字列.</returns>
	public static string convIntToDate(int t, bool y, bool d, bool h, bool m, bool s)
	{
		string date = string.Empty;
		// t is read as UNIX seconds since 1970-01-01 UTC.
		System.DateTime current = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
		// All fields below are read from this UTC value, so output is UTC, not device time.
		// Example t=3600 with y, d, h, m gives "1970/01/01 01:00"; the year is followed by "/"
		// when the date is shown, or by a space when only time follows.
		current = current.AddSeconds(t);
		
		if(y)
		{
			date += current.Year.ToString("D");
			if(d)
			{
				date += "/";
			}
			else if(h || m || s)
			{
				date += " ";
			}
		}
		if(d)
		{
			date += current.Month.ToString("D2");
			date += "/";
			date += current.Day.ToString("D2");
			if(h || m || s)
			{
				date += " ";
			}
		}
		if(h)
		{
			date += current.Hour.ToString("D2");
			if(m || s)
			{
				date += ":";
			}
		}
		if(m)
		{
			date += current.Minute.ToString("D2");
			if(s)
			{
				date += ":";
			}
		}
		if(s)
		{
			date += current.Second.ToString("D2");
		}

		return date;
	}

    #endregion
	#region Split String.

    public class UnixTime
    {
        /// <summary>
        /// ToUnixTime converts to UTC first, treating Local and Unspecified kinds as local time;
        /// the cast drops fractional seconds. FromUnixTime returns a UTC DateTime.
        /// </summary>
        public static readonly System.DateTime UnixEpoch = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

        public static long ToUnixTime(System.DateTime dateTime)
        {
            dateTime = dateTime.ToUniversalTime();
            return (long)(dateTime.Subtract(UnixEpoch)).TotalSeconds;
        }

        public static System.DateTime FromUnixTime(long unixTime)
        {
            return UnixEpoch.AddSeconds(unixTime);
        }
    }

	/// <summary>
	/// 文字列を指定した文字列の場所以外で指定した文字列で区切る.
	/// </summary>
	/// <param name="str">区切る文字列.</param>
	/// <param name="separator">区切り文字.</param>
	/// <param name="close">区切りに含まないように始めと終わりをさせる文字.</param>
	/// <returns>区切った文字列.</returns>
	public static string[] splitString(string str, char separator, char close)
	{
		// Each close character flips the quoted state and stays in the piece, and separators
		// inside are kept. Example "a,'b,c',d" with ',' and '\'' gives ["a", "'b,c'", "d"]. An
		// empty string gives one empty element, a trailing separator a trailing empty element, and
		// an unmatched close keeps the rest in the last piece.
		string sp;
		List<string> split = new List<string>();
		bool is_close = false;
		sp = string.Empty;
		
		for(int i=0;i<str.Length;i++)
		{
			if(str[i]==close) is_close = !is_close;
			
			if(!is_close && str[i]==separator)
			{
				split.Add(sp);
				sp = string.Empty;
			}
			else
			{
				sp += str[i];
			}
		}
		
		split.Add(sp);
		return split.ToArray();
	}

	/// <summary>
	/// 文字列を指定した文字列の場所以外で指定した文字列で区切る.
	/// </summary>
	/// <param name="str">区切る文字列.</param>
	/// <param name="separator">区切り文字.</param>
	/// <param name="close_s">区切りに含まないように始めと終わりをさせる文字(何種類でも).</param>
	/// <param name="close_e">区切りに含まないように始めと終わりをさせる文字(何種類でも).</param>
	/// <returns>区切った文字列.</returns>
	public static string[] splitString(string str, char separator, string close_s, string close_e)
	{
		// close_s[j] pairs with close_e[j]; if the lengths differ, an empty array is returned.
		if(close_s.Length != close_e.Length) return new string[]{};
		
		string sp;
		List<string> split = new List<string>();
		int[] close_cnt = new int[close_s.Length];
		for(int i=0;i<close_cnt.Length;i++) close_cnt[i] = 0;
		sp = string.Empty;
		
		for(int i=0;i<str.Length;i++)
		{
			int tmp = 0;
			for(int j=0;j<close_s.Length;j++)
			{
				// 始めと終わりが同じ文字なら、始まった回数に続かなければカウントアップだけする(文字列中の""など)
				if(close_s[j]!=close_e[j])
				{
					if(str[i]==close_s[j]) ++close_cnt[j];
					if(str[i]==close_e[j]) --close_cnt[j];
				}
				else if(close_cnt[j]==0)
				{
					if(str[i]==close_s[j]) ++close_cnt[j];
				}
				else
				{
					if(str[i]==close_e[j]) --close_cnt[j];
				}
			}
			
			// A separator splits only when all counters sum to zero. Example "a,(b,c),\"d,e\""
			// with close_s "(\"" and close_e ")\"" gives ["a", "(b,c)", "\"d,e\""].
			for(int j=0;j<close_cnt.Length;j++) tmp += close_cnt[j];
			
			if(tmp==0 && str[i]==separator)
			{
				split.Add(sp);
				sp = string.Empty;
			}
			else
			{
				sp += str[i];
			}
		}
		
		split.Add(sp);
		
		return split.ToArray();
    }

    #endregion

    #region Other Method.

    public static bool checkInBoxColliderToNGUIScreen(BoxCollider collider, Vector3 pos)
    {
        // The collider's center is in left-top-anchor space and is compared with pos in that
        // space. The test uses half the size on each side of the center; the collider's center
        // offset and scale are ignored.
        Vector3 c_pos = convPos3DToRoot2DAnchor(collider.transform.position);
        Vector3 c_size = collider.size * 0.5f;

        // Bounds are inclusive. A center of (100,-50) with size (40,20) covers x 80..120 and y
        // -60..-40, so (120,-40) counts as inside.
        if (c_pos.x - c_size.x <= pos.x && pos.x <= c_pos.x + c_size.x
          && c_pos.y - c_size.y <= pos.y && pos.y <= c_pos.y + c_size.y)
            return true;
        return false;
    }

    #endregion

    #region convert & Parse method.


	public static uint convValuesToFlags(params object[] values)
	{
		uint flags = 0;
		for(int i = 0; i < values.Length; ++i)
		{
			// Each argument is unboxed to int, so it must be a boxed int or an int-based enum or
			// the cast throws. Example (0,3) gives 0b1001 = 9.
			flags |= 0x00000001u << ((int)values[i]);
		}
		return flags;
	}

	public static void setFlags(ref uint o, uint flags, uint mask)
	{
		// Bits outside mask keep their value. Example o=0b1111, flags=0b0001, mask=0b0011 gives
		// 0b1101.
		o &= ~mask;
		o |= flags & mask;
	}

	public static bool bit_and(int flags,int pos)
	{
		bool ret = false;

		// Tests the single bit at pos, e.g. flags 5 and pos 2 give true.
		if ((flags & (1 << pos )) != 0)
		{
			ret = true;
		}
		return ret;
	}

	public static int parseInt(out int o, string s, int def = 0)
	{
		try
		{
			// Returns 0 with the parsed value, or -1 with def on failure. Parsing uses the current
			// culture, e.g. "12x" throws FormatException and gives def.
			o = int.Parse(s);
			return 0;
		}
		catch(System.NullReferenceException)
		{}
		catch(System.ArgumentNullException)
		{}
		catch(System.FormatException)
		{}
		catch(System.OverflowException)
		{}

		o = def;
		return -1;
	}

	public static int parseInt(string s, int def = 0)
	{
		int o;
		// The status is dropped, so a failed parse and a parsed value equal to def look the same.
		parseInt(out o, s, def);
		return o;
	}

	public static int parseUInt(out uint o, string s, uint def = 0)
	{
		try
		{
			// A negative string such as "-1" throws OverflowException here, so it yields def and
			// -1.
			o = uint.Parse(s);
			return 0;
		}
		catch(System.NullReferenceException)
		{}
		catch(System.ArgumentNullException)
		{}
		catch(System.FormatException)
		{}
		catch(System.OverflowException)
		{}
		
		o = def;
		return -1;
	}

	public static uint parseUInt(string s, uint def = 0)
	{
		uint o;
		parseUInt(out o, s, def);
		return o;
	}

	public static int parseLong(out long o, string s, long def = 0)
	{
		try
		{
			// Same contract as parseInt: 0 with the value, or -1 with def.
			o = long.Parse(s);
			return 0;
		}
		catch(System.NullReferenceException)
		{}
		catch(System.ArgumentNullException)
		{}
		catch(System.FormatException)
		{}
		catch(System.OverflowException)
		{}
		
		o = def;
		return -1;
	}

	public static long parseLong(string s, long def = 0)
	{
		long o;
		parseLong(out o, s, def);
		return o;
	}

	public static int parseFloat(out float o, string s, float def = 0)
	{
		try
		{
			// Data text uses a decimal point whatever the device locale.
			o = float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
			// Same status contract as the other parsers: 0 on success, -1 with def otherwise.
			return 0;
		}
		catch(System.NullReferenceException)
		{}
		catch(System.ArgumentNullException)
		{}
		catch(System.FormatException)
		{}
		catch(System.OverflowException)
		{}
		
		o = def;
		return -1;
	}

	public static float parseFloat(string s, float def = 0)
	{
		float o;
		parseFloat(out o, s, def);
		return o;
	}

	public static object parseEnum(System.Type type, string s, string def = null)
	{
		object o = null;
		try
		{
			// Enum.Parse is case-sensitive and also accepts numeric strings. If s fails, def is
			// tried, and null is returned when both fail, as it is when def is left null.
			o = System.Enum.Parse(type, s);
			return o;
		}
		catch(System.NullReferenceException)
		{}
		catch(System.ArgumentNullException)
		{}
		catch(System.ArgumentException)
		{}
		
		try
		{
			o = System.Enum.Parse(type, def);
			return o;
		}
		catch(System.NullReferenceException)
		{}
		catch(System.ArgumentNullException)
		{}
		catch(System.ArgumentException)
		{}

		o = null;
		return o;
	}

	public static int parseEnum2Int(System.Type type, string s, int def = 0)
	{
		// No def is passed, so only s is tried; the (int) unbox needs an int-based enum.
		object o = parseEnum(type, s);
		return o != null ? (int)o : def;
	}
	#endregion


    /// <summary>
    /// システムメモリ残量を問い合わせる
    /// </summary>
    /// <returns>true:重大 false:普通</returns>
    public static bool CheckSystemMemoryLow()
    {
        return false;
    }

	private static void _calcScreen()
    {
        // The flag is set before the conversion, so a result worked out while the UI camera or
        // anchor is missing stays cached until calcScreen is called.
        if (m_calced_screen) { return; }

        m_calced_screen = true;
        m_screen_w = Screen.width;
        m_screen_h = Screen.height;
        m_screen_wh = m_screen_w * 0.5f;
        m_screen_hh = m_screen_h * 0.5f;

        // Unity screen space starts at the bottom-left, so (width,0) is the bottom-right corner;
        // in left-top anchor space its x is the UI width and its y is negated to give the height.
        // Without a UI camera p equals the input, so the UI width equals Screen.width and the
        // height comes out zero.
        Vector3 p = convPosUnityScreenToNGUIScreen(new Vector3(m_screen_w, 0, 0));
        m_uiscreen_w = p.x;
        m_uiscreen_h = -p.y;
        m_uiscreen_wh = m_uiscreen_w * 0.5f;
        m_uiscreen_hh = m_uiscreen_h * 0.5f;
    }

    #region Achieve.

    public static string getLevelAchieveId(int now_lv, int old_lv)
    {
        // && binds tighter than ||, matching the bracketed checks below. Thresholds are checked
        // from lowest up and the first match returns: a level equal to one or a jump strictly
        // across it. The level-5 branch returns empty and ends the chain; e.g. old 8, now 35
        // returns the level-10 ID, and 30 is not reported.
        if (now_lv == (int)LEVEL.STANDARD_5 || old_lv < (int)LEVEL.STANDARD_5 && now_lv > (int)LEVEL.STANDARD_5)
        {
            return string.Empty;
        }
        else if (now_lv == (int)LEVEL.STANDARD_10 || (old_lv < (int)LEVEL.STANDARD_10 && now_lv > (int)LEVEL.STANDARD_10))
        {
            return "CgkImbKhl_IeEAIQAA";
        }
        else if (now_lv == (int)LEVEL.STANDARD_30 || (old_lv < (int)LEVEL.STANDARD_30 && now_lv > (int)LEVEL.STANDARD_30))
        {
            return "CgkImbKhl_IeEAIQAQ";
        }
        else if (now_lv == (int)LEVEL.STANDARD_50 || (old_lv < (int)LEVEL.STANDARD_50 && now_lv > (int)LEVEL.STANDARD_50))
        {
            return "CgkImbKhl_IeEAIQAg";
        }
        else if (now_lv == (int)LEVEL.STANDARD_70 || (old_lv < (int)LEVEL.STANDARD_70 && now_lv > (int)LEVEL.STANDARD_70))
        {
            return "CgkImbKhl_IeEAIQBA";
        }
        else if (now_lv == (int)LEVEL.STANDARD_90 || (old_lv < (int)LEVEL.STANDARD_90 && now_lv > (int)LEVEL.STANDARD_90))
        {
            return "CgkImbKhl_IeEAIQAw";
        }
        else if (now_lv == (int)LEVEL.STANDARD_100 || (old_lv < (int)LEVEL.STANDARD_100 && now_lv > (int)LEVEL.STANDARD_100))
        {
            return "CgkImbKhl_IeEAIQBQ";
        }

        return string.Empty;
    }

    public static string getStoryAchieveId(int value)
    {
        // Exact matches only; any other value returns an empty string.
        switch (value)
        {
            case 10101: return "CgkImbKhl_IeEAIQBg";
            case 10105: return "CgkImbKhl_IeEAIQBw";
            case 10201: return "CgkImbKhl_IeEAIQCA";
            case 10205: return "CgkImbKhl_IeEAIQCQ";
            case 10301: return "CgkImbKhl_IeEAIQCg";
            case 10307: return "CgkImbKhl_IeEAIQCw";
            case 10408: return "CgkImbKhl_IeEAIQDA";
        }

        return string.Empty;
    }

    public static string getBattleAchieveId(int value)
    {
        // Exact matches only; any other value returns an empty string.
        switch (value)
        {
            case 10000103: return "CgkImbKhl_IeEAIQDQ";
            case 10000403: return "CgkImbKhl_IeEAIQDg";
            case 10000803: return "CgkImbKhl_IeEAIQDw";
            case 10001003: return "CgkImbKhl_IeEAIQEA";
            case 10001203: return "CgkImbKhl_IeEAIQEQ";
            case 10001403: return "CgkImbKhl_IeEAIQEg";
            case 10001603: return "CgkImbKhl_IeEAIQEw";
            case 10001801: return "CgkImbKhl_IeEAIQFQ";
        }

        return string.Empty;
    }

    #endregion

    #region AdBrix

    public static string getAdbrixCode(int now_lv, int old_lv)
    {
        // Same pattern as getLevelAchieveId: the lowest threshold hit wins. Example old 1, now 20
        // gives "level_3"; old 14, now 15 gives "level_15".
        if (now_lv == (int)LEVEL.STANDARD_3 || (old_lv < (int)LEVEL.STANDARD_3 && now_lv > (int)LEVEL.STANDARD_3))
        {
            return "level_3";
        }
        else if (now_lv == (int)LEVEL.STANDARD_15 || (old_lv < (int)LEVEL.STANDARD_15 && now_lv > (int)LEVEL.STANDARD_15))
        {
            return "level_15";
        }
        else if (now_lv == (int)LEVEL.STANDARD_30 || (old_lv < (int)LEVEL.STANDARD_30 && now_lv > (int)LEVEL.STANDARD_30))
        {
            return "level_30";
        }
        else if (now_lv == (int)LEVEL.STANDARD_50 || (old_lv < (int)LEVEL.STANDARD_50 && now_lv > (int)LEVEL.STANDARD_50))
        {
            return "level_50";
        }
        else if (now_lv == (int)LEVEL.STANDARD_75 || (old_lv < (int)LEVEL.STANDARD_75 && now_lv > (int)LEVEL.STANDARD_75))
        {
            return "level_75";
        }
        else if (now_lv == (int)LEVEL.STANDARD_100 || (old_lv < (int)LEVEL.STANDARD_100 && now_lv > (int)LEVEL.STANDARD_100))
        {
            return "level_100";
        }
        return string.Empty;
    }

    #endregion
    #region Logout

    public static void Logout()
    {
        // Sets the next scene to ID 0 before clearing popups, store session, login state and saved
        // login settings.
        TSingleton<scene.SimpleSceneMgr>.Instance.setNextSceneID(0, 0, 0L, scene.SimpleSceneMgr.RENDITION.DEFAULT);

        // Clears popup kinds 0 and 1, cast to PopupUIMgr.KIND.
        for (int kind = 0; kind < 2; kind++)
        {
            TSingleton<PopupUIMgr>.Instance.clear((PopupUIMgr.KIND)kind);
        }

        // The store manager may not be registered, so the session is ended only when an instance
        // exists.
        if (ServiceLocator<StoreMgr>.getInstance != null)
        {
            ServiceLocator<StoreMgr>.getInstance.SessionOut();
        }

        // Reset here so the value saved to PlayerPrefs below is 0.
        TSingleton<GlobalData>.Instance.Utype = 0;

        TSingleton<GlobalData>.Instance.ST = string.Empty;
        TSingleton<GlobalData>.Instance.ET = string.Empty;
        TSingleton<GlobalData>.Instance.isFenvirioLogin = false;
        TSingleton<GlobalData>.Instance.isFenvirioLoginFail = false;
        TSingleton<GlobalData>.Instance.isShowLoginUI = true;

        // Signs out of Play Games and then the platform SDK after local state is cleared.
        GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
        Fenvirio.FenvirioSDK.Auth.logout();

        PlayerPrefs.SetInt("fenvirio_utype", TSingleton<GlobalData>.Instance.Utype);
        // Turns auto-login off; Save writes PlayerPrefs to disk now rather than waiting for a
        // later flush.
        PlayerPrefs.SetInt("fenvirio_auto_login", 0);
        PlayerPrefs.Save();
    }

    #endregion

    #endregion
}
