/*
 * A plain data holder for a hero id and a WeaponInfo, which default to 0 and null.
 */
using UnityEngine;
using ZeroFramework;

public class HeroFightData 
{
    public int heroId = 0;
    public WeaponInfo weapon = null;
}
