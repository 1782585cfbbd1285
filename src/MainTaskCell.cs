/*
 * A reusable list row for one main task. It shows the name, progress, a list of reward items and a
 * claim button. SetData parses the config reward string into reward and itemIds, and
 * UpdateMainAward passes each id and count to a MainWardCell. Claiming adds ordinary items at once
 * and flies up to 15 icons each for coins and diamonds toward their counters. When the last icon
 * lands, that currency is credited and this cell shrinks and is disposed. The OnTaskWinHide
 * subscription is added in CacheComponents and removed in Dispose.
 */
using FairyGUI;
using System.Collections.Generic;
using UnityEngine;
using ZeroFramework;

public class MainTaskCell : ListCell

{
    GTextField txt_TaskName;
    GProgressBar bar_MainSchedule;
    GTextField txt_Progress;
    GList list_MainWardItem;
    GButton btn_MainState;
    Controller ctr;

    MainTask curTask;
    GComponent contentPane;
    GObject entrance;
    GObject car;
    /// <summary>
    /// Filled from the task config in SetData, cleared first there and when the task window hides.
    /// </summary>
    Dictionary<int, int> reward = new Dictionary<int, int>();
    /// <summary>
    /// Holds the reward ids in parse order, so list index i maps to a key of reward.
    /// </summary>
    List<int> itemIds = new List<int>();

    Vector3 itemPos;
    Vector3 coinPos;
    Vector3 diaPos;
    /// <summary>
    /// Reward keys equal to these ids are animated currency. All other keys are added as items.
    /// </summary>
    int coinId = 10001;
    int diaId = 10002;



    protected override void CacheComponents()
    {
        base.CacheComponents();
        txt_TaskName = GetChild("txt_TaskName").asTextField;
        bar_MainSchedule = GetChild("bar_MainSchedule").asProgress;
        txt_Progress = bar_MainSchedule.asCom.GetChild("txt_Progress").asTextField;
        list_MainWardItem = GetChild("list_MainWardItem").asList;
        btn_MainState = GetChild("btn_MainState").asButton;
        ctr = btn_MainState.GetController("ctr");

        Singleton<EventManager>.Instance.AddUIListener(EventName.OnTaskWinHide, OnTaskHide);
    }


    public override void SetData(params object[] datas)
    {

        // The order of datas is fixed: task, two GObjects, diamond target, coin target, hosting
        // component.
        curTask = (MainTask)datas[0];
        entrance = (GObject)datas[1];
        car = (GObject)datas[2];
        diaPos = (Vector3)datas[3];
        coinPos = (Vector3)datas[4];
        contentPane = (GComponent)datas[5];
        // Both collections are cleared because a reused cell would otherwise keep the previous
        // task's rewards.
        reward.Clear();
        itemIds.Clear();
        MainTaskConf taskConf = Singleton<MainTaskConfMgr>.Instance.GetModel(curTask.id);


        txt_TaskName.text = taskConf.taskExplain;
        txt_Progress.text = string.Format("{0}/{1}", curTask.curTime, taskConf.taskNum);
        // For example, 2 of 4 gives 50. Casting curTime to float makes the division float.
        bar_MainSchedule.value = (float)curTask.curTime / taskConf.taskNum * 100;


        // The format is "id,count;id,count". For example, "10001,500;10002,20" gives itemIds
        // [10001,10002] and reward {10001:500, 10002:20}. Fields after the second are ignored. A
        // non-numeric or empty field throws FormatException, and a repeated id throws in
        // Dictionary.Add.
        string[] pairs = taskConf.reward.Split(';');
        foreach (var pair in pairs)
        {
            string[] fields = pair.Split(',');
            List<int> values = new List<int>();
            for (int i = 0; i < fields.Length; i++)
            {
                values.Add(int.Parse(fields[i]));
            }
            itemIds.Add(values[0]);
            reward.Add(values[0], values[1]);
        }



        // The renderer is set before numItems because setting numItems renders the rows.
        list_MainWardItem.itemRenderer = UpdateMainAward;

        list_MainWardItem.numItems = reward.Count;
        UpdateState();
    }


    BtnType type;


    void ClickBtnGetReward()
    {
        SingletonMono<AudioManager>.Instance.PlayOneShot("sound_gold");
        curTask.isAwarded = true;
        type = BtnType.Done;
        Singleton<TaskComponent>.Instance.DrawCurMainTask(curTask);

        foreach (var item in reward)
        {

            // Ordinary items go straight to ItemComponent. Coins and diamonds are credited only
            // when their animation finishes.
            if (item.Key != coinId && item.Key != diaId)
            {
                Singleton<ItemComponent>.Instance.AddItem(item.Key, item.Value, true);
            }
        }

        foreach (var item in reward)
        {

            ItemConf itemConf = Singleton<ItemConfMgr>.Instance.GetModel(item.Key);
            int num = 15;
            // The icon count is min(value, 15). For example, 500 coins gives 15 icons and 7 gives
            // 7. A count of 0 creates no icons, so that currency's credit and the shrink never
            // run.
            num = item.Value >= 15 ? num : item.Value;
            GComponent[] items = new GComponent[num];

            if (item.Key == coinId)
            {

                for (int i = 0; i < items.Length; i++)
                {
                    items[i] = UIPackage.CreateObject("Main", "mainItem").asCom;
                    GLoader gLoader = items[i].GetChild("icon").asLoader;
                    items[i].SetPivot(0.5f, 0.5f, true);
                    float randomX;
                    float randomY;
                    randomX = Random.Range(0f, 0.5f);
                    randomY = Random.Range(0f, 0.5f);

                    // Every icon starts from this cell's position converted into contentPane
                    // space. The parent container's y and a random offset of up to half the cell's
                    // width and height are added.
                    Vector3 startPoint = parent.TransformPoint(position, contentPane, true);
                    float sy = parent.container.y;
                    items[i].SetPosition(startPoint.x + width * randomX, startPoint.y + sy + height * randomY, 0);
                    UiUtils.SetGLoaderUrl(gLoader, itemConf.icon);
                    gLoader.SetScale(0.8f, 0.8f);
                    contentPane.AddChild(items[i]);
                    GTweener gTweener = items[i].TweenMove(coinPos, 0.5f);
                    // Copies i so that each completion callback captures its own index.
                    int index = i;
                    gTweener.OnComplete(() =>
                     {
                         items[index].Dispose();
                         // Only the last icon's completion credits the full value, then scales
                         // this cell to zero over 0.5 s and disposes it.
                         if (index == num - 1)
                         {
                             U8SDKInterface.Instance.UMCollect("GetGoldNum", "task", item.Value.ToString());
                             Singleton<PlayerDataComponent>.Instance.OnCoinChange(item.Value);
                             GTweener gTweenerScale = TweenScale(Vector2.zero, 0.5f);
                             gTweenerScale.OnComplete(() =>
                             {
                                 Dispose();
                             });
                         }
                     });
                }


            }
            else if (item.Key == diaId)
            {
                // Works like the coin branch, but flies to diaPos and credits diamonds.
                for (int i = 0; i < items.Length; i++)
                {
                    items[i] = UIPackage.CreateObject("Main", "mainItem").asCom;
                    GLoader gLoader = items[i].GetChild("icon").asLoader;
                    items[i].SetPivot(0.5f, 0.5f, true);
                    float randomX;
                    float randomY;
                    randomX = Random.Range(0f, 0.5f);
                    randomY = Random.Range(0f, 0.5f);

                    Vector3 startPoint = parent.TransformPoint(position, contentPane, true);
                    float sy = parent.container.y;
                    items[i].SetPosition(startPoint.x + width * randomX, startPoint.y + sy + height * randomY, 0);
                    UiUtils.SetGLoaderUrl(gLoader, itemConf.icon);
                    gLoader.SetScale(0.8f, 0.8f);
                    contentPane.AddChild(items[i]);
                    GTweener gTweener = items[i].TweenMove(diaPos, 0.5f);
                    int index = i;
                    gTweener.OnComplete(() =>
                    {
                        items[index].Dispose();
                        if (index == num - 1)
                        {
                            Singleton<PlayerDataComponent>.Instance.OnDiamondChange(item.Value);
                            GTweener gTweenerScale = TweenScale(Vector2.zero, 0.5f);
                            gTweenerScale.OnComplete(() =>
                            {
                                Dispose();
                            });
                        }
                    });
                }
            }
        }

        // isAwarded is already true, so this call switches the button to Done and disables it.
        UpdateState();
    }
    public void UpdateState()
    {
        // Same order as in DailyTaskCell: isAwarded is checked last and wins over isCompleted.
        type = BtnType.UnFinished;
        if (curTask.isCompleted)
        {
            type = BtnType.Award;
        }
        if (curTask.isAwarded)
        {
            type = BtnType.Done;
        }
        switch (type)
        {
            case BtnType.UnFinished:
                ctr.SetSelectedIndex(1);
                btn_MainState.title = Singleton<StringConfMgr>.Instance.GetLanguage(5004);
                btn_MainState.enabled = false;
                btn_MainState.grayed = false;
                break;
            case BtnType.Award:
                ctr.SetSelectedIndex(0);
                btn_MainState.title = Singleton<StringConfMgr>.Instance.GetLanguage(5002);
                btn_MainState.enabled = true;
                btn_MainState.grayed = false;

                // ClickBtnGetReward is added each time UpdateState reaches the Award state.
                btn_MainState.onClick.Add(ClickBtnGetReward);
                break;
            case BtnType.Done:
                ctr.SetSelectedIndex(1);
                btn_MainState.title = Singleton<StringConfMgr>.Instance.GetLanguage(5003);
                btn_MainState.enabled = false;
                btn_MainState.grayed = true;
                break;
        }
    }
    /// <summary>
    /// Relies on reward and itemIds staying unchanged from SetData until the list renders.
    /// </summary>
    public void UpdateMainAward(int index, GObject obj)
    {
        ((MainWardCell)obj).SetData(itemIds[index], reward[itemIds[index]]);

    }
    public void OnTaskHide(params object[] datas)
    {
        // Clears the reward data when the task window hides.
        reward.Clear();
        itemIds.Clear();
    }

    public override void Dispose()
    {
        base.Dispose();
        Singleton<EventManager>.Instance.RemoveUIListener(EventName.OnTaskWinHide, OnTaskHide);
    }
}
