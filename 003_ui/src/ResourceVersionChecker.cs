/*
 * Decides whether resources need updating, in two stages. checkResourceImpl downloads the patch
 * info file into memory through DownloadMgr, and OnLoadNewPatchInfoFile compares it using
 * CPKVersionChecker. Then, if the download_patch setting is on, checkResource initializes the
 * Loader and requests all patches, treating any issued request as an update. The pending callback
 * lives in a single field, so a second check started before the first finishes replaces the first
 * one's callback.
 */
using System;
using System.IO;


/// <summary>
/// バージョンチェッカー.
/// </summary>
public class ResourceVersionChecker : TSingleton<ResourceVersionChecker>
{
    private Action<bool> m_update_check_end_callback = null;

    /// <summary>
    /// リソースチェック.
    /// </summary>
    /// <param name="on_check_end_callback"></param>
    public void checkResource(Action<bool> on_check_end_callback)
    {
        checkResourceImpl((is_update) =>
        {
            if (TSingleton<SettingsMgr>.Instance.settings.download_patch)
            {
                Loader loader = ServiceLocator<Loader>.Instance;
                loader.initialize();
                loader.refleshDwondloadState();
                loader.download_Patch(Loader.PATCH_NUMBER.ALL, (int request_ct) =>
                {
                    // A request count above zero forces true, while zero keeps the result of the
                    // version comparison.
                    if(request_ct > 0) is_update = true;
                    if (on_check_end_callback != null) on_check_end_callback(is_update);
                });
            }
            else
            {
                if (on_check_end_callback != null) on_check_end_callback(is_update);
            }
        });
    }

    private void checkResourceImpl(Action<bool> on_check_end_callback)
    {
        m_update_check_end_callback = on_check_end_callback;

        // 更新情報データをロードする
        {
            DownloadMgr download_mgr = TSingleton<DownloadMgr>.Instance;
            var request = new DownloadMgr.LoadOnMemoryRequest();
            // The patch text is read from the CPK download directory under the file name that
            // CPKVersionChecker defines.
            request.request_path = Path.Combine(CPKAssetbundle.CPKAssetbundleConst.cpk_download_directory, CPKVersionChecker.CPK_PATCH_TEXT_NAME);
            request.load_end_callback = OnLoadNewPatchInfoFile;
            download_mgr.addLoadRequest(request);
        }
        TSingleton<DownloadMgr>.Instance.startRequests();
    }

    /// <summary>
    /// パッチ情報ファイルロード完了.
    /// </summary>
    /// <param name="request"></param>
    private void OnLoadNewPatchInfoFile(DownloadMgr.LoadOnMemoryRequest request)
    {
        string new_patch_text = request.GetStringData();
        CPKVersionChecker checker = new CPKVersionChecker();
        checker.initialize();
        if (m_update_check_end_callback != null)
        {
            m_update_check_end_callback(checker.IsExistsUpdateFile(new_patch_text));
        }
        // Cleared after use, so a repeated load-end callback reports nothing.
        m_update_check_end_callback = null;
    }
}
