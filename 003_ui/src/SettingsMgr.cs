using System;

using UnityEngine;


public sealed class SettingsMgr : TSingleton<SettingsMgr>
{
    public class Settings
    {
        public string login_php_host_live;
        public string login_php_host_qa;
        public string login_php_host_review;
        public string login_php_root;
        public string login_php_port;
        public bool login_php_https = false;
        public string version_php_root;
        public string login_uuid;
        public string login_id;
        public string login_pw;
        public string login_clver;
        public int os;
        public int carrier;
        public int market;
        public int lang;
        public string device;
        public string token;
        public string os_ver;
        public string resource_url;
        public string bridge_game_id;
        public string bridge_type_id;
        public string bridge_url;
        public string gcm_project_id;
        public bool download_patch = false;
        public bool galbelia = false;
        public string info_url;
    }

    private Settings m_settings;
    public Settings settings
    {
        get { return m_settings; }
    }
    public string daltalor_bridge_url
    {
        get
        {
            if (m_settings != null && m_settings.bridge_url != null)
            {
                if (Application.platform == RuntimePlatform.Android ||
                    Application.platform == RuntimePlatform.IPhonePlayer ||
                    Application.platform == RuntimePlatform.OSXPlayer ||
                    Application.platform == RuntimePlatform.OSXEditor ||
                    Application.platform == RuntimePlatform.WindowsEditor)
                {
                    return m_settings.bridge_url.Replace("{UUID}", m_settings.login_uuid).Replace("{gameId}", m_settings.bridge_game_id).Replace("{typeId}", m_settings.bridge_type_id);
                }
            }
            return string.Empty;
        }
    }
    public string daltalor_bridge_update_url {
        get {
            if (string.IsNullOrEmpty(daltalor_bridge_url))
            {
                return string.Empty;
            }
            return daltalor_bridge_url.Replace("reg", "update");
        }
    }

    private static readonly string SETTINGS_FILE_PATH = "settings/settings.cfg";

    public void initialize(Action<bool> end_callback)
    {
        if (m_settings == null)
        {
            m_settings = new Settings();
            m_settings.login_uuid = AES2.DecryptRJ256(PlayerPrefs.GetString(AES2.EncryptRJ256(Global.key_uuid)));
            if (string.IsNullOrEmpty(m_settings.login_uuid))
            {
                m_settings.login_uuid = AES2.DecryptRJ256(PlayerPrefs.GetString(AES2.EncryptRJ256(Global.key_pre_uuid)));
                if (string.IsNullOrEmpty(m_settings.login_uuid))
                {
                    m_settings.login_uuid = Guid.NewGuid().ToString();
                }
            }
            m_settings.os = (int)PlatformConstant.PlatformId.Ios;
            m_settings.carrier = (int)PlatformConstant.CarrierType.Docomo;
#if DEV
            m_settings.market = (int)PlatformConstant.StoreId.IosDevelop;
#elif REVIEW
            m_settings.market = (int)PlatformConstant.StoreId.IosReview;
#else
            m_settings.market = (int)PlatformConstant.StoreId.Ios;
#endif
            m_settings.lang = (int)PortalApiConstant.LanguageCd.Ja;
            m_settings.device = SystemInfo.deviceModel;
            m_settings.token = string.Empty;
            m_settings.os_ver = SystemInfo.operatingSystem;
        }
        load(SETTINGS_FILE_PATH, end_callback);
    }

    private void load(string file_name, Action<bool> end_callback)
    {
        ServiceLocator<Loader>.getInstance.getFileAsync(
            file_name,
            delegate (UnityEngine.Object text_obj, string path)
            {
                TextAsset text_asset = text_obj as TextAsset;
                if (text_asset == null)
                {
                    Dbg.LogError("SettingsMgr::load: not found! file_name=" + path);
                    if (end_callback != null)
                    {
                        end_callback(false);
                    }
                    return;
                }

                CSV csv = new CSV();
                csv.setData(text_asset);
                while (!csv.isLineEnd())
                {
                    string token = csv.popString(string.Empty);
                    if (0 != token.CompareTo(string.Empty) && token[0] != '#')
                    {
                        switch (token) {
                            case "login_php_host_live":{
                                m_settings.login_php_host_live = csv.popString(string.Empty);
                                break;
                            }
                            case "login_php_host_qa":{
                                m_settings.login_php_host_qa = csv.popString(string.Empty);
                                break;
                            }
                            case "login_php_host_review":{
                                m_settings.login_php_host_review = csv.popString(string.Empty);
                                break;
                            }
                            case "login_php_root":{
                                m_settings.login_php_root = csv.popString(string.Empty);
                                break;
                            }
                            case "login_php_port":{
                                m_settings.login_php_port = csv.popString(string.Empty);
                                break;
                            }
                            case "login_php_https":{
                                m_settings.login_php_https = csv.popBool(false);
                                break;
                            }
                            case "login_id":{
                                m_settings.login_id = csv.popString(string.Empty);
                                break;
                            }
                            case "login_pw":{
                                m_settings.login_pw = csv.popString(string.Empty);
                                break;
                            }
                            case "login_clver":{
                                m_settings.login_clver = csv.popString(string.Empty);
                                break;
                            }
                            case "version_php_root":{
                                m_settings.version_php_root = csv.popString(string.Empty);
                                break;
                            }
                            case "bridge_master_game_id":{
                                m_settings.bridge_game_id = csv.popString(string.Empty);
                                break;
                            }
                            case "bridge_master_url":{
                                m_settings.bridge_url = csv.popString(string.Empty);
                                break;
                            }
                            case "bridge_type_id_for_android":{
                                m_settings.bridge_type_id = csv.popString(string.Empty);
                                break;
                            }
                            case "gcm_project_id":{
                                m_settings.gcm_project_id = csv.popString(string.Empty);
                                break;
                            }
                            case "download_patch":{
                                m_settings.download_patch = csv.popBool(false);
                                break;
                            }
                        }
                    }
                    csv.nextLine();
                }

                if (end_callback != null)
                {
                    end_callback(true);
                }
            },
            null);
    }
}
