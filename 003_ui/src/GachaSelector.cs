/*
 * Groups gacha entries by groupid when Initialize runs and answers lookups over those groups. It
 * can return the first matching entry in a group or a whole group, check whether a gacha id exists
 * or a group has an Arthur type, and list groups ordered by their first entry's order_num. Every
 * query reads the dictionary filled by the latest Initialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CSharpExtension;
using UnityEngine;
using proto;

public class GachaSelector
{
    private Dictionary<int, List<GachaInfo>> gachaInfoKindDict = new Dictionary<int, List<GachaInfo>>();

    public bool Initialize(GachaInfo[] gacha_infos)
    {
        // Re-initializing discards earlier groups, null entries are skipped, and the method always
        // returns true.
        gachaInfoKindDict.Clear();

        foreach (var info in gacha_infos)
        {
            if (info == null)
                continue;

            List<GachaInfo> info_list;

            if (!gachaInfoKindDict.TryGetValue(info.groupid, out info_list))
                gachaInfoKindDict[info.groupid] = new List<GachaInfo>();

            gachaInfoKindDict[info.groupid].Add(info);
        }

        return true;
    }

    public GachaInfo FindGachaInfo(int group_id, Func<GachaInfo, bool> condition)
    {
        List<GachaInfo> info_list;

        if (!gachaInfoKindDict.TryGetValue(group_id, out info_list))
            return null;

        // The first match in insertion order is returned; null comes back when the group is absent
        // or nothing matches.
        var gacha_info_list = info_list.Where(condition).ToArray();
        if (gacha_info_list.Length == 0)
            return null;

        return gacha_info_list[0];
    }

    public List<GachaInfo> FindGachaInfoFromGroupID(int group_id)
    {
        if (!gachaInfoKindDict.ContainsKey(group_id))
            return null;

        // The stored list itself is returned, so changes made by the caller alter the group.
        return gachaInfoKindDict[group_id];
    }

    public bool IsExistsGachaInfo(int gacha_id)
    {
        return gachaInfoKindDict.Any(info_pair => info_pair.Value.Any(info => info.gachaid == gacha_id));
    }

    public bool IsArthurGachaGroup(int group_id)
    {
        List<GachaInfo> info_list;

        if (!gachaInfoKindDict.TryGetValue(group_id, out info_list))
            return false;

        // Both NULL and the sizeof_ARTHUR_TYPE count mean the entry has no Arthur type.
        return info_list.Any(info => info.arthur_type != (int)ARTHUR_TYPE.NULL && info.arthur_type != (int)ARTHUR_TYPE.sizeof_ARTHUR_TYPE);
    }

    public int GetGachaGroupNum()
    {
        return gachaInfoKindDict.Count;
    }
    
    public List<GachaInfo> GetGachaGroup(int index)
    {
        // Groups are re-sorted on every call by their first entry's order_num, so index 0 is the
        // lowest. Ties keep the dictionary's enumeration order.
        return gachaInfoKindDict.Values.OrderBy(_info_list => _info_list[0].order_num).ToArray()[index];
    }
}
