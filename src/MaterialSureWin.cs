/*
 * Shows a confirmation popup for spending a required number of a material item and reports the
 * outcome to the caller. OnShown reads the item id, the required count and a callback from
 * WinData, and UpdateView fills in the icon, name, shortfall and stat range. Using the material
 * succeeds only when nothing is lacking; otherwise the view switches to a watch-an-ad state, and a
 * successful reward ad also counts as success. Every hide path goes through OnHide, which passes
 * useResult, the item id and the required count to the callback.
 */
using UnityEngine;
using FairyGUI;
using System.Collections.Generic;
using System;
using ZeroFramework;


public class MaterialSureWin : WindowBase
{
    GTextField txtAddAtk;
    GTextField txtAddNud;

    GTextField txtTip;
    GButton btnUseMaterial;
    GTextField txtNeenedNum;
    GTextField txtAdToAdd;
    GTextField txtName;
    GButton btnCanWatch;

    GLoader imgItemIcon;
    GLoader imgItemBg;
    Controller ctrAd;
    /// <summary>
    /// Seconds left before the ad button becomes clickable again; ShowAd resets it to time and
    /// BtnTimer counts it down.
    /// </summary>
    int timer;
    int time = 5;
    private int itemId;
    private int needNum;
    /// <summary>
    /// How many items are still missing. A value of zero or less means the player has enough.
    /// </summary>
    private int lackNum;

    private Action<bool, int, int> useBack;

    /// <summary>
    /// Reported by OnHide. It is reset to false on each showing, so closing without acting reports
    /// failure.
    /// </summary>
    private bool useResult;

    GObject pos;
    GObject pos1;

    public override string panelName { get { return "WeaponFactory"; } }

    public override string winName { get { return "MaterialSureWin"; } }
    protected override void CacheComponents(GComponent panel)
    {
        base.CacheComponents(panel);
        // The close buttons and the mask all hide the window directly, so each of them ends up
        // calling the callback with the current useResult.
        contentPane.GetChild("btnClose1").asButton.onClick.Add(Hide);
        contentPane.GetChild("btnClose2").asButton.onClick.Add(Hide);
        contentPane.GetChild("btn_Mask").onClick.Add(Hide);

        txtAddAtk = contentPane.GetChild("atk").asCom.GetChild("title").asTextField;
        txtAddNud = contentPane.GetChild("nud").asCom.GetChild("title").asTextField;
        txtTip = contentPane.GetChild("txt_Tip").asTextField;
        txtName = contentPane.GetChild("txt_Name").asTextField;
        btnUseMaterial = contentPane.GetChild("btn_UseMaterial").asButton;
        txtNeenedNum = contentPane.GetChild("txt_NeenedNum").asTextField;
        txtAdToAdd = contentPane.GetChild("txt_AdToAdd").asTextField;
        btnCanWatch = contentPane.GetChild("btn_CanWatch").asButton;

        imgItemIcon = contentPane.GetChild("img_ItemIcon").asLoader;
        imgItemBg = contentPane.GetChild("img_ItemBg").asLoader;
        ctrAd = contentPane.GetControllerAt(0);

        pos = contentPane.GetChild("pos");
        pos1 = contentPane.GetChild("pos1");

        btnUseMaterial.onClick.Add(OnBtnUseItem);
        btnCanWatch.onClick.Add(ShowAd);
        btnCanWatch.title = StringConfMgr.Instance.GetLanguage(2037);
    }

    protected override void OnShown()
    {
        base.OnShown();
        ctrAd.SetSelectedIndex(0);
        // WinData is cast by position, so callers must pass the item id, the needed count and an
        // Action<bool, int, int>, in that order.
        itemId = (int)WinData[0];
        needNum = (int)WinData[1];
        useBack = WinData[2] as Action<bool, int, int>;
        useResult = false;
        // Re-enables the ad button in case the window was hidden while the ad cooldown was still
        // running.
        btnCanWatch.touchable = true;
        UpdateView();
    }

    void UpdateView()
    {
        ItemConf itemConf = ItemConfMgr.Instance.GetModel(itemId);
        UiUtils.SetGLoaderUrl(imgItemIcon, itemConf.icon);
        UiUtils.SetItemBg(imgItemBg, itemConf.quality);
        string name = itemConf.Name;
        txtName.text = name;
        btnUseMaterial.title = StringConfMgr.Instance.GetLanguage(2003, name, needNum);

        int ownerNum = ItemComponent.Instance.GetItemNumById(itemId);
        // Example: needing 5 while owning 2 gives lackNum 3. An owned count of -1 is forced to 0
        // below, so the item counts as fully available.
        lackNum = needNum - ownerNum;
        if (ownerNum == -1)
        {
            lackNum = 0;
        }
        if (lackNum > 0)
        {
            txtTip.text = StringConfMgr.Instance.GetLanguage(2004, name, lackNum);
        }
        else
        {
            txtTip.text = "";
        }

        txtNeenedNum.text = "X" + needNum.ToString();
        // Index 1 is the ad state set by OnBtnUseItem, where only the missing amount is shown
        // instead of the full requirement.
        if (ctrAd.selectedIndex == 1)
        {
            txtNeenedNum.text = "X" + lackNum.ToString();
        }

        txtAdToAdd.text = lackNum > 0 ? StringConfMgr.Instance.GetLanguage(2005, lackNum,name) : "";

        //属性加成
        int[] cailiaoAdd = GlobalConfMgr.Instance.GetCailiaoAdd(itemId);
        // The bonus range scales each entry by the config min and max factors and floors the
        // results. For example, factors 0.8 and 1.2 with entry 10 give "8-12". Items with no entry
        // switch to controller state 2 instead.
        if (cailiaoAdd != null)
        {
            float min = float.Parse(GlobalConfMgr.Instance.GetModel(27).param);
            float max = float.Parse(GlobalConfMgr.Instance.GetModel(28).param);

            txtAddAtk.text = Mathf.FloorToInt(min * cailiaoAdd[0]) + "-" + Mathf.FloorToInt(max * cailiaoAdd[0]);
            txtAddNud.text = Mathf.FloorToInt(min * cailiaoAdd[1]) + "-" + Mathf.FloorToInt(max * cailiaoAdd[1]);
        }
        else
        {
            ctrAd.SetSelectedIndex(2);
        }
    }

    void OnBtnUseItem()
    {
        // Hides the window with a success result only when nothing is lacking. Otherwise the ad
        // state is shown without closing.
        if (lackNum <= 0)
        {
            useResult = true;
            AudioManager.Instance.PlayOneShot(AudioName.dropmineral);
            Hide();
        }
        else
        {
            ctrAd.SetSelectedIndex(1);
            txtNeenedNum.text = "X" + lackNum.ToString();
        }
    }

    void OnBtnMask()
    {
        if (ctrAd.selectedIndex == 0)
        {
            useResult = false;
            Hide();
        }
        else
        {
            ctrAd.SetSelectedIndex(0);
        }
    }

    protected override void OnHide()
    {
        base.OnHide();
        // Stops the cooldown timer so it no longer ticks after the window is hidden.
        Timers.inst.Remove(BtnTimer);
        useBack(useResult, itemId, needNum);
    }

    void ShowAd()
    {
     
        timer = time;
        btnCanWatch.touchable = false;
        // Calls BtnTimer once per second, time times. The button stays untouchable and the loading
        // overlay stays up until timer reaches zero or the ad reports back.
        Timers.inst.Add(1,time, BtnTimer);
        InitADLoad();
        AdManager.Instance.ShowRewardAd(OnRewardAdBack);
        U8SDKInterface.Instance.UMCollect("ClickAdsTimes", "MaterialSureWin", "1");
    }

    void BtnTimer(object data)
    {
        timer--;
        if (timer <= 0)
        {
            btnCanWatch.touchable = true;
            DestroyADLoad();
        }             
    }

    void OnRewardAdBack(bool result)
    {
        // The ad result becomes the window result, and Hide then reports it through OnHide.
        useResult = result;
        if (result)
        {
            EventManager.Instance.DispatchEvent(EventName.UpdateTasks, TaskCondition.WatchAd);//广告任务派发
            EventManager.Instance.DispatchEvent(EventName.CompleteHookTask);//指引面板完成任务派发
        }
        DestroyADLoad();
        Hide();
        
    }

    GComponent adload;
    private void InitADLoad()
    {
        // Creates the overlay only once, so repeated ShowAd calls reuse the existing overlay until
        // DestroyADLoad disposes it.
        if (adload == null)
        {
            adload = UIPackage.CreateObject("GeneralWindow", "adload").asCom;
            contentPane.AddChild(adload);
            adload.SetPivot(0, 0, true);
            adload.SetPosition(0, 0, 0);
            adload.touchable = true;
            adload.GetChildAt(1).asTextField.text = StringConfMgr.Instance.GetLanguage(2051);
        }
    }

    private void DestroyADLoad()
    {
        if (adload != null)
        {
            adload.Dispose();
            adload = null;
        }
    }
}
