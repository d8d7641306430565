/*
 * Keeps per-scene lists of asset paths read from CSV tables and a separate queue of single-file
 * requests, and hands both to the Loader service for async loading. loadData issues one async read
 * per SCENE_ID name and counts the replies down in m_load_cnt. is_initialized and is_loading are
 * derived from that counter, so preloadSceneAssets works only after every reply has arrived.
 * request and preload form the second path: request queues one file per path, and preload drains
 * the queue into loader calls. clear sets the counter back to -1, which marks the manager as
 * uninitialized.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PreloadAssetsMgr : TSingleton<PreloadAssetsMgr>
{
    private static readonly string SCENEPRELOADASSETS_FILE_HEAD_PATH = "scene_asset_table/";

    private class PreLoadAssetsData
    {
        public scene.SCENE_ID scene_id = scene.SCENE_ID.SCENE_NULL;
        public List<string> path_list = new List<string>();
    }

    public class PreLoadData
    {
        public AssetBundleDef.RESOURCE_TYPE res_type;
        public string path = string.Empty;
        public Loader.onComplete comp_func;
    }

    private List<PreLoadAssetsData> m_data_list = new List<PreLoadAssetsData>();
    private List<PreLoadData> m_preload_list = new List<PreLoadData>();
    /// <summary>
    /// -1 means no tables have been requested, and a positive value is the number of table reads
    /// still pending. 0 means every reply has arrived.
    /// </summary>
    private int m_load_cnt = -1;

    // scene Preload系
    public event System.Action<scene.SCENE_ID> notify_preload;

    public bool is_initialized { get { return (m_load_cnt != -1); } }
    public bool is_loading { get { return (m_load_cnt > 0); } }

    /// <summary> 初期化処理 </summary>
    public bool initialize()
    {
        //----  リソースロードからの初期化   ----
        if (is_loading) 
        {
            // Returns without reloading while table reads are still pending.
            return true;
        }

        loadData();

        return true;
    }

    /// <summary> 解放処理 </summary>
    public void release()
    {
        clear();

        TSingleton<PreloadAssetsMgr>.delete();
    }

    /// <summary> クリア </summary>
    public void clear()
    {
        m_data_list.Clear();
        m_preload_list.Clear();
        m_load_cnt = -1;
    }

    public void request(AssetBundleDef.RESOURCE_TYPE res_type, string path, Loader.onComplete comp_func)
    {
        // An earlier entry with an equal path is dropped, so the latest type and callback win and
        // each path is queued once.
        var old_data = m_preload_list.FirstOrDefault(_data => _data.path.CompareTo(path) == 0);
        if (old_data != null)
        {
            m_preload_list.Remove(old_data);
        }

        m_preload_list.Add(new PreLoadData { res_type = res_type, path = path, comp_func = comp_func });
    }

    /// <summary> Sceneで必要な素材のアセット化をリクエストする </summary>
    public bool preloadSceneAssets(scene.SCENE_ID scene_id)
    {
        // The event fires before any check, so listeners hear about every call, including
        // SCENE_NULL and calls made before loading has finished.
        if (notify_preload != null)
        {
            notify_preload(scene_id);
        }

        if (scene_id == scene.SCENE_ID.SCENE_NULL)
        {
            return false;
        }
        if (is_initialized == false || is_loading == true)
        {
            // 未初期化か、初期化中
            return false;
        }

        // Sceneに対応したデータがあるか調べる
        PreLoadAssetsData data = m_data_list.FirstOrDefault(_data => _data.scene_id == scene_id);
        if (data == null)
        {
            // 見つからなかった
            return false;
        }

        // ロード開始
        Loader loader = ServiceLocator<Loader>.getInstance;
        // A scene whose table had no LoadInfo rows still returns true, but no load is started.
        if ((loader != null) && (data.path_list.Count > 0))
        {
            loader.getFilesAsync(data.path_list.ToArray());
        }

        return true;
    }

    public bool preload()
    {
        if (!is_initialized)
        {
            return false;
        }

        Loader loader = ServiceLocator<Loader>.getInstance;
        if (loader != null)
        {
            // Takes entries from the front, so the loader gets them in the order they were queued.
            // If no Loader is registered, the queue is left as it is.
            while (m_preload_list.Count > 0)
            {
                var data = m_preload_list[0];
                loader.getFileAsync(data.res_type, data.path, data.path, data.comp_func);
                m_preload_list.RemoveAt(0);
            }
        }

        return true;
    }

    /// <summary> Sceneで必要な素材のロード情報ファイルロード開始 </summary>
    private void loadData()
    {
        // データクリア
        clear();

        string[] scene_name_list = System.Enum.GetNames(typeof(scene.SCENE_ID));
        // For example, with five SCENE_ID names the counter starts at 5 and reaches 0 after five
        // callbacks. A missing file also counts as a reply.
        m_load_cnt = scene_name_list.Length;
        for (int scene_idx = 0; scene_idx < scene_name_list.Length; ++scene_idx)
        {
            string file_name = SCENEPRELOADASSETS_FILE_HEAD_PATH + scene_name_list[scene_idx];
            ServiceLocator<Loader>.Instance.getFileAsync(
                AssetBundleDef.RESOURCE_TYPE.Other,
                file_name,
                file_name,
                (UnityEngine.Object text_obj, string path) =>
                {
                    TextAsset text_file = text_obj as TextAsset;
                    // 読み込んだ（数を減らしたこタイミング、データの有無は別で
                    --m_load_cnt;
                    if (text_file == null)
                    {
                        // ファイルがなかった
                        return;
                    }

                    Dbg.Log("found ScenePreLoadAssets data!! file_name=" + file_name);

                    // データ登録用の器を作る
                    PreLoadAssetsData data = new PreLoadAssetsData();

                    // csv取得
                    CSV csv = new CSV();
                    csv.setData(text_file.text, ',');
                    while (!csv.isLineEnd())
                    {
                        string top_string = csv.popString(string.Empty);   // 行の先頭文字

                        // 空文や#で始まる文字列なら読み飛ばす
                        if (top_string.CompareTo(string.Empty) == 0 || top_string[0] == '#')
                        {
                            // 次の行へ
                            csv.nextLine();
                            continue;
                        }

                        switch (top_string)
                        {
                            case "Scene":   // 行の先頭文字がSceneなら、Sceneの定義
                                {
                                    // A later Scene row overwrites an earlier one. A table with no
                                    // Scene row keeps SCENE_NULL, which preloadSceneAssets rejects
                                    // before searching, so that table is never used.
                                    data.scene_id = (scene.SCENE_ID)Global.parseEnum(typeof(scene.SCENE_ID), csv.popString(string.Empty));
                                }
                                break;
                            case "LoadInfo":    // 行の先頭文字がLoadInfoなら、ロード情報ファイルパスの定義
                                {
                                    // Each LoadInfo row adds its second column as one path, and
                                    // duplicate paths are kept.
                                    data.path_list.Add(csv.popString(string.Empty));
                                }
                                break;
                        }

                        // 次の行へ
                        csv.nextLine();
                    }

                    // Sceneに対し必要な素材のパスリストを管理するリストに、今回読み込んだ情報を追加
                    m_data_list.Add(data);
                }
            );
        }
    }

}
