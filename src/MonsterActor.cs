using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
using ZeroFramework;

/// <summary>
/// Wave monster from the monster table: model, head bar and elements; it strikes the first living
/// hero through ActorBase's attack loop, the damage landing modelConf.atktime after the swing.
/// </summary>
public class MonsterActor : ActorBase
{
    protected ModelConf modelConf;
    protected List<ElementType> curElement;

    public override void Init(int id)
    {
        base.Init(id);
        MonsterConf monsterConf = Singleton<MonsterConfMgr>.Instance.GetModel(templateId);
        modelConf = Singleton<ModelConfMgr>.Instance.GetModel(monsterConf.model);
        enemyType = ActorType.Hero;
        curElement = new List<ElementType>(monsterConf.element);
        baseAtk = monsterConf.atk;
        hp = monsterConf.hp;
        LoadModel();
    }

    /// <summary>
    /// Replaces the elements with the one given, and atk and hp.
    /// </summary>
    public virtual void SetData(ElementType element, int atk, int h)
    {
        curElement = new List<ElementType>() { element };
        baseAtk = atk;
        hp = h;
    }

    protected override void LoadModel()
    {
        base.LoadModel();
        model = SpineManager.Instance.LoadSpineLoader(modelConf.model);
        aniComponent = new AnimationComponent();
        aniComponent.Init(this, model.spineAnimation);
        components.Add(aniComponent);
        aniComponent.PlayAni(AniName.Idle, null, true);
    }

    public override void SetPosition(GComponent parent, Vector2 vector2, int index)
    {
        base.SetPosition(parent, vector2, index);
        LoadHeadCom();
    }

    public override void Attck()
    {
        if (GetTarget() == null)
        {
            return;
        }
        base.Attck();
        PlayAtkAni();
        Timers.inst.Add(modelConf.atktime, 1, PlaySkill);
    }

    /// <summary>
    /// Timer entry point; the monster or its target may have died during the delay.
    /// </summary>
    private void PlaySkill(object data)
    {
        if (!isAlive || !curTarget.isAlive)
        {
            return;
        }
        PlaySkill();
        bool isCri;
        int dmg = FightHelper.NormalAttckResult(this, curTarget, out isCri);
        curTarget.BeAttack(dmg, this, isCri);
    }

    public override List<ElementType> GetElement()
    {
        return curElement;
    }

    public override bool HasElement(ElementType elementType)
    {
        return curElement.Contains(elementType);
    }

    public override void OnDie()
    {
        base.OnDie();
        RemoveSelfFormScene();
    }
}
