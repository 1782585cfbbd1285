/*
 * Pop-up that offers a rewarded ad for an item or amount and reports the outcome to whoever opened
 * it. OnShown reads the window data and fills the texts, or switches the controller to index 1 and
 * stops when the fifth entry is false. The affirm button runs WatchAd, which covers the panel with
 * a loading overlay, locks the button, starts a fallback timer and requests the ad; CallBack then
 * receives the result. Callers assign action and the report label through UmCollect after opening
 * the window, because both are read only on the affirm click and in the callback.
 */
using System;
using FairyGUI;
using UnityEngine;
using ZeroFramework;
using LitJson;

public class ADPopWin : WindowBase
{
    /// <summary>
    /// Number of timer ticks WatchAd allows before BtnTimer gives up; at one tick every 5 seconds,
    /// 10 ticks span 50 seconds.
    /// </summary>
    private int time = 10;
    public override string panelName
    {
        get
        {
            return "GeneralWindow";
        }
    }

    public override string winName
    {
        get
        {
            return "ADPopWin";
        }
    }

    private GButton btnMask;
    private GComponent combg;
    private GButton btnTitle;
    private GButton btnClose;
    private GButton btnAffirm;
    private GButton btnCancle;
    private GTextField txtMsg;
    private GLoader imgLoader;
    private GTextField txtNum;
    private GTextField txtTips;
    private Controller ctr;
    public Action<bool> action;
    private int languageid;
    private int obtainNum;
    private int globalid;
    private int itemId;
    private string winname;
    private GComponent load;
    /// <summary>
    /// Countdown reset from time on each WatchAd and decremented by BtnTimer.
    /// </summary>
    private int timer;
    protected override void CacheComponents(GComponent panel)// contentPane == panel
    {
        btnMask = contentPane.GetChild("btn_Mask").asButton;
        combg = contentPane.GetChild("com_bg").asCom;
        btnTitle = combg.GetChild("btn_Title").asButton;
        btnClose = combg.GetChild("btn_Close").asButton;
        btnAffirm = contentPane.GetChild("btn_Affirm").asButton;
        btnCancle = contentPane.GetChild("btn_Cancle").asButton;
        txtMsg = contentPane.GetChild("txt_Msg").asTextField;
        imgLoader = contentPane.GetChild("img_Loader").asLoader;
        txtNum = contentPane.GetChild("txt_Num").asTextField;
        txtTips = contentPane.GetChild("txt_Tips").asTextField;
        ctr = contentPane.GetControllerAt(0);
        btnClose.onClick.Add(CloseWin);
        btnCancle.onClick.Add(CloseWin);
        btnMask.onClick.Add(CloseWin);
        btnAffirm.onClick.Add(WatchAd);
    }

    protected override void OnShown()
    {
        base.OnShown();
        // Window data order is language id, amount, global config id, item id, then an optional ad
        // flag.
        languageid = (int)WinData[0];
        obtainNum = (int)WinData[1];
        globalid = (int)WinData[2];
        itemId = (int)WinData[3];
        bool isShowAd = true;
        // The flag is read only when exactly five entries are passed; with four the ad view is
        // used.
        if (WinData.Length == 5)
        {
            isShowAd = (bool)WinData[4];
        }
        if (isShowAd == false)
        {
            ctr.selectedIndex = 1;
            return;
        }
        ctr.selectedIndex = isShowAd == false ? 1 : 0;
        // The window is reused, so the previous texts and icon are cleared before filling.
        txtNum.text = "";
        txtMsg.text = "";
        imgLoader.url = null;;
        btnTitle.title = StringConfMgr.Instance.GetLanguage(2036);
        UiUtils.SetText(txtTips, 2033);
        btnCancle.title = StringConfMgr.Instance.GetLanguage(2026);
        btnAffirm.title = StringConfMgr.Instance.GetLanguage(2037);
        if(globalid != 0)
        {
            GlobalConf globalconf = GlobalConfMgr.Instance.GetModel(globalid);
            txtNum.text = globalconf.param.ToString();
        }
        // An explicit amount overrides the global config value, e.g. with globalid set and
        // obtainNum 50 the label shows 50.
        if (obtainNum != 0)
        {
            txtNum.text = obtainNum.ToString();
        }
        // With a matching item config the message is a fixed prefix plus the item name and its
        // icon; without one the text for languageid is shown.
        if (languageid != 0)
        {
            ItemConf itemConf = ItemConfMgr.Instance.GetModel(itemId);
            if (itemConf != null)
            {
                txtMsg.text = StringConfMgr.Instance.GetLanguage(2039) + itemConf.Name;
                UiUtils.SetGLoaderUrl(imgLoader, itemConf.icon);
            }
            else
            {
                txtMsg.text = StringConfMgr.Instance.GetLanguage(languageid);
            }
        }
        // Unlocks the button in case an earlier showing left it locked mid-request.
        btnAffirm.touchable = true;
    }

    private void CloseWin()
    {
        // Removing the timer first keeps BtnTimer from firing on the hidden window.
        Timers.inst.Remove(BtnTimer);
        DestroyLoad();
        Hide();
    }

    public void WatchAd()
    {
        InstantiateLoading();
        btnAffirm.touchable = false;
        timer = time;
        // Timers.Add with interval 5 and repeat count time calls BtnTimer every 5 seconds, so
        // timer reaches zero on the tenth call.
        Timers.inst.Add(5, time, BtnTimer);
        AdManager.Instance.ShowRewardAd(CallBack);
        U8SDKInterface.Instance.UMCollect("ClickAdsTimes", winname, "1");
    }

    private void CallBack(bool result)
    {
        action(result);
        if (result)
        {
            EventManager.Instance.DispatchEvent(EventName.UpdateTasks, TaskCondition.WatchAd);
            EventManager.Instance.DispatchEvent(EventName.CompleteHookTask);
            DestroyLoad();
            // CloseWin also removes the timer; the DestroyLoad just before leaves it no overlay to
            // dispose.
            CloseWin();
            if (itemId == 10002)
            {
                U8SDKInterface.Instance.UMCollect("GetDiamondNum", "Ad", obtainNum.ToString());
            }
        }
        else
        {
            // On failure the window stays open with the button unlocked so the player can try
            // again.
            UiUtils.Bubble(2058);
            DestroyLoad();
            btnAffirm.touchable = true;
        }
    }

    private void BtnTimer(object datas)
    {
        timer--;
        if (timer <= 0)
        {
            // In the ad view the countdown only restores the button and removes the overlay; in
            // the index 1 view it closes the window.
            if (ctr.selectedIndex != 1)
            {
                btnAffirm.touchable = true;
                DestroyLoad();
            }
            else
            {
                CloseWin();
            }
        }
    }

    private void InstantiateLoading()
    {
        // The guard keeps a single overlay; it is sized to the panel and touchable so it takes
        // touches across the whole window while the ad loads.
        if (load == null)
        {
            load = UIPackage.CreateObject("GeneralWindow", "adload").asCom;
            contentPane.AddChild(load);
            load.AddRelation(contentPane, RelationType.Size);
            load.SetPivot(0, 0, true, true);
            load.SetPosition(0, 0, 0);
            load.SetSize(contentPane.width, contentPane.height);
            load.touchable = true;
            // Child index 1 of the overlay component is expected to be its text field.
            load.GetChildAt(1).asTextField.text = StringConfMgr.Instance.GetLanguage(2051);;
        }
    }

    private void DestroyLoad()
    {
        if (load != null)
        {
            load.Dispose();
            // Clearing the reference lets the next WatchAd build a fresh overlay.
            load = null;
        }
    }

    /// <summary>
    /// Stores the label sent with the ad click report in WatchAd.
    /// </summary>
    public void UmCollect(string winName)
    {
        winname = winName;
    }
}
