/*
 * Base actor storing a role id, type and optional data; its Update does nothing.
 */
using ZeroFramework;

public class Actor
{
	public int roleId;

	public ActorType type;

	public object param;

	public virtual void Create(int id, ActorType actorType, object data = null)
	{
		roleId = id;
		type = actorType;
		param = data;
	}

	public virtual void Update(float tick)
	{
	}
}
