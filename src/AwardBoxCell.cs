/*
 * Draws one reward box in the daily task list and handles its claim. SetData reads the box's row,
 * gets the box state from TaskComponent and builds the item-to-amount table. The popup, the claim
 * and the fly-in effect all read that table. UpdateBox then picks one of three states from the
 * current score and wires the buttons to match. Tapping a locked box toggles a preview popup,
 * tapping a ready box grants the items and opens a reward window, and closing that window sends
 * icons flying to two counters. The score-change event reruns UpdateBox, so a box changes state
 * without a new SetData.
 */
using FairyGUI;
using System;
using System.Collections.Generic;
using UnityEngine;
using ZeroFramework;

public class AwardBoxCell : ListCell
{
    GButton btnBox;
    /// <summary>
    /// Overlay that is enabled while the real box button is disabled, so a locked box can still
    /// open its preview.
    /// </summary>
    GButton btnFakeBox;
    int boxIntegral;
    int boxId;
    int boxNum;
    List<int> boxData;
    List<int> itemIds;
    List<DailyBox> boxInfos;
    DailyBox curBox;
    DailyBoxConf boxConf;
    /// <summary>
    /// Item id to total amount for this box; SetData fills it, OnTaskHide empties it, and the
    /// popup, the claim, the award window and the fly-in effect read it.
    /// </summary>
    Dictionary<int, int> itemAward;

    GComponent comBoxItem;
    GComponent shakeBox;
    GComponent dailyBoxObtainWin;
    int integral;

    GList listAwardBoxes;

    /// <summary>
    /// Position of this cell in the list; it is also the index into TaskComponent.BoxInfos and the
    /// one cell the popup-closing loop skips.
    /// </summary>
    int boxIndex;

    /// <summary>
    /// Targets for the reward icons: GetBoxAwardEffect sends one icon kind to diaPos and the other
    /// to coinPos.
    /// </summary>
    Vector3 diaPos;
    Vector3 coinPos;
    protected override void CacheComponents()
    {
        btnBox = GetChild("btn_Box").asButton;
        btnFakeBox = GetChild("btn_FakeBox").asButton;
        if (boxData == null)
        {
            boxData = new List<int>();
        }

        if (itemAward == null)
        {
            itemAward = new Dictionary<int, int>();
        }

        // Both handlers stay registered until Dispose removes them.
        EventManager.Instance.AddUIListener(EventName.OnTaskWinHide, OnTaskHide);
        EventManager.Instance.AddUIListener(EventName.OnIntegralChange, UpdateBox);
    }
    public override void SetData(params object[] datas)
    {
        // datas must hold, in order, the box index, the box row [score needed, box config id, box
        // count], the owning GList and the two fly-to positions.
        boxIndex = (int)datas[0];
        boxData = (List<int>)datas[1];
        listAwardBoxes = (GList)datas[2];
        diaPos = (Vector3)datas[3];
        coinPos = (Vector3)datas[4];
        // The refresh runs before BoxInfos is read, so curBox is the current entry for this index.
        TaskComponent.Instance.RefreshBoxes(boxIndex);
        boxInfos = TaskComponent.Instance.BoxInfos;
        curBox = boxInfos[boxIndex];

        boxIntegral = boxData[0];
        boxId = boxData[1];
        boxNum = boxData[2];
        btnBox.title = boxIntegral.ToString();
        boxConf = Singleton<DailyBoxConfMgr>.Instance.GetModel(boxId);
        Dictionary<int,List<int>> boxItems = boxConf.boxRward;

        if (itemIds == null)
        {
            itemIds = new List<int>();
        }
        // Reward entries are read by keys 0 to Count-1, so the config's dictionary must hold each
        // of those keys; each amount is scaled by the box count, e.g. 20 per box with boxNum 3
        // gives 60.
        for (int i = 0; i < boxItems.Count; i++)
        {
            int itemId = boxItems[i][0];
            int itemNum = boxItems[i][1] * boxNum;
            // Dictionary.Add throws on an item id already present, so the table must be empty
            // before SetData fills it again, which OnTaskHide does.
            itemAward.Add(itemId, itemNum);
            itemIds.Add(itemId);
        }

        UpdateBox();
    }

    void UpdateBox(params object[] datas)
    {
        BoxBtnType state;
        integral = TaskComponent.Instance.Integral;
        btnFakeBox.visible = true;
        // Runs on every SetData and score change; the old handlers and shake go first, or one tap
        // would open the box once per call and grant its rewards as often.
        btnBox.onClick.Clear();
        btnFakeBox.onClick.Clear();
        if (shakeBox != null)
        {
            shakeBox.Dispose();
            shakeBox = null;
        }
        // With boxIntegral 40, a score of 30 gives NotReceive, 50 on an unopened box gives
        // CanReceive, and 50 on an opened box gives Received.
        if (integral < boxIntegral)
        {
            state = BoxBtnType.NotReceive;
        }
        else if (!curBox.isOpened)
        {
            state = BoxBtnType.CanReceive;
        }
        else
        {
            state = BoxBtnType.Received;
        }

        switch (state)
        {
            case BoxBtnType.NotReceive:
                btnBox.enabled = false;
                btnFakeBox.enabled = true;
                btnFakeBox.onClick.Add(()=> {
                    // The popup is built on the first tap and added to this cell; later taps only
                    // flip its visibility.
                    if (comBoxItem == null)
                    {
                        comBoxItem = UIPackage.CreateObject("Main", "com_BoxItem").asCom;
                        GList listBoxItem = comBoxItem.GetChild("list_BoxItems").asList;
                        listBoxItem.itemRenderer = UpdateBoxItem;
                        listBoxItem.numItems = itemAward.Count;

                        comBoxItem.SetPivot(0.5f, 0.5f);
                        comBoxItem.InternalSetParent(this.btnBox);
                        comBoxItem.SetPosition(-this.btnBox.width * 1.5f, -this.btnBox.height * 0.75f, this.btnBox.position.z);
                        AddChild(comBoxItem);
                    }else if(comBoxItem.visible)
                    {
                        comBoxItem.visible = false;
                    }
                    else
                    {
                        comBoxItem.visible = true;
                    }

                    // Every other cell with exactly three children has its child at index 2
                    // hidden, the slot this popup takes when added to a cell, so only this box's
                    // preview stays open.
                    for (int i=0;i< listAwardBoxes.numChildren; i++)
                    {
                        if (i != boxIndex)
                        {
                            GComponent box = listAwardBoxes.GetChildAt(i).asCom;
                            if (box.numChildren == 3)
                            {
                                box.GetChildAt(2).asCom.visible = false;
                            }
                        }
                    }

                });
                break;
            case BoxBtnType.CanReceive:
                btnBox.enabled = true;
                btnFakeBox.visible = false;
                // The shake animation sits inside the box button with touch off, so taps still
                // reach btnBox; the next UpdateBox disposes it.
                shakeBox = UIPackage.CreateObject("Main", "dailyboxshake").asCom;
                btnBox.AddChild(shakeBox);
                shakeBox.SetPivot(0, 0, true);
                shakeBox.SetPosition(0,0,0);
                shakeBox.touchable = false;

                btnBox.onClick.Add(()=> {
                    // The flag is set before the items are granted, so the UpdateBox call below
                    // sees isOpened as true, redraws the box as Received and clears this handler,
                    // and a second tap grants nothing.
                    curBox.isOpened = true;
                    TaskComponent.Instance.OpenBox(curBox);
                    int allAmount = 0;
                    foreach (var item in itemAward)
                    {
                        allAmount += item.Value;
                        ItemComponent.Instance.AddItem(item.Key, item.Value);
                    }
                    // The reported total is the sum of every amount in the table, whatever the
                    // item.
                    U8SDKInterface.Instance.UMCollect("GetDiamondNum", "task", allAmount.ToString());

                    UpdateBox();
                    // The award window is built only while this field is null; its three buttons
                    // all lead to CloseAwardWin.
                    if (dailyBoxObtainWin == null)
                    {
                        dailyBoxObtainWin = UIPackage.CreateObject("Main", "TaskBoxAwards").asCom;
                        GRoot.inst.AddChild(dailyBoxObtainWin);
                        dailyBoxObtainWin.MakeFullScreen();
                        // The window is made full screen first, then its height is set to the
                        // manager's safe height.
                        dailyBoxObtainWin.height = WindowManager.Instance.SafeHight;
                        GList listAwards = dailyBoxObtainWin.GetChild("list_Awards").asList;
                        GButton btnObtain = dailyBoxObtainWin.GetChild("btn_Obtain").asButton;
                        GButton btnMask = dailyBoxObtainWin.GetChild("btn_Mask").asButton;
                        GComponent comBg = dailyBoxObtainWin.GetChild("com_bg").asCom;
                        GButton btnTitle = comBg.GetChild("btn_Title").asButton;
                        GButton btnClose = comBg.GetChild("btn_Close").asButton;

                        listAwards.itemRenderer = UpdateAwards;
                        listAwards.numItems = itemAward.Count;
                        btnObtain.title = Singleton<StringConfMgr>.Instance.GetLanguage(5002);
                        btnObtain.onClick.Add(CloseAwardWin);
                        btnMask.onClick.Add(CloseAwardWin);
                        btnClose.onClick.Add(CloseAwardWin);
                        btnTitle.title = Singleton<StringConfMgr>.Instance.GetLanguage(2008);
                    }


                });
                break;
            case BoxBtnType.Received:
                btnBox.selected = true;
                btnFakeBox.visible = false;
                break;
        }
    }

    /// <summary>
    /// Renderer for the preview popup: index picks an item id and itemAward gives its amount; the
    /// cast requires the popup's items to be BoxItemCell.
    /// </summary>
    void UpdateBoxItem(int index, GObject obj)
    {
        BoxItemCell box = obj as BoxItemCell;
        box.SetData(itemIds[index], itemAward[itemIds[index]]);
    }


    /// <summary>
    /// When the task window hides, itemAward is emptied so a later SetData can Add the same ids,
    /// and any open preview is hidden.
    /// </summary>
    void OnTaskHide(params object[] datas)
    {
        itemAward.Clear();
        if (comBoxItem != null)
        {
            comBoxItem.visible = false;
        }
    }

    /// <summary>
    /// Renderer for the award window: the icon comes from the item config and the amount from
    /// itemAward, both keyed by itemIds[index].
    /// </summary>
    void UpdateAwards(int index,GObject obj)
    {
        GLoader awardImg = obj.asCom.GetChild("img_dailyItemLoader").asLoader;
        GTextField awardNum = obj.asCom.GetChild("txt_ItemNum").asTextField;
        ItemConf itemConf = Singleton<ItemConfMgr>.Instance.GetModel(itemIds[index]);
        UiUtils.SetGLoaderUrl(awardImg, itemConf.icon, null);
        awardNum.text = itemAward[itemIds[index]].ToString();
    }
    public override void Dispose()
    {
        base.Dispose();
        EventManager.Instance.RemoveUIListener(EventName.OnIntegralChange, UpdateBox);
        EventManager.Instance.RemoveUIListener(EventName.OnTaskWinHide, OnTaskHide);
    }

    private void CloseAwardWin()
    {
        // The effect runs before Dispose because it reads the launch area from this window.
        GetBoxAwardEffect(itemAward);
        dailyBoxObtainWin.Dispose();
        SingletonMono<AudioManager>.Instance.PlayOneShot("sound_gold");
    }
    private void GetBoxAwardEffect(Dictionary<int, int> itemAward)
    {
        // Eight icons per reward kind, and loaders holds eight per table entry, e.g. two entries
        // give 16 slots.
        int appearNum = 8;
        int curAppearNum;
        int appearTotal = itemAward.Count * appearNum;
        GLoader[] loaders = new GLoader[appearTotal];
        GObject launchingPlatform = dailyBoxObtainWin.GetChild("launchingPlatform");
        // The launch area is converted to GRoot space because every icon is added to GRoot.
        Vector3 posStart = dailyBoxObtainWin.TransformPoint(launchingPlatform.position, GRoot.inst, true);
        float appearX = launchingPlatform.width;
        float appearY = launchingPlatform.height;
        foreach (var item in itemAward)
        {
            // Icons for item 10001 take slots 0 to 7 and fly to coinPos.
            if (item.Key == 10001)
            {
                for (curAppearNum = 0; curAppearNum < appearNum; curAppearNum++)
                {
                    loaders[curAppearNum] = new GLoader();
                    GLoader loader = loaders[curAppearNum];
                    GRoot.inst.AddChild(loader);
                    loader.SetPivot(0.5f, 0.5f, true);
                    loader.autoSize = true;
                    float x = UnityEngine.Random.value;
                    float y = UnityEngine.Random.value;
                    // Each icon starts at a random point inside the launch area's width and
                    // height.
                    loader.SetPosition(posStart.x + appearX * x, posStart.y + appearY * y,0);
                    UiUtils.SetGLoaderUrl(loader,"icon_huobi_01");
                    loader.SetScale(0.8f, 0.8f);
                    // After a single 0.2 second delay, each icon moves to its target over 0.75
                    // seconds and disposes itself on arrival.
                    Timers.inst.Add(0.2f,1,data =>
                    {
                        GTweenerEx.MovePos(loader, coinPos, 0.75f, () => loader.Dispose());
                    });
                }
            }
            if (item.Key == 10002)
            {
                // Icons for item 10002 take the last eight slots, e.g. 8 to 15 of 16, so they do
                // not overwrite those of 10001; they fly to diaPos.
                for (int i= appearTotal-appearNum; i < appearTotal; i++)
                {
                    loaders[i] = new GLoader();
                    GLoader loader = loaders[i];
                    GRoot.inst.AddChild(loader);
                    loader.SetPivot(0.5f, 0.5f, true);
                    float x = UnityEngine.Random.value;
                    float y = UnityEngine.Random.value;
                    loader.autoSize = true;
                    loader.SetPosition(posStart.x + appearX * x, posStart.y + appearY * y, 0);
                    UiUtils.SetGLoaderUrl(loader, "icon_huobi_02");
                    loader.SetScale(0.8f, 0.8f);
                    Timers.inst.Add(0.2f, 1, data =>
                    {
                        GTweenerEx.MovePos(loader, diaPos, 0.75f, () => loader.Dispose());
                    });
                }
            }
        }
    }
}
