using FairyGUI;
using ZeroFramework;

/// <summary>
/// A mold in WeaponSelectWin: its name and drawing; a click chooses it (OnSelectdModel, as a
/// blueprint's build does).
/// </summary>
public class MoldItem : ListCell
{
    GTextField txtName;
    GLoader imgWeapon;
    WeaponsConf conf;
    protected override void CacheComponents()
    {
        txtName = GetChild("txt_Name").asTextField;
        imgWeapon = GetChild("img_weapon").asLoader;
        onClick.Add(() =>
        {
            AudioManager.Instance.PlayOneShot(AudioName.button01);
            EventManager.Instance.DispatchEvent(EventName.OnSelectdModel, conf);
        });
    }

    /// <summary>
    /// datas[0]: the mold's WeaponsConf.
    /// </summary>
    public override void SetData(params object[] datas)
    {
        conf = (WeaponsConf)datas[0];
        txtName.text = conf.Name;
        UiUtils.SetGLoaderUrl(imgWeapon, conf.draw, "WeaponDraw");
    }
}
