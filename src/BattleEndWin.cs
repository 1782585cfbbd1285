/*
 * End-of-battle window whose controller picks the victory page (0), defeat page (1) or unlock page
 * (2). OnShown reads the win flag and an optional screen position, then BattleResult grants the
 * current mission's rewards, marks it complete and reports collected amounts on victory, or plays
 * the defeat sound on loss; both outcomes then call ChangeWeapon with every hero's current weapon.
 * A victory click walks through the mission's unlocks when it has any, each click on the unlock
 * mask advancing one step, and that path ends in GoToNextMission, which settles hero weapons and
 * returns to the Main panel. On defeat the player can retry or watch an ad through ADPopWin to
 * recover weapons.
 */
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
using ZeroFramework;

public class BattleEndWin : WindowBase
{
    public override string panelName
    {
        get
        {
            return "Fight";
        }
    }

    public override string winName
    {
        get
        {
            return "BattleEndWin";
        }
    }

    private GComponent comVictoryPage;
    private GButton btnMaskVictory;
    private GTextField txtAwa;
    private GTextField txtFinishLevel;
    private GList listVictoryAward;
    private GButton btnNextLevel;

    private GComponent comLosePage;
    private GButton btnMaskFailed;
    private GButton btnWeaponFindBack;
    private GButton btnChallengeAgain;
    private GTextField txtTip;
    private Controller battleEndCtrl;

    /// <summary>
    /// Replaced by the mission config's reward list on victory and read by UpdateVictory for each
    /// list row.
    /// </summary>
    private List<ItemInfo> rewardItems = new List<ItemInfo>();
    private List<ItemInfo> lvlUpItems = new List<ItemInfo>();

    /// <summary>
    /// Language ids for the reward heading and the mission label prefix.
    /// </summary>
    private int strAward = 2008;
    private int strMis = 2011;
    
    private GComponent comUnlock;
    private GButton mask;
    private GTextField name;
    private GTextField skillDes;
    private GLoader icon;
    private GLoader element;
    private Controller ctr;
    
    
    protected override void CacheComponents(GComponent panel)// contentPane == panel
    {
        base.CacheComponents(panel);
        comVictoryPage = contentPane.GetChild("com_VictoryPage").asCom;
        btnMaskVictory = comVictoryPage.GetChild("btn_MaskVictory").asButton;
        txtAwa = comVictoryPage.GetChild("txt_Awa").asTextField;
        txtFinishLevel = comVictoryPage.GetChild("txt_FinishLevel").asTextField;
        listVictoryAward = comVictoryPage.GetChild("list_VictoryAward").asList;
        btnNextLevel = comVictoryPage.GetChild("btn_NextLevel").asButton;

        comLosePage = contentPane.GetChild("com_LosePage").asCom;
        btnMaskFailed = comLosePage.GetChild("btn_MaskFailed").asButton;
        btnWeaponFindBack = comLosePage.GetChild("btn_WeaponFindBack").asButton;
        btnChallengeAgain = comLosePage.GetChild("btn_ChallengeAgain").asButton;
        txtTip = comLosePage.GetChild("txt_Tip").asTextField;
        battleEndCtrl = contentPane.GetControllerAt(0);
        
        comUnlock = contentPane.GetChild("comUnlock").asCom;
        
        btnMaskVictory.onClick.Add(OnVictoryPageClick);
        btnNextLevel.onClick.Add(OnVictoryPageClick);
        btnMaskFailed.onClick.Add(GoToNextMission);
        btnChallengeAgain.onClick.Add(GoToNextMission);
        btnWeaponFindBack.onClick.Add(WeaponBackByAd);
        listVictoryAward.itemRenderer = UpdateVictory;
    }
    /// <summary>
    /// Screen position the unlocked skill icon flies to; when OnShown gets only one data entry it
    /// keeps its previous value.
    /// </summary>
    private UnityEngine.Vector2 pos;
    private bool isVictory;
    private bool levelup;
    /// <summary>
    /// Mission unlock data: key 0 holds weapon ids, key 1 skill ids; when non-null the victory
    /// click goes through UnlockWin instead of leaving directly.
    /// </summary>
    private Dictionary<int, List<int>> unlocked;

    protected override void OnShown()
    {
        base.OnShown();
        isVictory = (bool)WinData[0];
        // The position is optional, so only a second entry overwrites it.
        if (WinData.Length > 1)
        {
            pos = (UnityEngine.Vector2)WinData[1];
        }
        BattleResult();
        // EndStep runs after the result page has been set up.
        Singleton<NewGuideCompontent>.Instance.EndStep();
    }

    FairyGUI.UIPackage package;

    private void BattleResult()
    {
        if (isVictory)
        {
            battleEndCtrl.SetSelectedIndex(0);
            SingletonMono<AudioManager>.Instance.PlayOneShot("sound_victory");
            MissionConf missionConfig = Singleton<MissionComponent>.Instance.GetMissionData(0);
            rewardItems = missionConfig.RewardAllItems;
            unlocked = missionConfig.unlock;
            // Setting numItems calls UpdateVictory for each index, so rewardItems must already
            // hold the new list.
            listVictoryAward.numItems = rewardItems.Count;
            txtAwa.text = Singleton<StringConfMgr>.Instance.GetLanguage(strAward);
            string mis = Singleton<StringConfMgr>.Instance.GetLanguage(strMis);
            // Joins the prefix, the chapter id, a hyphen and the mission's display name, e.g.
            // chapter 3 and name 5 give the prefix followed by 3-5.
            txtFinishLevel.text = string.Format("{0}{1}-{2}", mis,
                Singleton<MissionComponent>.Instance.ChapterID, Singleton<MissionComponent>.Instance.ShowMissionName());
            // Completion is recorded before the rewards are added to the inventory.
            Singleton<MissionComponent>.Instance.OnMissionComplate();
            Singleton<ItemComponent>.Instance.AddItems(rewardItems);


            int goldCount = 0;
            int materialsOneCount = 0;
            int materialsTwoCount = 0;
            int materialsThreeCount = 0;
            int materialsFourCount = 0;
            // Amounts are summed per id, so two entries of id 10001 with 100 and 50 are reported
            // once as 150; ids outside the five cases are not reported.
            for (int i = 0; i < rewardItems.Count; i++)
            {
                int id = rewardItems[i].id;
                switch (id)
                {
                    case 10001: goldCount += rewardItems[i].num; break;
                    case 10005: materialsOneCount += rewardItems[i].num; break;
                    case 10006: materialsTwoCount += rewardItems[i].num; break;
                    case 10007: materialsThreeCount += rewardItems[i].num; break;
                    case 10008: materialsFourCount += rewardItems[i].num; break;
                }
            }
            // Each total is reported only when positive; material reports carry the item id in
            // their label, such as battleEnd_10005.
            if (goldCount > 0)
            {
                U8SDKInterface.Instance.UMCollect("GetGoldNum", "battleEnd", goldCount.ToString());
            }
            if (materialsOneCount > 0)
            {
                U8SDKInterface.Instance.UMCollect("GetMaterialsNum", "battleEnd_" + (10005).ToString(), materialsOneCount.ToString());
            }
            if (materialsTwoCount > 0)
            {
                U8SDKInterface.Instance.UMCollect("GetMaterialsNum", "battleEnd_" + (10006).ToString(), materialsTwoCount.ToString());
            }
            if (materialsThreeCount > 0)
            {
                U8SDKInterface.Instance.UMCollect("GetMaterialsNum", "battleEnd_" + (10007).ToString(), materialsThreeCount.ToString());
            }
            if (materialsFourCount > 0)
            {
                U8SDKInterface.Instance.UMCollect("GetMaterialsNum", "battleEnd_" + (10008).ToString(), materialsFourCount.ToString());
            }
        }
        else
        {
            battleEndCtrl.selectedIndex = 1;
            SingletonMono<AudioManager>.Instance.PlayOneShot("sound_defeat");
        }
        // Runs for victory and defeat alike; every hero is cast to HeroActor to read its current
        // weapon.
        List<ActorBase> heros = ActorManager.Instance.GetTargetsByType(ActorType.Hero);
        for (int i = 0; i < heros.Count; i++)
        {
            WeaponInfo weaponInfo = (heros[i] as HeroActor).GetCurWeaponInfo();
            WeaponComponent.Instance.ChangeWeapon(weaponInfo);
        }
    }

    public void UpdateVictory(int index, GObject obj)
    {
        // Rows are expected to be NewItemCell instances.
        NewItemCell cell = obj as NewItemCell;
        cell.SetData(rewardItems[index].id, rewardItems[index].num);
    }

    public void OnVictoryPageClick()
    {
        // Only missions with unlock data show the unlock page; others return to Main right away.
        if (unlocked != null)
        {
            UnlockWin();
            return;
        }
        GoToNextMission();
    }
    /// <summary>
    /// The Action&lt;bool&gt; assignment in WeaponBackByAd binds to this overload; on success each
    /// hero's old weapon info is passed to ChangeWeapon before going to Main, on failure nothing
    /// happens here and the ad window stays open.
    /// </summary>
    private void GoToNextMission(bool result)
    {
        if (result)
        {
            List<ActorBase> heros = ActorManager.Instance.GetTargetsByType(ActorType.Hero);
            for (int i = 0; i < heros.Count; i++)
            {
                HeroActor hero = heros[i] as HeroActor;
                WeaponComponent.Instance.ChangeWeapon(hero.GetOldWeaponInfo());
            }
            PanelManager.Instance.GoToPanel("Main");
        }
    }

    private void GoToNextMission()
    {
        // Living heroes keep their current weapon; a dead hero's current weapon is deleted by its
        // id for that hero's template.
        List<ActorBase> heros = ActorManager.Instance.GetTargetsByType(ActorType.Hero);
        for (int i = 0; i < heros.Count; i++)
        {
            HeroActor hero = heros[i] as HeroActor;
            WeaponInfo weaponInfo = hero.GetCurWeaponInfo();
            if (hero.isAlive)
            {
                WeaponComponent.Instance.ChangeWeapon(weaponInfo);
            }
            else
            {
                WeaponComponent.Instance.DeleteWeaponById(weaponInfo.id, hero.TemplateId);
            }
        }

        // Game music restarts before the panel change.
        SingletonMono<AudioManager>.Instance.Play("music_game", true);
        GuideComponent.Instance.ReduceWeaponNud();
        PanelManager.Instance.GoToPanel("Main");
    }

    public void ComeAgain()
    {
        SingletonMono<AudioManager>.Instance.Play("music_game", true);
        PanelManager.Instance.GoToPanel("Main");
    }

    public void WeaponBackByAd()
    {
        // Opens the ad window with language id 2047, no amount, no global config and item id 0;
        // with four entries it shows the ad view.
        ADPopWin ad = (ADPopWin)WindowManager.Instance.ShowWind("ADPopWin", 2047, 0, 0, 0);
        // The action is read only when the ad reports back, so assigning it after ShowWind is
        // early enough.
        ad.action = GoToNextMission;
        ad.UmCollect("BattleFindWeapon");
    }

    /// <summary>
    /// Empties both reward lists when the window hides.
    /// </summary>
    protected override void OnHide()
    {
        base.OnHide();
        rewardItems.Clear();
        lvlUpItems.Clear();

        if (package != null)
        {
            UIPackage.RemovePackage("FGUI/Main");
            package = null;
        }
    }

    //-------------------------解锁----------------------------
    private void UnlockWin()
    {
        // The unlock page is page 2; its children are looked up again on each call.
        comUnlock.visible = true;
        battleEndCtrl.SetSelectedIndex(2);
        mask = comUnlock.GetChild("btn_Mask").asButton;
        name = comUnlock.GetChild("txt_Name").asTextField;
        skillDes = comUnlock.GetChild("txt_SkillDes").asTextField;
        icon = comUnlock.GetChild("loader").asLoader;
        element = comUnlock.GetChild("element").asLoader;
        ctr = comUnlock.GetControllerAt(0);
        // Requires key 0 and key 1, with at least one skill id under key 1.
        List<int> weaponUnlocks = unlocked[0];
        int skillUnlock = unlocked[1][0];
        // With two or more weapon ids only the first two are shown: the first now, the second on
        // the next click, then the skill, e.g. ids a and b with skill s take three views.
        if (weaponUnlocks.Count > 1)
        {
            UnlockWeapon(weaponUnlocks[0]);
            // Listeners are cleared before each Add so a click runs only the current step.
            mask.RemoveEventListeners();
            mask.onClick.Add(() =>
            {
                UnlockWeapon(weaponUnlocks[1]);
                mask.RemoveEventListeners();
                mask.onClick.Add(() =>
                {
                    UnlockCarSkill(skillUnlock);
                });
            });
            return;
        }

        // A single weapon is shown only if its config exists; otherwise the skill view opens at
        // once.
        if (UnlockWeapon(weaponUnlocks[0]))
        {
            mask.RemoveEventListeners();
            mask.onClick.Add(() =>
            {
                UnlockCarSkill(skillUnlock);
            });
            return;
        }
        
        UnlockCarSkill(skillUnlock);

    }

    /// <summary>
    /// Returns false without touching the page when the weapon id has no config.
    /// </summary>
    private bool UnlockWeapon(int weaponid)
    {
        WeaponsConf weaponsConf = WeaponsConfMgr.Instance.GetModel(weaponid);
        if (weaponsConf == null)
        {
            return false;
        }
        SingletonMono<AudioManager>.Instance.PlayOneShot("sound_acquireskills");
        name.text = weaponsConf.Name;
        // The element loader shows the weapon's first attribute.
        UiUtils.SetAttribute(element,weaponsConf.Attributes[0]);
        // Mold weapons use the page's controller index 0 with their draw art, blueprints use index
        // 1 with a paper picture chosen by weapon type, and other molds keep the previous index.
        switch (weaponsConf.mould)
        {
            case WeaponMoldType.Mold:
                ctr.SetSelectedIndex(0);
                UiUtils.SetGLoaderUrl(icon, weaponsConf.draw, "WeaponDraw");
                break;
            case WeaponMoldType.BluePrint:
                ctr.selectedIndex = 1;
                UiUtils.SetPaperLoader(icon, weaponsConf.type);
                break;
        }
        return true;
    }

    private void UnlockCarSkill(int carSkillid)
    {
        SkillConf skillConf = SkillConfMgr.Instance.GetModel(carSkillid);
        // A missing skill config hides the unlock page and leaves straight away.
        if (skillConf == null)
        {
            comUnlock.visible = false;
            GoToNextMission();
            return;
        }
        SingletonMono<AudioManager>.Instance.PlayOneShot("sound_acquireskills");
        // Index 2 is the skill view; the icon is cleared so the previous weapon art is dropped
        // before the skill icon is set.
        ctr.selectedIndex = 2;
        skillDes.text = StringConfMgr.Instance.GetLanguage(skillConf.skilldec);
        icon.url = null;
        UiUtils.SetGLoaderUrl(icon, skillConf.icon);
        mask.RemoveEventListeners();
        // The next mask click launches the fly-out animation.
        mask.onClick.Add(() =>
        {
            OnUnlockPageClick(icon);
        });
    }

    private void OnUnlockPageClick(GLoader loader)
    {
        // Converts the icon's position into contentPane coordinates so the copy starts where the
        // icon was.
        Vector2 localPos = comUnlock.TransformPoint(loader.position, contentPane);
        GLoader flyLoader = new GLoader();
        contentPane.AddChild(flyLoader);
        flyLoader.SetPosition(localPos.x, localPos.y, 0);
        flyLoader.SetSize(loader.width, loader.height);
        flyLoader.url = loader.url;
        // The copy shrinks to 0.48 scale over one second while moving to pos over one second, e.g.
        // a 200-pixel icon ends about 96 pixels wide.
        flyLoader.TweenScale(Vector2.one * 0.48f, 1);
        // The source icon is emptied and the page hidden so only the copy remains visible.
        loader.url = null;
        comUnlock.visible = false;
        GTweenerEx.MovePos(flyLoader, pos, 1, () =>
        {
            // After arrival the unlock event is sent, then the copy fades out over half a second,
            // is disposed, and the window leaves through GoToNextMission.
            EventManager.Instance.DispatchEvent(EventName.UnlockCarSkillWhenVictory);
            flyLoader.TweenFade(0, 0.5f).OnComplete(() =>
            {
                flyLoader.Dispose();
                GoToNextMission();
            });
        });
    }
}
