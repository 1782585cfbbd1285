/*
 * A hero variant that revives after dying. It sets up its own fields instead of running
 * HeroActor.Init, and uses a default weapon and 10 hp when param holds no WeaponInfo. It walks 500
 * px right of its spawn point before its first attack. Hits take atk off hp. At 0 hp it plays
 * taopao, jumps back to bornPos, plays daiji, walks to atkPos again and only then is alive with
 * its hp restored. Its own attacks deal 1 damage.
 */
using FairyGUI;
using UnityEngine;
using ZeroFramework;

public class MainHeroActor : HeroActor
{
    /// <summary>
    /// Hides HeroActor's atkPos; this copy is set to 500 px right of bornPos in SetPosition.
    /// </summary>
    private Vector2 atkPos;
    public override void Init(int id)
    {
        templateId = id;
        components = new System.Collections.Generic.List<BaseDataComponent>();
        effectComponent = new EffectComponent();
        effectComponent.Init(this);
        components.Add(effectComponent); 
        limitType = LimitType.None;
        dotType = DotType.None;
        isAlive = true;
        isLoaded = false;
        isPasued = true;
        enemyType = ActorType.MainMonster;
        heroConf = Singleton<HeroConfMgr>.Instance.GetModel(templateId);
        modelConf = Singleton<ModelConfMgr>.Instance.GetModel(heroConf.model);
        if (param!=null)
        {
            weaponInfo = param as WeaponInfo;
            weaponsConf = Singleton<WeaponsConfMgr>.Instance.GetModel(weaponInfo.templateId);
            hp = weaponInfo.curDurability;
        }
        else
        { 
            // Sword and any type not listed keep 30001.
            int defaultWeaponId = 30001;
            switch (heroConf.type)
            {
                case WeaponType.Axe:
                    defaultWeaponId = 30013;
                    break;
                case WeaponType.Bow:
                    defaultWeaponId = 30007;
                    break;
                case WeaponType.Hammer:
                    defaultWeaponId = 30019;
                    break;
                case WeaponType.Pike:
                    defaultWeaponId = 30025;
                    break;
                case WeaponType.Shield:
                    defaultWeaponId = 30031;
                    break;
            }
            weaponsConf = Singleton<WeaponsConfMgr>.Instance.GetModel(defaultWeaponId);
            hp = 10; 
        }
      
        baseAtk = 0;
        moveSpeed = 0.2f;
        
        LoadModel();
    }

    public override void SetPosition(GComponent parent, Vector2 vector2, int index)
    {
        base.SetPosition(parent,vector2, index);
        atkPos = bornPos;
        atkPos.x = bornPos.x + 500;
        MoveToPos(atkPos, 2,StartAtk);
    }

    protected override void LoadHeadCom()
    {
    }

    protected override void LoadModel()
    {
        model = SpineManager.Instance.LoadSpineLoader(modelConf.model, true);
        Singleton<SpineManager>.Instance.SetSpine(model,heroConf.skin);
        if (weaponInfo != null)
        {
            Singleton<SpineManager>.Instance.ChangeWeapon(model,weaponInfo,heroConf,"wuqi0");
        }
        aniComponent = new AnimationComponent();
        aniComponent.Init(this,model.spineAnimation);
        components.Add(aniComponent);
        aniComponent.PlayAni(AniName.Idle3, null, true);
        model.touchable = false;
    }

    public override void PlaySkill()
    {
        curTarget.BeAttack(1,this);   
    }

    protected override void OnAniAtkComplate()
    {
        if (GetHeroType() != WeaponType.Bow)
        {
            // Non-bow heroes walk back to atkPos after each attack without playing the move
            // animation.
            MoveToPos(atkPos, moveSpeed, null, true, false);
        }
    }

    public override void BeAttack(int atk, ActorBase user = null, bool doubleHurt = false)
    {
        SingletonMono<AudioManager>.Instance.PlayOneShot("sound_hurt");
        effectComponent.PlayEffect(GetHitEffect(user));
        aniComponent.PlayAni(AniName.Hit);
        hp -= atk;
        if (hp <= 0)
        {
            hp = 0;
            OnDie();
        }
    }

    public override void OnDie()
    {
        isAlive = false;
        FairyGUI.Timers.inst.Remove(PlayBowRod);
        FairyGUI.Timers.inst.Remove(PlaySkill);
        StopMove();
        // taopao loops, but PlayComplete unsubscribes after the first pass, so the respawn steps
        // run once.
        aniComponent.PlayAni("taopao", () =>
        {
            model.position = bornPos;
            aniComponent.PlayAni("daiji", ReAliveOne);
        }, true);
    }

    private void ReAliveOne()
    {
        MoveToPos(atkPos, 2, ReAlive);
    }

    private void ReAlive()
    {
        // isAlive stays false until the hero has arrived back at atkPos.
        isAlive = true;
        if (weaponInfo != null)
        {
            hp = weaponInfo.curDurability;
        }
        else
        {
            hp = 10;
        }
    }
}
