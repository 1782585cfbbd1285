/*
 * Tracks one buff on an actor from a BuffConf. It counts hits until the configured taketime, then
 * scales damage, adds a shield, or applies a dot or a movement limit for the configured duration.
 * Times are in milliseconds: endTime and nextAttahTime are built from Time.time * 1000, the same
 * clock Update receives as tick. Add sets the owner and counters, TriggerHurt or TriggerEffect
 * counts hits and starts the effect, and Update deals dot damage and ends it. OnEnd marks the buff
 * as used up, after which neither trigger applies it again.
 */
using UnityEngine;

public class Buff
{
    private ActorBase owner;    //buff控制者
    private ActorBase user;     //buff的释放者
    private BuffConf buffConf;
    private float dotInterval;
    /// <summary>
    /// Dot ticks left to deal; each tick that reaches nextAttahTime uses one.
    /// </summary>
    private int dotTime;
    private float endTime;  //buff持续时间
    private float nextAttahTime;
    private int singleDot;  //dot 每次造成的伤害
    /// <summary>
    /// Hits counted so far; the effect fires on the hit whose count equals buffConf.taketime.
    /// </summary>
    private int activeTime;
    /// <summary>
    /// True while a started effect runs; Update does nothing otherwise.
    /// </summary>
    private bool isPlaying;

    private int effectId;   //特效ID
    
    /// <summary>
    /// Set by OnEnd; once true, TriggerHurt returns plain base attack and TriggerEffect does
    /// nothing.
    /// </summary>
    private bool  active;   //是否生效
    public void Add(ActorBase actor,BuffConf conf,ActorBase u)
    {
        active = false;
        owner = actor;
        user = u;
        buffConf = conf;
        activeTime = 0;
        dotTime = 0;
        nextAttahTime = 0f;
        // A taketime of 0 starts the timed buff at once; a positive taketime leaves it waiting for
        // hit number taketime.
        if (buffConf.taketime == 0)
        {
            isPlaying = true;
            endTime = buffConf.duration + Time.time * 1000; //毫秒为单位
        }
       
        
    }
    //角色当前buff更新（driid dot ）
    public void Update(float tick)
    {
        if (!isPlaying)
        {
            return;
        }
        // At most one tick per frame; since nextAttahTime advances by a fixed 1000 ms, a late
        // frame is caught up over the following frames.
        if (dotTime > 0 && nextAttahTime <= tick)
        {
            owner.DotAttck(singleDot);
            dotTime--;
            nextAttahTime += 1000f;
        }
        // Checked after the dot step, so a tick due in the same frame is dealt before the buff
        // ends.
        if (endTime < tick)
        {
            OnEnd();
        }
    }

    private void OnEnd()    //结束state 
    {
        // Only a dot or limit that this buff set, and that took hold, is lifted; another buff's
        // freeze or burn stays.
        SkillEffectType effectType = isPlaying ? (SkillEffectType)buffConf.effectID[0] : SkillEffectType.None;
        isPlaying = false;
        active = true;
        owner.effectComponent.Remove(effectId);
        if (effectType == SkillEffectType.Limit)
            owner.LimitType = LimitType.None;
        if (effectType == SkillEffectType.Dot)
            owner.DotType = DotType.None;
    }
    public void OnRemove()
    {
        // endTime is 0 for a buff that never started; it is marked used up too.
        if (isPlaying || endTime == 0)
        {
            OnEnd();
        }
    }

   // 触发伤害
    public int TriggerHurt(ActorBase target, out bool doubleHurt)
    {
        doubleHurt = false;
        activeTime++;
        int damage = owner.baseAtk;
        // Plain base attack is returned once the buff is used up, or for every hit except the
        // taketime-th when taketime is positive; with taketime 0 every hit passes until the buff
        // ends.
        if (active || (buffConf.taketime > 0 && activeTime != buffConf.taketime))
        {
            return damage; 
        }
        if (EffectCondition(target))    //判断是否生效
        {
            // A Player owner uses the mean attack of all Hero actors instead of its own.
            if (owner.type == ActorType.Player)
            {
                damage = FightHelper.GetCurMeanAtk();
            }
            // secondsDamage is a percentage bonus: base 200 with secondsDamage 50 gives floor(200
            // * 1.5) = 300, and a value of 100 or more also sets doubleHurt.
            damage = Mathf.FloorToInt(damage * (1 + buffConf.secondsDamage * 0.01f));
            doubleHurt = buffConf.secondsDamage >= 100;
        }
        // A hit-triggered buff that has not started a timed effect is spent by this single hit.
        if (buffConf.taketime > 0 && endTime == 0)
        {
            OnEnd();
        }
        return damage;
    }

    //当玩家连续造成伤害是破坏到敌人核心模块
    public int TriggerCarHurt(out bool doubleHurt)
    {
        doubleHurt = false;
        // Ignores owner and hit count: on every call the mean Hero attack is scaled by
        // secondsDamage, e.g. mean 80 with secondsDamage 25 gives floor(80 * 1.25) = 100.
        int damage = Mathf.FloorToInt(FightHelper.GetCurMeanAtk() * (1 + buffConf.secondsDamage * 0.01f));
        doubleHurt = buffConf.secondsDamage >= 100;
        return damage;
    }

    //进攻主角色触发异常
    public void TriggerEffect(ActorBase u)
    {
        // Only hits from the actor that applied the buff count toward taketime.
        if (u.roleId != user.roleId)
        {
            return;
        }
        activeTime++;
        if (!active && activeTime == buffConf.taketime)
        {
            if (EffectCondition(owner))
            {
                SkillEffectType skillEffectType = (SkillEffectType)buffConf.effectID[0];
                if (skillEffectType != SkillEffectType.None)
                {
                    int subId = buffConf.effectID[1];
                    switch (skillEffectType)
                    {
                        case SkillEffectType.Add:
                            if (subId == 1)  //1-护盾加强
                            {
                                // Shield amount, e.g. mean Hero attack 60 with secondsDamage 50
                                // gives floor(1.5 * 60) = 90.
                                owner.AddBaseNdurance(Mathf.FloorToInt((1+buffConf.secondsDamage*0.01f)*FightHelper.GetCurMeanAtk()));
                                owner.effectComponent.PlayEffect("Skill_AddNud", 0);
                            }
                            // isPlaying is still false here, so OnEnd lifts no dot or limit and
                            // only marks the buff used up.
                            OnEnd();
                            return;
                        case SkillEffectType.Dot:
                            owner.DotType = (DotType)subId;
                            switch (owner.DotType)
                            {
                                case DotType.Burn:
                                    effectId = owner.effectComponent.PlayEffect("Skill_Fire2", 0,true);
                                   break;
                                case DotType.Poison:
                                    effectId = owner.effectComponent.PlayEffect("Skill_Poison", owner.Height + 100,true);
                                    break;
                            }
                            // Whole seconds: duration 3000 and damage 90 give 3 ticks of 30, the
                            // first one second after this hit.
                            dotTime = buffConf.duration /1000;
                            singleDot = buffConf.damage / dotTime; //每个周期伤害
                            nextAttahTime = Time.time*1000 + 1000;
                            break;
                        case SkillEffectType.Limit:
                            owner.LimitType = (LimitType)subId;
                            switch (owner.LimitType)
                            {
                                case LimitType.Bind:
                                    effectId = owner.effectComponent.PlayEffect("Skill_Wood2", 0,true);
                                    break;
                                case LimitType.Freeze:
                                    effectId = owner.effectComponent.PlayEffect("Skill_Ice2", 0,true);
                                    break;
                                case LimitType.Swimmy:
                                    effectId = owner.effectComponent.PlayEffect("Skill_Swim", owner.Height + 100,true);
                                    break;
                            }
                            break;
                    }
                    // Dot and limit effects run until endTime, when Update calls OnEnd to clear
                    // the owner's type and the looping effect.
                    isPlaying = true;
                    endTime = buffConf.duration + Time.time * 1000;
                }
            }
        }
    }

    //buff是否可用
    private bool EffectCondition(ActorBase actor)
    {
        SkillEffectType conditionType = (SkillEffectType)buffConf.conditioneffrct[0];
        bool condition = false;
        // Condition types other than None, Dot, Limit and Instant leave the result false.
        if (conditionType == SkillEffectType.None)
        {
            condition = true;
        }
        else
        {
            int param = buffConf.conditioneffrct[1];
            switch (conditionType)
            {
                case SkillEffectType.None:
                    condition = true;
                    break;
                case SkillEffectType.Dot:
                    condition = actor.DotType == (DotType)param;
                    break;
                case SkillEffectType.Limit:
                    condition = actor.LimitType == (LimitType)param;
                    break;
                case SkillEffectType.Instant:
                    condition = actor.HasElement((ElementType)param);
                    break;
            }
        }

        return condition;
    }
   
}
