/*
 * Keeps a singleton list of reward entries and offers helpers that total rewards by kind.
 * getRewardInfoList builds a fresh list that joins the stored entries with the explore manager's
 * current reward list and, while a battle is running, the battle drop rewards. Callers pass such a
 * list into the create methods, and each one scans it and adds up num for the entries that match.
 * The methods that return one entry give null when nothing matches, and the array methods give one
 * summed entry per distinct item id. initialize and release both clear the stored list, and
 * release also deletes the singleton.
 */
using System.Collections.Generic;
using proto;

public class RewardMgr : TSingleton<RewardMgr>
{
    /// <summary>
    /// Holds only entries passed to addRewardInfo; explore and battle rewards are merged in by
    /// getRewardInfoList and are never stored here.
    /// </summary>
    List<RewardInfo> m_rewardinfo_list = new List<RewardInfo>();

    public RewardMgr()
    {
    }

    public bool initialize()
    {
        clear();
        return true;
    }

    public void release()
    {
        clear();
        TSingleton<RewardMgr>.delete();
    }

    public void clear()
    {
        m_rewardinfo_list.Clear();
    }

    public void addRewardInfo(RewardInfo reward_info)
    {
        m_rewardinfo_list.Add(reward_info);
    }

    public List<RewardInfo> getRewardInfoList()
    {
        // A new list is built on each call, so changing the result leaves m_rewardinfo_list
        // untouched; its order is stored entries, then explore rewards, then battle drops.
        List<RewardInfo> rewardinfo_list = new List<RewardInfo>();
        rewardinfo_list.AddRange(m_rewardinfo_list);

        if(ServiceLocator<ExploreMgr>.getInstance != null) {
            rewardinfo_list.AddRange(ServiceLocator<ExploreMgr>.Instance.exec_data.reward_list);
        }
        // Battle drops are added only while a BattleMgr instance exists and reports is_battle.
        if(battle.BattleMgr.getInstance != null && battle.BattleMgr.getInstance.is_battle) {
            rewardinfo_list.AddRange(battle.BattleParamMgr.getInstance.getDropRewardInfos(true));
        }

        return rewardinfo_list;
    }

    /// <summary>
    /// Sums num over every entry whose type equals reward_type, whatever its reward_typeid; the
    /// result keeps the reward_typeid of the first match. For example, entries of that type with
    /// num 100 and 50 give one entry with num 150. Returns null if nothing matches, and the list is
    /// only read.
    /// </summary>
    public RewardInfo createRewardInfo(ref List<RewardInfo> rewardinfo_list, REWARD_TYPE reward_type)
    {
        RewardInfo sum_reward_info = null;
        for (int i = 0; i < rewardinfo_list.Count; ++i) {
            RewardInfo reward_info = rewardinfo_list[i];

            if (reward_info.type == (int)reward_type) {

                if (sum_reward_info == null) {
                    sum_reward_info = new RewardInfo();
                    sum_reward_info.type = (int)reward_type;
                    sum_reward_info.reward_typeid = reward_info.reward_typeid;
                    sum_reward_info.num = 0;
                }

                sum_reward_info.num += reward_info.num;
            }
        }

        return sum_reward_info;
    }

    /// <summary>
    /// Picks CARD and CARD_EXP entries whose reward_typeid, read as a RARITY, converts to the given
    /// rank. Type and reward_typeid come from the first match, so a CARD and a CARD_EXP entry of
    /// the same rank are merged into one entry typed like whichever came first.
    /// </summary>
    public RewardInfo createRewardInfo(ref List<RewardInfo> rewardinfo_list, CARD_RARITYRANK rank)
    {
        RewardInfo sum_reward_info = null;
        for (int i = 0; i < rewardinfo_list.Count; ++i) {
            RewardInfo reward_info = rewardinfo_list[i];

            if (reward_info.type == (int)REWARD_TYPE.CARD || reward_info.type == (int)REWARD_TYPE.CARD_EXP) {
                CARD_RARITYRANK card_rank = CardMgr.convRarity2RarityRank((RARITY)reward_info.reward_typeid);
                if (card_rank == rank) {
                    if (sum_reward_info == null) {
                        sum_reward_info = new RewardInfo();
                        sum_reward_info.type = reward_info.type;
                        sum_reward_info.reward_typeid = reward_info.reward_typeid;
                        sum_reward_info.num = 0;
                    }

                    sum_reward_info.num += reward_info.num;
                }
            }
        }

        return sum_reward_info;
    }

    /// <summary>
    /// Returns one summed entry per distinct ITEM id, in the order each id first appears. For
    /// example, items A:2, B:1, A:3 give [A:5, B:1]. The id is read from the CSV record found
    /// through reward_typeid, so every item id in the list needs a record there.
    /// </summary>
    public RewardInfo[] createItemRewardInfos(ref List<RewardInfo> rewardinfo_list)
    {
        List<RewardInfo> sum_reward_info_list = new List<RewardInfo>();
        ItemDataContainer item_data_container = TSingleton<ItemDataContainer>.getInstance;
        for (int reward_index = 0; reward_index < rewardinfo_list.Count; ++reward_index) {
            RewardInfo reward_info = rewardinfo_list[reward_index];
            if (reward_info.type != (int)REWARD_TYPE.ITEM) {
                continue;
            }
            ItemCsvData item_csvdata = item_data_container.getItemCsvData(reward_info.reward_typeid);
            // すでに追加されていたらスキップ.
            int result_find_index = sum_reward_info_list.FindIndex((info) => {
                return (info.type == (int)REWARD_TYPE.ITEM && info.reward_typeid == item_csvdata.id);
            });
            if (result_find_index != -1) {
                continue;
            }
            // 同じアイテムIDのRewardInfoリストを取得.
            List<RewardInfo> reward_infos = rewardinfo_list.FindAll((info) => {
                return (info.type == (int)REWARD_TYPE.ITEM && info.reward_typeid == item_csvdata.id);
            });
            RewardInfo sum_reward_info = new RewardInfo();
            sum_reward_info.type = (int)REWARD_TYPE.ITEM;
            sum_reward_info.reward_typeid = item_csvdata.id;
            for (int i = 0; i < reward_infos.Count; ++i) {
                sum_reward_info.num += reward_infos[i].num;
            }
            // 配列に追加.
            sum_reward_info_list.Add(sum_reward_info);
        }
        return sum_reward_info_list.ToArray();
    }

    /// <summary>
    /// Sums every ITEM entry whose CSV item_type matches, even across different item ids;
    /// reward_typeid is the id of the first match. Returns null when no item has that type.
    /// </summary>
    public RewardInfo createRewardInfo(ref List<RewardInfo> rewardinfo_list, ITEM_TYPE item_type)
    {
        RewardInfo sum_reward_info = null;
        for (int i = 0; i < rewardinfo_list.Count; ++i) {
            RewardInfo reward_info = rewardinfo_list[i];

            if (reward_info.type == (int)REWARD_TYPE.ITEM) {
                ItemDataContainer item_data_container = TSingleton<ItemDataContainer>.getInstance;
                ItemCsvData item_csvdata = item_data_container.getItemCsvData(reward_info.reward_typeid);

                if (item_csvdata.item_type == item_type) {
                    if (sum_reward_info == null) {
                        sum_reward_info = new RewardInfo();
                        sum_reward_info.type = (int)REWARD_TYPE.ITEM;
                        sum_reward_info.reward_typeid = item_csvdata.id;
                        sum_reward_info.num = 0;
                    }

                    sum_reward_info.num += reward_info.num;
                }
            }
        }

        return sum_reward_info;
    }

    /// <summary>
    /// Works like the REWARD_TYPE overload of createRewardInfo: the first match's reward_typeid, a
    /// total of num, and null when nothing matches.
    /// </summary>
    public RewardInfo createOtherRewardInfo(ref List<RewardInfo> rewardinfo_list, REWARD_TYPE type)
    {
        RewardInfo sum_reward_info = null;
        for (int i = 0; i < rewardinfo_list.Count; ++i) {
            RewardInfo reward_info = rewardinfo_list[i];
            if (reward_info.type == (int)type) {

                if (sum_reward_info == null) {
                    sum_reward_info = new RewardInfo();
                    sum_reward_info.type = (int)type;
                    sum_reward_info.reward_typeid = reward_info.reward_typeid;
                    sum_reward_info.num = 0;
                }

                sum_reward_info.num += reward_info.num;
            }

        }

        return sum_reward_info;
    }

    /// <summary>
    /// Collects BOSS_KEY items as one summed entry per id, and keeps the array sorted by
    /// reward_typeid from highest to lowest.
    /// </summary>
    public RewardInfo[] createBossKeyRewardInfos(ref List<RewardInfo> rewardinfo_list)
    {
        List<RewardInfo> sum_reward_info_list = new List<RewardInfo>();
        for (int i = 0; i < rewardinfo_list.Count; ++i) {
            RewardInfo reward_info = rewardinfo_list[i];

            if (reward_info.type == (int)REWARD_TYPE.ITEM) {
                ItemDataContainer item_data_container = TSingleton<ItemDataContainer>.getInstance;
                ItemCsvData item_csvdata = item_data_container.getItemCsvData(reward_info.reward_typeid);

                if (item_csvdata.item_type == ITEM_TYPE.BOSS_KEY) {

                    RewardInfo sum_reward_info = null;
                    // An id already in the list gets its num added to the existing entry, so no
                    // second entry is inserted.
                    for (int j = 0; j < sum_reward_info_list.Count; ++j) {
                        if (sum_reward_info_list[j].reward_typeid == item_csvdata.id) {
                            sum_reward_info = sum_reward_info_list[j];
                            break;
                        }
                    }

                    if (sum_reward_info == null) {
                        sum_reward_info = new RewardInfo();
                        sum_reward_info.type = (int)REWARD_TYPE.ITEM;
                        sum_reward_info.reward_typeid = item_csvdata.id;
                        sum_reward_info.num = 0;

                        int j = 0;
                        // Finds the first entry whose id is less than or equal to the new one and
                        // inserts before it. For example, keys arriving with ids 3, 7, 5 end up
                        // ordered 7, 5, 3.
                        for(; j < sum_reward_info_list.Count; ++j) {
                            if(sum_reward_info_list[j].reward_typeid <= sum_reward_info.reward_typeid) {
                                break;
                            }
                        }
                        sum_reward_info_list.Insert(j, sum_reward_info);
                    }

                    sum_reward_info.num += reward_info.num;
                }
            }
        }

        return sum_reward_info_list.ToArray();
    }
}
