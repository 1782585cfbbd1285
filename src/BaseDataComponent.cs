/// <summary>
/// Base for per-actor components: Init stores the owning actor; Update and OnDie are empty hooks.
/// </summary>
public class BaseDataComponent
{
    protected ActorBase owner;
    public virtual void Init(ActorBase ow,params object[] data)
    {
        owner = ow;
    }

    public virtual void Update(float tick)
    {
    }

    public virtual void OnDie()
    {
    }
}
