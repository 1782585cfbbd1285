/*
 * Runs the main town screen. On showing, it reads the current mission and lineup from
 * MissionComponent, loads the background package, and adds pigeon and blacksmith skeletons that
 * loop random idle animations. It then places each lineup hero in its slot at once, or, after the
 * horn is blown, has them walk in from the left; each hero gets a role-state bubble whose icon and
 * click target follow the weapon in that slot. Weapon events re-read WeaponComponent.HeroIndex to
 * refresh one slot. OnHide releases everything and stores curMission as LastMission, which the
 * next showing compares against to choose entrance animations or plain placement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FairyGUI;
using Spine;
using Spine.Unity;
using UnityEngine;
using ZeroFramework;


public class MainWin : WindowBase
{
    public override string panelName { get { return "Main"; } }

    public override string winName { get { return "MainWin"; } }
    //控件
    private GLoader imgMissionBg;
    private GButton btnAD;
    private GButton btnHandbook;
    private GButton btnTask;
    private GButton btnSetting;
    private GButton btnStart;
    private GButton pigeonBubble;
    private GButton horn;
    /// <summary>
    /// Indexed by lineup slot. A null entry means that slot's hero is not placed yet: LoadHeroes
    /// fills only null slots, RoleStateChange skips them, and OnStartBtnClick refuses to start
    /// while any remains.
    /// </summary>
    private GLoader3D[] heroLoaders;
    /// <summary>
    /// Parallel to heroLoaders. Each slot's bubble is created only once its hero stands in the
    /// slot, so a null entry means no bubble exists yet.
    /// </summary>
    private GButton[] roleStates;

    /// <summary>
    /// Lineup size taken in OnShown. It sizes both slot arrays, and enterHeroCount is compared
    /// against it.
    /// </summary>
    private int length;

    //参数
    private List<int> heroes;
    /// <summary>
    /// UI package added in EnterMain and removed again in OnHide.
    /// </summary>
    private string packageName;

    private Vector3 diaPos;
    private Vector3 coinPos;
    private List<int> booksId;
    //货币
    private int curCoin;
    private int curDia;
    //章节
    private GComponent curChapter;
    /// <summary>
    /// Read on every showing. It gates the pigeon (above 2), the horn (not 1 or 2), the start
    /// button (3 and up) and the required-weapon checks in OnStartBtnClick.
    /// </summary>
    private int curMission;
    //铁匠相关
    private GObject objPigeon;
    private GObject objTieJiang;
    private GLoader3D spinePigeon;
    private GLoader3D spineTieJiang;
    /// <summary>
    /// First transition of the content pane. PlayHornAni replays it every 3 seconds while the horn
    /// is visible.
    /// </summary>
    private Transition aniHorn;
    /// <summary>
    /// Uniform scale applied to every hero, read from global config entry 72 in CacheComponents.
    /// </summary>
    private float heroScale;
    private GComponent mainCar;

    /// <summary>
    /// Heroes that have reached their slot in this showing. It is reset in OnShown, and once it
    /// equals length the start button may appear.
    /// </summary>
    private int enterHeroCount;
    /// <summary>
    /// Mission stored at the previous hide. When it equals curMission the screen is being reopened
    /// on the same mission, so the door, flight and walk-in animations are skipped.
    /// </summary>
    private int lastMission;
    /// <summary>
    /// Looks up the fixed children by name, sets the localized titles and wires every click
    /// handler. It runs once per panel, so the handlers are not added again on each showing.
    /// </summary>
    protected override void CacheComponents(GComponent panel)
    {
        base.CacheComponents(panel);
        //界面元素
        imgMissionBg = contentPane.GetChild("backgroud").asLoader;
        btnAD = contentPane.GetChild("btn_AD").asButton;
        btnHandbook = contentPane.GetChild("btn_Handbook").asButton;
        btnTask = contentPane.GetChild("btn_Task").asButton;
        btnSetting = contentPane.GetChild("btn_Setting").asButton;
        btnStart = contentPane.GetChild("btn_Start").asButton;
        horn = contentPane.GetChild("horn").asButton;
        // Takes the first transition on the content pane as the horn pulse animation.
        aniHorn = contentPane.GetTransitionAt(0);

        //挂机界面的按钮
        GButton btnOnHook = contentPane.GetChild("btn_OnHook").asButton;
        btnOnHook.onClick.Add(ShowHookWin);


        //气泡
        pigeonBubble = contentPane.GetChild("pigeonBubble").asButton;

        objPigeon = contentPane.GetChild("pigeon");
        mainCar = contentPane.GetChild("mainCar").asCom;
        objTieJiang = mainCar.GetChild("tiejiang");


        contentPane.GetChild("txtGuaJi").asTextField.text =
            StringConfMgr.Instance.GetLanguage(1013);
        //执行初始化操作
        btnTask.title = StringConfMgr.Instance.GetLanguage(1001);
        btnHandbook.title = StringConfMgr.Instance.GetLanguage(1002);
        btnAD.title = StringConfMgr.Instance.GetLanguage(1014);

        //监听具体的回调事件，以执行相应的操作
        btnTask.onClick.Add(OnTaskBtnClick);
        btnHandbook.onClick.Add(OnHandBookBtnClick);
        btnStart.onClick.Add(OnStartBtnClick);
        btnSetting.onClick.Add(OnSettingBtnClick);
        pigeonBubble.onClick.Add(OnPigeonBubClick);
        btnAD.onClick.Add(WatchAdForDia);
        horn.onClick.Add(OnClickCallHero);

        string scaleStr = GlobalConfMgr.Instance.GetModel(72).param;
        float scaleRes = 1f;
        float.TryParse(scaleStr, out scaleRes);
        heroScale = scaleRes;
    }


    /// <summary>
    /// BtnStateChange and RoleStateChange are both registered for OnCurWeaponSmelt and OnEquiped,
    /// so a smelted or equipped weapon refreshes both the bubble and the skeleton of slot
    /// WeaponComponent.HeroIndex. OnRepaired refreshes only the bubble.
    /// </summary>
    protected override void AddListener()
    {
        base.AddListener();
        AddUIListener(EventName.OnCurWeaponSmelt, BtnStateChange);
        AddUIListener(EventName.OnRepaired, BtnStateChange);
        AddUIListener(EventName.OnEquiped, BtnStateChange);
        AddUIListener(EventName.OnCurWeaponSmelt, RoleStateChange);
        AddUIListener(EventName.OnEquiped, RoleStateChange);
        AddUIListener(EventName.OnGuideStart, OnGuideStart);
        AddUIListener(EventName.UpdateTasks, UpdateTaskRed);
        AddUIListener(EventName.OnTaskWinHide, UpdateTaskRed);
        // UpdateTasks reaches this before TaskComponent counts it; a closing window refreshes.
        AddUIListener(EventName.OnWinHide, UpdateTaskRed);
        // The horn click dispatches OnCallHero; this handler walks in any heroes not yet placed.
        AddUIListener(EventName.OnCallHero, data => LoadHeroes(true));
    }

    protected override void RemoveAllListener()
    {
        base.RemoveAllListener();
    }

    /// <summary>
    /// The order matters. The slot arrays must exist before LoadTieJiang and the hero loading use
    /// them, and the start button and bubble are hidden before anything can reveal them.
    /// </summary>
    protected override void OnShown()
    {
        base.OnShown();
        WindowManager.Instance.ShowWind("MainBtnWin");
        lastMission = MissionComponent.Instance.LastMission;
        enterHeroCount = 0;
        curMission = MissionComponent.Instance.CurMission();

        //增加关卡数显示
        var chapter = MissionComponent.Instance.ChapterID;
        // int.Parse throws if the mission name is not purely numeric.
        var progress = int.Parse(MissionComponent.Instance.ShowMissionName());
        // Child 2 of the start button holds the level label; chapter 3 with progress 5 reads
        // "当前关卡3-5".
        btnStart.GetChildAt(2).asTextField.text = string.Format("当前关卡{0}-{1}", chapter, progress);

        heroes = MissionComponent.Instance.CurHeroIds;
        length = heroes.Count;
        // New arrays are made on each showing because the lineup length can change between
        // missions.
        heroLoaders = new GLoader3D[length];
        roleStates = new GButton[length];
        EnterMain();
        // The start button reappears when the last hero arrives or when guide 16 starts; the
        // bubble reappears after the pigeon lands.
        btnStart.visible = false;
        pigeonBubble.visible = false;

        //鸽子是否拿信件
        if (curMission > 2)
        {
            BirdFlyIn();
        }
        //铁匠相关
        LoadTieJiang();
        UpdateTaskRed(null);
        // Runs after LoadTieJiang, since LoadAllHeroes hides the horn it shows. A changed mission
        // waits for the horn instead (OnCallHero).
        if (lastMission == curMission)
        {
            LoadHeroes(false);
        }
    }

    /// <summary>
    /// Each lineup hero not shown yet gets its skeleton and walks in (run) or stands in its slot.
    /// </summary>
    private void LoadHeroes(bool run)
    {
        // Filled slots are skipped, so a second OnCallHero adds nothing twice.
        for (int i = 0; i < length; i++)
        {
            if (heroLoaders[i] != null)
            {
                continue;
            }
            HeroConf heroConf = HeroConfMgr.Instance.GetModel(heroes[i]);
            // The skeleton loader comes from SpineManager, which OnHide hands it back to through
            // RecoverSpine.
            GLoader3D hero = SpineManager.Instance.LoadSpineLoader(heroConf.Model);
            SpineManager.Instance.SetSpine(hero, heroConf.skin);
            if (run)
            {
                HeroRunScene(hero, i, heroes[i]);
            }
            else
            {
                LoadAllHeroes(hero, i, heroes[i]);
            }
        }
    }

    /// <summary>
    /// Shows the red dot on the task button when TaskComponent reports one. The data argument is
    /// ignored, so it can be called with null.
    /// </summary>
    private void UpdateTaskRed(object[] data)
    {
        var hasRed = TaskComponent.Instance.HasRed();
        UiUtils.GetRedPoint(btnTask).visible = hasRed;
    }
    /// <summary>
    /// Both arrays have the same length, so one loop releases every hero skeleton and bubble, and
    /// null entries are skipped.
    /// </summary>
    protected override void OnHide()
    {
        base.OnHide();
        //回收资源
        for (int i = 0; i < heroLoaders.Length; i++)
        {
            if (heroLoaders[i] != null)
            {
                SpineManager.Instance.RecoverSpine(heroLoaders[i]);
                heroLoaders[i] = null;
            }
            roleStates[i]?.Dispose();
            roleStates[i] = null;
        }

        if (spinePigeon != null)
        {
            SpineManager.Instance.DestoryLoader(spinePigeon);
        }

        if (spineTieJiang != null)
        {
            SpineManager.Instance.DestoryLoader(spineTieJiang);
        }

        if (!string.IsNullOrEmpty(packageName))
        {
            UIPackage.RemovePackage(packageName);
        }

        // Stored so the next OnShown can tell a new mission from a reopened one.
        MissionComponent.Instance.LastMission = curMission;
        // Cancels the pending horn timer so it cannot fire while the window is hidden.
        StopHornAni();
    }


    /// <summary>
    /// data[0] holds the guide ID. Guide 16 reveals the start button even if heroes are still
    /// walking, and guide 22 shows the horn and starts its pulse.
    /// </summary>
    private void OnGuideStart(params object[] data)
    {
        var guideID = 0;
        if (int.TryParse(data[0].ToString(), out guideID))
        {
            if (guideID == 16)
            {
                btnStart.visible = true;
            }

            if (guideID == 22)
            {
                horn.visible = true;
                PlayHornAni();
            }
        }
    }

    /// <summary>
    /// The skeleton is inserted at the placeholder's index and copies its position, so it takes the
    /// placeholder's place and depth.
    /// </summary>
    private void BirdFlyIn()
    {
        spinePigeon =
            SpineManager.Instance.LoadSpineLoader("gezi/gezi_SkeletonData", false);
        var pigeonIndex = contentPane.GetChildIndex(objPigeon);
        contentPane.AddChildAt(spinePigeon, pigeonIndex);
        spinePigeon.position = objPigeon.position;
        // On a new mission the pigeon plays fly2 once, and the bubble pops in only when the flight
        // completes. A reopened mission pops the bubble in at once.
        if (lastMission != curMission)
        {
            var entry = spinePigeon.spineAnimation.state.SetAnimation(0, "fly2", false);
            entry.Complete += delegate
            {
                pigeonBubble.SetScale(0, 0);
                pigeonBubble.visible = true;
                pigeonBubble.TweenScale(Vector2.one, 0.35f);
                PlayBirdIdle(null);
            };
        }
        else
        {
            pigeonBubble.SetScale(0, 0);
            pigeonBubble.visible = true;
            pigeonBubble.TweenScale(Vector2.one, 0.35f);
            PlayBirdIdle(null);
        }
    }

    /// <summary>
    /// Chooses stand1 or stand2 with even odds and plays it once. It then re-registers itself on
    /// that entry's Complete, so the idle loops forever with a new random pick each cycle. The
    /// track argument is unused.
    /// </summary>
    private void PlayBirdIdle(TrackEntry track)
    {
        string aniName = "stand1";
        if (UnityEngine.Random.value > 0.5f)
        {
            aniName = "stand2";
        }
        var entry = spinePigeon.spineAnimation.state.SetAnimation(0, aniName, false);
        entry.Complete += PlayBirdIdle;
    }

    /// <summary>
    /// The horn is hidden first and shown again only for missions other than 1 and 2, either after
    /// the door animation or right away.
    /// </summary>
    private void LoadTieJiang()
    {
        horn.visible = false;
        spineTieJiang =
            SpineManager.Instance.LoadSpineLoader("tiejiang/tiejiang_SkeletonData", false);
        int tiejiangIndex = mainCar.GetChildIndex(objTieJiang);
        mainCar.AddChildAt(spineTieJiang, tiejiangIndex);
        spineTieJiang.position = objTieJiang.position;
        // The roller-door animation and sound play only when the mission changed and is beyond
        // mission 1.
        if (lastMission != curMission && (curMission > 1))
        {
            var entry = spineTieJiang.spineAnimation.state.SetAnimation(0, "juanlianmen", false);
            SingletonMono<AudioManager>.Instance.PlayOneShot(AudioName.door);
            entry.Complete += delegate
            {
                if (curMission != 1 && curMission != 2)
                {
                    horn.visible = true;
                    PlayHornAni();
                }

                PlayTieIdle(null);
            };
        }
        else
        {
            if (curMission != 1 && curMission != 2)
            {
                horn.visible = true;
                PlayHornAni();
            }

            PlayTieIdle(null);
        }
    }

    /// <summary>
    /// Each call plays the pulse and schedules itself once, 3 seconds later. The chain keeps going
    /// while the horn is visible and stops by itself once the horn is hidden.
    /// </summary>
    private void PlayHornAni(object data = null)
    {
        if (!horn.visible)
            return;
        aniHorn.Play();
        Timers.inst.Add(3, 1, PlayHornAni);
    }

    /// <summary>
    /// Removes any pending timer as well as hiding the horn, so the pulse chain cannot resume.
    /// </summary>
    private void StopHornAni()
    {
        aniHorn.Stop();
        Timers.inst.Remove(PlayHornAni);
        horn.visible = false;
    }

    /// <summary>
    /// Splits the random value into thirds: above 0.7 plays stand2 (30%), above 0.35 plays stand3
    /// (35%), and the rest plays stand1 (35%). Like PlayBirdIdle, it loops by re-registering on
    /// Complete.
    /// </summary>
    private void PlayTieIdle(TrackEntry track)
    {
        string aniName = "stand1";

        float randomVal = UnityEngine.Random.value;
        if (randomVal > 0.7f)
        {
            aniName = "stand2";
        }
        else if (randomVal > 0.35f)
        {
            aniName = "stand3";
        }

        var entry = spineTieJiang.spineAnimation.state.SetAnimation(0, aniName, false);
        entry.Complete += PlayTieIdle;
    }

    /// <summary>
    /// The horn is blown once: it is hidden, the guide step ends, and the blacksmith plays
    /// chuihaojiao before resuming idle. The dispatched event reaches this window's own listener,
    /// which walks in the heroes.
    /// </summary>
    private void OnClickCallHero()
    {
        StopHornAni();
        SingletonMono<AudioManager>.Instance.PlayOneShot(AudioName.horn);
        NewGuideCompontent.Instance.EndStep();
        // Detaches the idle loop from the entry being replaced, so idle resumes only from the horn
        // animation's completion.
        spineTieJiang.spineAnimation.state.GetCurrent(0).Complete -= this.PlayTieIdle;
        var entry = spineTieJiang.spineAnimation.state.SetAnimation(0, "chuihaojiao", false);
        entry.Complete += delegate
        {
            PlayTieIdle(null);
        };
        EventManager.Instance.DispatchEvent(EventName.OnCallHero);
    }
    /// <summary>
    /// 进入主城
    /// </summary>
    private void EnterMain()
    {
        //这部分先取得背景图
        string bgIcon = MissionComponent.Instance.GetMainBgName();
        string missionBgName = MissionComponent.Instance.GetMissionBgName();

        //一般主城资源为这个包
        packageName = MissionComponent.Instance.GetMissionBgPkName();
        // The package must be added before the loader URL is set so the background can be resolved
        // from it; OnHide removes it again.
        UIPackage.AddPackage(packageName);
        UiUtils.SetGLoaderUrl(imgMissionBg, bgIcon, missionBgName);
    }
    /// <summary>
    /// 角色进入场景
    /// </summary>
    public void HeroRunScene(GLoader3D hero, int index, int id)
    {
        // 添加到主城，主城的坐标转移到最左边。

        var heroName = $"heroPos{index}";
        //根据名称找到对应的位置，以便设定角色的原始坐标信息
        var posObj = contentPane.GetChild(heroName);
        Vector3 heroPos = posObj.position;
        heroPos.x -= 1080;

        int heroIndex = contentPane.GetChildIndex(posObj);
        contentPane.AddChildAt(hero, heroIndex);
        hero.position = heroPos;
        hero.SetScale(heroScale, heroScale);
        heroLoaders[index] = hero;

        var weapons = WeaponComponent.Instance.WeaponInfos;
        string aniName = "idle1";
        HeroConf heroConf = HeroConfMgr.Instance.GetModel(id);

        // idle2 is used when any weapon info carries this slot index, and idle1 otherwise. The
        // weapon's type is not checked here.
        for (int i = weapons.Count - 1; i >= 0; i--)
        {
            if (weapons[i].index == index)
            {
                aniName = "idle2";
                break;
            }
        }

        SpineManager.Instance.PlayAnimation(hero.spineAnimation, "move", heroConf.type);

        GTweenerEx.MovePosX(hero,
            posObj.x, 2, () =>
            {
                // The window may be hidden during the 2-second walk, and OnHide has then already
                // recycled this hero, so the arrival steps are skipped.
                if (!isShowing) return; //如果界面关闭，则直接返回
                SpineManager.Instance.PlayAnimation(hero.spineAnimation, aniName, heroConf.type);

                // The bubble is created only on arrival, so BtnStateChange ignores this slot until
                // the walk ends.
                roleStates[index] = UIPackage.CreateObject("Main", "roleState").asButton;
                // LoadRoleState raises the bubble by 0.85 of this size, about 1.45 hero heights; a
                // hero 200 high gets a size of 340 and a bubble tip 289 above its position.
                float size = hero.height * 1.7f;
                LoadRoleState(hero, size, heroConf, index, heroes[index]);

                EventManager.Instance.DispatchEvent(EventName.OnHeroEnterMain, new object[] { id });
                enterHeroCount++;
                // The start button appears once every lineup hero has arrived, and only from
                // mission 3 on.
                if (enterHeroCount == length)
                {
                    if (curMission >= 3)
                    {
                        btnStart.visible = true;
                    }
                }
                StopHornAni();
            });
    }

    /// <summary>
    /// Does the same placement as HeroRunScene, but directly in the slot with no offset or tween,
    /// so the bubble and arrival count happen immediately.
    /// </summary>
    public void LoadAllHeroes(GLoader3D hero, int index, int id)
    {
        // 添加到主城

        var heroName = $"heroPos{index}";
        //根据名称找到对应的位置，以便设定角色的原始坐标信息
        var posObj = contentPane.GetChild(heroName);
        Vector3 heroPos = posObj.position;

        int heroIndex = contentPane.GetChildIndex(posObj);
        contentPane.AddChildAt(hero, heroIndex);
        hero.position = heroPos;
        hero.SetScale(heroScale, heroScale);
        heroLoaders[index] = hero;

        var weapons = WeaponComponent.Instance.WeaponInfos;
        string aniName = "idle1";
        HeroConf heroConf = HeroConfMgr.Instance.GetModel(id);

        for (int i = weapons.Count - 1; i >= 0; i--)
        {
            if (weapons[i].index == index)
            {
                aniName = "idle2";
                break;
            }
        }

        SpineManager.Instance.PlayAnimation(hero.spineAnimation, aniName, heroConf.type);

        var size = hero.height * 1.7f;
        roleStates[index] = UIPackage.CreateObject("Main", "roleState").asButton;
        LoadRoleState(hero, size, heroConf, index, heroes[index]);
        EventManager.Instance.DispatchEvent(EventName.OnHeroEnterMain, id);
        enterHeroCount++;
        if (enterHeroCount == length)
        {
            if (curMission >= 3)
            {
                btnStart.visible = true;
            }
        }
        StopHornAni();
    }

    /// <summary>
    /// The pivot is bottom-centre and used as the anchor, so the given position is the bubble's
    /// bottom tip, centred over the hero. The bubble scales from 0 to full size in 0.35 seconds.
    /// </summary>
    private void LoadRoleState(GObject hero, float height, HeroConf heroconf, int index, int heroid)
    {
        GButton roleState = roleStates[index];
        contentPane.AddChild(roleState);
        roleState.SetPivot(0.5f, 1f, true);
        float x = hero.position.x;
        float y = hero.position.y - height * 0.85f;
        roleState.SetPosition(x, y, 0);
        roleState.SetScale(0, 0);
        roleState.TweenScale(Vector2.one, 0.35f);
        BtnEventChange(heroconf, index, roleState, heroid);
    }

    /// <summary>
    /// 按钮状态改变回调
    /// 锻造界面点击按钮的特殊情况
    /// </summary>
    private void BtnStateChange(params object[] datas)
    {
        int index = WeaponComponent.Instance.HeroIndex;
        int heroID = heroes[index];
        GButton roleState = roleStates[index];
        // A hero still to walk in gets its bubble from its state then.
        if (roleState == null)
            return;
        // Clears the old click handler first; BtnEventChange adds a new one, and without this each
        // refresh would stack another handler.
        roleState.RemoveEventListeners();
        HeroConf heroconf = HeroConfMgr.Instance.GetModel(heroID);
        BtnEventChange(heroconf, index, roleState, heroID);
    }


    /// <summary>
    /// Finds the completed weapon of the hero's type that is assigned to this slot, then sets the
    /// bubble's click target and icon from it.
    /// </summary>
    private void BtnEventChange(HeroConf heroconf, int index, GButton roleState, int heroid)
    {
        List<WeaponInfo> typeWeapons =
            WeaponComponent.Instance.GetCompletedWeaponByWeaponType(heroconf.type);
        WeaponInfo weapon = typeWeapons.Find(value => (value.index == index));

        // Clicks during the listed guides, or while no completed weapon of this type exists, go to
        // weapon crafting. Otherwise the arsenal opens with the slot's weapon index, or with null
        // if the slot is empty. Every branch first records HeroId and HeroIndex for the later
        // weapon events.
        roleState.onClick.Add(() =>
        {

            //如果在新手引导32、、33有新武器制造出来也要显示
            if (NewGuideCompontent.Instance.HasGuideShow(1) ||
                NewGuideCompontent.Instance.HasGuideShow(23) ||
                NewGuideCompontent.Instance.HasGuideShow(29) ||
                NewGuideCompontent.Instance.HasGuideShow(32) ||
                NewGuideCompontent.Instance.HasGuideShow(33) ||
                NewGuideCompontent.Instance.HasGuideShow(38) ||
                NewGuideCompontent.Instance.HasGuideShow(39) ||
                NewGuideCompontent.Instance.HasGuideShow(43))
            {
                WeaponComponent.Instance.HeroId = heroid;
                WeaponComponent.Instance.HeroIndex = index;
                PanelManager.Instance.GoToPanelWithWin("WeaponFactory", "WeaponSelectWin",
                    heroconf.type, WeaponMoldType.Mold);
                return;
            }
            if (typeWeapons.Count == 0)
            {
                WeaponComponent.Instance.HeroId = heroid;
                WeaponComponent.Instance.HeroIndex = index;
                PanelManager.Instance.GoToPanelWithWin("WeaponFactory", "WeaponSelectWin",
                    heroconf.type, WeaponMoldType.Mold);
                return;
            }

            if (weapon != null)
            {
                WeaponComponent.Instance.HeroId = heroid;
                WeaponComponent.Instance.HeroIndex = index;
                WindowManager.Instance.ShowWind("ArsenalWin", heroconf.type, index, heroid, weapon.index);
            }
            else
            {
                WeaponComponent.Instance.HeroId = heroid;
                WeaponComponent.Instance.HeroIndex = index;
                WindowManager.Instance.ShowWind("ArsenalWin", heroconf.type, index, heroid, null);
            }
        });

        // The default icon shows the hero's weapon type; a type outside these six keeps an empty
        // name.
        string urlIcon = "";
        switch (heroconf.type)
        {
            case WeaponType.Sword:
                urlIcon = "sprite_sword";
                break;

            case WeaponType.Bow:
                urlIcon = "sprite_bow";
                break;

            case WeaponType.Pike:
                urlIcon = "sprite_pike";
                break;

            case WeaponType.Axe:
                urlIcon = "sprite_axe";
                break;

            case WeaponType.Hammer:
                urlIcon = "sprite_hammer";
                break;

            case WeaponType.Shield:
                urlIcon = "sprite_shield";
                break;
        }

        // The flash and tint are reset first because the same bubble is reused on each refresh.
        if (roleState.GetTransitionAt(0).playing)
        {
            roleState.GetTransitionAt(0).Stop();
        }

        roleState.GetChildAt(1).asLoader.color = Color.white;

        if (weapon != null)
        {
            var weaponConf = WeaponsConfMgr.Instance.GetModel(weapon.templateId);

            // A weapon is low when its durability is under half the maximum, rounded up. With a
            // maximum of 10 the threshold is 5, so durability 4 is low. A low weapon shows the
            // repair icon while repairNum is under repair[0]; otherwise it keeps the type icon and
            // flashes. A healthy weapon shows the tick icon.
            if (weapon.curDurability < Mathf.CeilToInt(weapon.maxDurability / 2))
            {
                if (weapon.repairNum < weaponConf.repair[0])
                {
                    urlIcon = "sprite_repair";
                }
                else
                {
                    //按钮闪烁效果
                    roleState.GetTransitionAt(0).Play();
                }
            }
            else
            {
                urlIcon = "sprite_right";
            }
        }

        roleState.icon = UiUtils.GetUrlByName(urlIcon, "Main");
    }

    /// <summary>
    /// 武器改变
    /// </summary>
    private void RoleStateChange(params object[] datas)
    {
        int index = WeaponComponent.Instance.HeroIndex;
        int heroID = heroes[index];
        HeroConf heroconf = HeroConfMgr.Instance.GetModel(heroID);
        var hero = heroLoaders[index];
        if (hero == null)
            return;

        var skeletonAnimation = hero.spineAnimation;
        string aniName = "daiji";
        SpineManager.Instance.PlayAnimation(skeletonAnimation, aniName, heroconf.type, true, false);

        List<WeaponInfo> weapons =
            WeaponComponent.Instance.GetCompletedWeaponByWeaponType(heroconf.type);

        for (int i = 0; i < weapons.Count; i++)
        {
            var weapon = weapons[i];
            if (weapon.index == index)
            {
                SpineManager.Instance.ChangeWeapon(hero, weapon, heroconf, "wuqi0");
                aniName = "idle2";
                SpineManager.Instance.PlayAnimation(skeletonAnimation, aniName, heroconf.type);
                break;
            }
        }
    }

    private void OnStartBtnClick()
    {
        // Clicks are ignored until every slot has a placed hero.
        for (int i = 0; i < heroLoaders.Length; i++)
        {
            if (heroLoaders[i] == null)
            {
                return;
            }
        }

        //判断当前主线关卡不能没有武器开始战斗
        var lineup = heroes.Count;
        var heroDatas = new List<HeroFightData>();
        var usesRequiredWeapon = false;
        for (int i = 0; i < lineup; i++)
        {
            HeroConf heroconf = HeroConfMgr.Instance.GetModel(heroes[i]);
            List<WeaponInfo> weapons =
                WeaponComponent.Instance.GetCompletedWeaponByWeaponType(heroconf.type);

            HeroFightData fightData = new HeroFightData()
            {
            };

            // Each slot needs a completed weapon of its hero's type carrying the slot index; the
            // first slot without one shows warning 2001 and aborts the start.
            for (int j = 0; j < weapons.Count; j++)
            {
                if (weapons[j].index == i)
                {
                    fightData.heroId = heroconf.id;
                    fightData.weapon = weapons[j];
                    break;
                }
            }

            if (fightData.weapon == null)
            {
                WindowManager.Instance.ShowWind("WarningWin", 2001);
                return;
            }
            heroDatas.Add(fightData);
            //简单处理，如果这关有条件，玩家使用的所有武器中至少有一个有这个条件属性就行
            if (curMission == 4)
            {
                var weaponConf = WeaponsConfMgr.Instance.GetModel(fightData.weapon.templateId);
                if (weaponConf.Attributes.Contains(ElementType.Gold) && weaponConf.type == WeaponType.Sword)
                {
                    usesRequiredWeapon = true;
                }
            }

            if (curMission == 5)
            {
                var weaponConf = WeaponsConfMgr.Instance.GetModel(fightData.weapon.templateId);
                if (weaponConf.Attributes.Contains(ElementType.Gold) && weaponConf.type == WeaponType.Bow)
                {
                    usesRequiredWeapon = true;
                }
            }
            if (curMission == 8)
            {
                if (fightData.weapon.templateId == 30040)
                {
                    usesRequiredWeapon = true;
                }
            }
            if (curMission == 9)
            {
                if (fightData.weapon.templateId == 30052)
                {
                    usesRequiredWeapon = true;
                }
            }
            if (curMission == 11)
            {
                if (fightData.weapon.templateId == 30083)
                {
                    usesRequiredWeapon = true;
                }
            }
        }

        //新手引导的关卡需要特殊使用武器时，飞框提示
        if (curMission == 4)
        {
            if (!usesRequiredWeapon)
            {
                ShowDialogue(StringConfMgr.Instance.GetLanguage(2055), "0", "老牛");
                return;
            }
        }

        if (curMission == 5)
        {
            if (!usesRequiredWeapon)
            {
                ShowDialogue(StringConfMgr.Instance.GetLanguage(2069), "0", "老牛");
                return;
            }
        }

        if (curMission == 8)
        {
            if (!usesRequiredWeapon)
            {
                ShowDialogue(StringConfMgr.Instance.GetLanguage(2070), "1", "孟飞翔");
                return;
            }
        }

        if (curMission == 9)
        {
            if (!usesRequiredWeapon)
            {
                ShowDialogue(StringConfMgr.Instance.GetLanguage(2071), "2", "夏比特");
                return;
            }
        }

        if (curMission == 11)
        {
            if (!usesRequiredWeapon)
            {
                ShowDialogue(StringConfMgr.Instance.GetLanguage(2072), "5", "圣男");
                return;
            }
        }

        SingletonMono<AudioManager>.Instance.PlayOneShot("sound_mission");
        PanelManager.Instance.GoToPanel("Fight", heroDatas);
    }
    private GComponent dialogue;
    private GTextField txtName;
    private GTextField content;
    private GLoader icon;
    private GButton maskBtn;
    private GButton nextBtn;
    /// <summary>
    /// The dialogue is built on the first call and reused afterwards. Both the mask and next
    /// buttons only detach it, and each call attaches it to GRoot again with new text. role names
    /// the speaker's icon in the GeneralWindow package.
    /// </summary>
    private void ShowDialogue(string text, string role, string name)
    {
        if (dialogue == null)
        {
            dialogue = UIPackage.CreateObject("GeneralWindow", "DialogueWin").asCom;
            dialogue.MakeFullScreen();
            dialogue.height = WindowManager.Instance.SafeHight;
            // Sorting order 99 keeps the dialogue above other root children that have lower
            // orders.
            dialogue.sortingOrder = 99;
            dialogue.fairyBatching = true;
            icon = dialogue.GetChild("img_Icon").asLoader;
            txtName = dialogue.GetChild("txt_Name").asTextField;
            content = dialogue.GetChild("txt_Content").asTextField;
            maskBtn = dialogue.GetChild("btn_Mask").asButton;
            nextBtn = dialogue.GetChild("btn_Next").asButton;

            maskBtn.onClick.Add(() =>
            {
                dialogue.RemoveFromParent();
            });

            nextBtn.onClick.Add(() =>
            {
                dialogue.RemoveFromParent();
            });
        }
        GRoot.inst.AddChild(dialogue);
        txtName.text = name;
        content.text = text;
        UiUtils.SetGLoaderUrl(icon, role, "GeneralWindow");
    }
    /// <summary>
    /// 气泡显示
    /// </summary>
    private void OnPigeonBubClick()
    {
        WindowManager.Instance.ShowWind("MissionDataWin");
    }
    /// <summary>
    /// 获取钻石
    /// </summary>
    private void WatchAdForDia()
    {
        // The as cast yields null if the window shown is not an ADPopWin; the callback is set on
        // the returned window.
        var win = WindowManager.Instance.ShowWind("ADPopWin", 2039, 0, 48,
            10002) as ADPopWin;
        //设置回调函数
        win.action = WatchAd;
        win.UmCollect("MainWinAddDiamon");
    }
    /// <summary>
    /// A successful ad grants the diamond count parsed from global config entry 48; int.Parse
    /// throws on non-numeric config.
    /// </summary>
    private void WatchAd(bool result)
    {
        if (result)
        {
            var count = int.Parse(GlobalConfMgr.Instance.GetModel(48).param);
            PlayerDataComponent.Instance.OnDiamondChange(count);
        }
    }
    /// <summary>
    /// 任务按钮回调
    /// </summary>
    private void OnTaskBtnClick()
    {
        WindowManager.Instance.ShowWind("TaskWin");
    }

    /// <summary>
    /// 兵器谱回调
    /// </summary>
    private void OnHandBookBtnClick()
    {
        //兵器谱弹出图鉴类型窗口
        //只有有武器才会进入图鉴界面
        booksId = WeaponComponent.Instance.BookIDsExist();
        //没有兵器时弹出提示窗口
        if (booksId.Count == 0)
        {
            UiUtils.Bubble(10012);
            return;
        }

        WindowManager.Instance.ShowWind("BookWin");
    }

    private void OnSettingBtnClick()
    {
        WindowManager.Instance.ShowWind(nameof(SettingWin));
    }

    //挂机按钮回调事件
    private void ShowHookWin()
    {
        WindowManager.Instance.ShowWind("OnHookWin");
    }
}
