using FairyGUI;
using UnityEngine;
using ZeroFramework;

/// <summary>
/// Tasks: daily tasks, the point boxes and the main tasks. The box cells keep their rewards until
/// OnTaskWinHide, so that list is rendered once per show.
/// </summary>
public class TaskWin : WindowBase
{
    public override string panelName => "Main";

    public override string winName => "TaskWin";

    GList listDaily;
    GList listBox;
    GList listMain;
    GTextField txtIntegral;
    Vector3 diaPos;
    Vector3 coinPos;
    protected override void CacheComponents(GComponent panel)
    {
        listDaily = contentPane.GetChild("list_Daily").asList;
        listBox = contentPane.GetChild("list_Box").asList;
        listMain = contentPane.GetChild("list_Main").asList;
        txtIntegral = contentPane.GetChild("txt_Integral").asTextField;
        contentPane.GetChild("txt_Title").text = Singleton<StringConfMgr>.Instance.GetLanguage(1001);
        contentPane.GetChild("btn_Close").onClick.Add(Hide);
        listDaily.itemRenderer = RenderDaily;
        listBox.itemRenderer = RenderBox;
        listMain.itemRenderer = RenderMain;
    }

    protected override void AddListener()
    {
        base.AddListener();
        AddUIListener(EventName.OnIntegralChange, UpdateIntegral);
        AddUIListener(EventName.OnWinHide, OnWinHide);
    }

    protected override void OnShown()
    {
        base.OnShown();
        // Coins and diamonds fly to the counters of the bar below this window.
        var btnWin = WindowManager.Instance.GetWindow(WinName.MainBtnWin) as MainBtnWin;
        diaPos = btnWin.DiaPos;
        coinPos = btnWin.CoinPos;
        UpdateIntegral(null);
        listDaily.numItems = TaskComponent.Instance.DailyTasks.Count;
        listBox.numItems = TaskComponent.Instance.BoxDatas.Count;
        listMain.numItems = TaskComponent.Instance.MainTasks.Count;
    }

    protected override void OnHide()
    {
        base.OnHide();
        EventManager.Instance.DispatchEvent(EventName.OnTaskWinHide);
    }

    void UpdateIntegral(object[] data)
    {
        txtIntegral.text = TaskComponent.Instance.Integral.ToString();
    }

    /// <summary>
    /// An ad watched from a daily task has counted by the time ADPopWin hides.
    /// </summary>
    void OnWinHide(object[] data)
    {
        if (WinName.ADPopWin.Equals(data[0]))
        {
            listDaily.numItems = TaskComponent.Instance.DailyTasks.Count;
            listMain.numItems = TaskComponent.Instance.MainTasks.Count;
        }
    }

    void RenderDaily(int index, GObject obj)
    {
        ((DailyTaskCell)obj).SetData(TaskComponent.Instance.DailyTasks[index], txtIntegral.position, contentPane, coinPos);
    }

    void RenderBox(int index, GObject obj)
    {
        ((AwardBoxCell)obj).SetData(index, TaskComponent.Instance.BoxDatas[index], listBox, diaPos, coinPos);
    }

    /// <summary>
    /// The cell does not use the entrance and car arguments.
    /// </summary>
    void RenderMain(int index, GObject obj)
    {
        ((MainTaskCell)obj).SetData(TaskComponent.Instance.MainTasks[index], null, null, diaPos, coinPos, contentPane);
    }
}
