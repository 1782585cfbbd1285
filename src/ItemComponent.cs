using System.Collections.Generic;
using ZeroFramework;

/// <summary>
/// Owned items (10001 gold, 10002 diamonds), saved under "items"; every change dispatches
/// OnItemChanged(id), plus CoinChange or DiaChange for the currencies.
/// </summary>
public class ItemComponent : Singleton<ItemComponent>
{
    List<ItemInfo> items;

    public override void Init()
    {
        base.Init();
        items = DataUtils.GetData<List<ItemInfo>>("items");
        if (items == null)
        {
            // A new player's stock: enough for the first forges.
            items = new List<ItemInfo>
            {
                new ItemInfo { id = 10001, num = 500 },
                new ItemInfo { id = 10002, num = 100 },
                new ItemInfo { id = 10004, num = 50 },
            };
            DataUtils.SaveData("items", items);
        }
    }

    public int GetItemNumById(int itemId)
    {
        ItemInfo info = items.Find(i => i.id == itemId);
        return info == null ? 0 : info.num;
    }

    /// <summary>
    /// Never null: an item not owned yet gets an entry with num 0.
    /// </summary>
    public ItemInfo GetItemInfoById(int itemId)
    {
        ItemInfo info = items.Find(i => i.id == itemId);
        if (info == null)
        {
            info = new ItemInfo { id = itemId };
            items.Add(info);
        }
        return info;
    }

    /// <summary>
    /// One new ItemInfo per item row of the type, with the owned count; ownedOnly drops those not owned.
    /// </summary>
    public List<ItemInfo> GetItemInfosByType(ItemType type, bool ownedOnly)
    {
        List<ItemInfo> list = new List<ItemInfo>();
        foreach (ItemConf conf in ItemConfMgr.Instance.GetConfByType(type))
        {
            int num = GetItemNumById(conf.id);
            if (!ownedOnly || num > 0)
            {
                list.Add(new ItemInfo { id = conf.id, num = num });
            }
        }
        return list;
    }

    /// <summary>
    /// The flag is not used (callers pass true for rewards).
    /// </summary>
    public void AddItem(int itemId, int num, bool b = false)
    {
        ItemInfo info = GetItemInfoById(itemId);
        info.num = System.Math.Max(0, info.num + num);
        DataUtils.SaveData("items", items);
        EventManager.Instance.DispatchEvent(EventName.OnItemChanged, itemId);
        if (itemId == 10001)
        {
            EventManager.Instance.DispatchEvent(EventName.CoinChange);
        }
        else if (itemId == 10002)
        {
            EventManager.Instance.DispatchEvent(EventName.DiaChange);
        }
    }

    public void AddItems(List<ItemInfo> list)
    {
        foreach (ItemInfo info in list)
        {
            AddItem(info.id, info.num);
        }
    }

    public void SubItem(int itemId, int num)
    {
        AddItem(itemId, -num);
    }
}
