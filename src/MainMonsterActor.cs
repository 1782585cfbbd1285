/*
 * A monster that strikes every living MainHero at once. Attck starts the attack animation only if
 * at least one is alive. After modelConf.atktime, PlaySkill hits each one still alive with
 * baseAtk. BeAttack plays the attacker's sound, the hit effect and the hit animation but does not
 * change hp.
 */
using System.Collections.Generic;
using FairyGUI;
using ZeroFramework;

public class MainMonsterActor : MonsterActor
{
    public override void Init(int id)
    {
        base.Init(id);
        enemyType = ActorType.MainHero;
    }

    public override void SetData(ElementType element, int atk, int h)
    {
        if (curElement == null)
        {
            curElement = new List<ElementType>();
        }
        // Elements accumulate across calls, while atk and hp are replaced.
        curElement.Add(element);
        baseAtk = atk;
        hp = h;
    }

    protected override void LoadHeadCom()
    {
    }

    protected override void LoadModel()
    {
        base.LoadModel();
        PlayAnimation(AniName.Idle, null, true);
    }

    public override void Attck()
    {
        List<ActorBase> heros = Singleton<ActorManager>.Instance.GetTargetsByType(enemyType);
        if (heros == null)
        {
            return;
        }

        bool hasEnemy = false;
        for (int i = 0; i < heros.Count; i++)
        {
            if (heros[i].isAlive)
            {
                hasEnemy = true;
            }
        }

        if (hasEnemy)
        {
            aniComponent.PlayAni(AniName.Atk);
            FairyGUI.Timers.inst.Add(modelConf.atktime, 1, PlaySkill);
        }
    }

    private void PlaySkill(object data)
    {

        // Targets are looked up again when the timer fires, so only heroes alive at that moment
        // are hit.
        List<ActorBase> heros = Singleton<ActorManager>.Instance.GetTargetsByType(enemyType);
        if (heros == null)
        {
            return;
        }

        for (int i = 0; i < heros.Count; i++)
        {
            if (heros[i].isAlive)
            {
                heros[i].BeAttack(baseAtk, this);
            }
        }
    }

    public override void BeAttack(int atk, ActorBase user = null, bool doubleHurt = false)
    {
        user.PlayAttackSound(ActorType.MainMonster, user);
        effectComponent.PlayEffect(GetHitEffect(user));
        aniComponent.PlayAni(AniName.Hit);
    }
}
