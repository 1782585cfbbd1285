/*
 * Player actor: base setup, skills from the player data's car skills, base attack 100.
 */
using ZeroFramework;

public class PlayerActor : ActorBase
{
    public override void Init(int id)
    {
        base.Init(id);
        skillComponent.Init(this, Singleton<PlayerDataComponent>.Instance.GetCarSkills());
        baseAtk = 100;
    }

    public override void RecoverModel()
    {
        
    }
}
