using System.Collections.Generic;

public class BuffComponent : BaseDataComponent
{
    private Dictionary<int, Buff> buffs;
    public override void Init(ActorBase ow,params object[] data)
    {
        base.Init(ow, data);
        buffs = new Dictionary<int, Buff>();
    }
    public Buff AddBuff(int id, ActorBase user)
    {
        // Re-adding an id first removes the old buff and runs its OnRemove, so each id holds at
        // most one buff and the Add below never meets a duplicate key.
        RemoveBuff(id);
        var c = Singleton<BuffConfMgr>.Instance.GetModel(id);
        Buff buff = new Buff();
        buff.Add(owner,c,user);
        buffs.Add(id, buff);
        return buff;
    }

    public void RemoveBuff(int id)
    {
        if(buffs.ContainsKey(id))
        {
            buffs[id].OnRemove();
            buffs.Remove(id);
        }
    }
    public void RemoveAllBuff()
    {
        foreach (Buff b in buffs.Values)
        {
            b.OnRemove();
        }
        buffs.Clear();
    }
    /// <summary>
    /// 伤害触发
    /// </summary>
    public int TriggerHurt(ActorBase target,out bool doubleHurt)
    {
        doubleHurt = false;
        int hurt = 0;
        foreach (Buff b in buffs.Values)
        {
            // Every buff counts the hit and the strongest result sets it. Each buff overwrites
            // doubleHurt, so the value returned comes from the last buff enumerated.
            hurt = System.Math.Max(hurt, b.TriggerHurt( target, out doubleHurt));
        }
        // A result of zero, as when there are no buffs, falls back to the owner's baseAtk.
        if (hurt == 0)
            hurt = owner.baseAtk;
        return hurt;
    }
    public void TriggerEffect(ActorBase user)
    {
        foreach(Buff b in buffs.Values)
        {
            b.TriggerEffect(user);
        }
    }

    public override void Update(float tick)
    {
        base.Update(tick);
        foreach (Buff b in buffs.Values)
        {
            b.Update(tick);
            // Once a buff kills the owner, the remaining buffs are not ticked this frame.
            if (!owner.isAlive)
                break;
        }
    }

    public override void OnDie()
    {
        base.OnDie();
        RemoveAllBuff();
    }
}
