/*
 * Plays the side features through the UI script run by `TestGame.Play`: ads, bag, shop, tasks,
 * idle and quick idle, the pigeon letter and settings. Each test logs in as a veteran and issues
 * taps, waits and screen dumps. It then checks the dumped widget lines of one window, cut out by
 * `Window`, together with bag counts read through `Num`. Some tests change item counts or SDK
 * answers between scripts to reach refusal paths. The settings test runs twice on one data
 * directory to check what is saved.
 */
using System;
using Xunit;
using ZeroFramework;

/// <summary>Jobs 14, 15, 17-21 through the program: ads, bag, shop, tasks, idle, letter, settings.</summary>
public class SideTests
{
    /// <summary>
    /// Logging in and waiting 3 lets the login step finish before the next command.
    /// </summary>
    const string Login = "tap LoginWin/btn_Login\nwait 3";

    /// <summary>The lines of the shown window, up to the next window.</summary>
    static string Window(string screen, string winName)
    {
        // `LastIndexOf` picks the latest dump of the window when one script prints several
        // screens.
        int i = screen.LastIndexOf("window " + winName);
        Assert.True(i >= 0, winName + " not shown");
        // The search starts past the window's own line, so it finds the next window's header. With
        // no next window, the slice runs to the end of the screen.
        int end = screen.IndexOf("\nwindow ", i + 1);
        return end < 0 ? screen.Substring(i) : screen.Substring(i, end - i);
    }

    /// <summary>
    /// Reads a bag count by item id. Ids 10001 and 10002 are the gold and diamond counts checked
    /// throughout.
    /// </summary>
    static int Num(int id)
    {
        return ItemComponent.Instance.GetItemNumById(id);
    }

    [Fact]
    public void AdGivesDiamondsAndCountsTheAdTaskAFailedAdSays2058AndKeepsTheWindow()
    {
        TestGame.Isolated(() =>
        {
            TestGame.Veteran();
            TestGame.Play(Login + "\ntap MainBtnWin/btn_AddDiamond");
            // The SDK stub is set to fail, so the ad answer fails, the failure text shows, and the
            // ad window with its watch button stays open.
            U8SDKInterface.Instance.failAnswers = true;
            string screen = TestGame.Play("tap ADPopWin/btn_Affirm\nwait 1\nscreen");
            Assert.Contains("text=\"广告播放失败\"", screen);
            Assert.Contains("btn_Affirm GButton title=\"观看广告\"", Window(screen, "ADPopWin"));
            // The diamond count is unchanged at its starting 100 after the failed ad.
            Assert.Equal(100, Num(10002));
            U8SDKInterface.Instance.failAnswers = false;
            screen = TestGame.Play("tap ADPopWin/btn_Affirm\nwait 1\nscreen");
            Assert.DoesNotContain("window ADPopWin", screen);
            // The reward is the param of global config row 48. The main button text of 120 shows
            // that this param is 20 here.
            Assert.Equal(100 + int.Parse(GlobalConfMgr.Instance.GetModel(48).param), Num(10002));
            Assert.Contains("title GTextField text=\"120\"", Window(screen, "MainBtnWin"));
            // A watched ad counts toward WatchAd tasks: daily task id 2 advances and main task 11
            // completes.
            Assert.Equal(1, TaskComponent.Instance.DailyTasks.Find(t => t.id == 2).curTime);
            Assert.True(TaskComponent.Instance.MainTasks.Find(t => t.id == 11).isCompleted);
        });
    }

    [Fact]
    public void BagListsPartsAndOresSaysWhenEmptyAndOpensItemDetails()
    {
        TestGame.Isolated(() =>
        {
            TestGame.Veteran();
            // A veteran holds no parts, so the parts tab shows its empty text.
            string bag = Window(TestGame.Play(Login + "\ntap MainBtnWin/com_MainBtn/btn_Bag\nscreen"), "BagWin");
            Assert.Contains("txtDes GTextField text=\"还没有部件\"", bag);
            // The materials tab lists ore 10004 with the starting 50.
            bag = Window(TestGame.Play("tap BagWin/btnMateril\nscreen"), "BagWin");
            Assert.Contains("url=ui://Resources/item_10004", bag);
            Assert.Contains("txt_Num GTextField text=\"50\"", bag);
            // Tapping the first cell opens the item data window with the ore's name, range and
            // description.
            string data = Window(TestGame.Play("tap BagWin/partList/0\nscreen"), "ItemDataWin");
            Assert.Contains("txtName GTextField text=\"铁矿石\"", data);
            Assert.Contains("text=\"8-12\"", data);
            Assert.Contains("txtDes GTextField text=\"最常见的矿石，用来打造武器\"", data);

            // Adding a part and removing all 50 ore lets both tabs be checked again, each in the
            // other state.
            ItemComponent.Instance.AddItem(10021, 2);
            ItemComponent.Instance.SubItem(10004, 50);
            // Switching to the adventure tab and back reopens the bag, so it redraws with the new
            // counts.
            string screen = TestGame.Play("tap ItemDataWin/btn_Mask\ntap MainBtnWin/com_MainBtn/btn_Adventrue\ntap MainBtnWin/com_MainBtn/btn_Bag\nscreen");
            Assert.DoesNotContain("window ItemDataWin", screen);
            bag = Window(screen, "BagWin");
            Assert.Contains("url=ui://Resources/item_10021", bag);
            Assert.Contains("txt_Num GTextField text=\"2\"", bag);
            data = Window(TestGame.Play("tap BagWin/partList/0\nscreen"), "ItemDataWin");
            Assert.Contains("txtName GTextField text=\"秘银护手\"", data);
            Assert.Contains("txtDes GTextField text=\"秘银打造的护手\"", data);
            // With no ore left the materials tab shows its empty text and holds no item cells.
            bag = Window(TestGame.Play("tap ItemDataWin/btn_Mask\ntap BagWin/btnMateril\nscreen"), "BagWin");
            Assert.Contains("txtDes GTextField text=\"还没有材料\"", bag);
            Assert.DoesNotContain("NewItemCell", bag);
        });
    }

    [Fact]
    public void ShopSellsForGoldAndDiamondsAndRefusesWithoutMoney()
    {
        TestGame.Isolated(() =>
        {
            TestGame.Veteran();
            // Row 0 sells ore for gold: 500 becomes 400 and 50 ore become 60.
            TestGame.Play(Login + "\ntap MainBtnWin/com_MainBtn/btn_Shop\ntap ShopWin/list_Shop/0/btn_Buy");
            Assert.Equal(400, Num(10001));
            Assert.Equal(60, Num(10004));
            // Row 2 costs 20 diamonds, 100 to 80, for 5 of item 10006.
            string shop = Window(TestGame.Play("tap ShopWin/list_Shop/2/btn_Buy\nscreen"), "ShopWin");
            Assert.Equal(80, Num(10002));
            Assert.Equal(5, Num(10006));
            // Each row shows its remaining daily purchases. The bought row's counter drops from 5
            // to 4 while another row still reads 1/2.
            Assert.Contains("今日剩余4/5", shop);
            Assert.Contains("今日剩余1/2", shop);

            // Leaving 150 gold makes row 1 unaffordable. The refusal charges nothing, gives no
            // 10005 and leaves that row's counter at 3/3.
            ItemComponent.Instance.SubItem(10001, 250);
            string screen = TestGame.Play("tap ShopWin/list_Shop/1/btn_Buy\nscreen");
            Assert.Contains("text=\"金币不足\"", screen);
            Assert.Equal(150, Num(10001));
            Assert.Equal(0, Num(10005));
            Assert.Contains("今日剩余3/3", Window(screen, "ShopWin"));
        });
    }

    [Fact]
    public void ShopRowSellsOutAndIsStockedAgainTheNextDay()
    {
        TestGame.Isolated(() =>
        {
            TestGame.Veteran();
            // Row 3 allows one buy a day, so the second tap finds the button untouchable and is
            // not carried out.
            string screen = TestGame.Play(Login + "\ntap MainBtnWin/com_MainBtn/btn_Shop\ntap ShopWin/list_Shop/3/btn_Buy\ntap ShopWin/list_Shop/3/btn_Buy\nscreen");
            Assert.Contains("not touchable: ShopWin/list_Shop/3/btn_Buy", screen);
            // The single buy cost 30 diamonds, 100 to 70, for one part 10021.
            Assert.Equal(70, Num(10002));
            Assert.Equal(1, Num(10021));
            Assert.Contains("今日剩余0/1", Window(screen, "ShopWin"));

            // Refreshing on the same day keeps the bought count of shop id 4 at 1.
            TimeComponent.Instance.ShopRefresh(DateTime.Now, false);
            Assert.Equal(1, TimeComponent.Instance.GetShopBought(4));
            // A next-day refresh restocks the row. The UI then has to be reopened before it sells
            // again, and after one more buy it reads 0/1.
            TimeComponent.Instance.ShopRefresh(DateTime.Now.AddDays(1), false);
            string shop = Window(TestGame.Play("tap MainBtnWin/com_MainBtn/btn_Adventrue\ntap MainBtnWin/com_MainBtn/btn_Shop\ntap ShopWin/list_Shop/3/btn_Buy\nscreen"), "ShopWin");
            Assert.Equal(2, Num(10021));
            Assert.Contains("今日剩余0/1", shop);
        });
    }

    [Fact]
    public void TasksClaimPointsOpenABoxClaimAMainTaskAndClearTheRedDot()
    {
        TestGame.Isolated(() =>
        {
            TestGame.Veteran();
            // The first screen dump is taken before opening the task window, so it shows whether
            // the main window's red dot is lit.
            string screen = TestGame.Play(Login + "\nscreen\ntap MainWin/btn_Task\ntap TaskWin/list_Daily/0/btn_TaskState\nwait 1\nscreen");
            // The dump is cut at the echoed tap command, so only the first screen is searched.
            Assert.Contains("redPoint GImage", Window(screen.Substring(0, screen.IndexOf("> tap MainWin")), "MainWin"));
            string task = Window(screen, "TaskWin");
            // Claiming daily task 0 gives 20 points, and its button turns to the completed title.
            Assert.Contains("txt_Integral GTextField text=\"20\"", task);
            Assert.Contains("btn_TaskState GButton title=\"已完成\"", task);
            Assert.Equal(20, TaskComponent.Instance.Integral);

            // One script opens the first box, dumps the box awards view, obtains it and claims
            // main task 1.
            screen = TestGame.Play("tap TaskWin/list_Box/0/btn_Box\nscreen\ntap TaskBoxAwards/btn_Obtain\ntap TaskWin/list_Main/0/btn_MainState\nwait 2");
            Assert.Contains("TaskBoxAwards GComponent", screen);
            Assert.True(TaskComponent.Instance.BoxInfos[0].isOpened);
            // Together, the box and main task 1 raise gold by 400 and diamonds by 20.
            Assert.Equal(500 + 200 + 200, Num(10001));
            Assert.Equal(100 + 10 + 10, Num(10002));
            // An opened box grants nothing more.
            TestGame.Play("tap TaskWin/list_Box/0/btn_Box");
            Assert.Equal(900, Num(10001));
            // Claiming main task 1 moved the main slot on to task 2.
            Assert.Equal(2, TaskComponent.Instance.MainTasks[0].id);

            screen = TestGame.Play("tap TaskWin/btn_Close\nscreen");
            Assert.DoesNotContain("window TaskWin", screen);
            // With everything claimed, the closed task window leaves no red dot on the main
            // window.
            Assert.DoesNotContain("redPoint", Window(screen, "MainWin"));
            task = Window(TestGame.Play("tap MainWin/btn_Task\nscreen"), "TaskWin");
            Assert.Contains("txt_TaskName GTextField text=\"进入游戏3次\"", task);
            // The opened 20-point box is drawn as selected.
            Assert.Contains("btn_Box GButton title=\"20\" selected", task);
            // Daily row 2 has a jump target, so its button opens the idle window.
            Assert.Contains("window OnHookWin", TestGame.Play("tap TaskWin/list_Daily/2/btn_TaskState\nscreen"));
        });
    }

    [Fact]
    public void MainTaskRowFollowsAnAdWatchedFromADailyTask()
    {
        TestGame.Isolated(() =>
        {
            TestGame.Veteran();
            // Daily row 1 jumps to the ad window; one watched ad then moves that row to 1/3.
            string task = Window(TestGame.Play(Login + "\ntap MainWin/btn_Task\ntap TaskWin/list_Daily/1/btn_TaskState\ntap ADPopWin/btn_Affirm\nwait 1\nscreen"), "TaskWin");
            Assert.Contains("txt_Progress GTextField text=\"1/3\"", task);
            // The text from the second main task item onward is taken, so its own progress and
            // button are checked.
            string main = task.Substring(task.IndexOf("[1] MainTaskItem"));
            Assert.Contains("txt_TaskName GTextField text=\"观看广告1次\"", main);
            Assert.Contains("txt_Progress GTextField text=\"1/1\"", main);
            Assert.Contains("btn_MainState GButton title=\"领取\"", main);
            TestGame.Play("tap TaskWin/list_Main/1/btn_MainState\nwait 2");
            // Diamonds go up by 20 for the ad and 20 for the claim, and ore goes up by 5, 50 to
            // 55.
            Assert.Equal(100 + 20 + 20, Num(10002));
            Assert.Equal(55, Num(10004));
        });
    }

    [Fact]
    public void IdleTimeEarnsRewardsThatAreClaimed()
    {
        TestGame.Isolated(() =>
        {
            TestGame.Veteran();
            // The idle start is set one hour back before login, so the idle window has time to
            // show.
            DataUtils.SaveData("hookStart", DateTime.Now.AddHours(-1).Ticks.ToString());
            string hook = Window(TestGame.Play(Login + "\ntap MainWin/btn_OnHook\nscreen"), "OnHookWin");
            // Only the hour, minute and tens of seconds are matched, since a few seconds pass
            // before the dump.
            Assert.Contains("txt_Time GTextField text=\"01:00:0", hook);
            Assert.Contains("text=\"600\"", hook);
            Assert.Contains("text=\"6\"", hook);
            string screen = TestGame.Play("tap OnHookWin/btn_Claim\nscreen");
            Assert.DoesNotContain("window OnHookWin", screen);
            Assert.Contains("txt_itemnum GTextField text=\"600\"", Window(screen, "HookAwardsWin"));
            // Claiming adds the shown rewards: 500 + 600 gold and 50 + 6 ore.
            Assert.Equal(1100, Num(10001));
            Assert.Equal(56, Num(10004));
            hook = Window(TestGame.Play("tap HookAwardsWin/btn_Mask\ntap MainWin/btn_OnHook\nscreen"), "OnHookWin");
            Assert.Contains("txt_Time GTextField text=\"00:00:0", hook);
            // After the claim the clock restarts and the claim button is greyed and untouchable.
            Assert.Contains("btn_Claim GButton title=\"领取\" grayed untouchable", hook);
        });
    }

    [Fact]
    public void QuickIdleIsFreeByAdThenCostsDiamondsThenRefusedWith1007()
    {
        TestGame.Isolated(() =>
        {
            TestGame.Veteran();
            // All three quick-idle uses remain, and the first is offered free.
            string hurry = Window(TestGame.Play(Login + "\ntap MainWin/btn_OnHook\ntap OnHookWin/btn_Hurry\nscreen"), "HurryHookWin");
            Assert.Contains("text=\"3/3\"", hurry);
            Assert.Contains("btn_Use GButton title=\"免费\"", hurry);
            // The free use goes through a watched ad and grants 1200 gold without touching
            // diamonds.
            string awards = Window(TestGame.Play("tap HurryHookWin/btn_Use\ntap ADPopWin/btn_Affirm\nwait 1\nscreen"), "HurryAwardsWin");
            Assert.Contains("text=\"1200\"", awards);
            Assert.Equal(1700, Num(10001));
            Assert.Equal(100, Num(10002));

            // Receiving the award shows the gold icon loader on screen.
            Assert.Contains("GLoader url=ui://Resources/icon_huobi_01", TestGame.Play("tap HurryAwardsWin/btn_Recive\nscreen"));
            // The second use costs 20 diamonds, 100 to 80, leaving one use.
            TestGame.Play("tap OnHookWin/btn_Hurry\ntap HurryHookWin/btn_Use\ntap HurryAwardsWin/btn_Recive");
            Assert.Equal(80, Num(10002));
            Assert.Equal(1, HookTimeComponents.Instance.HurryHookNum);
            // Leaving 10 diamonds makes the paid use unaffordable. The ad offer for diamonds
            // appears instead, and no use is spent.
            ItemComponent.Instance.SubItem(10002, 70);
            string ad = Window(TestGame.Play("tap OnHookWin/btn_Hurry\ntap HurryHookWin/btn_Use\nscreen"), "ADPopWin");
            Assert.Contains("txt_Msg GTextField text=\"观看广告获得钻石\"", ad);
            Assert.Equal(1, HookTimeComponents.Instance.HurryHookNum);

            ItemComponent.Instance.AddItem(10002, 20);
            // With 30 diamonds the last use goes through after cancelling the ad, leaving 10
            // diamonds.
            TestGame.Play("tap ADPopWin/btn_Cancle\ntap OnHookWin/btn_Hurry\ntap HurryHookWin/btn_Use\ntap HurryAwardsWin/btn_Recive");
            Assert.Equal(10, Num(10002));
            hurry = Window(TestGame.Play("tap OnHookWin/btn_Hurry\nscreen"), "HurryHookWin");
            Assert.Contains("text=\"0/3\"", hurry);
            Assert.Contains("title2 GTextField text=\"冷却中\"", hurry);
            // With no uses left the window shows a cooling-down title and an hh:mm:ss timer.
            Assert.Matches("txt_Timer GTextField text=\"\\d\\d:\\d\\d:\\d\\d\"", hurry);
            // A further use is refused with the uses-exhausted text. No awards window opens and no
            // diamonds are taken.
            string screen = TestGame.Play("tap HurryHookWin/btn_Use\nscreen");
            Assert.Contains("text=\"今日快速挂机次数已用完\"", screen);
            Assert.DoesNotContain("window HurryAwardsWin", screen);
            Assert.Equal(10, Num(10002));
        });
    }

    [Fact]
    public void PigeonLetterShowsTheNextMissionsHeroesAndMonster()
    {
        TestGame.Isolated(() =>
        {
            TestGame.Veteran();
            // The pigeon bubble opens the mission data window. It lists the next mission's heroes
            // as cells and shows its monster with its spine animation and name.
            string letter = Window(TestGame.Play(Login + "\ntap MainWin/pigeonBubble\nscreen"), "MissionDataWin");
            Assert.Contains("[0] characterItem MissionHeroCell", letter);
            Assert.Contains("txt_Name GTextField text=\"剑客\"", letter);
            Assert.Contains("txt_Name GTextField text=\"枪兵\"", letter);
            Assert.Contains("spine=monster_shiguai anim=idle", letter);
            Assert.Contains("txt_Name GTextField text=\"石头怪\"", letter);
            Assert.DoesNotContain("window MissionDataWin", TestGame.Play("tap MissionDataWin/btn_Close\nscreen"));
        });
    }

    [Fact]
    public void MusicAndSoundSwitchesAreKeptAcrossARestart()
    {
        // The same data directory is used by both runs, so the second one starts from what the
        // first saved.
        string dir = TestGame.NewDataDir();
        TestGame.Isolated(() =>
        {
            TestGame.Veteran();
            string setting = Window(TestGame.Play(Login + "\ntap MainWin/btn_Setting\nscreen"), "SettingWin");
            Assert.Contains("btn_Music GButton title=\"音乐\" selected", setting);
            Assert.Contains("btn_Sound GButton title=\"音效\" selected", setting);
            // Both switches start selected, and tapping each clears it.
            setting = Window(TestGame.Play("tap SettingWin/btn_Music\ntap SettingWin/btn_Sound\nscreen"), "SettingWin");
            Assert.DoesNotContain("selected", setting);
        }, dir);
        TestGame.Isolated(() =>
        {
            string setting = Window(TestGame.Play(Login + "\ntap MainWin/btn_Setting\nscreen"), "SettingWin");
            Assert.DoesNotContain("selected", setting);
            // A switch value of 1 goes with an unselected button, and 0 with a selected one, as
            // the last lines show.
            Assert.Equal(1, AudioManager.Instance.BGSwitch);
            Assert.Equal(1, AudioManager.Instance.GameSwitch);
            setting = Window(TestGame.Play("tap SettingWin/btn_Music\nscreen"), "SettingWin");
            Assert.Contains("btn_Music GButton title=\"音乐\" selected", setting);
            Assert.Equal(0, AudioManager.Instance.BGSwitch);
        }, dir);
    }
}
