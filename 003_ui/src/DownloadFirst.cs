/*
 * Shows a download progress panel on this object, plus a button that opens web information. setup
 * runs from Start and finds four children: DlInfo, its Anm_Bar and Label_Text, and Btn. The bar
 * and label lookups may be deferred into AtlasSettings or LabelSettings callbacks. Each frame
 * Update reads request counts from DownloadMgr and, once both the bar and the label are found,
 * scales the bar and writes a percentage and a request count. getProgress decides on every call
 * whether the panel is visible.
 */
using UnityEngine;
using System;
using ui.common;

public class DownloadFirst : INSMonoBehaviour
{
    GameObject download_first = null;
    GameObject dl_info = null;
    Transform progress_bar = null;
    UILabel progress_text = null;
    UIButtonMessage web_btnmsg = null;

    /// <summary>
    /// Platforms on which onInfomationWeb opens the web info page; on any other platform it only
    /// logs an error.
    /// </summary>
    RuntimePlatform[] platform = new RuntimePlatform[]
    {
        RuntimePlatform.Android,
        RuntimePlatform.IPhonePlayer,
        RuntimePlatform.OSXEditor,
        RuntimePlatform.OSXPlayer,
    };

    void Awake()
    {
        if (dl_info != null) dl_info.SetActive(false);
    }

    void Start()
    {
        setup();
    }

    void Update()
    {
        // Nothing is drawn until setup has found both the bar and the label, which can happen
        // frames later when those lookups wait on atlas or label callbacks.
        if (progress_bar != null && progress_text != null)
        {
            var mgr = TSingleton<DownloadMgr>.Instance;
            var loader = ServiceLocator<Loader>.Instance;
            var cntRequest = mgr.total_request_count;
            // The shown count is one past the completed count, so it names the request in
            // progress; with 3 of 10 done the suffix reads 4/10.
            var cnt = mgr.complete_request_count + 1;
            var cntS = cnt <= 0 ? string.Empty : cnt + "/" + cntRequest;

            if (0 == cntRequest)
            {
                dl_info.SetActive(false);
                return;
            }

            // getProgress also switches the panel on or off, and returns 0 whenever it does not
            // show it, which leaves the bar at zero width.
            float progress = this.getProgress();
            if (progress <= 1f)
            {
                // Only the x scale carries progress; at 0.42 the bar is 42 percent wide and the
                // text shows 42.
                progress_bar.localScale = new Vector3(progress, 1f, 1f);
                int percent = (int)(progress * 100);
                if (progress_text != null)
                {
                    progress_text.text = StrTable.format(218, 0, 0) + StrTable.format(218, 0, 1, percent) + "  " + cntS;
                }
            }
            else
            {
                dl_info.SetActive(false);
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public void setup()
    {
        download_first = this.gameObject;
        Transform trans = null;

        // The bar and label live under DlInfo, so without it only the button gets wired.
        trans = download_first.transform.FindChild("DlInfo");
        if (trans != null)
        {
            dl_info = trans.gameObject;
            dl_info.SetActive(false);

            if (progress_bar == null)
            {
                var atlas_setting = download_first.transform.GetComponent<AtlasSettings>();
                if (atlas_setting != null)
                {
                    // The bar lookup and its reset to zero width run only when the atlas callback
                    // fires, so progress_bar stays null until then.
                    atlas_setting.setAtlas(() =>
                    {
                        progress_bar = trans.FindChild("Anm_Bar");
                        progress_bar.transform.localScale = new Vector3(0f, 1f, 1f);
                    });
                }
                else
                {
                    progress_bar = trans.FindChild("Anm_Bar");
                    progress_bar.transform.localScale = new Vector3(0f, 1f, 1f);
                }
            }

            if (progress_text == null)
            {
                var label_setting = download_first.GetComponent<LabelSettings>();

                if (label_setting != null)
                {
                    label_setting.setLabel(() =>
                    {
                        setProgressLabel(trans);
                    });
                }
                else
                {
                    setProgressLabel(trans);
                }
            }
        }

        if (this.web_btnmsg == null)
        {
            Transform btn_trans = download_first.transform.FindChild("Btn");
            if (btn_trans != null)
            {
                this.web_btnmsg = btn_trans.GetComponent<UIButtonMessage>();
                // Clicks on Btn send the onInfomationWeb message to this object by name, so
                // renaming that method breaks the button.
                this.web_btnmsg.target = gameObject;
                this.web_btnmsg.trigger = UIButtonMessage.Trigger.OnClick;
                this.web_btnmsg.functionName = "onInfomationWeb";
                btn_trans = null;
            }
        }
    }
    public void onInfomationWeb()
    {
        if (Array.IndexOf(this.platform, Application.platform) >= 0)
        {
            TSingleton<WebMgr>.getInstance.openWebInfo(true, false);
        }
        else
        {
            Dbg.LogError("WebMgr::initialize: error! un support platform");
        }
    }
    /// <summary>
    /// Replaces the passed DlInfo transform with its Label_Text child and keeps that child's
    /// UILabel; a missing child leaves progress_text null.
    /// </summary>
    private void setProgressLabel(Transform trans)
    {
        trans = trans.FindChild("Label_Text");
        if (trans != null)
        {
            progress_text = trans.GetComponent<UILabel>();
        }
    }

    /// <summary>
    /// Returns the manager's progress only while it is busy, has more than two requests and has not
    /// completed them all, and shows the panel in that case. When busy in any other case it hides
    /// the panel; when idle it leaves visibility alone. Both of these return 0. With 1 of 5 done
    /// the panel shows; with 2 requests in total it stays hidden.
    /// </summary>
    private float getProgress()
    {
        if (dl_info != null)
        {
            var mgr = TSingleton<DownloadMgr>.Instance;
            if (mgr.is_busy)
            {
                if (mgr.complete_request_count >= mgr.total_request_count)
                {
                    dl_info.SetActive(false);
                }
                else if (mgr.total_request_count <= 2)
                {
                    dl_info.SetActive(false);
                }
                else
                {
                    dl_info.SetActive(true);
                    return mgr.getProgress();
                }
            }
        }
        return 0f;
    }
    /// <summary>
    /// True only while the panel is showing and the manager reports progress of 1 or more; an idle
    /// manager reads as false because getProgress then returns 0.
    /// </summary>
    public bool isDownloadComplete()
    {
        return this.getProgress() >= 1f;
    }
}
