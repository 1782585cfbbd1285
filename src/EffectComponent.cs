/*
 * Plays visual effects around an actor and tracks them by a running integer id until they are
 * removed. PlayEffect and PlayCarSkill take an effect from the pool or load its prefab, attach it,
 * then register it in effects; non-looping ones also get an expiry in particleTime that Update
 * checks. Remove returns effects of a living owner to the pool under their stored name, while
 * OnDie disposes them all.
 */
using System.Collections.Generic;
using System.Text;
using FairyGUI;
using UnityEngine;
using ZeroFramework;

public class EffectComponent : BaseDataComponent
{
    private Dictionary<int, GObject> effects;
    /// <summary>
    /// 记录非循环特效
    /// </summary>
    private Dictionary<int, float> particleTime;
    /// <summary>
    /// Incremented before use, so the first id is 1 and 0 can signal a failed PlayEffect.
    /// </summary>
    private int effectId;
    Vector2 effectPos;
    private StringBuilder effectPath;
    public override void Init(ActorBase ow, params object[] data)
    {
        base.Init(ow, data);
        effects = new Dictionary<int, GObject>();
        particleTime= new Dictionary<int, float>();
        effectPos = Vector2.zero;
        effectId = 0;
        effectPath = new StringBuilder();
    }

    /// <summary>
    /// 播放特效
    /// </summary>
    /// <param name="loop">是否是循环播放的特效</param>
    public int PlayEffect(string name, float posY = -1, bool loop = true)
    {
        var effect = GetEffect(name);
        if (effect == null) return 0;
        AddToPanel(effect, posY);
        return SaveData(name, effect, loop);
    }
    /// <summary>
    /// 保存特效数据
    /// </summary>
    private int  SaveData(string name,GObject effect, bool loop = true)
    {
        effectId++;
        effect.name = name;
        effects.Add(effectId, effect);
        if (!loop)
        {
            // Expiry is (duration + Time.time) * 1000, e.g. a 2 s system started at 10 s is stored
            // as 12000; the wrapped object must carry a ParticleSystem.
            var particle = effect.asLoader3D.wrapTarget.GetComponent<ParticleSystem>();
            particleTime.Add(effectId,(particle.main.duration+Time.time)*1000);
        }
        return effectId;
    }
    /// <summary>
    /// 把特效相加到战斗场景
    /// </summary>
    private void AddToPanel(GObject effect, float posY)
    {
        if (owner.TemplateId == 999)
            ((FightWin)Singleton<WindowManager>.Instance.GetWindow("FightWin")).contentPane.AddChild(effect);
        else
        {
            var parent = owner.model.parent;
            // Inserting at index + 1 places the effect directly after the owner's model among its
            // siblings.
            var index = parent.GetChildIndex(owner.model);
            parent.AddChildAt(effect, index + 1);
        }
        effectPos.x = owner.Position.x;
        // -1 centres on the owner: Position.y 500 and Height 200 give 400; any other posY is an
        // upward offset, so 50 gives 450.
        if (posY == -1)
        {
            posY = owner.Position.y - owner.Height * 0.5f;
        }
        else
        {
            posY = owner.Position.y - posY;
        }
        effectPos.y = posY;
        effect.position = effectPos;

    }
    /// <summary>
    /// 获取特效预设体
    /// </summary>
    private GObject GetEffect(string name)
    {
        GObject effect = Singleton<PoolManager>.Instance.Get(name);
        if (effect == null)
        {
            // Only a pool miss loads from Resources; clearing the shared builder keeps paths from
            // piling up across calls.
            effectPath.Clear();
            effectPath.Append("Effects/Prefabs/");
            effectPath.Append(name);
            var prefab = Resources.Load(effectPath.ToString());
            if (prefab != null)
            {
                var model = Object.Instantiate(prefab) as GameObject;
                GLoader3D loader = new GLoader3D();
                loader.SetSize(1, 1);
                loader.SetWrapTarget(model, false);
                effect = loader;
                
            }
            else
                return null;
        }
        return effect;
    }

    public override void Update(float tick)
    {
        base.Update(tick);
        foreach (var v in particleTime)
        {
            // Remove leaves particleTime untouched, so this loop can keep enumerating, and a later
            // pass over an expired id finds it gone from effects and does nothing.
            if (v.Value <= tick)
                Remove(v.Key);
        }
    }
    public void Remove(int id)
    {
        if (effects.ContainsKey(id))
        {
            var effect = effects[id];
            // effect.name was set in SaveData, so the effect goes back to the pool under the key
            // GetEffect looks up.
            if (owner.isAlive)
            {
                effect.RemoveFromParent();
                Singleton<PoolManager>.Instance.Recovery(effect.name, effect);
            }
            else
            {
                effect.asLoader3D.Dispose();
            }
            effects.Remove(id);
        }
    }
    public override void OnDie()
    {
        base.OnDie();
        foreach (var e in effects)
        {
            // Timed effects go too, since both maps are emptied afterwards and Update no longer
            // removes them.
            e.Value.asLoader3D.Dispose();
        }
        effects.Clear();
        particleTime.Clear();
    }

    public void PlayCarSkill(int skillid)
    {
        var skill = Singleton<SkillConfMgr>.Instance.GetModel(skillid);
        string effectName = skill.effect;
        if (string.IsNullOrEmpty(effectName)) return;
        var effect = GetEffect(effectName);
        if (effect == null) return;
        var posParent=((FightWin)Singleton<WindowManager>.Instance.GetWindow("FightWin")).contentPane;
        // The anchor depends on the skill id; the effect is always non-looping and its id is
        // discarded, so only Update's expiry removes it.
        if (skillid==200095)
        {
            effectPos = posParent.GetChild("playerEffect").position;
        }
        else
        {
            effectPos = posParent.GetChild("monsterEffect").position;
        }
        posParent.AddChild(effect);
        effect.position = effectPos;
        SaveData(effectName, effect, false);
    }
}
