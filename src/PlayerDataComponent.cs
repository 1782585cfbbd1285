using System;
using System.Collections.Generic;
using ZeroFramework;

/// <summary>
/// Currencies through ItemComponent, and the car skills unlocked by missions ("carSkillUnlock").
/// </summary>
public class PlayerDataComponent : Singleton<PlayerDataComponent>
{
    List<int> skills;

    public string Name { get { return "铁匠"; } }

    public override void Init()
    {
        base.Init();
        skills = DataUtils.GetData<List<int>>("carSkillUnlock") ?? new List<int>();
    }

    public void OnDiamondChange(int delta)
    {
        ItemComponent.Instance.AddItem(10002, delta);
    }

    public void OnCoinChange(int delta)
    {
        ItemComponent.Instance.AddItem(10001, delta);
    }

    /// <summary>
    /// True when the skill is usable.
    /// </summary>
    public bool IsCarSkillUnlocked(int skillId)
    {
        return skills.Contains(skillId);
    }

    public void UnlockCarSkill(int skillId)
    {
        if (!skills.Contains(skillId))
        {
            skills.Add(skillId);
            DataUtils.SaveData("carSkillUnlock", skills);
        }
    }

    /// <summary>
    /// "chapter-index" of the mission whose unlock[1] holds the skill, "" when none does.
    /// </summary>
    public string GetCarSkillUnLockMission(int skillId)
    {
        MissionConf conf = Array.Find(MissionConfMgr.Instance.GetAllModel(), m => m.unlock != null && m.unlock[1].Contains(skillId));
        return conf == null ? "" : MissionComponent.Instance.MissionName(conf);
    }

    public List<int> GetCarSkills()
    {
        return new List<int> { 200091, 200092, 200093, 200094, 200095, 200096 };
    }

    public void SetUserEnterTime()
    {
        DataUtils.SaveData("enterTime", DateTime.Now.Ticks.ToString());
    }
}
