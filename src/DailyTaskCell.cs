/*
 * A reusable list row for one daily task. It shows the task's name, its progress as text and as a
 * bar, and its reward points, then sets up the state button. SetData reads the task's config and
 * calls UpdateBtnState. That method picks one of three button states and attaches the click action
 * for that state. Claiming the reward adds the points to TaskComponent.Integral and flies an
 * effect toward targetPos. When the effect's scale tween finishes, the new total is sent out with
 * OnIntegralChange.
 */
using FairyGUI;
using UnityEngine;
using ZeroFramework;

public class DailyTaskCell : ListCell
{
    GComponent com_dailyAward;
    GProgressBar bar_TaskSchedule;
    GTextField txt_TaskName;
    GButton btn_TaskState;
    GTextField integralNum;
    GTextField curProgress;
    Controller ctr;




    DailyTask curTask;
    DailyTaskConf taskConf;

    string jump;

    Vector3 targetPos;
    GComponent contentPane;
    Vector3 coinPos;
    protected override void CacheComponents()
    {
        base.CacheComponents();
        com_dailyAward = GetChild("com_dailyAward").asCom;
        bar_TaskSchedule = GetChild("bar_TaskSchedule").asProgress;
        txt_TaskName = GetChild("txt_TaskName").asTextField;
        btn_TaskState = GetChild("btn_TaskState").asButton;
        integralNum = com_dailyAward.GetChild("txt_ItemNum").asTextField;
        curProgress = bar_TaskSchedule .GetChild("txt_Progress").asTextField;

        ctr = btn_TaskState.GetController("ctr");

    }


    public override void SetData(params object[] datas)
    {
        // The order of datas is fixed: [0] the DailyTask, [1] the point the reward effect flies
        // to, [2] the component that hosts the effect, [3] the coin position passed to the hook
        // window. A different order makes these casts throw.
        curTask = (DailyTask)datas[0];

        targetPos = (Vector3)datas[1];
        contentPane = (GComponent)datas[2];
        coinPos = (Vector3)datas[3];

        taskConf = Singleton<DailyTaskConfMgr>.Instance.GetModel(curTask.id);
        UiUtils.SetText(txt_TaskName, taskConf.taskExplain);
        curProgress.text = string.Format("{0}/{1}", curTask.curTime, taskConf.taskNum);
        // The value is a percentage, and the float casts avoid integer division. For example,
        // curTime 3 of taskNum 5 gives 60, where integer math would give 0.
        bar_TaskSchedule.value = (float)curTask.curTime / (float)taskConf.taskNum * 100;


        // The claim handler reads this label back with Convert.ToInt32, so it must hold a plain
        // integer.
        integralNum.text = taskConf.rewardNum.ToString();
        jump = taskConf.jump;
        UpdateBtnState();

    }

    void UpdateBtnState()
    {
        // isAwarded is checked last, so it overrides isCompleted. A task that is neither completed
        // nor awarded stays UnFinished.
        BtnType type = BtnType.UnFinished;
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
                btn_TaskState.title = Singleton<StringConfMgr>.Instance.GetLanguage(5001);
                btn_TaskState.enabled = true;
                btn_TaskState.grayed = false;
                // A null jump only changes the title and makes the button untouchable. "OnHookWin"
                // opens that window, and any other value opens the ad popup.
                if (jump != null)
                {
                    if (jump == "OnHookWin")
                    {
                        // Cells are reused and this method runs again after every SetData and
                        // claim, so old handlers are removed before one is added. Otherwise
                        // several handlers would stack up.
                        btn_TaskState.RemoveEventListeners();
                        btn_TaskState.onClick.Add(() =>
                        {
                            // The coin position is stored on the hook component before the limit
                            // check, so it is set even when HookLimit blocks the window.
                            Singleton<HookTimeComponents>.Instance.CoinPos = coinPos;

                            if (Singleton<MissionComponent>.Instance.HookLimit())
                            {
                                UiUtils.Bubble(2050);
                                return;
                            }

                            WindowManager.Instance.ShowWind(jump);
                        });
                    }
                    else
                    {
                        btn_TaskState.RemoveEventListeners();
                        btn_TaskState.onClick.Add(() =>
                        {
                            WatchAdForDia();
                        });
                    }
                  
                }
                else
                {
                    btn_TaskState.title = Singleton<StringConfMgr>.Instance.GetLanguage(5004);
                    btn_TaskState.touchable = false;
                }


                break;
            case BtnType.Award:
                ctr.SetSelectedIndex(0);
                btn_TaskState.title = Singleton<StringConfMgr>.Instance.GetLanguage(5002);
                btn_TaskState.enabled = true;
                btn_TaskState.grayed = false;



                btn_TaskState.RemoveEventListeners();
                btn_TaskState.onClick.Add(() =>
                {
                    SingletonMono<AudioManager>.Instance.PlayOneShot("sound_task");
                    // The flag is set before DrawCurDailyTask, and the UpdateBtnState call at the
                    // end then sees it and switches the button to Done.
                    curTask.isAwarded = true;
                 

                    Singleton<TaskComponent>.Instance.DrawCurDailyTask(curTask);
                    // The new total is computed once here and captured by the tween callback, so
                    // the event carries this value.
                    int addinter = System.Convert.ToInt32(integralNum.text);
                    int nowinter = Singleton<TaskComponent>.Instance.Integral;
                    nowinter += addinter;
                    Singleton<TaskComponent>.Instance.Integral = nowinter;

                    // The effect starts at the reward icon's global position. It moves and spins
                    // over 0.8 s and shrinks to half size over 0.6 s. Disposal and the event are
                    // tied to the 0.6 s scale tween.
                    Vector2 position = com_dailyAward.LocalToGlobal(com_dailyAward.position);
                    GComponent effectLoader = UIPackage.CreateObject("Main", "EffectLoader").asCom;
                    effectLoader.SetPivot(0.5f, 0.5f);
                    effectLoader.SetPosition(position.x, position.y, 0);
                    contentPane.AddChild(effectLoader);
                    effectLoader.sortingOrder = 100;
                    effectLoader.TweenMove(targetPos, 0.8f);
                    GTweener gTweener = effectLoader.TweenScale(Vector2.one * 0.5f, 0.6f);
                    effectLoader.TweenRotate(720, 0.8f);
                    gTweener.OnComplete(() => {
                        effectLoader.Dispose();
                        Singleton<EventManager>.Instance.DispatchEvent(EventName.OnIntegralChange, nowinter);
                        
                    });



                    UpdateBtnState();
                });
                break;
            case BtnType.Done:
                ctr.SetSelectedIndex(0);
                btn_TaskState.title = Singleton<StringConfMgr>.Instance.GetLanguage(5003);
                btn_TaskState.enabled = false;
                btn_TaskState.grayed = true;
                break;
        }
    }

    void WatchAdForDia()
    {
        // ADPopWin reports the ad's result by calling the action assigned next.
        var windowBase = WindowManager.Instance.ShowWind("ADPopWin", 2039, 0, 48, 10002) as ADPopWin;
        windowBase.action = WatchAd;
        windowBase.UmCollect("MainWinAddDiamon");
    }

    void WatchAd(bool result)
    {

        // Diamonds are granted only on a true result. The amount is the param of global config
        // entry 48, parsed as an int, and int.Parse throws if it is not numeric.
        if (result)
        {
            var addNum = int.Parse(Singleton<GlobalConfMgr>.Instance.GetModel(48).param);
            Singleton<PlayerDataComponent>.Instance.OnDiamondChange(addNum);
        }

    }
}
