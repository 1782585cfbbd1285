using FairyGUI;

/// <summary>
/// A hero of the next mission: icon and name.
/// </summary>
public class MissionHeroCell : ListCell
{
    GLoader imgIcon;
    GTextField txtName;
    protected override void CacheComponents()
    {
        imgIcon = GetChild("img_Icon").asLoader;
        txtName = GetChild("txt_Name").asTextField;
    }

    /// <summary>
    /// datas: the hero id.
    /// </summary>
    public override void SetData(params object[] datas)
    {
        HeroConf conf = Singleton<HeroConfMgr>.Instance.GetModel((int)datas[0]);
        UiUtils.SetGLoaderUrl(imgIcon, conf.icon, "GeneralWindow");
        txtName.text = Singleton<StringConfMgr>.Instance.GetLanguage(conf.name);
    }
}
