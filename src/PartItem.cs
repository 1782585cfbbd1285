using FairyGUI;

/// <summary>
/// A weapon part in WeaponAssembleWin (partItem: to place, partItemTop: placed on the weapon): its
/// name, and controller page 1 once placed.
/// </summary>
public class PartItem : ListCell
{
    GTextField txtName;
    Controller ctrState;
    protected override void CacheComponents()
    {
        txtName = GetChild("txt_Name").asTextField;
        ctrState = GetControllerAt(0);
    }

    /// <summary>
    /// datas: WeaponPartType, bool placed. Part names are strings 1200 + part.
    /// </summary>
    public override void SetData(params object[] datas)
    {
        txtName.text = StringConfMgr.Instance.GetLanguage(1200 + (int)(WeaponPartType)datas[0]);
        ctrState.selectedIndex = (bool)datas[1] ? 1 : 0;
    }
}
