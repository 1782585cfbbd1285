using System;
using System.Collections.Generic;
using ZeroFramework;

/// <summary>
/// Day changes: daily tasks ("taskDay") and the shop's bought counts ("shopDay", "shopBought": id
/// = shop row, num = bought today). Days are counted as DateTime ticks / TicksPerDay.
/// </summary>
public class TimeComponent : Singleton<TimeComponent>
{
    List<ItemInfo> bought;

    public override void Init()
    {
        base.Init();
        bought = DataUtils.GetData<List<ItemInfo>>("shopBought") ?? new List<ItemInfo>();
    }

    static int Day(DateTime now)
    {
        return (int)(now.Date.Ticks / TimeSpan.TicksPerDay);
    }

    /// <summary>
    /// A new day since the saved one resets the daily tasks, boxes, points and quick-idle uses.
    /// </summary>
    public void OnGameAwakeToTask(DateTime now)
    {
        if (DataUtils.GetIntData("taskDay") != Day(now))
        {
            TaskComponent.Instance.ResetDaily();
            DataUtils.SaveData("hurryUsed", 0);
            DataUtils.SaveData("taskDay", Day(now));
        }
    }

    public void ShopRefresh(DateTime now, bool force)
    {
        if (force || DataUtils.GetIntData("shopDay") != Day(now))
        {
            bought.Clear();
            DataUtils.SaveData("shopBought", bought);
            DataUtils.SaveData("shopDay", Day(now));
        }
    }

    public int GetShopBought(int shopId)
    {
        ItemInfo info = bought.Find(b => b.id == shopId);
        return info == null ? 0 : info.num;
    }

    public void AddShopBought(int shopId)
    {
        ItemInfo info = bought.Find(b => b.id == shopId);
        if (info == null)
        {
            info = new ItemInfo { id = shopId };
            bought.Add(info);
        }
        info.num++;
        DataUtils.SaveData("shopBought", bought);
    }
}
