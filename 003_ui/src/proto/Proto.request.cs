/*
 * Request and reply payloads, mostly paired as SendData and ReceiveData classes per call: connect,
 * ping, home screen, user creation, name, comment and navi selection. Empty classes stand for
 * calls with nothing to send or return. Replies reuse record types such as UserInfo, which
 * HomeShowReceiveData and UserCreateReceiveData create through their initializers.
 */
namespace proto
{
    public class ConnectSendData
    {
    }

    public class ConnectReceiveData
    {
        public sbyte is_user;       // その deviceToken にユーザ情報が紐付いている
        public RevisionInfo[] revision;
        /// <summary>
        /// One bit per navi_type as the comment's shift shows, so navi_type 3 is 0x01 &lt;&lt; 3 =
        /// 0x08.
        /// </summary>
        public long navi_unlock_flag;   // 作られたことのあるナビの bitflag(0x01<<navi_type)
        public long cl_behavior_flag;   // ゲームの進捗 ( bitflag ... )
        public PushOption push_option = new PushOption();
    }
    
    public class PingSendData
    {
        public int stamp;
    }

    public class PingReceiveData
    {
        public int stamp;
    }
    
    public class HomeShowSendData
    {
    }

    
    public class HomeShowReceiveData
    {
        public LoginBonusDailyInfo[] login_bonus_daily;
        public LoginBonusBeginnerInfo[] login_bonus_beginner;
        public LoginBonusTotalInfo[] login_bonus_total;
        public LoginBonusAccumulateInfo[] login_bonus_event;
        public QuestInfo[] quests;
        public HomeBannerInfo[] banners;
        public FPRewardInfo[] fp_reward;        
        public UserInfo user = new UserInfo();
        public int server_time;
        public int background;
        public int purchase_bonus_end_time;
    }
    
    public class UserCreateSendData
    {
        public string name;
        public sbyte arthur_type;
    }

    public class UserCreateReceiveData
    {
        public UserInfo user = new UserInfo();
    }
    
    public class UserSetNameSendData
    {
        public string name;
    }

    public class UserSetNameReceiveData
    {
    }
    
    public class UserSetCommentSendData
    {
        public string comment;
    }

    public class UserSetCommentReceiveData
    {
    }


    public class NaviSelectSendData
    {
        public sbyte navi_type;
    }
    
    public class NaviSelectReceiveData
    {
    }
    
    public class CardShowSendData
    {
    }
}
