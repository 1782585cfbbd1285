/*
 * Checks the main city through scripted sessions: heroes called by the horn, their state bubbles,
 * the animated currency counters, the bottom tab buttons and the task red dot. It also checks that
 * a second run on the same data folder restores the saved progress. Tests follow the
 * TestGame.Isolated, Veteran and Play pattern, and Count tallies literal occurrences in a screen
 * dump.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using ZeroFramework;

public class MainCityTests
{
    /// <summary>
    /// Waits only 1 s after login, so tests that need the heroes tap the horn themselves.
    /// </summary>
    const string Login = "tap LoginWin/btn_Login\nwait 1\n";

    static int Count(string screen, string text)
    {
        // Regex.Escape makes brackets, quotes and equals signs count as plain text, not as pattern
        // syntax.
        return Regex.Matches(screen, Regex.Escape(text)).Count;
    }

    [Fact]
    public void MainCityShowsTheMissionHeroesBubblesPigeonAndCountsCurrenciesUp()
    {
        TestGame.Isolated(() =>
        {
            TestGame.Veteran();
            List<WeaponInfo> weapons = WeaponComponent.Instance.WeaponInfos;
            // Weapon 1 at 10 durability produces a repair bubble. Dropping weapon 2 and assigning
            // the list back changes another hero's bubble, so several bubble icons appear on one
            // screen.
            weapons[1].curDurability = 10;
            weapons.RemoveAt(2);
            WeaponComponent.Instance.WeaponInfos = weapons;
            string s = TestGame.Play(Login + "tap MainWin/horn\nwait 3\nscreen");
            Assert.Contains("当前关卡1-3", s);
            Assert.Contains("spine=tiejiang_SkeletonData", s);
            Assert.Contains("spine=gezi_SkeletonData", s);
            Assert.Contains("pigeonBubble GButton", s);
            Assert.Contains("redPoint GImage", s);
            Assert.Contains("roleState GButton icon=ui://Main/sprite_right", s);
            Assert.Contains("roleState GButton icon=ui://Main/sprite_repair", s);
            Assert.Contains("roleState GButton icon=ui://Main/sprite_pike", s);
            Assert.Contains("title GTextField text=\"500\"", s);
            PlayerDataComponent.Instance.OnCoinChange(100);
            PlayerDataComponent.Instance.OnDiamondChange(50);
            s = TestGame.Play("wait 0.5\nscreen");
            // Half a second after +100, the coin counter is still counting up, strictly between
            // 501 and 599. One more second settles it at 600.
            int gold = int.Parse(Regex.Match(s, "btn_Coin GComponent\\s+n0 GImage\\s+title GTextField text=\"(\\d+)\"").Groups[1].Value);
            Assert.InRange(gold, 501, 599);
            s = TestGame.Play("wait 1\nscreen");
            Assert.Contains("text=\"600\"", s);
            Assert.Contains("text=\"150\"", s);
        });
    }

    [Fact]
    public void MainBtnWinTabsSwitchBetweenAdventureShopAndBag()
    {
        TestGame.Isolated(() =>
        {
            TestGame.Veteran();
            string s = TestGame.Play(Login + "tap MainBtnWin/com_MainBtn/btn_Shop\nscreen");
            Assert.Contains("window ShopWin", s);
            Assert.Contains("btn_Shop GButton title=\"商店\" button=0 c1=1", s);
            s = TestGame.Play("tap MainBtnWin/com_MainBtn/btn_Bag\nscreen");
            Assert.Contains("window BagWin", s);
            Assert.DoesNotContain("window ShopWin", s);
            s = TestGame.Play("tap MainBtnWin/com_MainBtn/btn_Adventrue\nscreen");
            Assert.DoesNotContain("window BagWin", s);
            Assert.Contains("btn_Adventrue GButton title=\"冒险\" button=0 c1=1", s);
        });
    }

    [Fact]
    public void TheHornCallsTheHeroesAndTheStartButtonWaitsUntilAllHaveArrived()
    {
        TestGame.Isolated(() =>
        {
            TestGame.Veteran();
            string s = TestGame.Play(Login + "screen");
            Assert.Contains("horn GButton", s);
            Assert.DoesNotContain("hero_", s);
            s = TestGame.Play("tap MainWin/horn\nwait 1\nscreen");
            // One second after the horn, three heroes are walking, the horn is gone, and the start
            // button is still hidden.
            Assert.Equal(3, Count(s, "anim=move"));
            Assert.DoesNotContain("horn GButton", s);
            Assert.DoesNotContain("btn_Start", s);
            s = TestGame.Play("wait 2\nscreen");
            // Two seconds later, all three are idle and the start button appears.
            Assert.Equal(3, Count(s, "anim=idle2"));
            Assert.Contains("btn_Start", s);
        });
    }

    /// <summary>
    /// Static so the listener lambda below can set it, and the test then asserts that the event
    /// reached it.
    /// </summary>
    static bool reached;

    [Fact]
    public void BubblesNeitherBreakTheEventsBeforeTheHornNorPileUpOnReturn()
    {
        TestGame.Isolated(() =>
        {
            TestGame.Veteran();
            TestGame.Play(Login);
            // The equip event is dispatched before the horn has placed any hero bubble, and the
            // listener must still be reached.
            EventManager.Instance.AddGameWorldListener(EventName.OnEquiped, d => reached = true);
            WeaponComponent.Instance.HeroIndex = 0;
            EventManager.Instance.DispatchEvent(EventName.OnEquiped, 0, -1, WeaponComponent.Instance.WeaponInfos[0]);
            Assert.True(reached);
            TestGame.Play("tap MainWin/horn\nwait 3");
            // Going back to the main panel must not duplicate bubbles: exactly three remain.
            PanelManager.Instance.GoToPanel("Main");
            string s = TestGame.Play("wait 1\nscreen");
            Assert.Equal(3, Count(s, "roleState GButton"));
            Assert.Contains("btn_Start", s);
        });
    }

    [Fact]
    public void TheTaskRedDotFollowsAnAdTaskOnceTheAdWindowCloses()
    {
        TestGame.Isolated(() =>
        {
            TestGame.Veteran();
            TestGame.Play(Login);
            // Marks every completed task as awarded, so no red dot shows before the ad.
            foreach (DailyTask t in TaskComponent.Instance.DailyTasks)
                t.isAwarded = t.isCompleted;
            foreach (MainTask t in TaskComponent.Instance.MainTasks)
                t.isAwarded = t.isCompleted;
            PanelManager.Instance.GoToPanel("Main");
            string s = TestGame.Play("wait 1\nscreen");
            Assert.DoesNotContain("redPoint", s);
            // Watching an ad completes an ad task, and the red dot appears once the ad window has
            // closed.
            s = TestGame.Play("tap MainWin/btn_AD\nwait 1\ntap ADPopWin/btn_Affirm\nwait 2\nscreen");
            Assert.DoesNotContain("window ADPopWin", s);
            Assert.Contains("redPoint GImage", s);
        });
    }

    [Fact]
    public void ARestartWithTheSameDataFolderKeepsTheProgress()
    {
        string dir = TestGame.NewDataDir();
        TestGame.Isolated(() =>
        {
            // The first run plays a new player through the plot and dialogue, then toggles music
            // in settings.
            TestGame.Play("tap LoginWin/btn_Login\nwait 3\ntap FirstGamePlotWin/btnSure\nwait 2\n" +
                "tap DialogueWin/btn_Next\ntap DialogueWin/btn_Next\nwait 1\ntap MainWin/btn_Setting\nwait 1\ntap SettingWin/btn_Music");
            Assert.Equal(1, AudioManager.Instance.BGSwitch);
            ItemComponent.Instance.AddItem(10004, 7);
            WeaponComponent.Instance.AddWeapon(new WeaponInfo { id = "kept", bowRod = "kept", templateId = 30001, index = 0, atk = 9, curDurability = 50, maxDurability = 60, repairNum = 1 });
            MissionComponent.Instance.OnMissionComplate();
            // Stores an idle start time one hour back, so the reload should report about 3600 s.
            DataUtils.SaveData("hookStart", DateTime.Now.AddHours(-1).Ticks.ToString());
        }, dir);
        TestGame.Isolated(() =>
        {
            // 57 is the 7 added on top of the 50 the first run already held.
            Assert.Equal(57, ItemComponent.Instance.GetItemNumById(10004));
            WeaponInfo w = WeaponComponent.Instance.WeaponInfos.Single();
            Assert.Equal(new[] { 0, 9, 50, 60, 1 }, new[] { w.index, w.atk, w.curDurability, w.maxDurability, w.repairNum });
            Assert.True(TaskComponent.Instance.DailyTasks[0].isCompleted);
            Assert.True(TaskComponent.Instance.MainTasks[0].isCompleted);
            Assert.InRange(HookTimeComponents.Instance.GetHookTime(), 3590, 3700);
            string s = TestGame.Play("tap LoginWin/btn_Login\nwait 2\nscreen");
            Assert.DoesNotContain("FirstGamePlotWin", s);
            // One mission completion moves the current mission to 2. The plot window is skipped,
            // and guide 22 is recorded as shown.
            Assert.Equal(2, MissionComponent.Instance.CurMission());
            Assert.Contains("horn GButton", s);
            Assert.True(NewGuideCompontent.Instance.HasGuideShow(22));
            Assert.Equal(1, AudioManager.Instance.BGSwitch);
        }, dir);
    }
}
