/*
 * Creates every battle actor, gives it a rising roleId and keeps it in a dictionary keyed by that
 * id, so the per-frame Update, the type lookups and the battle cleanup all work over the same set.
 * CreateActor builds the subclass for the given ActorType, calls Create with the id, type and
 * param and then Init with the template id, and registers the result. ClearAllActor recovers each
 * model and empties the set. Both ClearAllActor and Init put the counter back to 0, so the next
 * actor gets id 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActorManager : Singleton<ActorManager>
{
    public override void Init()
    {
        base.Init();
        roleId = 0;
    }

    /// <summary>
    /// Last id handed out; ids stay unique only until the counter is reset.
    /// </summary>
    private int roleId;
    private Dictionary<int, Actor> actors = new Dictionary<int, Actor>();
    public Actor CreateActor(int templateId,ActorType type,object param = null)
    {
        roleId++;
        Actor actor = null;
        switch (type)
        {
            case ActorType.Hero:
                HeroActor heroActor = new HeroActor();
                heroActor.Create(roleId, type, param);
                heroActor.Init(templateId);
                actor = heroActor;
                break;
            case ActorType.Monster:
                MonsterActor monsterActor = new MonsterActor();
                monsterActor.Create(roleId, type, param);
                monsterActor.Init(templateId);
                actor = monsterActor;
                break;
            case ActorType.Player:
                PlayerActor playerActor = new PlayerActor();
                playerActor.Create(roleId, type, param);
                playerActor.Init(templateId);
                actor = playerActor;
                break;
            case ActorType.Box:
                BoxActor boxActor = new BoxActor();
                boxActor.Create(roleId, type, param);
                boxActor.Init(templateId);
                actor = boxActor;
                break;
            case ActorType.MainHero:
                MainHeroActor mainHero = new MainHeroActor();
                mainHero.Create(roleId, type, param);
                mainHero.Init(templateId);
                actor = mainHero;
                break;
            case ActorType.MainMonster:
                MainMonsterActor mainMonster = new MainMonsterActor();
                mainMonster.Create(roleId, type, param);
                mainMonster.Init(templateId);
                actor = mainMonster;
                break;
        }
        // Dictionary.Add throws on a key it already holds, so an id must not repeat while earlier
        // actors are still stored.
        actors.Add(roleId, actor);
        return actor;
    }

    public void Update(float tick)
    {
        // tick is the time in milliseconds that GamePlay passes each frame; every stored actor
        // gets the same value.
        foreach(var actor in actors.Values)
        {
            actor.Update(tick);
        }
    }
    //获取某种类型角色
    public ActorBase GetTargetByType(ActorType actorType)
    {
        // Returns the first living match in dictionary enumeration order, or null when no actor of
        // that type is alive.
        foreach(var item in actors)
        {
            var actor = item.Value as ActorBase;
            if (actor.type == actorType && actor.isAlive)
            {
                return actor;
            }
        }
        return null;
    }
    //同一类型的角色
    public List<ActorBase> GetTargetsByType(ActorType actorType)
    {
        List<ActorBase> list = new List<ActorBase>();
        // Unlike GetTargetByType, dead actors are included, so callers get every actor of the
        // type.
        foreach(var item in actors)
        {
            var actor = item.Value;
            if (actor.type == actorType)
            {
                if (list == null)
                {
                    list = new List<ActorBase>();
                }
                list.Add(actor as ActorBase);
            }
        }
        return list;
    }

    //清理战场
    public void ClearAllActor()
    {
        foreach(var item in actors.Values)
        {
            var actor = item as ActorBase;
            if (actor != null)
            {
                // Models are recovered before the dictionary is cleared, because afterwards the
                // manager no longer holds the actors.
                actor.RecoverModel();
            }
        }
        actors.Clear();
        roleId = 0;
    }


    
}
