/*
 * Checks the item, task and idle components directly, without the UI, through `TestGame.Isolated`.
 * Each test builds the state it needs by saving data, setting fields or dispatching events. It
 * then reads the results back from the component singletons. The second test shows that a daily
 * reset happens only when the time handed to the time component falls on a later day. The fourth
 * test registers task listeners itself, because nothing in it logs in.
 */
using System;
using System.Collections.Generic;
using Xunit;
using ZeroFramework;

/// <summary>Rules under jobs 14-21: items and their events, the daily reset, idle rewards, task progress.</summary>
public class SideRuleTests
{
    [Fact]
    public void ItemsAddedAndSpentDispatchTheirEventsAndNeverGoBelowZero()
    {
        TestGame.Isolated(() =>
        {
            List<string> events = new List<string>();
            // Listeners append the item id, or a tag for the currency event that follows an item
            // event, so the list records both which events fired and in what order.
            EventManager.Instance.AddUIListener(EventName.OnItemChanged, d => events.Add("item" + d[0]));
            EventManager.Instance.AddUIListener(EventName.CoinChange, d => events.Add("coin"));
            EventManager.Instance.AddUIListener(EventName.DiaChange, d => events.Add("dia"));
            ItemComponent items = ItemComponent.Instance;
            // This add is followed by a plain item event only. Ids 10001 and 10002 each add a
            // second event, coin or dia, after the item event.
            items.AddItem(10005, 3);
            items.AddItem(10001, 50);
            // Subtracting dispatches the same pair of events as adding: the item event, then dia.
            items.SubItem(10002, 30);
            // A batch add dispatches one item event per entry, in list order, with the 10002 entry
            // again followed by dia.
            items.AddItems(new List<ItemInfo> { new ItemInfo { id = 10004, num = 1 }, new ItemInfo { id = 10002, num = 5 } });
            Assert.Equal(new[] { "item10005", "item10001", "coin", "item10002", "dia", "item10004", "item10002", "dia" }, events);
            // 550 after adding 50 means 10001 starts at 500 in a fresh game.
            Assert.Equal(550, items.GetItemNumById(10001));
            // 75 = a start of 100, minus 30, plus 5.
            Assert.Equal(75, items.GetItemNumById(10002));
            Assert.Equal(51, items.GetItemNumById(10004));

            // Only 3 of 10005 are held, so taking 10 would overdraw; the next line shows the count
            // stops at 0.
            items.SubItem(10005, 10);
            Assert.Equal(0, items.GetItemNumById(10005));
            // An id that is not held still yields an info object, with num 0, rather than null.
            Assert.Equal(0, items.GetItemInfoById(10009).num);
            // With true only 10004, the one ore held after the adds, is listed. With false, six
            // ore entries come back.
            Assert.Equal(new[] { 10004 }, items.GetItemInfosByType(ItemType.Ores, true).ConvertAll(i => i.id));
            Assert.Equal(6, items.GetItemInfosByType(ItemType.Ores, false).Count);
        });
    }

    [Fact]
    public void ANewDayResetsDailyTasksBoxesPointsAndQuickIdleUsesButTheSameDayDoesNot()
    {
        TestGame.Isolated(() =>
        {
            // A veteran login counts the EnterGame condition, which completes daily task 0 before
            // the reset checks.
            TestGame.Veteran();
            TestGame.Play("tap LoginWin/btn_Login\nwait 3");
            TaskComponent tasks = TaskComponent.Instance;
            Assert.True(tasks.DailyTasks[0].isCompleted);
            tasks.Integral = 60;
            // Boxes are refreshed after the points are set, so that the box list exists for the
            // box opening below.
            tasks.RefreshBoxes(1);
            tasks.BoxInfos[0].isOpened = true;
            tasks.OpenBox(tasks.BoxInfos[0]);
            HookTimeComponents hook = HookTimeComponents.Instance;
            // Passing false leaves the quick-idle count at 3, while each default call below spends
            // one, from 3 to 1.
            hook.GetHurryHookReward(false);
            Assert.Equal(3, hook.HurryHookNum);
            hook.GetHurryHookReward();
            hook.GetHurryHookReward();
            Assert.Equal(1, hook.HurryHookNum);

            // The same calendar day as the login, so nothing resets: the completed task, 60
            // points, two boxes and one quick-idle use all remain.
            TimeComponent.Instance.OnGameAwakeToTask(DateTime.Now);
            Assert.True(tasks.DailyTasks[0].isCompleted);
            Assert.Equal(60, tasks.Integral);
            Assert.Equal(2, tasks.BoxInfos.Count);
            Assert.Equal(1, hook.HurryHookNum);

            // A time one day later clears task progress, points and boxes, and restores all three
            // quick-idle uses.
            TimeComponent.Instance.OnGameAwakeToTask(DateTime.Now.AddDays(1));
            Assert.False(tasks.DailyTasks[0].isCompleted);
            Assert.Equal(0, tasks.DailyTasks[0].curTime);
            Assert.Equal(0, tasks.Integral);
            Assert.Empty(tasks.BoxInfos);
            Assert.Equal(3, hook.HurryHookNum);
        });
    }

    [Fact]
    public void IdleRewardsFollowElapsedTimeAndTheMissionsIdleRowsUpToAnEightHourCap()
    {
        TestGame.Isolated(() =>
        {
            // Mission 90005 selects the idle reward rows that the amounts below depend on.
            DataUtils.SaveData("missionId", 90005);
            HookTimeComponents hook = HookTimeComponents.Instance;
            // 1830 seconds is 30.5 minutes. At 20 gold per minute that gives 600 for 30 whole
            // minutes. The two other rows give 6 each for that half hour.
            DataUtils.SaveData("hookStart", DateTime.Now.AddSeconds(-1830).Ticks.ToString());
            List<ItemInfo> reward = hook.GetHookReward();
            Assert.Equal(new[] { 10001, 10004, 10005 }, reward.ConvertAll(i => i.id));
            Assert.Equal(new[] { 600, 6, 6 }, reward.ConvertAll(i => i.num));

            // Ten hours ago is past the cap, so the idle time reads 8 * 3600 seconds, not 36000.
            DataUtils.SaveData("hookStart", DateTime.Now.AddHours(-10).Ticks.ToString());
            Assert.Equal(8 * 3600, hook.GetHookTime());
            reward = hook.DrawHookReward();
            // 9600 gold is 8 hours * 60 minutes * 20 per minute.
            Assert.Equal(8 * 60 * 20, reward[0].num);
            // Drawing adds the rewards to the bag: a start of 500 plus 9600 gold, and 50 plus 96
            // of 10004, which is 12 per hour for 8 hours.
            Assert.Equal(500 + 8 * 60 * 20, ItemComponent.Instance.GetItemNumById(10001));
            Assert.Equal(50 + 96, ItemComponent.Instance.GetItemNumById(10004));
            // Drawing restarts the idle clock, so only the few seconds the test has run since
            // count, and a fresh reward list is empty.
            Assert.True(hook.GetHookTime() < 5);
            Assert.Empty(hook.GetHookReward());
        });
    }

    [Fact]
    public void TaskProgressFollowsItsConditionAndClaimedMainTasksHandOnAlongTheirChain()
    {
        TestGame.Isolated(() =>
        {
            TaskComponent tasks = TaskComponent.Instance;
            // No login runs here, so the task listeners are registered by hand before any
            // UpdateTasks event is sent.
            tasks.AddListener();
            Assert.False(tasks.HasRed());
            for (int i = 0; i < 3; i++)
                EventManager.Instance.DispatchEvent(EventName.UpdateTasks, TaskCondition.WatchAd);
            // After three ads the second row holds at 1 while the third reaches 3, so a row's
            // progress stops at its own target.
            Assert.Equal(new[] { 0, 1, 3 }, tasks.DailyTasks.ConvertAll(t => t.curTime));
            Assert.Equal(new[] { false, true, true }, tasks.DailyTasks.ConvertAll(t => t.isCompleted));
            // Main task 11 is the ad step of the chain and completes on the first ad.
            Assert.Equal(new[] { 1, 11 }, tasks.MainTasks.ConvertAll(t => t.id));
            Assert.Equal(new[] { false, true }, tasks.MainTasks.ConvertAll(t => t.isCompleted));
            Assert.True(tasks.HasRed());

            MainTask ad = tasks.MainTasks[1];
            ad.isAwarded = true;
            // A claimed main task is replaced in its slot by the next one in the chain, id 12,
            // starting from 0.
            tasks.DrawCurMainTask(ad);
            Assert.Equal(12, tasks.MainTasks[1].id);
            Assert.Equal(0, tasks.MainTasks[1].curTime);
            // Once every completed daily task is marked awarded, nothing is left to show a red
            // dot.
            tasks.DailyTasks.ForEach(t => t.isAwarded = t.isCompleted);
            Assert.False(tasks.HasRed());
            // 20 points alone bring the red dot back, so a box reachable with 20 points counts as
            // claimable.
            tasks.Integral = 20;
            Assert.True(tasks.HasRed());
            tasks.Integral = 0;

            for (int i = 0; i < 5; i++)
                EventManager.Instance.DispatchEvent(EventName.UpdateTasks, TaskCondition.WatchAd);
            MainTask last = tasks.MainTasks[1];
            Assert.True(last.isCompleted);
            last.isAwarded = true;
            // When the chain has no next task, the claimed one stays in place; `Assert.Same`
            // checks that it is the very same object.
            tasks.DrawCurMainTask(last);
            Assert.Same(last, tasks.MainTasks[1]);
            Assert.False(tasks.HasRed());
            // EnterGame advances both the first main task and the first daily task.
            EventManager.Instance.DispatchEvent(EventName.UpdateTasks, TaskCondition.EnterGame);
            Assert.True(tasks.MainTasks[0].isCompleted);
            Assert.Equal(1, tasks.DailyTasks[0].curTime);
        });
    }
}
