/*
 * Keeps a client-side list of owned items that the server's item-show reply fills and that is then
 * patched locally as items are used, granted or updated. GetItemDataSend and UseItemSend only send
 * requests. The replies arrive in OnGetItemData and OnUseItem, which update itemInfos and then
 * fire and clear the one-shot OnGetItemFunc and OnUseItemFunc events, so subscribers must
 * subscribe again before each request. Entries are matched by itemid. Until the first successful
 * show reply itemInfos is null, and the lookup, Update and Add methods return early or report
 * nothing held.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ItemCache : INSMonoBehaviour
{
    /// <summary>
    /// Fires at most once per reply, because the handler sets it to null after invoking it.
    /// </summary>
    public event System.Action<proto.ItemShowReceiveData> OnGetItemFunc;
    public event System.Action<proto.ItemUseReceiveData> OnUseItemFunc;

    public List<proto.ItemInfo> itemInfos { get; private set; }

    // get item
    public void GetItemDataSend()
    {
        proto.ItemShowSendData data = new proto.ItemShowSendData();
        proto_cl.ProtoMgr.Instance.ItemShowSend(data);
    }

    /// <summary>
    /// On an error code it opens the default error dialog and still passes the reply to the
    /// callback, but leaves itemInfos as it was.
    /// </summary>
    public void OnGetItemData(proto.ItemShowReceiveData receive_data, proto.CommonReceiveData cmndata)
    {
        if (cmndata.res_code != (int)SV_ERR.NONE)
        {
            TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(ref cmndata, DialogMgr.ERROR_DIALOG_CB.CLOSE);
            if (OnGetItemFunc != null)
            {
                OnGetItemFunc(receive_data);
            }
            OnGetItemFunc = null;
            return;
        }

        if (receive_data.items != null)
        {
            // ToList builds a new list, so later local adds and removals do not touch the received
            // array.
            itemInfos = receive_data.items.ToList();
        }
        else
        {
            itemInfos = new List<proto.ItemInfo>();
        }

        if (OnGetItemFunc != null)
        {
            OnGetItemFunc(receive_data);
        }
        OnGetItemFunc = null;
    }

    // use item
    public proto.ItemInfo GetItemInfo(int item_id)
    {
        if (itemInfos == null)
        {
            return null;
        }
        return itemInfos.FirstOrDefault(info => info.itemid == item_id);
    }

    public void UseItemSend(int item_id)
    {
        proto.ItemUseSendData data = new proto.ItemUseSendData()
        {
            itemid = item_id,
        };
        proto_cl.ProtoMgr.Instance.ItemUseSend(data);
    }

    /// <summary>
    /// On an error code the callback gets null rather than the reply. If the returned item is not
    /// cached, the error is logged and the callback is cleared without being invoked.
    /// </summary>
    public void OnUseItem(proto.ItemUseReceiveData receive_data, proto.CommonReceiveData cmndata)
    {
        if (cmndata.res_code != (int)SV_ERR.NONE)
        {
            TSingleton<DialogMgr>.getInstance.openErrorDialogDefault(ref cmndata, DialogMgr.ERROR_DIALOG_CB.CLOSE);
            if (OnUseItemFunc != null)
            {
                OnUseItemFunc(null);
            }
            OnUseItemFunc = null;
            return;
        }

        int index = itemInfos.FindIndex(info => info.itemid == receive_data.item.itemid);
        if (index == -1)
        {
            Dbg.LogError("Not Caching Item Id : " + receive_data.item.itemid);
            OnUseItemFunc = null;
            return;
        }

        // A server count of zero drops the entry. Any other count replaces the cached object with
        // the returned one.
        if (receive_data.item.num == 0)
        {
            itemInfos.RemoveAt(index);
        }
        else
        {
            itemInfos[index] = receive_data.item;
        }
        if (OnUseItemFunc != null)
        {
            OnUseItemFunc(receive_data);
        }
        OnUseItemFunc = null;
    }

    /// <summary>
    /// Inserts or updates a single entry. An unknown id is appended even when its num is 0, so
    /// updating id 7 with num 0 on an empty cache stores {7:0}. A known id with num 0 is removed.
    /// </summary>
    public void UpdateItemCacheInfo(proto.ItemInfo update_item)
    {
        if (itemInfos == null)
        {
            return;
        }
        if (update_item == null)
        {
            return;
        }

        int index = itemInfos.FindIndex(info => info.itemid == update_item.itemid);
        if (index == -1)
        {
            itemInfos.Add(update_item);
        }
        else if (update_item.num == 0)
        {
            itemInfos.RemoveAt(index);
        }
        else
        {
            itemInfos[index] = update_item;
        }
    }

    public void UpdateItemInfoCacheFromArray(proto.ItemInfo[] update_items)
    {
        if (itemInfos == null)
        {
            return;
        }
        if (update_items == null)
        {
            return;
        }
        Dbg.LogWarning("UpdateItemInfoCacheFromArray");
        foreach (var item in update_items)
        {
            UpdateItemCacheInfo(item);
        }
    }

    /// <summary>
    /// Adds to counts instead of replacing them. For example, cache {5:3} plus {5:2} edits the
    /// cached object in place to num 5, and unknown ids are appended as given.
    /// </summary>
    public void AddItemCache(proto.ItemInfo[] add_items)
    {
        if (itemInfos == null)
        {
            return;
        }
        if (add_items == null)
        {
            return;
        }

        foreach (var item_info in add_items)
        {
            int index = itemInfos.FindIndex(info => info.itemid == item_info.itemid);
            if (index == -1)
            {
                itemInfos.Add(item_info);
            }
            else
            {
                itemInfos[index].num += item_info.num;
            }
        }
    }

    /// <summary>
    /// Only rewards of type ITEM count, and reward_typeid is used as the item id. A new ItemInfo is
    /// built for any id that is not yet cached.
    /// </summary>
    public void AddItemCache(proto.RewardInfo[] rewards)
    {
        if (itemInfos == null)
        {
            return;
        }
        if (rewards == null)
        {
            return;
        }
        foreach (var reward in rewards)
        {
            if ((REWARD_TYPE)reward.type != REWARD_TYPE.ITEM)
            {
                continue;
            }

            int index = itemInfos.FindIndex(info => info.itemid == reward.reward_typeid);
            if (index == -1)
            {
                proto.ItemInfo add_item_info = new proto.ItemInfo();
                add_item_info.itemid = reward.reward_typeid;
                add_item_info.num = reward.num;
                itemInfos.Add(add_item_info);
            }
            else
            {
                itemInfos[index].num += reward.num;
            }
        }
    }

    /// <summary>
    /// Tests only that an entry exists, so an entry kept with num 0 still counts as held.
    /// </summary>
    public bool IsHaveItemFromID(int item_id)
    {
        if (itemInfos == null)
        {
            return false;
        }
        var result = itemInfos.FirstOrDefault(info => info.itemid == item_id);
        return result != null;
    }

    public int GetHaveItemNumFromID(int item_id)
    {
        if (itemInfos == null)
        {
            return 0;
        }
        var result = itemInfos.FirstOrDefault(info => info.itemid == item_id);
        return result == null ? 0 : result.num;
    }
}
