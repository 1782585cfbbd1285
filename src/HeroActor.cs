/*
 * A hero fighting with one weapon. Init reads the hero, model and weapon configs, takes attack and
 * hp (durability) from the WeaponInfo in param, registers the weapon's skill and listens for
 * position nudges. Attck stops the current animation, walks to an attack spot on the first attack
 * only, and plays the attack animation. modelConf.atktime later, PlaySkill deals the damage, and
 * bows also fire a pooled arrow. Death and recovery remove those pending timers and clear the
 * arrow pool.
 */
using System;
using System.Collections.Generic;
using FairyGUI;
using Spine;
using Spine.Unity;
using UnityEngine;
using ZeroFramework;

public class HeroActor : ActorBase
{
    protected HeroConf heroConf;
    protected WeaponInfo weaponInfo;
    protected WeaponsConf weaponsConf;
    protected ModelConf modelConf;
    /// <summary>
    /// Durability at Init, kept so GetOldWeaponInfo can write it back.
    /// </summary>
    private int oldDurability;

    private Vector2 atkPos;
    /// <summary>
    /// True until the first Attck; only that attack moves the hero to atkPos.
    /// </summary>
    private bool firstAtk;
    private Vector2 BowRodBornPos;
    
    public override void Init(int id)
    {
        base.Init(id);
        heroConf = Singleton<HeroConfMgr>.Instance.GetModel(templateId);
        modelConf = Singleton<ModelConfMgr>.Instance.GetModel(heroConf.model);
        weaponInfo = param as WeaponInfo;
        enemyType = ActorType.Monster;
        List<int> skills = new List<int>();
        weaponsConf = Singleton<WeaponsConfMgr>.Instance.GetModel(weaponInfo.templateId);
        skills.Add(weaponsConf.skill);
        skillComponent.Init(this,skills);
        baseAtk = weaponInfo.atk;
        hp = weaponInfo.curDurability;
        oldDurability = hp;
        firstAtk = true;
        // Used as the duration of the first move to atkPos, so heroes arrive at slightly different
        // times.
        moveSpeed = UnityEngine.Random.Range(0.1f,0.3f);
        // PosChanaged events carry a WeaponType and a direction string; heroes of that weapon type
        // shift their model 10 px that way.
        Singleton<EventManager>.Instance.AddGameWorldListener(EventName.PosChanaged, OnPosChanged);
        LoadModel();
    }

    private void OnPosChanged(object[] data)
    {
        if ((WeaponType)data[0] == weaponsConf.type)
        {
            switch (data[1].ToString())
            {
                case "x+":
                    model.x += 10;
                    break;
                case "x-":
                    model.x -= 10;
                    break;
                case "y+":
                    model.y += 10;
                    break;
                case "y-":
                    model.y -= 10;
                    break;
            }
        }
    }

    protected override void LoadModel()
    {
        base.LoadModel();
        model = SpineManager.Instance.LoadSpineLoader(modelConf.model);
        model.SetScale(0.8f,0.8f);
        Singleton<SpineManager>.Instance.SetSpine(model,heroConf.skin);
        Singleton<SpineManager>.Instance.ChangeWeapon(model,weaponInfo,heroConf,"wuqi0");
        aniComponent = new AnimationComponent();
        aniComponent.Init(this,model.spineAnimation);
        components.Add(aniComponent);
        aniComponent.PlayAni(AniName.Idle3, null, true);
    }
    
    public override void SetPosition(GComponent parent, Vector2 vector2, int index)
    {
        base.SetPosition(parent,vector2, index);
        LoadHeadCom();
    }

    public void SetAtkPos(Vector2 vector)
    {
        atkPos = vector;
        
    
        if (heroConf.type == WeaponType.Bow)
        {
            // Bows keep the given y but stand 150 px right of their spawn point.
            atkPos.x = bornPos.x + 150;
        }
    }

    public override bool IsEnemy(ActorType actorType)
    {
        return actorType == ActorType.Monster;
    }

    public override void Attck()
    {
        if (!isAlive)
        {
            return;
        }

        if (GetTarget() == null || !curTarget.isAlive)
        {
            return;
        }
        base.Attck();
        Singleton<EventManager>.Instance.DispatchEvent(EventName.HeroAtk);
        
        aniComponent.Stop();
        aniComponent.StopMove();


        if (firstAtk)
        {
            int atkDisKey = 0;
            switch (heroConf.type)
            {
                case WeaponType.Bow:
                    atkDisKey = (int)GlobalType.AtkDis_Bow;
                    break;
                case WeaponType.Sword:
                    atkDisKey = (int)GlobalType.AtkDis_Sword;
                    break;
                case WeaponType.Shield:
                    atkDisKey = (int)GlobalType.AtkDis_Shield;
                    break;
                case WeaponType.Pike:
                    atkDisKey = (int)GlobalType.AtkDis_Pike;
                    break;
                case WeaponType.Hammer:
                    atkDisKey = (int)GlobalType.AtkDis_Hammer;
                    break;
                case WeaponType.Axe:
                    atkDisKey = (int)GlobalType.AtkDis_Axe;
                    break;

            }

            // On the first attack, atkPos is recomputed from the configured distance. A target at
            // x 800 with width 100 and distance 50 gives 800 - 50 - 50 = 700, and the result is
            // never left of bornPos. If the setting is not an integer, the SetAtkPos value stays.
            string atkDisParam = Singleton<GlobalConfMgr>.Instance.GetModel(atkDisKey).param;
            int playAtkDis = 0;
            if (int.TryParse(atkDisParam, out playAtkDis))
            {
                atkPos.y = bornPos.y;
                atkPos.x = curTarget.Position.x - curTarget.Width * 0.5f - playAtkDis;
                if (atkPos.x < bornPos.x)
                {
                    atkPos.x = bornPos.x;
                }
            }
        }
        

        if (GetHeroType() == WeaponType.Bow)
        {
           Vector2 target = curTarget.Position;
            target.y -= curTarget.Height * 0.5f;
            // The arrow leaves 0.4666 s into the attack and flies for atktime - 0.4666 s, so it
            // lands atktime after Attck. On attacks after the first, which start the animation at
            // once, that is when the PlaySkill timer deals the damage.
            Timers.inst.Add(0.4666f,1,PlayBowRod,target); 
        }
        if (firstAtk)
        {
            firstAtk = false;
            // The first attack walks to atkPos and starts the animation on arrival; later attacks
            // play it where the hero stands.
            MoveToPos(atkPos, moveSpeed,PlayAtkAni);}
        else
        {
            PlayAtkAni();
        }
    }

    /// <summary>
    /// Fired arrows are pooled; the spawn point is taken from the "wuqi03" bone for every arrow,
    /// new or pooled, since a pooled one may have been made by another hero or at another spot.
    /// </summary>
    protected virtual void PlayBowRod(object data)
    {
        Vector2 target = (Vector2)data;
        GObject bowRod = Singleton<PoolManager>.Instance.Get(GetBowRodName());
        // The bone's Unity world position is converted into Stage space and then into GRoot-local
        // coordinates to match the UI layer.
        Vector3 spawnPos = model.spineAnimation.skeleton.FindBone("wuqi03").GetWorldPosition(model.spineAnimation.transform);
        spawnPos = Stage.inst.WorldToLocal(spawnPos, new Vector3(1f, -1f, 0));
        spawnPos = GRoot.inst.GlobalToLocal(spawnPos);
        BowRodBornPos = spawnPos;

        if (bowRod == null)
        {
            // A new arrow is an image pivoted at its bottom centre, scaled to 0.66, with the
            // weapon's arrow texture.
            var image = new GImage();
            image.SetPivot(0.5f,1f,true,true);
            image.rotation = 90;
            image.SetScale(0.66f,0.66f);
            image.texture = GetBowRod();

            bowRod = image;
            bowRod.position = spawnPos;
        }
        else
        {
            bowRod.position = BowRodBornPos;
        }
      
        Vector2 bowBornPos = bowRod.position;
       
        Vector2 upPos = bowRod.position;
        upPos.y -= 10f;
        // The aim point is taken 240 px left of the target's centre.
        target.x -= 240;
        // Rotation is the unsigned angle, 0 to 180 degrees, between straight up and the aim
        // direction; an aim point level with the spawn and to its right gives 90.
        float angle = Vector2.Angle(upPos-bowBornPos,target-bowBornPos);
        bowRod.rotation = angle;
        
        
        model.parent.AddChild(bowRod);
        bowRod.MovePos(target, modelConf.atktime - 0.4666f,() =>
        {
            // If the hero died during the flight, OnDie has already cleared the pool, so the arrow
            // is disposed instead of returned.
            if (!isAlive)
            {
                bowRod.Dispose();
                return;
            }
            bowRod.RemoveFromParent();
            Singleton<PoolManager>.Instance.Recovery(GetBowRodName(),bowRod);
        });
    }


    protected string GetBowRodName()
    {
        if (weaponInfo != null)
        {
            return weaponInfo.bowRod;
        }
        // Without weapon data the name is a Resources path, which GetBowRod loads with
        // Resources.Load.
        return "Textures/bowRod";
    }
    
    protected NTexture GetBowRod()
    {
        if (weaponInfo != null)
        {
            return new NTexture(SpineManager.Instance.GetPng(GetBowRodName()));
        }

        return new NTexture(Resources.Load<Texture2D>(GetBowRodName()));
    }
    
    protected override void OnAniAtkComplate()
    {
        OnMoveBornPos();
    }
    
    private void OnMoveBornPos()
    {
        // Ends the attack state and tells HeroAtkEnd listeners this hero's attack is over.
        atking = false;
        Singleton<EventManager>.Instance.DispatchEvent(EventName.HeroAtkEnd);
    }
    
    public override void PlayAtkAni()
    {
        base.PlayAtkAni();
        // Damage is timed to atktime after the animation starts, not to an animation event.
        FairyGUI.Timers.inst.Add(modelConf.atktime, 1, PlaySkill);
    }

    protected void PlaySkill(object data)
    {
        
        // Timer callback: the hero or its target may have died while waiting.
        if (!isAlive)
        {
            return;
        }

        if (!curTarget.isAlive)
        {
            return;
        }
        
        PlaySkill();
    }
    
    public override void PlaySkill()
    {
        base.PlaySkill();
        // A target with template 999 takes exactly 1 damage, bypassing skills and FightHelper.
        if (curTarget.TemplateId == 999)
        {
            curTarget.BeAttack(1,this);
            return;
        }

        // If the weapon skill does not fire, a normal attack is rolled, and its crit result is
        // passed as doubleHurt.
        if (!skillComponent.PlaySkill(curTarget))
        {
            bool isCri;
            int dmg = FightHelper.NormalAttckResult(this, curTarget, out isCri);
            curTarget.BeAttack(dmg, this,isCri);
        }

        if (!curTarget.isAlive)
        {
            // Dropping a dead target lets the next Attck look for a new one.
            curTarget = null;
        }
    }

    /// <summary>
    /// 获取英雄的职业
    /// </summary>
    /// <returns></returns>
    public WeaponType GetHeroType()
    {
        return heroConf.type;
    }
    
    
    public override List<ElementType> GetElement()
    {
        
        return weaponsConf.Attributes;
    }

    public override bool HasElement(ElementType elementType)
    {
        return weaponsConf.Attributes.Contains(elementType);
    }

    public override void OnDie()
    {
        
        
        base.OnDie();
        Singleton<PoolManager>.Instance.Clear(weaponInfo.bowRod);
        // Pending arrow and damage timers are removed so none of them fires for a dead hero.
        FairyGUI.Timers.inst.Remove(PlayBowRod);
        FairyGUI.Timers.inst.Remove(PlaySkill);
        StopMove();
        aniComponent.PlayAni(AniName.TaoPao,RemoveSelfFormScene);
        // A hero dying mid-attack still sends HeroAtkEnd, which OnAniAtkComplate would otherwise
        // have sent.
        if (atking)
        {
            Singleton<EventManager>.Instance.DispatchEvent(EventName.HeroAtkEnd);
        }
    }

    public override void AddBaseAtk(int value)
    {
        base.AddBaseAtk(value);
    }

    public override void AddBaseNdurance(int value)
    {
        base.AddBaseNdurance(value);
        // After the base change, hp is capped at the weapon's maxDurability.
        hp = hp > weaponInfo.maxDurability ? weaponInfo.maxDurability : hp;
        Singleton<EventManager>.Instance.DispatchEvent(EventName.OnActorHpChanged,roleId);
    }

    public WeaponInfo GetCurWeaponInfo()
    {
        // Both getters write into the same WeaponInfo object, so whichever runs last decides its
        // curDurability.
        weaponInfo.curDurability = hp;
        return weaponInfo;
    }
    
    public WeaponInfo GetOldWeaponInfo()
    {
        weaponInfo.curDurability = oldDurability;
        return weaponInfo;
    }
    

    public override void RecoverModel()
    {
        aniComponent.Stop();
        aniComponent.StopMove();
        effectComponent.OnDie();
        Singleton<PoolManager>.Instance.Clear(GetBowRodName());
        FairyGUI.Timers.inst.Remove(PlayBowRod);
        FairyGUI.Timers.inst.Remove(PlaySkill);
        base.RecoverModel();
    }
}
