/*
 * Battle list cell showing one hero's hit points on a bar whose maximum is the current weapon's
 * durability, with an icon for the weapon type. It listens for actor hit point changes from
 * CacheComponents onward and updates only for its own hero; at zero it grays the bar, switches the
 * state controller to 1 and stops listening. Dispose also removes the listener.
 */
using UnityEngine;
using FairyGUI;
using ZeroFramework;

public class FightHeroCell : ListCell
{
    GProgressBar barHp;
    HeroActor hero;
    Controller state;
    GLoader weaponLoader;

    protected override void CacheComponents()
    {
        base.CacheComponents();
        barHp = GetChild("bar_hp").asProgress;
        weaponLoader = barHp.asCom.GetChild("img_WeaponIcon").asLoader;
        state = GetController("state");
        EventManager.Instance.AddGameWorldListener(EventName.OnActorHpChanged, OnHpChange);
    }
    
    public override void SetData(params object[] datas)
    {
        base.SetData(datas);
        hero = datas[0] as HeroActor;
        WeaponInfo weaponInfo = hero.GetCurWeaponInfo();
        barHp.max = weaponInfo.maxDurability;
        barHp.min = 0;
        barHp.value = hero.hp;
        barHp.grayed = false;
        WeaponsConf weaponsConf = WeaponsConfMgr.Instance.GetModel(weaponInfo.templateId);
        // Weapon types outside the six cases leave an empty icon name.
        string s = "";
        switch (weaponsConf.type)
        {
            case WeaponType.Sword: s = "sword"; break;
            case WeaponType.Bow: s = "bow"; break;
            case WeaponType.Pike: s = "pike"; break;
            case WeaponType.Axe: s = "axe"; break;
            case WeaponType.Hammer: s = "hammer"; break;
            case WeaponType.Shield: s = "shield"; break;
        }
        UiUtils.SetGLoaderUrl(weaponLoader, s, "Fight");
    }

    void OnHpChange(params object[] data)
    {
        // The event's first entry is the actor id, compared against the hero's roleId.
        int actorid = (int) data[0];
        if (actorid == hero.roleId)
        {
            barHp.value = hero.hp;
            if (hero.hp == 0)
            {
                barHp.grayed = true;
                state.selectedIndex = 1;
                EventManager.Instance.RemoveGameWorldListener(EventName.OnActorHpChanged, OnHpChange);
            }
        }
    }

    public override void Dispose()
    {
        base.Dispose();
        EventManager.Instance.RemoveGameWorldListener(EventName.OnActorHpChanged, OnHpChange);
    }
}
