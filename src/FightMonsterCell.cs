/*
 * Battle list cell marking one enemy wave by its index and the total wave count. Its state
 * controller uses 2 for the current wave and 1 for waves already passed, updated from the
 * batch-change event it listens to until Dispose; the monster controller switches to 1 for the
 * last wave of a boss mission.
 */
using FairyGUI;
using UnityEngine;
using ZeroFramework;

public class FightMonsterCell : ListCell
{
    Controller controller;
    Controller monster;
    int batch;
    int totalBatch;
    GObject point1;
    GObject point2;
    bool isBossMission;

    protected override void CacheComponents()
    {
        base.CacheComponents();
        controller = GetController("state");
        monster = GetController("monster");
        point1 = GetChild("n33");
        point2 = GetChild("n32");
        EventManager.Instance.AddGameWorldListener(EventName.OnBatchChanged, OnBatchChanged);
    }
    
    public override void SetData(params object[] datas)
    {
        base.SetData(datas);
        batch = (int) datas[0];
        totalBatch = (int) datas[1];
        isBossMission = Singleton<MissionComponent>.Instance.CurMissionIsBossMission();
        // Wave 0 starts marked current, the others at state 0.
        if (batch == 0)
        {
            monster.SetSelectedIndex(0);
            controller.SetSelectedIndex(2);
        }
        else
        {
            controller.SetSelectedIndex(0);
            monster.SetSelectedIndex(0);
            // With 5 waves in a boss mission, only batch 4 gets the boss marker.
            if (isBossMission && batch == totalBatch - 1)
            {
                monster.SetSelectedIndex(1);
            }
        }
        // The last marker hides its connector dots because no wave follows it; a reused cell
        // shows them again.
        if (batch == totalBatch - 1)
        {
            point1.visible = false;
            point2.visible = false;
        }
        else
        {
            point1.visible = true;
            point2.visible = true;
        }
    }

    public void OnBatchChanged(params object[] data)
    {
        // Waves after the event's batch keep their state.
        int batch = (int)data[0];
        if (batch == this.batch)
        {
            controller.SetSelectedIndex(2);
        }
        else if(batch > this.batch)
        {
            controller.SetSelectedIndex(1);
        }
        if (this.batch == totalBatch - 1)
        {
            point1.visible = false;
            point2.visible = false;
        }
    }

    public override void Dispose()
    {
        base.Dispose();
        EventManager.Instance.RemoveGameWorldListener(EventName.OnBatchChanged, OnBatchChanged);
    }
}
