/*
 * Drives the weapon workshop through scripted UI sessions. Each test runs inside
 * TestGame.Isolated, usually starts from the Veteran save, and plays tap, drag and wait scripts
 * with TestGame.Play. It then checks the returned screen dump and reads WeaponComponent and
 * ItemComponent directly. ToMain and Pour are reusable script fragments, and StartForge jumps
 * straight into the smelting window so heat and pour tests can skip the menus. Private smelting
 * state is read back by reflection through CreateInfo and the peakIronSpeed field. The last test
 * gives the same data folder to two Isolated runs, so the second run reads back what the first one
 * saved.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using FairyGUI;
using Xunit;
using ZeroFramework;

/// <summary>The forge, the arsenal (equip, repair, smelt), blueprints and the handbook.</summary>
public class ForgeTests
{
    /// <summary>
    /// Logs in and taps the horn, then waits long enough for the heroes to arrive, so that their
    /// roleState bubbles exist before a script taps them.
    /// </summary>
    const string ToMain = "tap LoginWin/btn_Login\nwait 3\ntap MainWin/horn\nwait 8\n";
    /// <summary>
    /// Two pulls on the lever: 240 is 60% of the full 400 pull (240/400), then a full pull.
    /// PourScoresByItsPeakFlow expects this sequence to score Good, and the forging test relies on
    /// that to reach step1 = 1.
    /// </summary>
    const string Pour = "drag WeaponSmeltingWin/btn_Lalian 240 3\nwait 1\ndrag WeaponSmeltingWin/btn_Lalian 400 5\nwait 2\n";

    /// <summary>
    /// Only works while the named window is open; GetWindow is expected to return it.
    /// </summary>
    static GComponent Pane(string win)
    {
        return WindowManager.Instance.GetWindow(win).contentPane;
    }

    static WeaponCreateInfo CreateInfo()
    {
        // Reads the private createInfo field of the open WeaponSmeltingWin. If that field is
        // renamed, GetField returns null and the GetValue call throws.
        return (WeaponCreateInfo)typeof(WeaponSmeltingWin).GetField("createInfo", BindingFlags.NonPublic | BindingFlags.Instance)
            .GetValue(WindowManager.Instance.GetWindow("WeaponSmeltingWin"));
    }

    static WeaponInfo Weapon(string id)
    {
        // Find returns null when no weapon has the id, and the smelting tests assert exactly that
        // to prove a weapon was removed.
        return WeaponComponent.Instance.WeaponInfos.Find(w => w.id == id);
    }

    /// <summary>Opens the smelting window on the weapon and spends its ore (list row), ready to heat.</summary>
    static string StartForge(int confId, int oreRow)
    {
        // Goes straight to the WeaponFactory panel with the smelting window opened on the config
        // model, so no arsenal navigation is needed.
        PanelManager.Instance.GoToPanelWithWin("WeaponFactory", "WeaponSmeltingWin", WeaponsConfMgr.Instance.GetModel(confId));
        // Picks the ore row and confirms it. The script output is returned so callers can append a
        // "screen" dump. When the ore is short or locked, the confirm window stays open or never
        // appears, and callers assert on that.
        return TestGame.Play("wait 0.5\ntap WeaponSmeltingWin/cailiaoList/list_Cailiao/" + oreRow + "\nwait 0.3\ntap MaterialSureWin/btn_UseMaterial");
    }

    [Fact]
    public void EquipPutsThePickedWeaponOnTheHeroAndTheMainBubbleFollows()
    {
        TestGame.Isolated(() =>
        {
            TestGame.Veteran();
            // Index -1 marks a weapon that no hero holds. This one lands on row 1 of the arsenal
            // list.
            WeaponComponent.Instance.AddWeapon(new WeaponInfo { id = "old", bowRod = "old", templateId = 30001, index = -1, atk = 33, curDurability = 10, maxDurability = 100 });
            string s = TestGame.Play(ToMain + "tap MainWin/roleState\nwait 0.5\ntap ArsenalWin/list_WeaponBtns/1\nscreen");
            Assert.Contains("btn_Atk GButton title=\"33\"", s);
            Assert.Contains("btn_Equiped GButton title=\"装备\"", s);
            // Equipping swaps indices: "old" takes slot 0 and the previously equipped w0 drops to
            // -1.
            s = TestGame.Play("tap ArsenalWin/btn_Equiped\nwait 0.5\nscreen");
            Assert.Contains("btn_Equiped GButton title=\"已装备\"", s);
            Assert.Equal(0, Weapon("old").index);
            Assert.Equal(-1, Weapon("w0").index);
            // The main bubble turns to the repair icon because the newly equipped weapon sits at
            // 10 of 100 durability.
            Assert.Contains("roleState GButton icon=ui://Main/sprite_repair", s);
        });
    }

    [Fact]
    public void RepairSpendsMaterialsRestoresDurabilityAndIsRefusedWhenFullOrUsedUp()
    {
        TestGame.Isolated(() =>
        {
            TestGame.Veteran();
            // Lowering durability below the maximum is what lets the repair window open at all.
            Weapon("w0").curDurability = 10;
            string s = TestGame.Play(ToMain + "tap MainWin/roleState\nwait 0.5\ntap ArsenalWin/btn_Repair\nwait 0.5\nscreen");
            Assert.Contains("txt_Nud GTextField text=\"10/100\"", s);
            // Three repairs remain of three.
            Assert.Contains("txt_Times GTextField text=\"3/3\"", s);
            s = TestGame.Play("tap RepairWin/btn_Repair\nwait 0.5\nscreen");
            Assert.DoesNotContain("window RepairWin", s);
            Assert.Contains("btn_Nud GButton title=\"100/100\"", s);
            Assert.Equal(1, Weapon("w0").repairNum);
            // The Veteran stock of item 10004 is 50, so 45 means one repair costs 5. The shortfall
            // test agrees: 3 left means 2 short.
            Assert.Equal(45, ItemComponent.Instance.GetItemNumById(10004));
            // Durability is now full, so the repair is refused with a toast and no window opens.
            s = TestGame.Play("tap ArsenalWin/btn_Repair\nscreen");
            Assert.Contains("text=\"耐久已满，无需修理\"", s);
            Assert.DoesNotContain("window RepairWin", s);
            Weapon("w0").curDurability = 50;
            Weapon("w0").repairNum = 3;
            // Closes the arsenal with the mask and waits out the toast, then reopens it. repairNum
            // at 3 has reached the three-repair limit, which refuses the repair even though
            // durability is below the maximum.
            s = TestGame.Play("tap ArsenalWin/btn_Mask\nwait 2.5\ntap MainWin/roleState\nwait 0.5\ntap ArsenalWin/btn_Repair\nscreen");
            Assert.Contains("text=\"修理次数已用完\"", s);
            Assert.DoesNotContain("window RepairWin", s);
        });
    }

    [Fact]
    public void RepairWithTooFewMaterialsNamesTheShortfallAndSpendsNothing()
    {
        TestGame.Isolated(() =>
        {
            TestGame.Veteran();
            Weapon("w0").curDurability = 10;
            // 50 − 47 leaves 3 of the 5 needed, so the message names a shortfall of 2. The asserts
            // after it prove nothing was spent and the repair count did not move.
            ItemComponent.Instance.SubItem(10004, 47);
            string s = TestGame.Play(ToMain + "tap MainWin/roleState\nwait 0.5\ntap ArsenalWin/btn_Repair\nwait 0.5\ntap RepairWin/btn_Repair\nscreen");
            Assert.Contains("text=\"铁矿石不足，还差2个\"", s);
            Assert.Contains("window RepairWin", s);
            Assert.Equal(3, ItemComponent.Instance.GetItemNumById(10004));
            Assert.Equal(10, Weapon("w0").curDurability);
            Assert.Equal(0, Weapon("w0").repairNum);
        });
    }

    [Fact]
    public void SmeltingAWeaponRemovesItAndGivesItsMaterialsBack()
    {
        TestGame.Isolated(() =>
        {
            TestGame.Veteran();
            string s = TestGame.Play(ToMain + "tap MainWin/roleState\nwait 0.5\ntap ArsenalWin/btn_Smelt\nwait 0.5\nscreen");
            Assert.Contains("window SmeltWin", s);
            Assert.Contains("txt_Name GTextField text=\"铁剑\"", s);
            s = TestGame.Play("tap SmeltWin/btn_Smelt\nwait 0.5\nscreen");
            Assert.DoesNotContain("window SmeltWin", s);
            Assert.DoesNotContain("window ArsenalWin", s);
            Assert.Null(Weapon("w0"));
            // Smelting returns 10 of item 10004: 50 + 10 = 60.
            Assert.Equal(60, ItemComponent.Instance.GetItemNumById(10004));
            // With no weapon left equipped, the bubble shows the sword icon, and tapping it opens
            // weapon selection instead of the arsenal.
            Assert.Contains("roleState GButton icon=ui://Main/sprite_sword", s);
            Assert.Contains("window WeaponSelectWin", TestGame.Play("tap MainWin/roleState\nwait 0.5\nscreen"));
        });
    }

    [Fact]
    public void ForgingAMoldWeaponEndsInTheArsenalWithItsSnapshot()
    {
        TestGame.Isolated(() =>
        {
            TestGame.Veteran();
            string s = TestGame.Play(ToMain + "tap MainWin/roleState\nwait 0.5\ntap ArsenalWin/btn_Forge\nwait 0.5\nscreen");
            Assert.Contains("[0] moldItem MoldItem", s);
            Assert.Contains("txt_Name GTextField text=\"铁剑\"", s);
            // Picking ore row 0 shows its cost of 10 and no ad offer, because the stock covers it.
            s = TestGame.Play("tap WeaponSelectWin/list_Mold/0\nwait 0.5\ntap WeaponSmeltingWin/cailiaoList/list_Cailiao/0\nwait 0.3\nscreen");
            Assert.Contains("txt_NeenedNum GTextField text=\"X10\"", s);
            Assert.DoesNotContain("txt_AdToAdd", s);
            s = TestGame.Play("tap MaterialSureWin/btn_UseMaterial\nwait 0.3\nscreen");
            // Once the ore is accepted, controller c1 moves to 2, the loader shows the chosen ore,
            // and 10 is spent: 50 − 10 = 40.
            Assert.Contains("window WeaponSmeltingWin c1=2", s);
            Assert.Contains("n0 GLoader url=ui://Resources/item_10004", s);
            Assert.Equal(40, ItemComponent.Instance.GetItemNumById(10004));
            // The 5.8 s wait places the first pull inside the good heat window, and Pour then
            // scores Good, so step1 reads exactly 1.
            s = TestGame.Play("wait 5.8\n" + Pour + "screen");
            Assert.Contains("window WeaponAssembleWin", s);
            Assert.Equal(1f, CreateInfo().step1);
            // Parts are tapped out of list order: rows 0 and 2 first, then row 1 completes the
            // assembly and returns to the main window.
            s = TestGame.Play("tap WeaponAssembleWin/list_Parts/0\ntap WeaponAssembleWin/list_Parts/2\nscreen");
            Assert.Contains("[1] partItemTop PartItem state=1\n        txt_Name GTextField text=\"柄帽\"", s);
            s = TestGame.Play("tap WeaponAssembleWin/list_Parts/1\nwait 1\nscreen");
            Assert.Contains("window MainWin", s);
            // The Veteran save already holds three weapons, so the new one lands at position 3.
            WeaponInfo made = WeaponComponent.Instance.WeaponInfos[3];
            Assert.Equal(30001, made.templateId);
            Assert.Equal(12, made.atk);
            Assert.Equal(72, made.maxDurability);
            // The forged weapon's snapshot image is saved in persistentDataPath under its id.
            Assert.True(File.Exists(Path.Combine(UnityEngine.Application.persistentDataPath, made.id + ".png")));
            s = TestGame.Play("tap MainWin/roleState\nwait 0.5\ntap ArsenalWin/list_WeaponBtns/1\nscreen");
            Assert.Contains("btn_Atk GButton title=\"12\"", s);
            Assert.Contains("btn_Nud GButton title=\"72/72\"", s);
        });
    }

    [Fact]
    public void ForgeIsRefusedAtSixWeaponsOfAType()
    {
        TestGame.Isolated(() =>
        {
            TestGame.Veteran();
            // Five more weapons of template 30001 on top of the Veteran ones reach the per-type
            // cap, so forging is refused before weapon selection opens.
            for (int i = 0; i < 5; i++)
                WeaponComponent.Instance.AddWeapon(new WeaponInfo { id = "s" + i, templateId = 30001, index = -1, atk = 1, curDurability = 1, maxDurability = 1 });
            string s = TestGame.Play(ToMain + "tap MainWin/roleState\nwait 0.5\ntap ArsenalWin/btn_Forge\nwait 0.5\nscreen");
            Assert.Contains("text=\"同类武器最多拥有六把\"", s);
            Assert.DoesNotContain("window WeaponSelectWin", s);
        });
    }

    [Fact]
    public void ALockedOreNamesTheMissionThatUnlocksIt()
    {
        TestGame.Isolated(() =>
        {
            TestGame.Veteran();
            // Only logs in. StartForge opens the forge directly, without the horn or the arsenal.
            TestGame.Play("tap LoginWin/btn_Login\nwait 3");
            // Ore row 3 is still locked, so tapping it shows a toast naming the unlocking mission
            // and never opens the confirm window.
            string s = StartForge(30001, 3) + TestGame.Play("screen");
            Assert.Contains("text=\"到达1-4后解锁\"", s);
            Assert.DoesNotContain("window MaterialSureWin", s);
        });
    }

    [Fact]
    public void GivingUpMidPourGoesToMainForGoodAndTheNextForgeShowsItsOre()
    {
        TestGame.Isolated(() =>
        {
            TestGame.Veteran();
            // Adds 10 of item 10005 so the later StartForge on row 1 is not stopped by a
            // shortfall.
            ItemComponent.Instance.AddItem(10005, 10);
            // Heats in the good window, starts pouring with three pulls, then closes the window
            // mid-pour, which asks for confirmation.
            string s = TestGame.Play(ToMain + "tap MainWin/roleState\nwait 0.5\ntap ArsenalWin/btn_Forge\nwait 0.5\ntap WeaponSelectWin/list_Mold/0\nwait 0.5\n"
                + "tap WeaponSmeltingWin/cailiaoList/list_Cailiao/0\nwait 0.3\ntap MaterialSureWin/btn_UseMaterial\nwait 6.1\n"
                + "drag WeaponSmeltingWin/btn_Lalian 400\nwait 0.3\ndrag WeaponSmeltingWin/btn_Lalian 400\nwait 0.3\ndrag WeaponSmeltingWin/btn_Lalian 400\ntap WeaponSmeltingWin/btn_Close\nscreen");
            Assert.Contains("txt_Msg GTextField text=\"确定放弃本次打造吗？\"", s);
            // The 10 s wait after confirming shows that the assembly window never appears late.
            s = TestGame.Play("tap PopUpWin/btn_Sure\nwait 10\nscreen");
            Assert.Contains("window MainWin", s);
            Assert.DoesNotContain("WeaponAssembleWin", s);
            // Still the three Veteran weapons: an abandoned forge adds nothing.
            Assert.Equal(3, WeaponComponent.Instance.WeaponInfos.Count);
            s = StartForge(30001, 1) + TestGame.Play("screen");
            // The next forge shows the newly picked ore 10005, not the ore of the abandoned one.
            Assert.Contains("n0 GLoader url=ui://Resources/item_10005", s);
        });
    }

    [Fact]
    public void BlueprintsLockedSay2044AndAnUnlockedOneIsBuiltOnceItsShortfallIsWatchedFor()
    {
        TestGame.Isolated(() =>
        {
            TestGame.Veteran();
            string open = "tap MainWin/roleState\nwait 0.5\ntap ArsenalWin/btn_Forge\nwait 0.5\n";
            // A locked blueprint row shows controller state 1 and a not-obtained toast.
            string s = TestGame.Play(ToMain + open + "tap WeaponSelectWin/list_BluePrint/0\nscreen");
            Assert.Contains("[0] blueprintItem BluePrintItem c1=1", s);
            Assert.Contains("text=\"尚未获得该图纸\"", s);
            // Unlocks blueprint 30040 and gives 4 of its 10 ore, so the ore reads 4/10 and the
            // part reads 0/1.
            WeaponComponent.Instance.UnlockWeapon(30040);
            ItemComponent.Instance.AddItem(10005, 4);
            s = TestGame.Play("tap WeaponSelectWin/btn_Close\nwait 2.5\n" + open + "tap WeaponSelectWin/list_BluePrint/0\nscreen");
            Assert.Contains("txt_Name GTextField text=\"金刃剑\"", s);
            Assert.Contains("title GTextField text=\"14-21\"", s);
            Assert.Contains("title GTextField text=\"67-100\"", s);
            Assert.Contains("txt_hanNum GTextField text=\"4/10\"", s);
            Assert.Contains("txt_hanNum GTextField text=\"0/1\"", s);
            s = TestGame.Play("tap WeaponSelectWin/btnBuild\nscreen");
            // The first build lists both missing materials in one popup.
            Assert.Contains("txt_Msg GTextField text=\"缺少材料：,铜矿石,秘银护手\"", s);
            s = TestGame.Play("tap PopUpWin/btn_Sure\ntap WeaponSelectWin/btnBuild\nscreen");
            // After confirming, a second build offers an ad for the ore, with 6 = 10 − 4 as the
            // amount.
            Assert.Contains("txt_Msg GTextField text=\"观看广告获得铜矿石\"", s);
            Assert.Contains("txt_Num GTextField text=\"6\"", s);
            // The ad and the obtain tap bring item 10005 to exactly 10, after which the offer
            // moves on to the missing part.
            s = TestGame.Play("tap ADPopWin/btn_Affirm\nwait 3\ntap WeaponSelectWin/n61/btn_Obtain\nscreen");
            Assert.Equal(10, ItemComponent.Instance.GetItemNumById(10005));
            Assert.Contains("txt_hanNum GTextField text=\"10/10\"", s);
            Assert.Contains("txt_Msg GTextField text=\"观看广告获得秘银护手\"", s);
            s = TestGame.Play("tap ADPopWin/btn_Affirm\nwait 3\ntap WeaponSelectWin/btnBuild\nwait 0.5\nscreen");
            // The part's ad credits one item 10021, so the build goes ahead.
            Assert.Equal(1, ItemComponent.Instance.GetItemNumById(10021));
            // The blueprint opens the smelting window with ore row 0 grayed and untouchable, while
            // row 1 stays usable.
            Assert.Contains("window WeaponSmeltingWin c1=1", s);
            Assert.Contains("[0] materialItem MaterialCell grayed untouchable", s);
            Assert.Contains("[1] materialItem MaterialCell\n", s);
        });
    }

    [Fact]
    public void HandbookSays10012WithoutBlueprintsThenListsOwnedOnesFirstWithRangesAndMaterials()
    {
        TestGame.Isolated(() =>
        {
            TestGame.Veteran();
            // With no blueprint weapon owned, the handbook is refused with a toast and BookWin
            // never opens.
            string s = TestGame.Play("tap LoginWin/btn_Login\nwait 3\ntap MainWin/btn_Handbook\nscreen");
            Assert.Contains("text=\"还没有打造过图纸武器，先去打造吧\"", s);
            Assert.DoesNotContain("window BookWin", s);
            // Owning one weapon of template 30046 is enough to open the handbook.
            WeaponComponent.Instance.AddWeapon(new WeaponInfo { id = "b", templateId = 30046, index = -1, atk = 1, curDurability = 1, maxDurability = 1 });
            s = TestGame.Play("wait 2.5\ntap MainWin/btn_Handbook\nscreen");
            // Type tab 1 is preselected. The owned blueprint is listed first with state 0, and the
            // unowned one follows with state 1.
            Assert.Contains("[1] bookTypeBtn GButton selected", s);
            Assert.Contains("[0] bookWeaponBtn GButton title=\"火焰弓\" selected state=0", s);
            Assert.Contains("[1] bookWeaponBtn GButton title=\"金羽弓\" state=1", s);
            // The attack and durability ranges, and the two material cells, belong to the selected
            // owned blueprint.
            Assert.Contains("btn_Atk GButton title=\"13~20\"", s);
            Assert.Contains("btn_Nud GButton title=\"56~84\"", s);
            Assert.Contains("[0] bookMaterial GComponent\n      n0 GLoader url=ui://Resources/item_10005\n      n1 GTextField text=\"10\"", s);
            Assert.Contains("[1] bookMaterial GComponent\n      n0 GLoader url=ui://Resources/item_10022\n      n1 GTextField text=\"1\"", s);
            // Tapping the unowned blueprint shows a toast and leaves the owned weapon's name
            // displayed.
            s = TestGame.Play("tap BookWin/list_WeaponBtns/1\nscreen");
            Assert.Contains("text=\"尚未获得该图纸\"", s);
            Assert.Contains("txt_WeaponName GTextField text=\"火焰弓\"", s);
            // Type tab 3 has no blueprints, so a toast appears and the selection stays on tab 1.
            s = TestGame.Play("wait 2.5\ntap BookWin/list_TypeBtns/3\nscreen");
            Assert.Contains("text=\"该类型暂无图纸\"", s);
            Assert.Contains("[1] bookTypeBtn GButton selected", s);
            TestGame.Play("tap BookWin/btn_Close");
            // After the handbook closes, the config model still lists its two materials.
            Assert.Equal(2, WeaponsConfMgr.Instance.GetModel(30046).Materials.Count);
        });
    }

    [Fact]
    public void HeatScoresFromWhereTheDialStandsWhenThePourBegins()
    {
        TestGame.Isolated(() =>
        {
            TestGame.Veteran();
            TestGame.Play("tap LoginWin/btn_Login\nwait 3");
            // Iron ore: good from 5 s to 6.5 s of the 10 s turn, bad to 7.5 s, then worst; a full turn scores 0.
            float[] waits = { 6.1f, 7f, 8f, 10.5f };
            ThermalType[] types = { ThermalType.Good, ThermalType.Bad, ThermalType.Worst, ThermalType.Worst };
            float[] steps = { 1f, 0.3f, 0.2f, 0f };
            for (int i = 0; i < waits.Length; i++)
            {
                // Every round starts a fresh forge, so each score comes from its own dial
                // position.
                StartForge(30001, 0);
                TestGame.Play("wait " + waits[i] + "\ndrag WeaponSmeltingWin/btn_Lalian 10");
                Assert.Equal(types[i], CreateInfo().thermalType);
                Assert.Equal(steps[i], CreateInfo().step1, 0.02f);
            }
        });
    }

    [Fact]
    public void HoldingHastenSpeedsTheDialAndReleasingSlowsItBack()
    {
        TestGame.Isolated(() =>
        {
            TestGame.Veteran();
            TestGame.Play("tap LoginWin/btn_Login\nwait 3");
            StartForge(30001, 0);
            // The dial is child n53 inside luziCap, and its rotation is read straight from the
            // object.
            GObject dial = Pane("WeaponSmeltingWin").GetChild("luziCap").asCom.GetChild("n53");
            float r0 = dial.rotation;
            TestGame.Play("press WeaponSmeltingWin/btn_Hasten\nwait 1");
            float r1 = dial.rotation;
            // Held for 1 s, the dial turns more than 60 degrees.
            Assert.True(r1 - r0 > 60, "hastened " + (r1 - r0));
            TestGame.Play("release WeaponSmeltingWin/btn_Hasten\nwait 1.5");
            float r2 = dial.rotation;
            TestGame.Play("wait 1");
            // After release and a 1.5 s slow-down, one more second turns the dial 36 degrees,
            // within 2. That matches 360 degrees over the 10 s turn.
            Assert.Equal(36f, dial.rotation - r2, 2f);

            // Held until the dial has turned, the button's release (FairyGUI hands the touch end to
            // the button that took the touch) changes nothing.
            TextWriter stderr = System.Console.Error;
            StringWriter log = new StringWriter();
            // Standard error is captured so that any error logged while the touch ends can be
            // detected. The finally block restores it even if Play throws.
            System.Console.SetError(log);
            try
            {
                TestGame.Play("press WeaponSmeltingWin/btn_Hasten\nwait 8");
                // Ends the touch on the button directly after the dial has kept turning for 8 s.
                Stage.inst.Touch(Pane("WeaponSmeltingWin").GetChild("btn_Hasten"), false);
                TestGame.Play("wait 2");
            }
            finally
            {
                System.Console.SetError(stderr);
            }
            Assert.DoesNotContain("Error", log.ToString());
        });
    }

    [Fact]
    public void PourScoresByItsPeakFlowAndAveragesWithTheHeat()
    {
        TestGame.Isolated(() =>
        {
            TestGame.Veteran();
            TestGame.Play("tap LoginWin/btn_Login\nwait 3");
            // Good flow up to 1.6 (or six splashing ticks at most), bad below 1.75; a gentle pull, a
            // pull of 84% held, a full pull.
            string[] pours = { Pour, "drag WeaponSmeltingWin/btn_Lalian 336 0.5\ndrag WeaponSmeltingWin/btn_Lalian 400 5\nwait 2",
                "drag WeaponSmeltingWin/btn_Lalian 400 5\nwait 2" };
            IronSpeedType[] types = { IronSpeedType.Good, IronSpeedType.Bad, IronSpeedType.Worst };
            for (int i = 0; i < pours.Length; i++)
            {
                StartForge(30001, 0);
                Assert.Contains("window WeaponAssembleWin", TestGame.Play("wait 6.1\n" + pours[i] + "\nscreen"));
                // peakIronSpeed is private, so reflection reads the highest flow reached during
                // the pour.
                float peak = (float)typeof(WeaponSmeltingWin).GetField("peakIronSpeed", BindingFlags.NonPublic | BindingFlags.Instance)
                    .GetValue(WindowManager.Instance.GetWindow("WeaponSmeltingWin"));
                Assert.Equal(types[i], CreateInfo().ironSpeedType);
                // A Good pour keeps step1 at 1. Otherwise the heat score 1 is averaged with the
                // pour score 1 − (peak − 1.6)/peak. For example, a peak of 2 gives 1 − 0.4/2 =
                // 0.8, and (1 + 0.8)/2 = 0.9.
                Assert.Equal(i == 0 ? 1f : (2 - (peak - 1.6f) / peak) / 2, CreateInfo().step1, 0.0001f);
            }
        });
    }

    [Fact]
    public void AShortOreOffersTheAdPageAndAWatchedAdHeatsWithoutIt()
    {
        TestGame.Isolated(() =>
        {
            TestGame.Veteran();
            TestGame.Play("tap LoginWin/btn_Login\nwait 3");
            // The Veteran save has none of ore row 1, so confirming shows a shortfall of 10 and an
            // ad offer for the same 10.
            string s = StartForge(30001, 1) + TestGame.Play("screen");
            Assert.Contains("window MaterialSureWin c1=1", s);
            Assert.Contains("txt_Tip GTextField text=\"铜矿石不足，还差10个\"", s);
            Assert.Contains("txt_AdToAdd GTextField text=\"观看广告获得10个铜矿石\"", s);
            // Closing the confirm window returns to the ore choice, with c1 at 1.
            s = TestGame.Play("tap MaterialSureWin/btnClose1\nscreen");
            Assert.Contains("window WeaponSmeltingWin c1=1", s);
            // Watching the ad starts heating (c1 = 2) with ore 10005 recorded in createInfo while
            // the stock stays at 0. The ad stands in for the ore instead of crediting it.
            s = TestGame.Play("tap WeaponSmeltingWin/cailiaoList/list_Cailiao/1\ntap MaterialSureWin/btn_UseMaterial\ntap MaterialSureWin/btn_CanWatch\nwait 3\nscreen");
            Assert.Contains("window WeaponSmeltingWin c1=2", s);
            Assert.DoesNotContain("window MaterialSureWin", s);
            Assert.Equal(10005, CreateInfo().itemId);
            Assert.Equal(0, ItemComponent.Instance.GetItemNumById(10005));
        });
    }

    [Fact]
    public void ABlueprintIsForgedFromItsOreWithinItsHandbookRangeAndSpendsItsPart()
    {
        TestGame.Isolated(() =>
        {
            TestGame.Veteran();
            // Gives 12 of the blueprint's ore and 2 of its part, so the later counts show exactly
            // what the forge spent.
            ItemComponent.Instance.AddItem(10005, 12);
            ItemComponent.Instance.AddItem(10021, 2);
            TestGame.Play("tap LoginWin/btn_Login\nwait 3");
            StartForge(30040, 1);
            // A full turn scores 0 and a full pull under 1: f = 0.8 + 0.4 x step1 (factors 27, 28) times ore bonus 12/70.
            TestGame.Play("wait 10.5\ndrag WeaponSmeltingWin/btn_Lalian 400 5\nwait 2\ntap WeaponAssembleWin/list_Parts/0\ntap WeaponAssembleWin/list_Parts/1\n"
                + "tap WeaponAssembleWin/list_Parts/2\ntap WeaponAssembleWin/list_Parts/3\nwait 1");
            WeaponInfo made = WeaponComponent.Instance.WeaponInfos[3];
            float f = 0.8f + 0.4f * CreateInfo().step1;
            Assert.True(CreateInfo().step1 < 0.5f);
            // f ranges from 0.8 (step1 = 0) to 1.2 (step1 = 1). Attack therefore lies between 1.5
            // × 12 × 0.8 = 14.4 and 21.6, which truncate to 14 and 21. Durability lies between 1.2
            // × 70 × 0.8 = 67.2 and 100.8, which truncate to 67 and 100. These are the handbook
            // ranges.
            Assert.Equal((int)(1.5f * 12 * f), made.atk);
            Assert.Equal((int)(1.2f * 70 * f), made.maxDurability);
            WeaponComponent.Instance.GetBluePrintProDes(30040, out string atkMin, out string atkMax, out string durMin, out string durMax);
            Assert.Equal(new[] { "14", "21", "67", "100" }, new[] { atkMin, atkMax, durMin, durMax });
            Assert.InRange(made.atk, 14, 21);
            Assert.InRange(made.maxDurability, 67, 100);
            // 10 ore spent (12 − 10 = 2) and one part spent (2 − 1 = 1).
            Assert.Equal(2, ItemComponent.Instance.GetItemNumById(10005));
            Assert.Equal(1, ItemComponent.Instance.GetItemNumById(10021));
            // Owning the forged weapon adds its blueprint to the booked list.
            Assert.Equal(new List<int> { 30040 }, WeaponComponent.Instance.BookIDsExist());
        });
    }

    [Fact]
    public void SmeltingABlueprintWeaponReturnsItsOreAndEachPart()
    {
        TestGame.Isolated(() =>
        {
            TestGame.Veteran();
            WeaponInfo pike = new WeaponInfo { id = "p", templateId = 30052, index = -1, atk = 1, curDurability = 1, maxDurability = 1 };
            WeaponComponent.Instance.AddWeapon(pike);
            TestGame.Play("tap LoginWin/btn_Login\nwait 3");
            // Opens the smelt window directly on a blueprint weapon, without the arsenal.
            WindowManager.Instance.ShowWind("SmeltWin", pike, 3);
            string s = TestGame.Play("screen\ntap SmeltWin/btn_Smelt");
            Assert.Contains("[2] mainWard", s);
            Assert.Null(Weapon("p"));
            // Smelting returns 10 of the ore and one of each of the two parts.
            Assert.Equal(10, ItemComponent.Instance.GetItemNumById(10006));
            Assert.Equal(1, ItemComponent.Instance.GetItemNumById(10021));
            Assert.Equal(1, ItemComponent.Instance.GetItemNumById(10022));
        });
    }

    [Fact]
    public void WeaponComponentBooksABlueprintOnceAndDeletesAWeaponWithItsSnapshot()
    {
        // The same folder goes to both Isolated runs, so the second run loads what the first one
        // saved.
        string dir = TestGame.NewDataDir();
        TestGame.Isolated(() =>
        {
            WeaponComponent wc = WeaponComponent.Instance;
            wc.AddWeapon(new WeaponInfo { id = "m", templateId = 30001, index = 0 });
            wc.AddWeapon(new WeaponInfo { id = "a", templateId = 30046, index = -1 });
            wc.AddWeapon(new WeaponInfo { id = "b", templateId = 30046, index = 1 });
            // Clearing the returned list does not change the next call. Two weapons of template
            // 30046 still book that blueprint only once.
            wc.BookIDsExist().Clear();
            Assert.Equal(new List<int> { 30046 }, wc.BookIDsExist());
            // Both 30046 weapons count as bows, whatever their index.
            Assert.Equal(2, wc.GetCompletedWeaponByWeaponType(WeaponType.Bow).Count);
            // An empty snapshot file is written so that its deletion alongside the weapon can be
            // checked.
            File.WriteAllBytes(Path.Combine(UnityEngine.Application.persistentDataPath, "a.png"), new byte[0]);
            wc.DeleteWeaponById("a", 2);
            Assert.False(File.Exists(Path.Combine(UnityEngine.Application.persistentDataPath, "a.png")));
            // ChangeWeapon replaces the stored weapon that has the same id, and this change is
            // what the second run reads back.
            wc.ChangeWeapon(new WeaponInfo { id = "b", templateId = 30046, index = -1, atk = 9 });
        }, dir);
        TestGame.Isolated(() =>
        {
            List<WeaponInfo> infos = WeaponComponent.Instance.WeaponInfos;
            // After the reload, "a" is gone and the others keep their order, with "b" carrying the
            // changed attack and index.
            Assert.Equal(new[] { "m", "b" }, infos.ConvertAll(w => w.id));
            Assert.Equal(9, infos[1].atk);
            Assert.Equal(-1, infos[1].index);
            Assert.Equal(new List<int> { 30046 }, WeaponComponent.Instance.BookIDsExist());
        }, dir);
    }
}
