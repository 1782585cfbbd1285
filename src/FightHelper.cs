/*
 * Static combat arithmetic. SKillResult and NormalAttckResult get a base damage from the buff
 * rules and pass it through ElementRestrain. DropResult picks one drop entry by weighted roll, and
 * GetCurMeanAtk averages the attack of the Hero actors held by ActorManager.
 */
using System.Collections.Generic;
using UnityEngine;
public class FightHelper 
{
    //计算技能与攻击结果
    public static int SKillResult(Skill skill, out bool doubleHurt)
    {
        doubleHurt = false;
        var user = skill.GetUser();
        var target = skill.GetTarget();
        var skillConf = skill.GetConf();
        // Any missing piece yields 0 damage, and no buff is added.
        if (user == null || target == null || skillConf == null)
            return 0;
        int damage = user.baseAtk;
        BuffConf buffConf = Singleton<BuffConfMgr>.Instance.GetModel(skillConf.buffid);
        if (buffConf != null)
        {
            if (buffConf.target == 0)   // 0 自身
            {
                // A self-targeted buff goes on the user, and the user's buff component then
                // produces the damage against target.
                user.buffComponent.AddBuff(buffConf.id, user);
                damage = user.buffComponent.TriggerHurt(target, out doubleHurt);
            }
            else
            {
                var buff = target.buffComponent.AddBuff(buffConf.id, user);
                // A Player hitting a Monster takes its damage from TriggerCarHurt instead of the
                // base attack.
                if (user.type == ActorType.Player && target.type == ActorType.Monster)
                {
                    damage = buff.TriggerCarHurt(out doubleHurt);
                }
                if (user.type == ActorType.Player && target.type == ActorType.Hero)
                {
                    // A Player hitting a Hero only advances the buff toward its effect and deals
                    // no damage, skipping the element step.
                    buff.TriggerEffect(user);
                    return 0;
                }
            }
        }
        return ElementRestrain(user, target, damage);
    }

    //计算普通攻击
    public static int NormalAttckResult(ActorBase user, ActorBase target, out bool doubleHurt)
    {
        doubleHurt = false;
        int damage = user.buffComponent.TriggerHurt(target, out doubleHurt); 
        return ElementRestrain(user, target, damage);
    }

    //计算属性对战，
    private static int ElementRestrain(ActorBase user, ActorBase target,int atk)
    {
        // Hero targets take the damage unchanged.
        if (target.GetActorType() == ActorType.Hero)
        {
            return atk;
        }
        List<ElementType> userElements = user.GetElement();
        List<ElementType> targetElements = target.GetElement();
        if (userElements == null || targetElements == null)
        {
            return atk;
        }
        for(int i = 0; i < userElements.Count; i++)
        {
            ElementType userElement = userElements[i];
            for(int j = 0; j < targetElements.Count; j++)
            {
                ElementType targetElement = targetElements[j];
                // Only the five listed attacker-target pairs raise damage; a None target element,
                // the same element or the reverse pair leaves it as is.
                if (targetElement != ElementType.None)
                {
                    //金克木，木克土，土克水，水克火，火克金。 
                    bool restrain = false;
                    if (userElement == ElementType.Gold && targetElement == ElementType.Wood)
                    {
                        restrain = true;
                    }
                    else if (userElement == ElementType.Wood && targetElement == ElementType.Soil)
                    {
                        restrain = true;
                    }
                    else if (userElement == ElementType.Soil && targetElement == ElementType.Water)
                    {
                        restrain = true;
                    }
                    else if (userElement == ElementType.Water && targetElement == ElementType.Fire)
                    {
                        restrain = true;
                    }
                    else if (userElement == ElementType.Fire && targetElement == ElementType.Gold)
                    {
                        restrain = true;
                    }
                    if (restrain)
                    {
                        // Global config entry 37 holds the bonus as a fraction, and each matching
                        // pair multiplies again: 100 with 0.2 becomes 120 for one pair and
                        // floor(120 * 1.2) = 144 for two.
                        float param = float.Parse(Singleton<GlobalConfMgr>.Instance.GetModel(37).param);
                        atk = Mathf.FloorToInt(atk * (1 + param));
                    }
                }
            }
        }
        return atk;
    }
    //掉落计算
    public static ItemInfo DropResult(int id)
    {
        DropConf drop = Singleton<DropConfMgr>.Instance.GetModel(id);
        int max = 0;    //随机最大值
        int maxIndex = 0;   //随机最大值下标索引
        for(int i = 0; i < drop.weight.Length; i++)
        {
            // Each entry rolls 1 to 100 and scales it by its weight, and the highest product wins;
            // ties keep the earlier entry. Weights 1 and 3 rolling 50 and 20 give 50 and 60, so
            // entry 1 drops.
            int val = UnityEngine.Random.Range(1, 101) * drop.weight[i];
            if(val > max)
            {
                max = val;
                maxIndex = i;
            }
        }
        // item and num are read at the winning index, so they need at least as many entries as
        // weight; if every weight is 0, entry 0 wins.
        return new ItemInfo { id = drop.item[maxIndex], num = drop.num[maxIndex] };
    }
    //获取当前英雄平均攻击值
    public static int  GetCurMeanAtk()
    {
        // All Hero actors count, dead ones included.
        var list = Singleton<ActorManager>.Instance.GetTargetsByType(ActorType.Hero);
        int meanAtk = 0;
        if (list != null && list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                meanAtk += list[i].baseAtk;
            }
            // Integer division truncates: attacks 10 and 11 give 10; with no heroes the result is
            // 0.
            meanAtk /= list.Count;
        }
        return  meanAtk;
    }
    
}
