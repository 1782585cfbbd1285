using System;
using System.Collections.Generic;
using System.Linq;
using ZeroFramework;

/// <summary>
/// Daily tasks ("dailyTasks"), the current task of each main chain ("mainTasks"), daily points
/// ("integral") and point boxes ("dailyBoxes"); progress comes from UpdateTasks.
/// </summary>
public class TaskComponent : Singleton<TaskComponent>
{
    List<DailyTask> dailyTasks;
    List<MainTask> mainTasks;
    List<DailyBox> boxInfos;
    List<List<int>> boxDatas;
    int integral;

    public List<DailyTask> DailyTasks { get { return dailyTasks; } }
    public List<MainTask> MainTasks { get { return mainTasks; } }
    public List<DailyBox> BoxInfos { get { return boxInfos; } }

    public override void Init()
    {
        base.Init();
        dailyTasks = DataUtils.GetData<List<DailyTask>>("dailyTasks") ?? NewDailyTasks();
        boxInfos = DataUtils.GetData<List<DailyBox>>("dailyBoxes") ?? new List<DailyBox>();
        integral = DataUtils.GetIntData("integral");
        mainTasks = DataUtils.GetData<List<MainTask>>("mainTasks");
        if (mainTasks == null)
        {
            // The chain heads: rows without a parent task.
            mainTasks = MainTaskConfMgr.Instance.GetAllModel(c => c.parent_task == 0).ConvertAll(c => new MainTask { id = c.id });
        }
    }

    List<DailyTask> NewDailyTasks()
    {
        return DailyTaskConfMgr.Instance.GetAllModel().Select(c => new DailyTask { id = c.id }).ToList();
    }

    /// <summary>
    /// Daily points; setting saves.
    /// </summary>
    public int Integral
    {
        get { return integral; }
        set
        {
            integral = value;
            DataUtils.SaveData("integral", integral);
        }
    }

    /// <summary>
    /// One [score, box id, multiplier] per point box, from global 49 ("20,1,1;50,2,1;100,3,2").
    /// </summary>
    public List<List<int>> BoxDatas
    {
        get
        {
            if (boxDatas == null)
            {
                boxDatas = GlobalConfMgr.Instance.GetModel(49).param.Split(';').Select(s => s.Split(',').Select(int.Parse).ToList()).ToList();
            }
            return boxDatas;
        }
    }

    public void AddListener()
    {
        EventManager.Instance.AddGameWorldListener(EventName.UpdateTasks, OnUpdateTasks);
    }

    void OnUpdateTasks(object[] data)
    {
        TaskCondition condition = (TaskCondition)data[0];
        foreach (DailyTask task in dailyTasks)
        {
            DailyTaskConf conf = DailyTaskConfMgr.Instance.GetModel(task.id);
            if (conf.condition == condition && !task.isCompleted)
            {
                task.curTime++;
                task.isCompleted = task.curTime >= conf.taskNum;
            }
        }
        foreach (MainTask task in mainTasks)
        {
            MainTaskConf conf = MainTaskConfMgr.Instance.GetModel(task.id);
            if (conf.condition == condition && !task.isCompleted)
            {
                task.curTime++;
                task.isCompleted = task.curTime >= conf.taskNum;
            }
        }
        Save();
    }

    void Save()
    {
        DataUtils.SaveData("dailyTasks", dailyTasks);
        DataUtils.SaveData("mainTasks", mainTasks);
        DataUtils.SaveData("dailyBoxes", boxInfos);
    }

    /// <summary>
    /// True while a task can be claimed or a reached box is unopened.
    /// </summary>
    public bool HasRed()
    {
        if (dailyTasks.Exists(t => t.isCompleted && !t.isAwarded) || mainTasks.Exists(t => t.isCompleted && !t.isAwarded))
        {
            return true;
        }
        for (int i = 0; i < BoxDatas.Count; i++)
        {
            if (integral >= BoxDatas[i][0] && !(i < boxInfos.Count && boxInfos[i].isOpened))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The caller has set isAwarded.
    /// </summary>
    public void DrawCurDailyTask(DailyTask task)
    {
        Save();
    }

    /// <summary>
    /// The caller has set isAwarded; the chain's next task (parent_task = this id) becomes current.
    /// </summary>
    public void DrawCurMainTask(MainTask task)
    {
        int i = mainTasks.FindIndex(t => t.id == task.id);
        MainTaskConf next = Array.Find(MainTaskConfMgr.Instance.GetAllModel(), c => c.parent_task == task.id);
        if (i >= 0)
        {
            mainTasks[i] = next == null ? task : new MainTask { id = next.id };
        }
        Save();
    }

    public void RefreshBoxes(int boxIndex)
    {
        while (boxInfos.Count <= boxIndex)
        {
            boxInfos.Add(new DailyBox());
        }
    }

    /// <summary>
    /// The caller has set isOpened and grants the items.
    /// </summary>
    public void OpenBox(DailyBox box)
    {
        Save();
    }

    /// <summary>
    /// A new day: fresh daily tasks, closed boxes, no points.
    /// </summary>
    public void ResetDaily()
    {
        dailyTasks = NewDailyTasks();
        boxInfos.Clear();
        Integral = 0;
        Save();
    }
}
