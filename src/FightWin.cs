/*
 * Battle screen that holds the scrolling scene and the chariot skill bar. Each showing clears what
 * the last battle added and loads the chapter's three background pieces. It then creates the
 * player actor before filling the skill list, since every skill cell receives that actor. Other
 * code drives the screen through public calls: UpdateActor sizes the enemy status list, MoveScene
 * scrolls the backgrounds and then runs a callback, FlyItem and PlayBackShake add effects, and
 * GetFirstLockedSkill returns a point on the skill bar. The player actor exists only from OnShown
 * to OnHide, so DestorPlayer needs to run between them.
 */
using FairyGUI;
using UnityEngine;
using System.Collections.Generic;
using System;
using ZeroFramework;

public class FightWin : WindowBase
{
    private GList listPlayerWeaponStates;
    private GList listEnemyStates;
    private GList listChariotSkills;
    private GComponent fightMissionData;
    private GObject objCar;
    private GLoader objBack1;
    private GLoader objBack2;
    private GLoader objBack3;
    private Transition aniBackShake;
    private ChapterConf chapterConf;
    private PlayerActor playerActor;
    private List<HeroActor> heroActors;
    private List<int> carSkills;
    private GTextField mission;
    private GObject pos;
    private GObject maskPos;
    /// <summary>
    /// Children present when the panel is built; OnShown disposes any child not in this list.
    /// </summary>
    private List<GObject> sceneObjs;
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
            return "FightWin";
        }
    }

    protected override void CacheComponents(GComponent panel)
    {
        base.CacheComponents(panel);
        objCar = contentPane.GetChild("carIcon");
        fightMissionData = contentPane.GetChild("fightMissionData").asCom;
        listEnemyStates = fightMissionData.GetChild("list_EnemyStates").asList;
        listEnemyStates.itemRenderer = UpdateMonster;
        listChariotSkills = contentPane.GetChild("list_CharSkills").asList;
        listChariotSkills.itemRenderer = UpdateCarSkill;
        objBack1 = contentPane.GetChild("back_1").asLoader;
        objBack2 = contentPane.GetChild("back_2").asLoader;
        objBack3 = contentPane.GetChild("back_3").asLoader;
        objBack1.height = WindowManager.Instance.BackHight;
        objBack2.height = WindowManager.Instance.BackHight;
        objBack3.height = WindowManager.Instance.BackHight;
        aniBackShake = contentPane.GetTransition("backSnake");
        pos = contentPane.GetChild("pos");
        maskPos = contentPane.GetChild("maskPos");
        mission = fightMissionData.GetChild("txt_Mission").asTextField;
        sceneObjs = new List<GObject>(contentPane.GetChildren());
        // Chariot skill ids in bar order; list item i shows carSkills[i].
        carSkills = new List<int>() { 200091, 200092, 200093, 200094, 200095, 200096 };
    }

    protected override void AddListener()
    {
        base.AddListener();
        AddUIListener(EventName.UnlockCarSkillWhenVictory, UnlockCarSkill);
    }
    protected override void OnShown()
    {
        base.OnShown();
        mission.text = MissionComponent.Instance.CurMissionName();
        // The window is reused: what the last battle left (head bars, the box, its coins) goes.
        foreach (GObject obj in contentPane.GetChildren())
        {
            if (!sceneObjs.Contains(obj))
            {
                obj.Dispose();
            }
        }
        if (NewGuideCompontent.Instance.HasGuide(17))
        {
            NewGuideCompontent.Instance.AttchNomarlStep(0);
        }

        MaskComponent.Instance.DestroyMask();
        // Chapter data is read before LoadScene, which builds the background names from it.
        chapterConf = MissionComponent.Instance.GetChapterData(0);
        LoadScene();
        // The actor must exist before numItems is set, because UpdateCarSkill passes it to each
        // skill cell.
        playerActor = ActorManager.Instance.CreateActor(0, ActorType.Player) as PlayerActor;
        listChariotSkills.numItems = carSkills.Count;
        if (GuideComponent.Instance.CarSkillGuide())
        {
            MaskComponent.Instance.Mask(maskPos);
        }
        fightMissionData.fairyBatching = true;
    }

    public void UpdateActor(List<HeroActor> heros, int batchNum)
    {
        heroActors = heros;
        // Setting numItems renders batchNum enemy cells through UpdateMonster.
        listEnemyStates.numItems = batchNum;
    }

    private void UpdateHero(int index, GObject obj)
    {
        FightHeroCell heroCell = obj as FightHeroCell;
        heroCell.SetData(heroActors[index]);
    }


    private void UpdateMonster(int index,GObject obj)
    {
        FightMonsterCell monsterCell = obj as FightMonsterCell;
        // Each enemy cell gets its index and the list's current child count.
        monsterCell.SetData(index, listEnemyStates.numChildren);
    }

    private void UpdateCarSkill(int index,GObject obj)
    {
        CarSkillCell cell = obj as CarSkillCell;
        cell.SetData(carSkills[index], playerActor);
    }


    public Vector3 GetPos()
    {
        return pos.position;
    }

    /// <summary>
    /// Each background piece moves left by 1080 over one second, to -1080, 0 and 1080; the action
    /// runs only when the third tween ends.
    /// </summary>
    public void MoveScene(Action action)
    {
        GTweenerEx.MovePosX(objBack1, -1080, 1);
        GTweenerEx.MovePosX(objBack2, 0, 1);
        GTweenerEx.MovePosX(objBack3, 1080, 1, () =>
        {
            ChangeBack();
            action();
        });
    }

    /// <summary>
    /// The piece that left the screen jumps to 2160 and becomes objBack3, so the fields again sit
    /// at 0, 1080 and 2160 and the next MoveScene uses the same targets.
    /// </summary>
    private void ChangeBack()
    {
        objBack1.x = 2160;
        GLoader objBackTemp = objBack1;
        objBack1 = objBack2;
        objBack2 = objBack3;
        objBack3 = objBackTemp;
    }


    private void LoadScene()
    {
        string sceneSet = Singleton<MissionComponent>.Instance.GetMissionBgName();
        // Piece names are the chapter's scene name with the suffixes _1 to _3, loaded from the
        // mission's background set.
        UiUtils.SetGLoaderUrl(objBack1,chapterConf.scene + "_1", sceneSet);
        UiUtils.SetGLoaderUrl(objBack2, chapterConf.scene + "_2", sceneSet);
        UiUtils.SetGLoaderUrl(objBack3, chapterConf.scene + "_3", sceneSet);
    }

    public void FlyItem(GLoader item)
    {
        // Moves the item to the car icon over one second and disposes it on arrival.
        GTweenerEx.MovePos(item, objCar.position, 1,()=>item.Dispose());
    }

    /// <summary>
    /// Returns the icon position of the first skill for which IsCarSkillUnlocked is false, converted
    /// into contentPane space; returns (0,0) if none match.
    /// </summary>
    public Vector2 GetFirstLockedSkill()
    {
        Vector2 result = new Vector2();
        for (int i=0;i < carSkills.Count; i++)
        {
            if(!Singleton<PlayerDataComponent>.Instance.IsCarSkillUnlocked(carSkills[i]))
            {
                // The icon position is converted twice, from the cell into the list and then from
                // the list into contentPane; this relies on list child i showing carSkills[i].
                GObject iconObj = listChariotSkills.GetChildAt(i).asCom.GetChild("img_Icon");
                var iconPos = listChariotSkills.GetChildAt(i).TransformPoint(iconObj.position, listChariotSkills);
                iconPos = listChariotSkills.TransformPoint(iconPos, contentPane);
                result = new Vector2(iconPos.x, iconPos.y);
                break;
            }
        }
        return result;
    }
    private void UnlockCarSkill(params object[] datas)
    {
        // Reassigning numItems renders every skill cell again, so newly unlocked skills show.
        listChariotSkills.numItems = carSkills.Count;
    }

    public void PlayBackShake()
    {
        aniBackShake.Play();
    }

    protected override void OnHide()
    {
        base.OnHide();
        // Cleared so the next showing creates a new actor.
        playerActor = null;
    }

    public void DestorPlayer()
    {
        playerActor.skillComponent.OnDie();
    }
}
