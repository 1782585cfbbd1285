/// <summary>
/// One cast of a skill: who casts it, at whom, and its config.
/// </summary>
public class Skill
{
    private ActorBase user;
    private ActorBase target;
    private SkillConf conf;

    public Skill(ActorBase user, ActorBase target, SkillConf conf)
    {
        this.user = user;
        this.target = target;
        this.conf = conf;
    }

    public ActorBase GetUser()
    {
        return user;
    }

    public ActorBase GetTarget()
    {
        return target;
    }

    public SkillConf GetConf()
    {
        return conf;
    }
}
