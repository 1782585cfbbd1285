using System;
using System.Collections.Generic;
using System.Linq;
using FairyGUI;
using UnityEngine;
using ZeroFramework;

/// <summary>
/// Idle rewards since the last claim ("hookStart", DateTime ticks) and the quick idle: three uses a
/// day ("hurryUsed", cleared by TimeComponent's daily reset), the first by ad, the rest for diamonds.
/// </summary>
public class HookTimeComponents : Singleton<HookTimeComponents>
{
    const int MaxHookSeconds = 8 * 3600;

    public Vector2 CoinPos { get; set; }
    public int MaxHurryNum { get { return 3; } }
    public int ConSumeNum { get { return 20; } }
    /// <summary>
    /// Hours of idle reward one quick idle grants.
    /// </summary>
    public int MaxHurryHookTime { get { return 2; } }

    public int HurryHookNum
    {
        get { return MaxHurryNum - DataUtils.GetIntData("hurryUsed"); }
    }

    public void StartHook()
    {
        if (DataUtils.GetStringData("hookStart") == "")
        {
            DataUtils.SaveData("hookStart", DateTime.Now.Ticks.ToString());
        }
    }

    /// <summary>
    /// Idle seconds since the last claim, at most 8 h.
    /// </summary>
    public int GetHookTime()
    {
        double sec = (DateTime.Now - new DateTime(long.Parse(DataUtils.GetStringData("hookStart")))).TotalSeconds;
        return (int)Math.Min(sec, MaxHookSeconds);
    }

    public List<ItemInfo> GetHookReward()
    {
        return Reward(GetHookTime());
    }

    public List<ItemInfo> DrawHookReward()
    {
        List<ItemInfo> list = GetHookReward();
        ItemComponent.Instance.AddItems(list);
        DataUtils.SaveData("hookStart", DateTime.Now.Ticks.ToString());
        return list;
    }

    /// <summary>
    /// Idle rows of the highest idle mission reached: each full `time` seconds gives `num` of each `item`.
    /// </summary>
    List<ItemInfo> Reward(int seconds)
    {
        List<ItemInfo> list = new List<ItemInfo>();
        int cur = MissionComponent.Instance.GetCurMissionId();
        List<IdleConf> rows = IdleConfMgr.Instance.GetAllModel(r => r.mission <= cur);
        int mission = rows.Count == 0 ? 0 : rows.Max(r => r.mission);
        foreach (IdleConf row in rows.FindAll(r => r.mission == mission))
        {
            int num = seconds / row.time * row.num;
            foreach (int id in row.item)
            {
                if (num > 0)
                {
                    list.Add(new ItemInfo { id = id, num = num });
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Seconds until tomorrow, when the quick-idle uses refill; runs the daily reset first.
    /// </summary>
    public int GetHurryRefreshTime()
    {
        TimeComponent.Instance.OnGameAwakeToTask(DateTime.Now);
        return (int)Math.Ceiling((DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds);
    }

    /// <summary>
    /// On success spends a use, adds MaxHurryHookTime hours of idle reward and shows HurryAwardsWin.
    /// </summary>
    public void GetHurryHookReward(bool result = true)
    {
        if (!result)
        {
            return;
        }
        DataUtils.SaveData("hurryUsed", DataUtils.GetIntData("hurryUsed") + 1);
        List<ItemInfo> list = Reward(MaxHurryHookTime * 3600);
        ItemComponent.Instance.AddItems(list);
        WindowManager.Instance.ShowWind("HurryAwardsWin", list);
    }

    /// <summary>
    /// Coin icons fly from the list's items to target and are disposed there.
    /// </summary>
    public void CoinFly(Vector2 target, GList from)
    {
        for (int i = 0; i < from.numChildren; i++)
        {
            GObject item = from.GetChildAt(i);
            Vector2 pos = from.TransformPoint(item.position, GRoot.inst);
            GLoader coin = new GLoader();
            GRoot.inst.AddChild(coin);
            coin.SetPosition(pos.x, pos.y, 0);
            UiUtils.SetGLoaderUrl(coin, "icon_huobi_01");
            coin.MovePos(target, 0.75f, () => coin.Dispose());
        }
    }
}
