/// <summary>
/// Actor kinds, in order; MonsterActor.Init sets its enemyType to Hero.
/// </summary>
public enum ActorType
{
    Hero,
    Monster,
    Player,
    Box,
    MainHero,
    MainMonster,
}
