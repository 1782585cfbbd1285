using System;
using System.Collections.Generic;
using ZeroFramework;

/// <summary>
/// Mission progress: the current mission id (90000 + global ordinal), saved under "missionId";
/// missions follow the table's row order across chapters.
/// </summary>
public class MissionComponent : Singleton<MissionComponent>
{
    int curId;

    /// <summary>
    /// The mission shown when MainWin last hid (not saved).
    /// </summary>
    public int LastMission { get; set; }

    public override void Init()
    {
        base.Init();
        curId = DataUtils.GetIntData("missionId", MissionConfMgr.Instance.GetAllModel()[0].id);
    }

    MissionConf CurConf { get { return MissionConfMgr.Instance.GetModel(curId); } }

    public int ChapterID { get { return CurConf.chapter; } }

    public List<int> CurHeroIds { get { return new List<int>(CurConf.hero); } }

    public int GetCurMissionId()
    {
        return curId;
    }

    public int CurMission()
    {
        return curId - 90000;
    }

    /// <summary>
    /// Index of the mission in its chapter, from the chapter's first ordinal name_des.
    /// </summary>
    int Index(MissionConf conf)
    {
        return conf.id - 90000 - ChapterConfMgr.Instance.GetModel(conf.chapter).name_des + 1;
    }

    public string ShowMissionName()
    {
        return Index(CurConf).ToString();
    }

    /// <summary>
    /// "chapter-index", e.g. "1-5".
    /// </summary>
    public string MissionName(MissionConf conf)
    {
        return conf.chapter + "-" + Index(conf);
    }

    public string CurMissionName()
    {
        return MissionName(CurConf);
    }

    /// <summary>
    /// The mission offset rows after the current one (1 = the next), clamped to the table.
    /// </summary>
    public MissionConf GetMissionData(int offset = 0)
    {
        MissionConf[] all = MissionConfMgr.Instance.GetAllModel();
        int i = Array.FindIndex(all, m => m.id == curId) + offset;
        return all[Math.Min(i, all.Length - 1)];
    }

    public ChapterConf GetChapterData(int offset)
    {
        return ChapterConfMgr.Instance.GetModel(ChapterID + offset);
    }

    /// <summary>
    /// Records the mission's unlocks and moves to the next row; the final mission stays current.
    /// </summary>
    public void OnMissionComplate()
    {
        Dictionary<int, List<int>> unlock = CurConf.unlock;
        if (unlock != null)
        {
            unlock[0].ForEach(WeaponComponent.Instance.UnlockWeapon);
            PlayerDataComponent.Instance.UnlockCarSkill(unlock[1][0]);
        }
        curId = GetMissionData(1).id;
        DataUtils.SaveData("missionId", curId);
    }

    public bool CurMissionIsBossMission()
    {
        return CurConf.boss == 1;
    }

    /// <summary>
    /// True while no idle row's mission is reached yet.
    /// </summary>
    public bool HookLimit()
    {
        return IdleConfMgr.Instance.GetAllModel(r => r.mission <= curId).Count == 0;
    }

    public string GetMainBgName()
    {
        return "main_bg";
    }

    public string GetMissionBgName()
    {
        return GetChapterData(0).map;
    }

    public string GetMissionBgPkName()
    {
        return GetChapterData(0).map;
    }
}
