/*
 * Fills one row of the arthur selection list from static tables shared by all rows, indexed by the
 * row's index. An open arthur shows leader fame, the selected deck's total HP, ATK, INT and MND
 * (card sums plus job base values) and its deck rank. It shows placeholder text instead when the
 * deck is missing or holds no cards. A locked arthur shows the lock overlay and hides the stats.
 * Either way the row loads the arthur's icon asynchronously, preferring its costume picture, and
 * sets its face sprite.
 */
using UnityEngine;
using System.Linq;
namespace ui.deck
{
    public class DeckArthurListItem : ui.common.DynamicListItem
    {
        [SerializeField]
        private UITexture arthurTexture;
        [SerializeField]
        private UISprite arthurSprite;
        [SerializeField]
        private GameObject lockObject;
        [SerializeField]
        private UILabel lockLabel;
        [SerializeField]
        private UISprite deckRankSprite;
        [SerializeField]
        private UILabel leaderFameLabel;
        [SerializeField]
        private UILabel hpLabel;
        [SerializeField]
        private UILabel atkLabel;
        [SerializeField]
        private UILabel intLabel;
        [SerializeField]
        private UILabel mndLabel;

        /// <summary>
        /// Must be filled before rows update; rows report failure while it is null. Each entry
        /// pairs an arthur type (first) with whether it is open (second).
        /// </summary>
        public static CSharpExtension.Tuple<ARTHUR_TYPE, bool>[] isOpenArthurs;
        public static ARTHUR_TYPE[] openArthurTypes;
        public static JOB_TYPE[] selectJobTypes;
        protected override bool updateItem()
        {
            if (isOpenArthurs == null)
                return false;

            var deckSl = DeckSl.Instance;

            if (isOpenArthurs[index].second)
            {
                lockObject.SetActive(false);

                // Uses the deck currently selected for this arthur.
                var deckInfo = deckSl.GetDeckInfoProxy( isOpenArthurs[index].first, deckSl.GetArthurSelectedDeckIndex( isOpenArthurs[index].first ) );
                // A deck whose card ids are all 0 counts as empty, the same as a missing deck.
                if (deckInfo == null || deckInfo.card_uniqid.All(uid => uid == 0))
                {
                    // The same common string stands in for every missing value here and in the
                    // locked branch.
                    leaderFameLabel.text = StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 10);
                    hpLabel.text = StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 10);
                    atkLabel.text = StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 10);
                    intLabel.text = StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 10);
                    mndLabel.text = StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 10);
                    // Only the rank sprite is hidden here; the stat labels stay visible with the
                    // placeholder.
                    deckRankSprite.gameObject.SetActive(false);
                }
                else
                {
                    // The leader is the card whose id sits at leader_card_idx in the deck's card
                    // id list.
                    var leader_sop = ServiceLocator<CardMgr>.Instance.GetCardInfoFromUniqID(deckInfo.card_uniqid[(int)deckInfo.leader_card_idx]);
                    if (leader_sop != null)
                    {
                        leaderFameLabel.text = leader_sop.fame.ToString();
                    }
                    else
                    {
                        leaderFameLabel.text = StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 10);
                    }
                    var user_info = GameMgr.getInstance.user_info;
                    // Job base stats come from the user's job list, indexed by the deck's job
                    // type.
                    var job_info = user_info.jobs[(int)deckInfo.job_type];
                    // The labels are shown again here because the locked branch hides them.
                    hpLabel.gameObject.SetActive(true);
                    atkLabel.gameObject.SetActive(true);
                    intLabel.gameObject.SetActive(true);
                    mndLabel.gameObject.SetActive(true);
                    // Example: cards summing to 1200 HP with a job base of 300 show 1500.
                    hpLabel.text = (DeckUtility.GetSumHp(deckInfo) + job_info.hp).ToString();
                    atkLabel.text = (DeckUtility.GetSumAtk(deckInfo) + job_info.atkp).ToString();
                    intLabel.text = (DeckUtility.GetSumInt(deckInfo) + job_info.intp).ToString();
                    mndLabel.text = (DeckUtility.GetSumMnd(deckInfo) + job_info.mndp).ToString();

                    SetDeckRankSprite(deckInfo);
                }
            }
            else
            {
                lockObject.SetActive(true);
                lockLabel.text = StrTable.getString(StrTable.MAIN_ID.MENU,10, 0);
                leaderFameLabel.text = StrTable.getString(StrTable.MAIN_ID.COMMON, 10, 10);
                hpLabel.gameObject.SetActive(false);
                atkLabel.gameObject.SetActive(false);
                intLabel.gameObject.SetActive(false);
                mndLabel.gameObject.SetActive(false);
                deckRankSprite.gameObject.SetActive(false);
            }
            // Avatar data is looked up by the arthur type cast to sbyte. With a costume, its
            // picture id selects the icon; otherwise the type itself selects a character icon.
            var arthur_info = ServiceLocator<CardMgr>.getInstance.GetAvatarDataInfo((sbyte)isOpenArthurs[index].first);
            if (arthur_info != null)
            {
                var costume_data = TSingleton<CostumeContainer>.getInstance.getData(arthur_info.costumeid);
                if (costume_data != null)
                {
                    // The callback assigns the texture when loading finishes, so the icon can
                    // appear after this method has returned.
                    TextureMgr.loadAvatarIconAsync(80, 70, costume_data.pict_id, 0, -1, (tex) =>
                    {
                        arthurTexture.mainTexture = tex;
                    },this);
                }
                else
                {
                    TextureMgr.loadCharIconAsync(80, 30, (int)isOpenArthurs[index].first, 0, -1, (tex) =>
                    {
                        arthurTexture.mainTexture = tex;
                    },this);
                }
            }
            else
            {
                TextureMgr.loadCharIconAsync(80, 30, (int)isOpenArthurs[index].first, 0, -1, (tex) =>
                {
                    arthurTexture.mainTexture = tex;
                },this);
            }

            // The face sprite name uses the arthur type as two digits; for example, type 3 gives
            // Deck_ArthurFace03_00.
            arthurSprite.spriteName = string.Format("Deck_ArthurFace{0:d2}_00", (int)isOpenArthurs[index].first);
            return true;
        }

        /// <summary>
        /// Computes the deck rank from the deck, the user's job for its job type, and the card,
        /// skill, status rank and skill rank tables. It then shows the matching sprite; for
        /// example, rank 2 gives Deck_Rank_02.
        /// </summary>
        private void SetDeckRankSprite( proto.DeckInfo deck_info )
        {
            var deck_rank = DeckUtility.CalcDeckRank(
                deck_info,
                GameMgr.getInstance.user_info.jobs[(int)deck_info.job_type],
                TSingleton<CardDataContainer>.getInstance,
                TSingleton<SkillDataContainer>.getInstance,
                TSingleton<ArthurStatusRankContainer>.getInstance,
                TSingleton<SkillRankContainer>.getInstance);

            deckRankSprite.gameObject.SetActive(true);
            deckRankSprite.spriteName = string.Format("Deck_Rank_{0:d2}", (int)deck_rank);
        }
    }
}
