/*
 * Drives one actor's Spine skeleton on track 0 and its tweened moves. PlayAni drops some requests,
 * such as hits that would cut into a running non-idle animation and moves for plain monsters.
 * Monsters start the animation on the skeleton directly; heroes start it through SpineManager with
 * their weapon type. PlayAni then hooks the track's Complete event. One-shot animations fall back
 * to the idle loop in AutoIdle, and a caller's callback is kept in playCallBack and run once by
 * PlayComplete. MoveToPos tweens the owner's model and returns to idle on arrival, with
 * moveTweener holding the single live move.
 */
using System;
using FairyGUI;
using Spine;
using Spine.Unity;
using UnityEngine;
using ZeroFramework;

/// <summary>
/// Animation names looked up on the skeletons; Idle3 is the idle loop heroes return to and Idle the
/// one monsters return to.
/// </summary>
public class AniName
{
    public const string Idle1 = "idle1";
    public const string Idle2 = "idle2";
    public const string Idle3 = "daiji";
    public const string Idle = "idle";
    public const string Move = "move";
    public const string TaoPao = "taopao";
    public const string Atk = "attack";
    public const string Hit = "hit";
    public const string HuanHu = "huanhu";
    public const string ZhengJing = "zhengjing";
}

public class AnimationComponent : BaseDataComponent
{
    private SkeletonAnimation animation;
    private GTweener moveTweener;
    private Action playCallBack;

    public override void Init(ActorBase ow, params object[] data)
    {
        base.Init(ow,data);
        // data[0] must be the SkeletonAnimation; the play and stop methods all read this field, so
        // Init has to run first.
        animation = data[0] as SkeletonAnimation;
    }

    public void PlayAni(string name, Action playBack = null, bool loop = false)
    {
        // A hit interrupts a running track only when that track is already complete or is the
        // owner's idle loop. Heroes accept it only over Idle3 and monsters only over Idle, so an
        // attack in progress is not cut short.
        if (name == AniName.Hit)
        {
            TrackEntry crt = animation.state.GetCurrent(0);
            if (crt!=null&&!crt.IsComplete)
            {
                if (owner.type == ActorType.Hero || owner.type == ActorType.MainHero)
                {
                    if (crt.Animation.Name != AniName.Idle3)
                    {
                        return;
                    }
                }

                if (owner.type == ActorType.Monster || owner.type == ActorType.MainMonster)
                {
                    if (crt.Animation.Name != AniName.Idle)
                    {
                        return;
                    }
                }
        
            }
            
        }

        // Plain monsters, unlike MainMonster, never switch to the move animation.
        if (name == AniName.Move && owner.type == ActorType.Monster)
        {
            return;
        }

        TrackEntry track=null;
        // Any owner type other than monster or Hero falls to the last branch and is cast to
        // MainHeroActor.
        if (owner.type == ActorType.Monster || owner.type == ActorType.MainMonster)
        {
            track = animation.state.SetAnimation(0, name, loop);
        }
        else if(owner.type == ActorType.Hero)
        {
            HeroActor heroActor = owner as HeroActor;
            track = SpineManager.Instance.PlayAnimation(animation,name,heroActor.GetHeroType(),loop,true);
        }
        else
        {
            MainHeroActor heroActor = owner as MainHeroActor;
            track = SpineManager.Instance.PlayAnimation(animation,name,heroActor.GetHeroType(),loop,true);
        }
        if (track != null)
        {
            if (!loop)
            {
                // Non-looping animations return to idle when they finish; looping ones stay until
                // something replaces them.
                track.Complete += AutoIdle;
            }
            
            if (playBack != null)
            {
                // Only one callback is held, so a later call with a callback replaces this one if
                // it has not fired yet.
                playCallBack = playBack;
                track.Complete += PlayComplete;
            }
            
            if (name == AniName.TaoPao)
            {
                if (owner.type == ActorType.Hero)
                {
                    SingletonMono<AudioManager>.Instance.PlayOneShot("sound_weaponbreak");
                }
            }

        }
    }

    private void AutoIdle(TrackEntry track)
    {
        // Unsubscribing first makes the handler run once for this entry.
        track.Complete -= AutoIdle;
        TrackEntry crt = animation.state.GetCurrent(0);
        // If another animation has taken track 0 since, it is left alone. For example, an attack
        // ending after a hit has started does not snap back to idle.
        if (crt!=null&&crt.Animation.Name != track.Animation.Name)
        {
            return;
        }

        ActorType type = owner.type;
        if (type == ActorType.Monster || type == ActorType.MainMonster)
        {
            animation.state.SetAnimation(0, AniName.Idle, true);
            return;
        }
        else if (type == ActorType.Hero)
        {
            HeroActor heroActor = owner as HeroActor;
            SpineManager.Instance.PlayAnimation(animation, AniName.Idle3, heroActor.GetHeroType(),true, true);
            return; 
        }
        MainHeroActor mheroActor = owner as MainHeroActor;
        SpineManager.Instance.PlayAnimation(animation, AniName.Idle3, mheroActor.GetHeroType(),true, true);
        return;
    }

    private void PlayComplete(TrackEntry track)
    {
        // Removing itself makes the callback fire once, also on looping tracks whose Complete
        // repeats every loop.
        track.Complete -= PlayComplete;
        playCallBack?.Invoke();
    }

    public bool IsPlaySameAni(string aniName)
    {
        return animation.AnimationName == aniName;
    }

    public void Stop()
    {
        playCallBack = null;
        // Clears track 0 with zero mix time and drops the pending callback, so a replaced
        // animation's callback no longer runs.
        animation.state.SetEmptyAnimation(0, 0);
    }
    
    public void MoveToPos(Vector2 tPos, float time, GTweenCallback callBack= null, bool autoIdle=true,bool playMove = true)
    {
        if (playMove)
        {
            PlayAni(AniName.Move,null,true);
        }
        // Kill(false) stops the previous tween without jumping to its end, so only the newest
        // move's completion logic runs.
        StopMove();
        moveTweener = owner.model.MovePos(tPos, time, () =>
        {
            StopMove();
            if (autoIdle)
            {
                if (owner.type == ActorType.Hero || owner.type == ActorType.MainHero)
                {
                    PlayAni(AniName.Idle3,null,true);
                }
                else
                {
                    PlayAni(AniName.Idle,null,true);
                }
            }
            if (callBack!=null)
            {
                callBack();
            }
        });
    }

    public void StopMove()
    {
        if (moveTweener != null)
        {
            moveTweener.Kill(false);
            moveTweener = null;
        }
    }
}
