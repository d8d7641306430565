/*
 * Records for player-versus-player play: PvpDeckInfo names one of the user's decks by arthur_type,
 * job_type and deck_idx together with its card uniqids, and the enemy records describe the
 * opponent's deck and player summary.
 */
namespace proto
{
    #region PVP関連
    public class PvpDeckInfo
    {
        public sbyte arthur_type;
        public sbyte job_type;
        public sbyte deck_idx;
        /// <summary>
        /// An int here, where DeckInfo uses an sbyte.
        /// </summary>
        public int leader_card_idx;
        public long[] card_uniqid;
    }

    public class PvpEnemyCardInfo
    {
        public int cardid;
        public int lv;
    }

    public class PvpEnemyDeckInfo
    {
        public sbyte arthur_type;
        public sbyte job_type;
        public int lv;          // リーダーカードの LV

        public int hp;            // 敵ユーザの HP 総和
        public int atkp;
        public int intp;
        public int mndp;

        public int leader_card_idx;
        public AvatarInfo avatars = new AvatarInfo();
        public PvpEnemyCardInfo[] cards;
    }

    public class PvpEnemyInfo
    {
        public int userid;
        public string name;
        public int pvp_point;
        public sbyte state;            // 0:繋がっていない、1:申請中、2:受諾待ち、3:繋がっている
        public int last_login_time;    // 最後のログイン日時
        public string comment;         // コメント
    }
    #endregion
}
