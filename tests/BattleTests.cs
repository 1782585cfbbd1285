/*
 * Runs the game headless through TestGame to check battles from the start tap to the end window
 * and what a win or loss leaves behind. Each test runs inside TestGame.Isolated, builds a save
 * with TestGame.Veteran or direct data calls, then drives the UI with TestGame.Play scripts of
 * tap, wait and screen commands. It asserts on the screen dump text and on the singleton managers'
 * state. Play calls pick up where the last one stopped, so only the first Play of a test logs in.
 * Fight prepares a started battle, and Freeze stops the actors' own attacks so a test can deal
 * every blow itself with BeAttack.
 */
using System.Collections.Generic;
using System.Linq;
using FairyGUI;
using Xunit;
using ZeroFramework;

public class BattleTests
{
    /// <summary>
    /// The first Play of each test begins with this: tap login, then tap the horn on MainWin, with
    /// waits between so each window is open before its tap.
    /// </summary>
    const string Login = "tap LoginWin/btn_Login\nwait 3\ntap MainWin/horn\nwait 8\n";

    /// <summary>A veteran at the mission whose weapons have this atk and durability, in a started battle.</summary>
    static string Fight(int mission, int atk = 20, int durability = 100)
    {
        TestGame.Veteran(mission);
        // Weapons are changed after Veteran builds the save but before the start tap, so the
        // battle uses these values: the car-shield test sees durability 50 as hero hp, and atk 1
        // with durability 2 is how the defeat tests lose.
        foreach (WeaponInfo w in WeaponComponent.Instance.WeaponInfos)
        {
            w.atk = atk;
            w.curDurability = durability;
        }
        return TestGame.Play(Login + "tap MainWin/btn_Start\nwait 0.1\nscreen");
    }

    static List<ActorBase> Alive(ActorType type)
    {
        // Keeps only living actors, so a killed monster drops out of the count, as the wave test
        // checks.
        return ActorManager.Instance.GetTargetsByType(type).FindAll(a => a.isAlive);
    }

    /// <summary>Stops every hero's and monster's own attacks, so the test deals the blows.</summary>
    static void Freeze()
    {
        // Only actors alive at the call are stopped; monsters of a wave that spawns later are not
        // touched by this call.
        Alive(ActorType.Hero).Concat(Alive(ActorType.Monster)).ToList().ForEach(a => a.StopAtk());
    }

    static int Items(params int[] ids)
    {
        // Sums the counts of several item ids, so a test can compare one total before and after a
        // battle.
        return ids.Sum(id => ItemComponent.Instance.GetItemNumById(id));
    }

    static bool Shown(string win)
    {
        return WindowManager.Instance.IsOpenWindow(win);
    }

    [Fact]
    public void StartWithAWeaponlessHeroShowsWarning2001()
    {
        TestGame.Isolated(() =>
        {
            TestGame.Veteran();
            // Removing the weapon with index 1 leaves a hero without a weapon, so the start tap
            // must stop at the warning window instead of opening the fight.
            WeaponComponent.Instance.WeaponInfos.RemoveAll(w => w.index == 1);
            string screen = TestGame.Play(Login + "tap MainWin/btn_Start\nwait 1\nscreen");
            Assert.Contains("window WarningWin", screen);
            Assert.Contains("有英雄还没有武器，先去打造吧", screen);
            Assert.DoesNotContain("window FightWin", screen);
        });
    }

    [Fact]
    public void MissionFourWithoutAGoldSwordShowsTheBubbleInsteadOfTheFight()
    {
        TestGame.Isolated(() =>
        {
            TestGame.Veteran(90004);
            // In the element test 30001 is the Gold sword; giving its template the Fire attribute
            // leaves mission 90004 without the sword it asks for.
            WeaponsConfMgr.Instance.GetModel(30001).attribute = "Fire";
            string screen = TestGame.Play(Login + "tap MainWin/btn_Start\nwait 1\nscreen");
            Assert.Contains("txt_Content GTextField text=\"这一关需要金属性的剑\"", screen);
            Assert.DoesNotContain("window FightWin", screen);
        });
    }

    [Fact]
    public void BattleAdvancesItsWavesAndAddsDropsUntilVictory()
    {
        TestGame.Isolated(() =>
        {
            TestGame.Veteran();
            int before = Items(10001, 10004, 10005, 10021);
            string screen = TestGame.Play(Login + "tap MainWin/btn_Start\nwait 1\nscreen");
            Assert.Contains("window FightWin", screen);
            // Veteran with no argument starts at mission 1-3, the same mission Fight(90003) gives.
            Assert.Contains("txt_Mission GTextField text=\"1-3\"", screen);
            Assert.Contains("hero_gongshou GLoader3D", screen);
            Assert.Contains("monster_muyao GLoader3D", screen);
            // Cell states, as the wave test shows: 2 is the current wave, 1 a cleared one and 0
            // one not reached yet.
            Assert.Contains("[0] fightMonsterCell FightMonsterCell state=2", screen);
            Assert.Contains("[2] fightMonsterCell FightMonsterCell state=0", screen);
            screen = TestGame.Play("wait 30\nscreen");
            Assert.Contains("[1] fightMonsterCell FightMonsterCell state=1", screen);
            Assert.Contains("[2] fightMonsterCell FightMonsterCell state=2", screen);
            Assert.Contains("MissionBox GComponent c1=1", screen);
            // c1=0 is the victory page; the defeat tests see c1=1 with com_LosePage.
            Assert.Contains("window BattleEndWin c1=0", screen);
            // Five monsters drop at least one item each, beside the rewards (150 gold, one part).
            Assert.True(Items(10001, 10004, 10005, 10021) - before >= 151 + 5);
        });
    }

    [Fact]
    public void VictoryAddsRewardsAdvancesTheMissionShowsUnlocksAndTheNextBattleStartsClean()
    {
        TestGame.Isolated(() =>
        {
            // Ore 10006 is counted before the fight because the victory must add exactly 10 of it.
            int ore = Items(10006);
            Fight(90003);
            string screen = TestGame.Play("wait 30\nscreen");
            Assert.Contains("txt_FinishLevel GTextField text=\"通关1-3\"", screen);
            Assert.DoesNotContain("com_LosePage", screen);
            Assert.Contains("txt_Num GTextField text=\"150\"", screen);
            Assert.Equal(ore + 10, Items(10006));
            Assert.Equal(90004, MissionComponent.Instance.GetCurMissionId());
            // Next level shows the unlock pages one per mask tap: two weapons, then car skill
            // 200091 on a page without the weapon name or the victory page.
            screen = TestGame.Play("tap BattleEndWin/com_VictoryPage/btn_NextLevel\nscreen");
            Assert.Contains("txt_Name GTextField text=\"火焰弓\"", screen);
            screen = TestGame.Play("tap BattleEndWin/comUnlock/btn_Mask\nscreen");
            Assert.Contains("txt_Name GTextField text=\"缠藤枪\"", screen);
            screen = TestGame.Play("tap BattleEndWin/comUnlock/btn_Mask\nscreen");
            Assert.Contains("url=ui://Resources/skill_200091", screen);
            Assert.Contains("txt_SkillDes GTextField text=\"烈焰炮：轰击全部敌人并使其燃烧\"", screen);
            Assert.DoesNotContain("缠藤枪", screen);
            Assert.DoesNotContain("com_VictoryPage", screen);
            // The last mask tap closes BattleEndWin and returns to MainWin; the unlocks are also
            // kept in the weapon and player data.
            screen = TestGame.Play("tap BattleEndWin/comUnlock/btn_Mask\nwait 3\nscreen");
            Assert.Contains("window MainWin", screen);
            Assert.DoesNotContain("window BattleEndWin", screen);
            Assert.True(WeaponComponent.Instance.IsWeaponUnlocked(30052));
            Assert.True(PlayerDataComponent.Instance.IsCarSkillUnlocked(200091));
            // The next battle is 1-4 and must not keep the last battle's mission box or gold drop.
            screen = TestGame.Play("tap MainWin/horn\nwait 8\ntap MainWin/btn_Start\nwait 0.5\nscreen");
            Assert.Contains("txt_Mission GTextField text=\"1-4\"", screen);
            Assert.DoesNotContain("MissionBox", screen);
            Assert.DoesNotContain("item_gold", screen);
            // Three heroes and two monsters: no head bar is left from the last battle.
            Assert.Equal(5, screen.Split("headCom").Length - 1);
        });
    }

    [Fact]
    public void DefeatDeletesTheDeadHeroesWeapons()
    {
        TestGame.Isolated(() =>
        {
            // Atk 1 with durability 2 loses within 12 seconds.
            Fight(90003, 1, 2);
            string screen = TestGame.Play("wait 12\nscreen");
            Assert.Contains("window BattleEndWin c1=1", screen);
            Assert.Contains("com_LosePage", screen);
            Assert.DoesNotContain("com_VictoryPage", screen);
            screen = TestGame.Play("tap BattleEndWin/com_LosePage/btn_ChallengeAgain\nwait 1\nscreen");
            Assert.Contains("window MainWin", screen);
            // Every hero died, so every weapon is gone, while the mission stays where it was.
            Assert.Empty(WeaponComponent.Instance.WeaponInfos);
            Assert.Equal(90003, MissionComponent.Instance.GetCurMissionId());
        });
    }

    [Fact]
    public void FindBackAdRestoresTheWeaponsAfterDefeat()
    {
        TestGame.Isolated(() =>
        {
            Fight(90003, 1, 2);
            TestGame.Play("wait 12");
            string screen = TestGame.Play("tap BattleEndWin/com_LosePage/btn_WeaponFindBack\nscreen");
            Assert.Contains("window ADPopWin", screen);
            screen = TestGame.Play("tap ADPopWin/btn_Affirm\nwait 3\nscreen");
            Assert.Contains("window MainWin", screen);
            Assert.Equal(3, WeaponComponent.Instance.WeaponInfos.Count);
            // The restored weapons come back with durability 2, the value they held when the
            // battle began.
            Assert.All(WeaponComponent.Instance.WeaponInfos, w => Assert.Equal(2, w.curDurability));
        });
    }

    [Fact]
    public void TheBossMarkerAndAnUnlockPageEndingWithoutASkillDoNotCarryIntoTheNextBattle()
    {
        TestGame.Isolated(() =>
        {
            // At 1-6 cell [1] carries the boss marker (monster=1); atk 200 wins within 30 seconds.
            Assert.Contains("[1] fightMonsterCell FightMonsterCell state=0 monster=1", Fight(90006, 200));
            TestGame.Play("wait 30\ntap BattleEndWin/com_VictoryPage/btn_NextLevel\ntap BattleEndWin/comUnlock/btn_Mask");
            GComponent unlock = WindowManager.Instance.GetWindow("BattleEndWin").contentPane.GetChild("comUnlock").asCom;
            // After the first mask tap the unlock page is still open, so a further page follows.
            Assert.True(unlock.visible);
            // The chain's skill is 0: the last page closes and Main comes.
            Assert.Contains("window MainWin", TestGame.Play("tap BattleEndWin/comUnlock/btn_Mask\nwait 1\nscreen"));
            Assert.False(unlock.visible);
            string screen = TestGame.Play("tap MainWin/horn\nwait 8\ntap MainWin/btn_Start\nwait 0.1\nscreen");
            Assert.Contains("txt_Mission GTextField text=\"2-1\"", screen);
            // In 2-1 cell [1] has monster=0: the boss marker from 1-6 is not carried over.
            Assert.Contains("[1] fightMonsterCell FightMonsterCell state=0 monster=0", screen);
        });
    }

    [Fact]
    public void WavesAdvanceWhenAllTheirMonstersDieAndTheBoxEndsInVictory()
    {
        TestGame.Isolated(() =>
        {
            Fight(90003);
            Freeze();
            List<ActorBase> wave = Alive(ActorType.Monster);
            // The first wave has two monsters; killing one keeps wave 0 current (state 2) and
            // leaves one alive.
            Assert.Equal(2, wave.Count);
            wave[0].BeAttack(999);
            Assert.Contains("[0] fightMonsterCell FightMonsterCell state=2", TestGame.Play("wait 2\nscreen"));
            Assert.Single(Alive(ActorType.Monster));
            wave[1].BeAttack(999);
            string screen = TestGame.Play("wait 1.5\nscreen");
            // Only after the second monster dies does wave 0 become cleared and wave 1 current.
            Assert.Contains("[0] fightMonsterCell FightMonsterCell state=1", screen);
            Assert.Contains("[1] fightMonsterCell FightMonsterCell state=2", screen);
            Alive(ActorType.Monster).ForEach(m => m.BeAttack(999));
            TestGame.Play("wait 1.5");
            // The last wave: its monster and the box.
            wave = Alive(ActorType.Monster);
            Assert.Equal(2, wave.Count);
            Assert.IsType<BoxActor>(wave[1]);
            // Killing the monster alone does not end the battle while the box is still alive.
            wave[0].BeAttack(999);
            TestGame.Play("wait 1");
            Assert.False(Shown("BattleEndWin"));
            // One point of damage finishes the box, and only then does the victory window open.
            wave[1].BeAttack(1);
            Assert.Contains("window BattleEndWin c1=0", TestGame.Play("wait 0.5\nscreen"));
        });
    }

    [Fact]
    public void DefeatComesOnlyWhenEveryHeroIsDead()
    {
        TestGame.Isolated(() =>
        {
            Fight(90003);
            Freeze();
            List<ActorBase> heroes = Alive(ActorType.Hero);
            // Two of the three heroes die without a defeat; the third death brings BattleEndWin
            // with c1=1.
            heroes[0].BeAttack(999);
            heroes[1].BeAttack(999);
            TestGame.Play("wait 1");
            Assert.False(Shown("BattleEndWin"));
            heroes[2].BeAttack(999);
            Assert.Contains("window BattleEndWin c1=1", TestGame.Play("wait 0.5\nscreen"));
        });
    }

    [Fact]
    public void ElementRestraintFollowsTheFiveElementCycleAndSparesHeroes()
    {
        TestGame.Isolated(() =>
        {
            // Two heroes with equal atk 20 but different weapon templates, and monster 101, whose
            // element is Wood.
            ActorBase sword = (ActorBase)ActorManager.Instance.CreateActor(1, ActorType.Hero, new WeaponInfo { templateId = 30001, atk = 20, curDurability = 9, maxDurability = 9, bowRod = "b" });
            ActorBase hammer = (ActorBase)ActorManager.Instance.CreateActor(3, ActorType.Hero, new WeaponInfo { templateId = 30019, atk = 20, curDurability = 9, maxDurability = 9, bowRod = "b" });
            MonsterActor monster = (MonsterActor)ActorManager.Instance.CreateActor(101, ActorType.Monster);
            bool power;
            // Gold restrains Wood (monster 101): global 37 adds half.
            Assert.Equal(30, FightHelper.NormalAttckResult(sword, monster, out power));
            // The hammer's element does not restrain Wood, so it hits for its bare atk 20.
            Assert.Equal(20, FightHelper.NormalAttckResult(hammer, monster, out power));
            // SetData takes element, atk and hp: the monster hits for 10 below, and the burn
            // test's 100 is its hp.
            monster.SetData(ElementType.Water, 10, 50);
            // The hammer's element restrains Water, so 20 grows by half to 30, while Fire gives it
            // no bonus.
            Assert.Equal(30, FightHelper.NormalAttckResult(hammer, monster, out power));
            monster.SetData(ElementType.Fire, 10, 50);
            Assert.Equal(20, FightHelper.NormalAttckResult(hammer, monster, out power));
            // Fire restrains Gold, but heroes take no element bonus.
            Assert.Equal(10, FightHelper.NormalAttckResult(monster, sword, out power));
            // Of two buffs taking hold on one hit the stronger sets it; once spent, the base atk.
            sword.buffComponent.AddBuff(2006, sword);
            sword.buffComponent.AddBuff(2005, sword);
            // The monster is still Fire, so the sword gets no element bonus: 60 comes from the
            // stronger buff on atk 20 alone.
            Assert.Equal(60, FightHelper.NormalAttckResult(sword, monster, out power));
            // The buffs were spent on the last hit, so the next one is the base 20.
            Assert.Equal(20, FightHelper.NormalAttckResult(sword, monster, out power));
        });
    }

    [Fact]
    public void CarShieldRaisesHeroesDurabilityUpToTheirMaximum()
    {
        TestGame.Isolated(() =>
        {
            Fight(90003, 20, 50);
            Freeze();
            ActorBase player = ActorManager.Instance.GetTargetByType(ActorType.Player);
            // Durability 50 plus 1.5 times the mean atk 20 gives 80 hp per hero.
            Assert.True(player.skillComponent.PlayCarSkillById(200095));
            // 50 + (1 + 50%) x the heroes' mean atk 20.
            Assert.All(Alive(ActorType.Hero), h => Assert.Equal(80, h.hp));
            // Waiting 15.1 seconds lets the shield be played again.
            TestGame.Play("wait 15.1");
            Assert.True(player.skillComponent.PlayCarSkillById(200095));
            // 80 + 30 would be 110; the heroes stop at 100, their maximum.
            Assert.All(Alive(ActorType.Hero), h => Assert.Equal(100, h.hp));
        });
    }

    [Fact]
    public void BurnDotHurtsOnceASecondForItsDuration()
    {
        TestGame.Isolated(() =>
        {
            Fight(90003);
            Freeze();
            MonsterActor monster = (MonsterActor)Alive(ActorType.Monster)[0];
            ActorBase hero = Alive(ActorType.Hero)[0];
            // No element and atk 0 keep the monster's hp at exactly 100, so only the burn changes
            // it.
            monster.SetData(ElementType.None, 0, 100);
            monster.buffComponent.AddBuff(1003, hero);
            // AddBuff alone does not start the burn; TriggerEffect makes it take hold, as the
            // DotType check shows.
            monster.buffComponent.TriggerEffect(hero);
            Assert.Equal(DotType.Burn, monster.DotType);
            TestGame.Play("wait 0.5");
            Assert.Equal(100, monster.hp);
            TestGame.Play("wait 0.6");
            // No tick at 0.5 s and the first at 1.1 s: the burn hurts 10 per whole second.
            Assert.Equal(90, monster.hp);
            TestGame.Play("wait 2.5");
            // 30 damage over 3 s, then the burn ends.
            Assert.Equal(70, monster.hp);
            Assert.Equal(DotType.None, monster.DotType);
        });
    }

    [Fact]
    public void BindBlocksAttacksUntilItEndsAndOnlyTakesHoldWhenItsConditionIsMet()
    {
        TestGame.Isolated(() =>
        {
            Fight(90003);
            Freeze();
            MonsterActor monster = (MonsterActor)Alive(ActorType.Monster)[0];
            ActorBase hero = Alive(ActorType.Hero)[0];
            int hp = Alive(ActorType.Hero).Sum(h => h.hp);
            monster.buffComponent.AddBuff(1004, hero);
            monster.buffComponent.TriggerEffect(hero);
            Assert.Equal(LimitType.Bind, monster.LimitType);
            // No first delay and a 0.2 s interval would let the monster hit several times within
            // 1.3 s, so unchanged hero hp shows the bind blocks every attack.
            monster.SetFirstDelay(0);
            monster.SetAtkInterval(0.2f);
            monster.StartAtk();
            TestGame.Play("wait 1.3");
            Assert.Equal(hp, Alive(ActorType.Hero).Sum(h => h.hp));
            // By 2.8 s the bind has ended and the monster's attacks lower the heroes' total hp.
            TestGame.Play("wait 1.5");
            Assert.Equal(LimitType.None, monster.LimitType);
            Assert.True(Alive(ActorType.Hero).Sum(h => h.hp) < hp);
            // With a condition "target burning" the bind misses a monster that is not burning.
            monster.StopAtk();
            // Condition pairs an effect type with its value: here a Burn dot on the target.
            BuffConfMgr.Instance.GetModel(1004).conditioneffrct = new[] { (int)SkillEffectType.Dot, (int)DotType.Burn };
            monster.buffComponent.AddBuff(1004, hero);
            monster.buffComponent.TriggerEffect(hero);
            Assert.Equal(LimitType.None, monster.LimitType);
            // The buff is added again because the last TriggerEffect did not bind; with Burn set
            // it now takes hold.
            monster.buffComponent.AddBuff(1004, hero);
            monster.DotType = DotType.Burn;
            monster.buffComponent.TriggerEffect(hero);
            Assert.Equal(LimitType.Bind, monster.LimitType);
            // A shield that ends at once leaves the freeze another buff holds.
            hero.buffComponent.AddBuff(1005, monster);
            hero.buffComponent.TriggerEffect(monster);
            hero.buffComponent.AddBuff(2005, monster);
            hero.buffComponent.TriggerEffect(monster);
            Assert.Equal(LimitType.Freeze, hero.LimitType);
        });
    }

    [Fact]
    public void LockedCarSkillsSayWhichMissionUnlocksThem()
    {
        TestGame.Isolated(() =>
        {
            Fight(90003);
            // Tapping a locked skill's icon shows a tooltip: skill 0 names its unlock mission,
            // skill 1 has none.
            Assert.Contains("title GTextField text=\"通关1-3后解锁\"", TestGame.Play("tap FightWin/list_CharSkills/0/img_Icon\nscreen"));
            Assert.Contains("title GTextField text=\"暂未开放\"", TestGame.Play("tap FightWin/list_CharSkills/1/img_Icon\nscreen"));
            Assert.Equal("1-3", PlayerDataComponent.Instance.GetCarSkillUnLockMission(200091));
            // Skill 200092 has no unlock mission, so the call gives an empty string.
            Assert.Equal("", PlayerDataComponent.Instance.GetCarSkillUnLockMission(200092));
            PlayerDataComponent.Instance.UnlockCarSkill(200091);
            EventManager.Instance.DispatchEvent(EventName.UnlockCarSkillWhenVictory);
            // Removing carriage returns lets the check end in a line feed on any platform.
            Assert.Contains("img_Icon GLoader url=ui://Resources/skill_200091\n", TestGame.Play("screen").Replace("\r", ""));
        });
    }

    [Fact]
    public void CarSkillRefusesWhileCoolingAndIsReadyAfterItsCooldown()
    {
        TestGame.Isolated(() =>
        {
            PlayerDataComponent.Instance.UnlockCarSkill(200091);
            Fight(90003);
            Freeze();
            // The tap plays the skill and shows its cooldown, 8 seconds.
            Assert.Contains("cd GTextField text=\"8\"", TestGame.Play("tap FightWin/list_CharSkills/0/img_Icon\nscreen"));
            SkillComponent skills = ActorManager.Instance.GetTargetByType(ActorType.Player).skillComponent;
            // GetCdById counts milliseconds; the range allows for frame timing after the tap.
            Assert.InRange(skills.GetCdById(200091), 7900, 8000);
            Assert.False(skills.PlayCarSkillById(200091));
            TestGame.Play("wait 4");
            Assert.InRange(skills.GetCdById(200091), 3000, 4100);
            // 4 + 4.2 = 8.2 seconds pass the 8-second cooldown, so it reads 0 and the cd text is
            // gone.
            TestGame.Play("wait 4.2");
            Assert.Equal(0, skills.GetCdById(200091));
            Assert.DoesNotContain("cd GTextField", TestGame.Play("screen"));
            Assert.True(skills.PlayCarSkillById(200091));
        });
    }

    [Fact]
    public void MissionAdvancesAcrossChaptersAndStaysAtTheLast()
    {
        TestGame.Isolated(() =>
        {
            DataUtils.SaveData("missionId", 90006);
            MissionComponent missions = MissionComponent.Instance;
            Assert.Equal("1-6", missions.CurMissionName());
            // Completing 1-6, the last mission of chapter 1, moves to chapter 2 and saves 90007,
            // and unlocks weapon 30070.
            missions.OnMissionComplate();
            Assert.Equal(2, missions.ChapterID);
            Assert.Equal("2-1", missions.CurMissionName());
            Assert.Equal(90007, DataUtils.GetIntData("missionId"));
            Assert.True(WeaponComponent.Instance.IsWeaponUnlocked(30070));
            missions.OnMissionComplate();
            // Two completions from 90007 end at 90008, not 90009: the mission stays at the last
            // one.
            missions.OnMissionComplate();
            Assert.Equal(90008, missions.GetCurMissionId());
            Assert.Equal("2-2", missions.CurMissionName());
        });
    }
}
