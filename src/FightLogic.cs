using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
using ZeroFramework;

/// <summary>
/// One battle in FightWin: the lineup heroes at `pos`, the mission's waves at `monsterEffect` (the
/// box with the last wave); the actors fight through their own loops, OnActorDie advances the
/// waves and ends in BattleEndWin.
/// </summary>
public class FightLogic
{
    private List<HeroFightData> heroDatas;
    private List<HeroActor> heroes = new List<HeroActor>();
    private List<ActorBase> wave = new List<ActorBase>();
    private MissionConf mission;
    private FightWin win;
    private GObject anchor;
    private int waveIndex;

    public FightLogic(List<HeroFightData> heroDatas)
    {
        this.heroDatas = heroDatas;
    }

    public void Start()
    {
        win = Singleton<WindowManager>.Instance.GetWindow("FightWin") as FightWin;
        anchor = win.contentPane.GetChild("monsterEffect");
        mission = Singleton<MissionComponent>.Instance.GetMissionData();
        Vector2 pos = win.GetPos();
        for (int i = 0; i < heroDatas.Count; i++)
        {
            HeroActor hero = ActorManager.Instance.CreateActor(heroDatas[i].heroId, ActorType.Hero, heroDatas[i].weapon) as HeroActor;
            // Heroes stand in a staggered line leftwards from pos, the first one in front.
            hero.SetPosition(win.contentPane, new Vector2(pos.x - i * 110, pos.y + i % 2 * 60), win.contentPane.GetChildIndex(anchor));
            hero.SetFirstDelay(0.5f + i * 0.2f);
            hero.SetAtkInterval(1f);
            hero.StartAtk();
            heroes.Add(hero);
        }
        win.UpdateActor(heroes, mission.monster.Count);
        EventManager.Instance.AddGameWorldListener(EventName.OnActorDie, OnActorDie);
        StartWave();
    }

    private void StartWave()
    {
        List<int> ids = mission.monster[waveIndex];
        wave.Clear();
        for (int i = 0; i < ids.Count; i++)
        {
            ActorBase monster = ActorManager.Instance.CreateActor(ids[i], ActorType.Monster) as ActorBase;
            monster.SetPosition(win.contentPane, new Vector2(anchor.x + i * 120, anchor.y + i % 2 * 60), win.contentPane.GetChildIndex(anchor));
            monster.SetFirstDelay(1f);
            monster.SetAtkInterval(1.5f);
            monster.StartAtk();
            wave.Add(monster);
        }
        // The box (template 999: one hit breaks it) comes last, so heroes reach it after the monsters.
        if (waveIndex == mission.monster.Count - 1)
        {
            ActorBase box = ActorManager.Instance.CreateActor(999, ActorType.Box) as ActorBase;
            box.SetPosition(win.contentPane, new Vector2(anchor.x + ids.Count * 120, anchor.y - box.Height), win.contentPane.GetChildIndex(anchor));
            wave.Add(box);
        }
        EventManager.Instance.DispatchEvent(EventName.OnBatchChanged, waveIndex);
    }

    private void OnActorDie(object[] data)
    {
        ActorBase actor = data[0] as ActorBase;
        if (actor is HeroActor)
        {
            if (heroes.TrueForAll(h => !h.isAlive))
            {
                End(false);
            }
            return;
        }
        if (!wave.Contains(actor))
        {
            return;
        }
        if (actor is MonsterActor)
        {
            Drop(actor);
        }
        if (!wave.TrueForAll(a => !a.isAlive))
        {
            return;
        }
        waveIndex++;
        if (waveIndex < mission.monster.Count)
        {
            win.MoveScene(StartWave);
        }
        else
        {
            End(true);
        }
    }

    /// <summary>
    /// The monster's drop is added to the items and its icon flies to the car.
    /// </summary>
    private void Drop(ActorBase monster)
    {
        ItemInfo item = FightHelper.DropResult(Singleton<MonsterConfMgr>.Instance.GetModel(monster.TemplateId).drop);
        Singleton<ItemComponent>.Instance.AddItem(item.id, item.num);
        GLoader loader = new GLoader();
        UiUtils.SetGLoaderUrl(loader, Singleton<ItemConfMgr>.Instance.GetModel(item.id).icon);
        win.contentPane.AddChild(loader);
        loader.position = monster.Position;
        win.FlyItem(loader);
    }

    /// <summary>
    /// A car skill unlocked by the victory flies to the first locked skill.
    /// </summary>
    private void End(bool isVictory)
    {
        EventManager.Instance.RemoveGameWorldListener(EventName.OnActorDie, OnActorDie);
        WindowManager.Instance.ShowWind("BattleEndWin", isVictory, win.GetFirstLockedSkill());
    }
}
