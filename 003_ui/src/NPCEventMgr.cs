/*
 * Plays scripted NPC events. initialize starts an asynchronous load of the event table in
 * npcevent/npcevent.csv. play with an event type finds the first table row whose type and
 * parameters match, then plays that row's id. play with an id creates a scriptor for the six-digit
 * script name, loads it, covers the screen and starts loading that event's talk lines for
 * getTalkCsvData. update must be called repeatedly: it removes the screen cover once the script is
 * ready and ends the event when the scriptor finishes. Only one event runs at a time, and a
 * non-null m_scriptor means one is active.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NPCEventMgr : TSingleton<NPCEventMgr>
{
    /// <summary>
    /// One event table row. param_list holds boxed, type-specific values in column order; for
    /// STORYBATTLE these are story id, is_main and chapter as ints, then the direction step parsed
    /// as an enum.
    /// </summary>
    private class EventCsvData
    {
        public int id;
        public EVENT_TYPE type;
        public List<object> param_list = new List<object>();
    }
    /// <summary>
    /// One talk line: its id, character and face ids, and the message after StrTable.convTag.
    /// </summary>
    public class TalkCsvData
    {
        public int id;
        public int chr_id;
        public int face_id;
        public string msg = string.Empty;
    }

    public enum EVENT_TYPE
    {
        STORYBATTLE,
    }
    /// <summary>
    /// INIT means the screen cover is up and waiting for the script to be ready. NONE covers every
    /// other case.
    /// </summary>
    private enum STATE
    {
        NONE,
        INIT,
    }

    // csv
    private List<EventCsvData> m_eventdata_list = new List<EventCsvData>();
    private List<TalkCsvData> m_talkdata_list = new List<TalkCsvData>();

    // イベント
    private NPCEventScriptor m_scriptor;
    private STATE m_state;
    

    // 定数
    private static readonly string SCRIPT_FILE_PATH_FMT = "script/npcevent/";
    /// <summary>
    /// Zero-pads the event id to six digits, so event 42 loads script/npcevent/000042 and talk file
    /// npcevent/000042.csv.
    /// </summary>
    private static readonly string SCRIPT_FILE_NAME_FMT = "{0:d6}";

    private static readonly string CSV_FILE_PATH_FMT = "npcevent/";
    private static readonly string CSV_FILE_NAME_FMT = "npcevent.csv";

    private static readonly string TALK_CSV_FILE_NAME_FMT = "{0:d6}.csv";



    //==========================================
    //==========================================
    // Basic

    public bool initialize()
    {
        // A true result only means the table load has started. Until its callback runs, play by
        // event type finds no rows and returns null.
        clear();

        bool ret_flag = loadCsvData(); // まだバックグラウンドで読み込まれる
        if (ret_flag == false)
        {
            return false;
        }

        return true;
    }

    public void release()
    {
        // Clears the table and any running event, then deletes the singleton instance.
        clear();

        TSingleton<NPCEventMgr>.delete();
    }

    public void clear()
    {
        m_eventdata_list.Clear();
        clearEvent();
    }

    /// <summary>
    /// Ends the running scriptor and drops the talk lines, but keeps the event table.
    /// </summary>
    public void clearEvent()
    {
        if (m_scriptor != null)
        {
            m_scriptor.end();
            m_scriptor = null;
        }

        m_state = STATE.NONE;

        m_talkdata_list.Clear();
    }

    public void update()
    {
        // 何も処理しないなら抜ける
        if (m_scriptor == null)
        {
            return;
        }

        // 終了
        if ((m_scriptor.isWaitAsyncLoad() == false && m_scriptor.isValid() == false)
            || m_scriptor.isEnd() != false)
        {
            clearEvent();
            return;
        }

        // 中で何か処理している。
        switch (m_state)
        {
            case STATE.INIT:
                {
                    // loadTalkCsvData pauses the scriptor until the talk file callback runs, so
                    // the cover stays up until both the script and the talk lines have been
                    // handled.
                    if (m_scriptor.isWaitAsyncLoad() == false && (m_scriptor.isPause()== false))
                    {
                        // バトル開始用フィルタを削除
                        TSingleton<ScreenEffectMgr>.getInstance.deleteWall();
                        m_state = STATE.NONE;
                    }
                }
                break;
        }
    }
    
    //==========================================
    //==========================================
    // Event

    // イベント再生
    public Scriptor play(int event_id)
    {
        // While another event is active the call returns null; there is no queue.
        if (isEvent() != false)
        {
            return null;
        }

        // シナリオ
        string script_path = SCRIPT_FILE_PATH_FMT;
        string script = string.Format(SCRIPT_FILE_NAME_FMT, event_id);

        // シナリオ作成
        m_scriptor = TSingleton<ScriptorMgr>.getInstance.createScriptor<NPCEventScriptor>(script);
        // On success the state becomes INIT and the scriptor is returned. On failure the scriptor
        // is removed through ScriptorMgr and the manager goes back to idle.
        if (m_scriptor.loadCSV(script_path + script) != false)
        {
            // 画面消去用に黒塗り
            m_state = STATE.INIT;
            TSingleton<ScreenEffectMgr>.getInstance.wall();
            loadTalkCsvData(event_id, m_scriptor);
            return m_scriptor;
        }

        // 失敗したので強制削除
        TSingleton<ScriptorMgr>.getInstance.removeScriptor(m_scriptor);
        m_scriptor = null;
        m_state = STATE.NONE;
        
        m_talkdata_list.Clear();
        
        return null;
    }

    // イベント再生
    public Scriptor play(EVENT_TYPE event_type, params object[] args)
    {
        if (isEvent() != false)
        {
            return null;
        }

        // Rows are scanned in file order. For STORYBATTLE the caller must pass four arguments in
        // this order: story id (int), is_main (bool), chapter (int) and step (castable to int); a
        // wrong type makes the unboxing cast throw. The first matching row is played even if that
        // play fails, and no later row is tried.
        for (int i = 0; i < m_eventdata_list.Count; ++i)
        {
            EventCsvData data = m_eventdata_list[i];
            if (data.type != event_type)
            {
                continue;
            }

            bool match_flag = false;
            switch (data.type)
            {
                case EVENT_TYPE.STORYBATTLE:
                    {
                        // ストーリーバトル
                        if ((int)args[0] != (int)data.param_list[0])
                        {
                            continue;
                        }
                        // The table stores is_main as a number, so a nonzero column matches true
                        // and 0 matches false.
                        if ((bool)args[1] != (((int)data.param_list[1] == 0)? false : true))
                        {
                            continue;
                        }
                        if ((int)args[2] != (int)data.param_list[2])
                        {
                            continue;
                        }
                        if ((int)args[3] != (int)data.param_list[3])
                        {
                            continue;
                        }
                    }
                    break;
            }

            // イベント再生
            return play(data.id);
        }

        // Reached only when no row of the requested type matches.
        return null;
    }
    
    public TalkCsvData getTalkCsvData(int talk_id)
    {
        // Returns null for an unknown id, or while the talk file is still loading.
        return m_talkdata_list.FirstOrDefault(data => (data.id == talk_id));
    }

    //==========================================
    //==========================================
    // private

    public bool isEvent()
    {
        return (m_scriptor != null) ? true : false;
    }
    
    // csvデータ読み込み
    private bool loadCsvData()
    {
        // Each line's first column is the id. Lines with an empty first column or one starting
        // with '#' are skipped, and nextLine runs for every line either way. A missing file leaves
        // the table empty, and true is still returned.
        m_eventdata_list.Clear();

        string csv_path = CSV_FILE_PATH_FMT;
        string csv_name = CSV_FILE_NAME_FMT;

        string csv_fullpath = csv_path + csv_name;
        var csv = new CSV();

        // 読み込み
        ServiceLocator<Loader>.Instance.getFileAsync(
            AssetBundleDef.RESOURCE_TYPE.Other,
            csv_fullpath,
            csv_fullpath,
            (obj, path) =>
            {
                var ta = obj as TextAsset;
                if (ta == null)
                {
                    Dbg.LogWarning("not found csv data!! file_path" + csv_fullpath);
                    return;
                }
                csv.setData(ta.text, ',');

                while (csv.isLineEnd() == false)
                {
                    string buf = csv.popString(string.Empty);
                    // The emptiness check comes first so that buf[0] is never read on an empty
                    // string.
                    if (buf.CompareTo(string.Empty) != 0 && buf[0] != '#')
                    {
                        // データ作成
                        var data = new EventCsvData();
                        data.id = Global.parseInt(buf, 0);
                        data.type = (EVENT_TYPE)Global.parseEnum(typeof(EVENT_TYPE), csv.popString(string.Empty));
                        switch (data.type)
                        {
                            case EVENT_TYPE.STORYBATTLE:
                                {
                                    data.param_list.Add(Global.parseInt(csv.popString(string.Empty), 0));       // story id
                                    data.param_list.Add(Global.parseInt(csv.popString(string.Empty), 0));       // is_main
                                    data.param_list.Add(Global.parseInt(csv.popString(string.Empty), 0));       // chapter
                                    data.param_list.Add(Global.parseEnum(typeof(BattleDirectionBase.STEP), csv.popString(string.Empty)));     // direction step
                                }
                                break;
                        }

                        m_eventdata_list.Add(data);
                    }
                    csv.nextLine();
                }
            }
        );

        return true;
    }

    // csvデータ読み込み
    private bool loadTalkCsvData(int event_id, NPCEventScriptor scriptor)
    {
        if (scriptor == null)
        {
            return false;
        }

        // Earlier talk lines are dropped before the new file arrives, so lookups return null
        // during loading.
        m_talkdata_list.Clear();

        string csv_path = CSV_FILE_PATH_FMT;
        string csv_name = string.Format(TALK_CSV_FILE_NAME_FMT, event_id);

        string csv_fullpath = csv_path + csv_name;
        var csv = new CSV();

        // 一時停止
        scriptor.pause(true);

        // 読み込み
        ServiceLocator<Loader>.Instance.getFileAsync(
            AssetBundleDef.RESOURCE_TYPE.Other,
            csv_fullpath,
            csv_fullpath,
            (obj, path) =>
            {
                var ta = obj as TextAsset;
                // Resumes before the null check, so a missing talk file still lets the script run,
                // with no talk lines.
                scriptor.pause(false);
                if (ta == null)
                {
                    Dbg.LogWarning("not found csv data!! file_path" + csv_fullpath);
                    return;
                }
                csv.setData(ta.text, ',');

                while (csv.isLineEnd() == false)
                {
                    string buf = csv.popString(string.Empty);
                    if (buf.CompareTo(string.Empty) != 0 && buf[0] != '#')
                    {
                        // データ作成
                        var data = new TalkCsvData();
                        data.id = Global.parseInt(buf, 0);
                        // Columns after the id are read in the fixed order character id, face id,
                        // message.
                        data.chr_id = csv.popInt();
                        data.face_id = csv.popInt();
                        data.msg = StrTable.convTag(csv.popString(string.Empty));
                        m_talkdata_list.Add(data);
                    }
                    csv.nextLine();
                }
            }
        );

        // Returns true once the load has started, even though its result arrives later.
        return true;
    }
}
