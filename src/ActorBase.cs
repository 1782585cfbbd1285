/*
 * Implements the shared runtime behaviour of an actor shown on a FairyGUI stage. Init builds the
 * effect, skill and buff components, and LoadHeadCom can add a head component; Update ticks each
 * listed component and then runs the attack timer. SetPosition parents the model and marks it
 * loaded. Together with StartAtk or ResumeAtk, this lets LoopAtk call Attck after a first delay
 * and then on each interval. BeAttack and DotAttck lower hp and call OnDie at zero, which empties
 * the component list and dispatches OnActorDie.
 */
using System;
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
using ZeroFramework;

public class ActorBase : Actor
{
	protected int templateId;

	public GLoader3D model;

	protected Vector2 bornPos = default(Vector2);

	protected float moveSpeed;

	public bool isAlive;

	public int baseAtk;

	public int hp;

	/// <summary>
	/// Becomes true in SetPosition once the model is parented; LoopAtk does nothing while it is
	/// false.
	/// </summary>
	protected bool isLoaded;

	/// <summary>
	/// Starts true in Init, so the actor does not attack until StartAtk or ResumeAtk clears it.
	/// </summary>
	protected bool isPasued;

	protected float _AtkInterval;

	/// <summary>
	/// Countdown before the first attack; once it drops below zero, LoopAtk switches to the
	/// interval timer.
	/// </summary>
	protected float _FirstDelay;

	private float atkInterval;

	/// <summary>
	/// True from Attck until OnAniAtkComplate; while set, it blocks LoopAtk and the hit animation
	/// in BeAttack.
	/// </summary>
	protected bool atking;

	/// <summary>
	/// Components ticked by Update and notified by OnDie; cleared on death, so later updates reach
	/// none of them.
	/// </summary>
	protected List<BaseDataComponent> components;

	public SkillComponent skillComponent;

	protected AnimationComponent aniComponent;

	public BuffComponent buffComponent;

	public EffectComponent effectComponent;

	protected HeadComponent headComponent;

	protected ActorBase curTarget;

	protected ActorType enemyType;

	protected LimitType limitType;

	protected DotType dotType;

	public int TemplateId => templateId;

	public virtual Vector2 Position => model.position;

	/// <summary>
	/// Scaled size, e.g. width 100 at scaleX 1.5 gives 150.
	/// </summary>
	public virtual float Width => model.width * model.scaleX;

	public virtual float Height => model.height * model.scaleY;

	public LimitType LimitType
	{
		get
		{
			return limitType;
		}
		set
		{
			limitType = value;
		}
	}

	public DotType DotType
	{
		get
		{
			return dotType;
		}
		set
		{
			dotType = value;
		}
	}

	/// <summary>
	/// Must run before Update, OnDie or BeAttack, which use the list and components created here;
	/// aniComponent and headComponent are not created here.
	/// </summary>
	public virtual void Init(int id)
	{
		templateId = id;
		components = new List<BaseDataComponent>();
		skillComponent = new SkillComponent();
		buffComponent = new BuffComponent();
		buffComponent.Init(this);
		effectComponent = new EffectComponent();
		effectComponent.Init(this);
		// List order fixes the order in which Update and OnDie visit components.
		components.Add(effectComponent);
		components.Add(skillComponent);
		components.Add(buffComponent);
		limitType = LimitType.None;
		dotType = DotType.None;
		isAlive = true;
		isLoaded = false;
		isPasued = true;
		atking = false;
	}

	protected virtual void LoadModel()
	{
	}

	/// <summary>
	/// If model is null, logs an error and leaves the actor unloaded; otherwise inserts the model
	/// into parent at index and records the spawn position.
	/// </summary>
	public virtual void SetPosition(GComponent parent, Vector2 vector2, int index)
	{
		if (model == null)
		{
			Logger.LogError("未找到模型");
		}
		else
		{
			model.position = vector2;
			parent.AddChildAt(model, index);
			bornPos = vector2;
			isLoaded = true;
		}
	}

	public Vector2 GetBornPos()
	{
		return bornPos;
	}

	public void SetFirstDelay(float delay)
	{
		_FirstDelay = delay;
	}

	public void SetAtkInterval(float interval)
	{
		_AtkInterval = interval;
	}

	public virtual void Attck()
	{
		atking = true;
	}

	/// <summary>
	/// Keeps the current target while it is alive; otherwise asks ActorManager for one of enemyType
	/// and caches it, returning null when none is found.
	/// </summary>
	protected virtual ActorBase GetTarget()
	{
		if (curTarget == null || !curTarget.isAlive)
		{
			curTarget = ActorManager.Instance.GetTargetByType(enemyType);
			if (curTarget == null)
			{
				return null;
			}
		}
		return curTarget;
	}

	public virtual void MoveToPos(Vector2 tPos, float time, GTweenCallback callBack = null, bool autidle = true, bool playMove = true)
	{
		aniComponent.MoveToPos(tPos, time, callBack, autidle, playMove);
	}

	public virtual void StopMove()
	{
		aniComponent.StopMove();
	}

	public virtual void PlayAnimation(string name, Action playBack = null, bool loop = true)
	{
		if (aniComponent != null)
		{
			aniComponent.PlayAni(name, playBack, loop);
		}
	}

	public virtual void PlaySkill()
	{
		PlayAttackSound(GetActorType(), this);
	}

	public virtual void PlayAtkAni()
	{
		// Non-looping; its completion callback clears atking so LoopAtk can run again.
		aniComponent.PlayAni("attack", OnAniAtkComplate, loop: false);
	}

	protected virtual void OnAniAtkComplate()
	{
		atking = false;
	}

	/// <summary>
	/// Unhooks the head-position handlers, marks the actor dead, lets each component react and
	/// empties the list before announcing the death.
	/// </summary>
	public virtual void OnDie()
	{
		model.onPositionChanged.Remove(OnPosChangeHeadCom);
		model.onAddedToStage.Remove(OnPosChangeHeadCom);
		isAlive = false;
		for (int i = 0; i < components.Count; i++)
		{
			components[i].OnDie();
		}
		components.Clear();
		EventManager.Instance.DispatchEvent(EventName.OnActorDie, this);
	}

	public virtual bool IsEnemy(ActorType actorType)
	{
		return actorType == enemyType;
	}

	public virtual List<ElementType> GetElement()
	{
		return null;
	}

	public virtual bool HasElement(ElementType elementType)
	{
		return false;
	}

	public ActorType GetActorType()
	{
		return type;
	}

	public override void Update(float tick)
	{
		base.Update(tick);
		for (int i = 0; i < components.Count; i++)
		{
			components[i].Update(tick);
		}
		LoopAtk();
	}

	/// <summary>
	/// Restarts the interval countdown in full, whereas ResumeAtk keeps the remaining time.
	/// </summary>
	public void StartAtk()
	{
		isPasued = false;
		atkInterval = _AtkInterval;
	}

	public void ResumeAtk()
	{
		isPasued = false;
	}

	public void StopAtk()
	{
		isPasued = true;
	}

	/// <summary>
	/// Counts with Time.deltaTime, not the tick argument. Example: _FirstDelay 0.5 and _AtkInterval
	/// 1 attack once after about 0.5 s; atkInterval then counts down to below zero, attacks again
	/// and is reset.
	/// </summary>
	protected virtual void LoopAtk()
	{
		if (!isAlive || !isLoaded || isPasued || LimitType != LimitType.None || atking)
		{
			return;
		}
		// A first delay of zero or more is consumed first; a negative one goes straight to the
		// interval timer.
		if (_FirstDelay >= 0f)
		{
			_FirstDelay -= Time.deltaTime;
			if (_FirstDelay < 0f)
			{
				Attck();
			}
		}
		else if (atkInterval < 0f)
		{
			atkInterval = _AtkInterval;
			Attck();
		}
		else
		{
			atkInterval -= Time.deltaTime;
		}
	}

	/// <summary>
	/// Keeps the head component's hp display placed with the model when it moves or is added to the
	/// stage.
	/// </summary>
	protected void OnPosChangeHeadCom()
	{
		headComponent.ChangeHpPos();
	}

	protected virtual void LoadHeadCom()
	{
		headComponent = new HeadComponent();
		headComponent.Init(this);
		components.Add(headComponent);
		model.onPositionChanged.Add(OnPosChangeHeadCom);
		model.onAddedToStage.Add(OnPosChangeHeadCom);
	}

	/// <summary>
	/// Zero damage is ignored. Otherwise it shows the attacker's element hit effect and plays the
	/// hit animation unless attacking. It then lowers hp, clamped at 0, and either dies or lets
	/// buffs react to the attacker; the hp-changed event is sent in both cases.
	/// </summary>
	public virtual void BeAttack(int atk, ActorBase user = null, bool doubleHurt = false)
	{
		if (atk != 0)
		{
			effectComponent.PlayEffect(GetHitEffect(user), -1f, loop: false);
			if (!atking)
			{
				aniComponent.PlayAni("hit", null, loop: false);
			}
			hp -= atk;
			headComponent.OnHurt(atk, doubleHurt);
			if (hp <= 0)
			{
				hp = 0;
				OnDie();
			}
			else
			{
				buffComponent.TriggerEffect(user);
			}
			EventManager.Instance.DispatchEvent(EventName.OnActorHpChanged, roleId);
		}
	}

	/// <summary>
	/// Same hp loss and death check as BeAttack, but with no effect, animation, buff trigger or
	/// hp-changed event.
	/// </summary>
	public virtual void DotAttck(int atk)
	{
		if (atk != 0)
		{
			hp -= atk;
			headComponent.OnHurt(atk, false);
			if (hp <= 0)
			{
				hp = 0;
				OnDie();
			}
		}
	}

	/// <summary>
	/// Uses the attacker's first element, e.g. Water gives Hit_Water; no attacker, no elements or
	/// an unlisted element gives Hit_None.
	/// </summary>
	public string GetHitEffect(ActorBase user)
	{
		string result = "Hit_None";
		if (user != null)
		{
			List<ElementType> element = user.GetElement();
			if (element != null && element.Count > 0)
			{
				switch (element[0])
				{
				case ElementType.Fire:
					result = "Hit_Fire";
					break;
				case ElementType.Gold:
					result = "Hit_Gold";
					break;
				case ElementType.Wood:
					result = "Hit_Wood";
					break;
				case ElementType.Water:
					result = "Hit_Water";
					break;
				case ElementType.Soil:
					result = "Hit_Soil";
					break;
				}
			}
		}
		return result;
	}

	public virtual void AddBaseAtk(int value)
	{
		baseAtk += value;
	}

	public virtual void AddBaseNdurance(int value)
	{
		hp += value;
	}

	/// <summary>
	/// Monsters play one of two hurt sounds with even odds; heroes play their hero-type attack
	/// sound; other types play nothing. The Hero case needs user to be a HeroActor.
	/// </summary>
	public void PlayAttackSound(ActorType type, ActorBase user)
	{
		switch (type)
		{
		case ActorType.Monster:
		{
			System.Random random = new System.Random();
			if (random.Next(2) == 0)
			{
				SingletonMono<AudioManager>.Instance.PlayOneShot("sound_hurt");
			}
			else
			{
				SingletonMono<AudioManager>.Instance.PlayOneShot("sound_hurt01");
			}
			break;
		}
		case ActorType.Hero:
		{
			HeroActor heroActor = user as HeroActor;
			SingletonMono<AudioManager>.Instance.PlayAtkSound(heroActor.GetHeroType());
			break;
		}
		}
	}

	/// <summary>
	/// Stops movement and animation, unhooks the head handlers and returns the model to
	/// SpineManager.
	/// </summary>
	public virtual void RecoverModel()
	{
		if (aniComponent != null)
		{
			aniComponent.StopMove();
			aniComponent.Stop();
		}
		model.onPositionChanged.Remove(OnPosChangeHeadCom);
		model.onAddedToStage.Remove(OnPosChangeHeadCom);
		SpineManager.Instance.RecoverSpine(model);
	}

	protected virtual void RemoveSelfFormScene()
	{
		if (!(model == null))
		{
			model.RemoveFromParent();
		}
	}
}
