using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The owner's skills (a hero's weapon skill, or the car skills) and their cooldowns, timed on the
/// actor tick in ms.
/// </summary>
public class SkillComponent : BaseDataComponent
{
    private List<int> skills;
    private Dictionary<int, float> cdEnd = new Dictionary<int, float>();
    private float now;

    /// <summary>
    /// data[0] is the List of skill ids.
    /// </summary>
    public override void Init(ActorBase ow, params object[] data)
    {
        base.Init(ow, data);
        skills = data[0] as List<int>;
        now = Time.time * 1000;
    }

    public override void Update(float tick)
    {
        base.Update(tick);
        now = tick;
    }

    /// <summary>
    /// Fires the first skill that is off cooldown at target; false means none fired.
    /// </summary>
    public bool PlaySkill(ActorBase target)
    {
        for (int i = 0; i < skills.Count; i++)
        {
            SkillConf conf = Singleton<SkillConfMgr>.Instance.GetModel(skills[i]);
            if (conf != null && GetCdById(conf.id) <= 0)
            {
                Cast(conf, target);
                if (!string.IsNullOrEmpty(conf.effect))
                {
                    owner.effectComponent.PlayEffect(conf.effect, -1, false);
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A car skill whose buff is a boost (Add) goes to the living heroes, any other hits the living
    /// monsters (not the box); nothing to hit means it does not fire.
    /// </summary>
    public bool PlayCarSkillById(int id)
    {
        SkillConf conf = Singleton<SkillConfMgr>.Instance.GetModel(id);
        if (GetCdById(id) > 0)
        {
            return false;
        }
        BuffConf buff = Singleton<BuffConfMgr>.Instance.GetModel(conf.buffid);
        ActorType side = buff.effectID[0] == (int)SkillEffectType.Add ? ActorType.Hero : ActorType.Monster;
        List<ActorBase> targets = Singleton<ActorManager>.Instance.GetTargetsByType(side).FindAll(a => a.isAlive && !(a is BoxActor));
        if (targets.Count == 0)
        {
            return false;
        }
        for (int i = 0; i < targets.Count; i++)
        {
            Cast(conf, targets[i]);
        }
        owner.effectComponent.PlayCarSkill(id);
        return true;
    }

    /// <summary>
    /// One hit of the skill on target; its cooldown starts.
    /// </summary>
    private void Cast(SkillConf conf, ActorBase target)
    {
        bool doubleHurt;
        int dmg = FightHelper.SKillResult(new Skill(owner, target, conf), out doubleHurt);
        cdEnd[conf.id] = now + conf.coolDownTime;
        target.BeAttack(dmg, owner, doubleHurt);
    }

    /// <summary>
    /// Remaining cooldown in ms, 0 when ready.
    /// </summary>
    public int GetCdById(int id)
    {
        float end;
        return cdEnd.TryGetValue(id, out end) && end > now ? Mathf.CeilToInt(end - now) : 0;
    }

    public override void OnDie()
    {
        base.OnDie();
        cdEnd.Clear();
    }
}
