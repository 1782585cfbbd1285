using FairyGUI;
using ZeroFramework;

/// <summary>
/// A monster's skeleton, idling at the holder's place, and its name.
/// </summary>
public class ModelCell : ListCell
{
    GObject holder;
    GTextField txtName;
    GLoader3D spine;
    protected override void CacheComponents()
    {
        holder = GetChild("holder");
        txtName = GetChild("txt_Name").asTextField;
    }

    /// <summary>
    /// datas: the monster id. The previous skeleton goes back to the pool.
    /// </summary>
    public override void SetData(params object[] datas)
    {
        MonsterConf conf = Singleton<MonsterConfMgr>.Instance.GetModel((int)datas[0]);
        txtName.text = Singleton<StringConfMgr>.Instance.GetLanguage(conf.name);
        SpineManager.Instance.RecoverSpine(spine);
        spine = SpineManager.Instance.LoadSpineLoader(Singleton<ModelConfMgr>.Instance.GetModel(conf.model).model);
        AddChildAt(spine, GetChildIndex(holder));
        spine.position = holder.position;
        spine.spineAnimation.state.SetAnimation(0, AniName.Idle, true);
    }
}
