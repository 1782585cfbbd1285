/*
 * Covers the start of the game: login on channel zero and through the SDK, the first-play guide
 * through forging and two missions, guide persistence across a restart, panel switching through
 * loading, table parsing and event dispatch order. The string builders compose UI scripts for
 * `TestGame.Play`. `Bubble` derives a hero bubble's child index from the live main window, so
 * `Forge` and `Equip` must be built only when that window is open. `loaded` and `calls` are static
 * fields that their tests append to from listeners.
 */
using System;
using System.Collections.Generic;
using FairyGUI;
using Xunit;
using ZeroFramework;

public class StartTests
{
    /// <summary>
    /// Logs in and closes the intro plot, leaving the guide dialogues that `Dialogues` taps
    /// through.
    /// </summary>
    const string Intro = "tap LoginWin/btn_Login\nwait 3\ntap FirstGamePlotWin/btnSure\nwait 2\n";
    const string Dialogues = "tap DialogueWin/btn_Next\ntap DialogueWin/btn_Next\nwait 1\n";

    /// <summary>Path of the state bubble over lineup hero i (bubbles are the last children, in lineup order).</summary>
    static string Bubble(int i)
    {
        GComponent main = WindowManager.Instance.GetWindow("MainWin").contentPane;
        // With 20 children and two lineup heroes, hero 1's bubble is child 20 - 2 + 1 = 19.
        return "MainWin/" + (main.numChildren - MissionComponent.Instance.CurHeroIds.Count + i);
    }

    /// <summary>From the bubble of hero i: the first mold, the first ore, heating, a pull, the parts.</summary>
    static string Forge(int i, int pull)
    {
        // Steps: open the weapon list from the bubble, pick the first mold and the first ore,
        // confirm the ore, wait out the heating, and drag the chain by `pull` in 3 steps. Then tap
        // the three parts to assemble.
        return "tap " + Bubble(i) + "\nwait 1\ntap WeaponSelectWin/list_Mold/0\nwait 1\n" +
            "tap WeaponSmeltingWin/cailiaoList/list_Cailiao/0\nwait 1\ntap MaterialSureWin/btn_UseMaterial\nwait 8\n" +
            "drag WeaponSmeltingWin/btn_Lalian " + pull + " 3\nwait 3\n" +
            "tap WeaponAssembleWin/list_Parts/0\ntap WeaponAssembleWin/list_Parts/1\ntap WeaponAssembleWin/list_Parts/2\nwait 2\n";
    }

    static string Equip(int i)
    {
        // Equips the new weapon from the hero's bubble, then closes the arsenal by its mask.
        return "tap " + Bubble(i) + "\nwait 1\ntap ArsenalWin/btn_Equiped\ntap ArsenalWin/btn_Mask\nwait 1\n";
    }

    [Fact]
    public void StartShowsLoginWithItsBackdrop()
    {
        TestGame.Isolated(() =>
        {
            string screen = TestGame.Play("screen");
            Assert.Contains("window LoginWin", screen);
            // The login window shows its backdrop spine animation.
            Assert.Contains("spine=denglujiemian_SkeletonData anim=animation", screen);
        });
    }

    [Fact]
    public void LoginOnChannelZeroGoesToTheIntroAndMain()
    {
        TestGame.Isolated(() =>
        {
            // With no `GAME_CHANNEL` set, login goes straight on, with no SDK sign-in.
            string screen = TestGame.Play("tap LoginWin/btn_Login\nwait 3\nscreen");
            Assert.Contains("window FirstGamePlotWin", screen);
            Assert.Contains("window MainWin", screen);
            Assert.Contains("window MainBtnWin", screen);
            Assert.DoesNotContain("window LoginWin", screen);
            // Logging in counts EnterGame, so daily task 0 shows one.
            Assert.Equal(1, TaskComponent.Instance.DailyTasks[0].curTime);
        });
    }

    [Fact]
    public void LoginOnAnotherChannelMasksTheScreenUntilTheSdkSignsIn()
    {
        TestGame.Isolated(() =>
        {
            // Channel 1 routes login through the SDK. The variable is cleared in `finally`, so
            // later tests run on channel zero.
            Environment.SetEnvironmentVariable("GAME_CHANNEL", "1");
            try
            {
                TestGame.Play("screen");
                GComponent login = WindowManager.Instance.GetWindow("LoginWin").contentPane;
                // The click goes straight to the stage, without a script wait, so the mask is seen
                // while sign-in is still pending.
                Stage.inst.Click(login.GetChild("btn_Login"));
                Assert.True(login.GetChild("objMask").visible);
                string screen = TestGame.Play("wait 3\nscreen");
                Assert.Contains("window MainWin", screen);
                Assert.DoesNotContain("window LoginWin", screen);
            }
            finally
            {
                Environment.SetEnvironmentVariable("GAME_CHANNEL", null);
            }
        });
    }

    [Fact]
    public void AFailedSignInSaysSoAndStaysOnLogin()
    {
        TestGame.Isolated(() =>
        {
            Environment.SetEnvironmentVariable("GAME_CHANNEL", "1");
            try
            {
                // A failing SDK answer shows the failure text, removes the mask and keeps the
                // login window.
                U8SDKInterface.Instance.failAnswers = true;
                string screen = TestGame.Play("tap LoginWin/btn_Login\nwait 1\nscreen");
                Assert.Contains("登录失败，请重试", screen);
                Assert.Contains("window LoginWin", screen);
                Assert.DoesNotContain("objMask", screen);
                Assert.DoesNotContain("window MainWin", screen);
            }
            finally
            {
                Environment.SetEnvironmentVariable("GAME_CHANNEL", null);
            }
        });
    }

    [Fact]
    public void NewPlayerIsGuidedFromTheHornThroughForgingToWinningMissionsOneAndTwo()
    {
        TestGame.Isolated(() =>
        {
            // The intro ends with the welcome text of the first dialogue.
            string s = TestGame.Play(Intro + "screen");
            Assert.Contains("欢迎来到铁匠铺", s);
            s = TestGame.Play(Dialogues + "screen");
            Assert.Contains("horn GButton", s);
            // No start button is offered until the horn has been used.
            Assert.DoesNotContain("btn_Start", s);
            s = TestGame.Play("tap MainWin/horn\nwait 3\nscreen");
            Assert.Contains("roleState GButton icon=ui://Main/sprite_sword", s);
            Assert.DoesNotContain("btn_Start", s);
            // Guide 0 stops the heat in the good range; guide 6 slows the chain, so it is pulled far.
            s = TestGame.Play(Forge(0, 2000) + "screen");
            Assert.Contains("点击英雄头上的气泡，装备新武器", s);
            s = TestGame.Play(Equip(0) + "screen");
            Assert.Contains("icon=ui://Main/sprite_right", s);
            Assert.Contains("当前关卡1-1", s);
            // Starting with only one hero armed shows the warning that a hero still has no weapon.
            s = TestGame.Play("tap MainWin/btn_Start\nscreen");
            Assert.Contains("有英雄还没有武器", s);
            // The second hero is forged with a shorter pull of 480 and equipped, and the 60-second
            // wait lets mission 1-1 finish.
            s = TestGame.Play("tap WarningWin/btn_Close\n" + Forge(1, 480) + Equip(1) + "tap MainWin/btn_Start\nwait 60\nscreen");
            Assert.Contains("通关1-1", s);
            s = TestGame.Play("tap BattleEndWin/com_VictoryPage/btn_NextLevel\nwait 3\nscreen");
            Assert.Contains("干得好！继续下一关。", s);
            // After the next-level dialogue, the horn brings the heroes again and mission 1-2 is
            // won, leaving mission 3 current.
            s = TestGame.Play("tap DialogueWin/btn_Next\nwait 1\ntap MainWin/horn\nwait 3\ntap MainWin/btn_Start\nwait 60\nscreen");
            Assert.Contains("通关1-2", s);
            Assert.Equal(3, MissionComponent.Instance.CurMission());
        });
    }

    [Fact]
    public void GuideStepsWithEndWindowsWaitForThemAndAnUnknownGroupEndsTheGuide()
    {
        TestGame.Isolated(() =>
        {
            TestGame.Play("tap LoginWin/btn_Login\nwait 3");
            NewGuideCompontent guide = NewGuideCompontent.Instance;
            // Guide step 2 lists FirstGamePlotWin and LoadingWin as end windows, so `EndStep`
            // alone does not move past it.
            Assert.True(guide.HasGuideShow(2));
            guide.EndStep();
            Assert.True(guide.HasGuideShow(2));
            // Closing the plot window moves the guide on to step 3.
            TestGame.Play("tap FirstGamePlotWin/btnSure\nwait 2");
            Assert.True(guide.HasGuideShow(3));
            Assert.True(guide.HasGuide(10));
            // Group 99 has no steps, so ending the step ends the whole guide and saves -1 as the
            // group.
            guide.AttchGroupStep(99);
            guide.EndStep();
            Assert.False(guide.HasGuide(10));
            Assert.Equal(-1, DataUtils.GetIntData("newGuideGroup"));
        });
    }

    [Fact]
    public void AfterARestartTheGuideResumesItsGroupWithTheHorn()
    {
        string dir = TestGame.NewDataDir();
        TestGame.Isolated(() =>
        {
            // Using the horn in the first run reaches step 1 and saves group 17.
            TestGame.Play(Intro + Dialogues + "tap MainWin/horn\nwait 3");
            Assert.True(NewGuideCompontent.Instance.HasGuideShow(1));
            Assert.Equal(17, DataUtils.GetIntData("newGuideGroup"));
        }, dir);
        TestGame.Isolated(() =>
        {
            // After the restart the saved group skips the plot and loading windows. It shows the
            // horn without heroes and resumes at step 22.
            string s = TestGame.Play("tap LoginWin/btn_Login\nwait 2\nscreen");
            Assert.DoesNotContain("FirstGamePlotWin", s);
            Assert.DoesNotContain("LoadingWin", s);
            Assert.Contains("horn GButton", s);
            Assert.DoesNotContain("hero_", s);
            Assert.True(NewGuideCompontent.Instance.HasGuideShow(22));
        }, dir);
    }

    /// <summary>
    /// Static and outside the isolated run, this counts SceneLoaded events seen by the panel test,
    /// which expects it at 0 before its first load.
    /// </summary>
    static int loaded;

    [Fact]
    public void PanelsSwitchThroughLoadingUntilSceneLoadedAndTheIntroComesOnce()
    {
        TestGame.Isolated(() =>
        {
            TestGame.Play(Intro + Dialogues);
            WindowManager windows = WindowManager.Instance;
            EventManager.Instance.AddGameWorldListener(EventName.SceneLoaded, d => loaded++);
            // Switching panels opens the loading window and the target window at once. SceneLoaded
            // fires only after the following wait, which also closes loading.
            PanelManager.Instance.GoToPanel("Main");
            Assert.True(windows.IsOpenWindow("LoadingWin"));
            Assert.True(windows.IsOpenWindow("MainWin"));
            Assert.Equal(0, loaded);
            string s = TestGame.Play("wait 1\nscreen");
            Assert.Equal(1, loaded);
            Assert.DoesNotContain("LoadingWin", s);
            Assert.DoesNotContain("FirstGamePlotWin", s);
            Assert.Contains("window MainBtnWin", s);
            // Going back to login closes both main windows.
            PanelManager.Instance.GoToPanel("Login");
            Assert.False(windows.IsOpenWindow("MainWin"));
            Assert.False(windows.IsOpenWindow("MainBtnWin"));
            Assert.True(windows.IsOpenWindow("LoginWin"));
        });
    }

    [Fact]
    public void TablesParseArraysIntKeyedDictionariesEnumsAndLeaveNullOrMissingFieldsDefault()
    {
        TestGame.Isolated(() =>
        {
            MissionConf[] missions = TableParser.Parse<MissionConf>("mission");
            // An array column and a list-of-lists column parse into their types. A null or missing
            // field stays null or 0.
            Assert.Equal(new[] { 1, 2 }, missions[0].hero);
            Assert.Equal(new List<int> { 101, 101 }, missions[0].monster[1]);
            Assert.Null(missions[0].unlock);
            Assert.Equal(0, missions[0].boss);
            Assert.Equal(new List<int> { 30040 }, missions[1].unlock[0]);
            DailyTaskConf[] daily = TableParser.Parse<DailyTaskConf>("dailyTask");
            Assert.Null(daily[0].jump);
            Assert.Null(daily[0].parameter);
            Assert.Equal("ADPopWin", daily[1].jump);
            // Text columns parse into enums, as the condition, weapon type and mold fields show.
            Assert.Equal(TaskCondition.WatchAd, daily[1].condition);
            DailyBoxConf[] boxes = TableParser.Parse<DailyBoxConf>("box");
            Assert.Equal(new List<int> { 10002, 10 }, boxes[0].boxRward[1]);
            GuideConf[] guide = TableParser.Parse<GuideConf>("guide");
            Assert.Equal(new[] { "FirstGamePlotWin", "LoadingWin" }, Array.Find(guide, g => g.id == 2).end);
            Assert.Equal("1", Array.Find(guide, g => g.id == 3).dialog);
            WeaponsConf sword = Array.Find(TableParser.Parse<WeaponsConf>("weapons"), w => w.id == 30001);
            Assert.Equal(WeaponType.Sword, sword.type);
            Assert.Equal(WeaponMoldType.Mold, sword.mould);
            // A table name with no data gives an empty array.
            Assert.Empty(TableParser.Parse<GuideConf>("none"));
        });
    }

    /// <summary>
    /// Static record of listener calls, in order, for the dispatch-order test.
    /// </summary>
    static List<string> calls = new List<string>();

    [Fact]
    public void UiListenersRunBeforeGameWorldOnesAndRemoveAllUiListenerKeepsTheGameWorld()
    {
        TestGame.Isolated(() =>
        {
            EventManager events = EventManager.Instance;
            Action<object[]> once = null;
            once = d =>
            {
                calls.Add("once");
                // The listener removes itself during the dispatch that runs it, so it fires only
                // on the first dispatch.
                events.RemoveUIListener(EventName.OnBatchChanged, once);
            };
            events.AddGameWorldListener(EventName.OnBatchChanged, d => calls.Add("world" + d[0]));
            events.AddUIListener(EventName.OnBatchChanged, once);
            events.AddUIListener(EventName.OnBatchChanged, d => calls.Add("ui"));
            // Dispatch 1 runs both UI listeners in the order added, then the game-world one.
            // Dispatch 2 runs only the remaining UI listener and then the game-world one.
            events.DispatchEvent(EventName.OnBatchChanged, 1);
            events.DispatchEvent(EventName.OnBatchChanged, 2);
            // Removing all UI listeners leaves the game-world listener, so dispatch 3 records only
            // world3.
            events.RemoveAllUiListener();
            events.DispatchEvent(EventName.OnBatchChanged, 3);
            Assert.Equal(new[] { "once", "ui", "world1", "ui", "world2", "world3" }, calls);
        });
    }
}
