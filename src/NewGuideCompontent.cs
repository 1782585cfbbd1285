using System;
using System.Collections.Generic;
using FairyGUI;
using ZeroFramework;

/// <summary>
/// The tutorial: guide rows with childs are groups (run in table order) of step rows. A step starts
/// when an attach window is open and ends when an end window shows or hides (no end list: EndStep).
/// The group is saved; a restart resumes at its first step.
/// </summary>
public class NewGuideCompontent : Singleton<NewGuideCompontent>
{
    const string GroupKey = "newGuideGroup";

    List<GuideConf> groups;
    /// <summary>
    /// Index in groups; groups.Count means the guide is finished.
    /// </summary>
    int group;
    int step;
    bool showing;

    public override void Init()
    {
        base.Init();
        groups = Singleton<GuideConfMgr>.Instance.GetAllModel(c => c.childs != null);
        SetGroup(DataUtils.GetIntData(GroupKey, groups[0].id));
    }

    GuideConf Cur
    {
        get
        {
            return group < groups.Count ? Singleton<GuideConfMgr>.Instance.GetModel(groups[group].childs[step]) : null;
        }
    }

    /// <summary>
    /// True while the current group or step is id.
    /// </summary>
    public bool HasGuide(int id)
    {
        return Cur != null && (groups[group].id == id || Cur.id == id);
    }

    public bool HasGuideShow(int id)
    {
        return showing && Cur.id == id;
    }

    public void OnWinShow(string winName)
    {
        if (showing && Has(Cur.end, winName))
        {
            Next();
        }
        if (Cur != null && Has(Cur.attach, winName))
        {
            Start();
        }
    }

    public void OnWinHide(string winName)
    {
        if (showing && Has(Cur.end, winName))
        {
            Next();
        }
    }

    /// <summary>
    /// Ends the showing step unless none shows or it waits for its end windows.
    /// </summary>
    public void EndStep()
    {
        if (showing && Cur.end == null)
            Next();
    }

    void Next()
    {
        showing = false;
        if (++step >= groups[group].childs.Count)
        {
            group++;
            step = 0;
        }
        Save();
        TryAttach();
    }

    /// <summary>
    /// Starts child index of the current group, unless a step is showing already.
    /// </summary>
    public void AttchNomarlStep(int index)
    {
        if (Cur == null || showing)
            return;
        step = index;
        Start();
    }

    /// <summary>
    /// Moves to group guideId (an unknown id finishes the guide).
    /// </summary>
    public void AttchGroupStep(int guideId)
    {
        showing = false;
        SetGroup(guideId);
        step = 0;
        Save();
        TryAttach();
    }

    void SetGroup(int id)
    {
        group = groups.FindIndex(c => c.id == id);
        if (group < 0)
            group = groups.Count;
    }

    void TryAttach()
    {
        GuideConf conf = Cur;
        if (conf != null && Array.Exists(conf.attach, Singleton<WindowManager>.Instance.IsOpenWindow))
        {
            Start();
        }
    }

    void Start()
    {
        showing = true;
        // On a later frame, after the attaching window's own OnShown has set up its view.
        Timers.inst.Add(0.1f, 1, Show);
    }

    void Show(object param)
    {
        GuideConf conf = Cur;
        if (!showing)
            return;
        Singleton<EventManager>.Instance.DispatchEvent(EventName.OnGuideStart, conf.id);
        if (conf.prompt > 0)
        {
            UiUtils.Bubble(conf.prompt);
        }
        if (!string.IsNullOrEmpty(conf.dialog))
        {
            Singleton<DialogueComponent>.Instance.Dialogue(int.Parse(conf.dialog));
        }
    }

    void Save()
    {
        DataUtils.SaveData(GroupKey, group < groups.Count ? groups[group].id : -1);
    }

    static bool Has(string[] names, string winName)
    {
        return names != null && Array.IndexOf(names, winName) >= 0;
    }
}
