/// <summary>
/// Window identifiers passed to WindowManager.ShowWind, as the smelting window does for
/// MaterialSureWin and WeaponAssembleWin. Each value equals its field name, and WeaponSmeltingWin's
/// winName property returns the same string as its constant here. The list covers login, loading
/// and main screens, missions, the weapon build chain from selection through smelting and assembly
/// to results, fights and battle ends, shops, rewards, settings and pop-up dialogs.
/// </summary>
public class WinName
{
    public const string FirstGamePlotWin = "FirstGamePlotWin";
    public const string LoginWin = "LoginWin";
    public const string LoadingWin = "LoadingWin";
    public const string MainWin = "MainWin";
    public const string MissionWin = "MissionWin";
    public const string ArsenalWin = "ArsenalWin";
    public const string WeaponSelectWin = "WeaponSelectWin";
    public const string WeaponSmeltingWin = "WeaponSmeltingWin";
    public const string MaterialSureWin = "MaterialSureWin";
    public const string WeaponAssembleWin = "WeaponAssembleWin";
    public const string WeaponShowResultWin = "WeaponShowResultWin";
    public const string FightWin = "FightWin";
    public const string AdWin = "AdWin";
    public const string BattleEndWin = "BattleEndWin";
    public const string WarningWin = "WarningWin";
    public const string RepairWin = "RepairWin";
    public const string SmeltWin = "SmeltWin";
    public const string SettingWin = "SettingWin";
    public const string SignInWin = "SignInWin";
    public const string NameIllegalWin = "NameIllegalWin";
    public const string TaskWin = "TaskWin";
    public const string BookWin = "BookWin";
    public const string ShopWin = "ShopWin";
    public const string HurryHookWin = "HurryHookWin";
    public const string OnHookWin = "OnHookWin";
    public const string ShopPopUpWin = "ShopPopUpWin";
    public const string HookAwardsWin = "HookAwardsWin";
    public const string HurryAwardsWin = "HurryAwardsWin";
    public const string MissionDataWin = "MissionDataWin";
    public const string AddDiamondWin = "AddDiamondWin";
    public const string PopUpWin = "PopUpWin";
    public const string ADPopWin = "ADPopWin";
    public const string MainBtnWin = "MainBtnWin";
    public const string BagWin = "BagWin";
    public const string ItemDataWin = "ItemDataWin";
    public const string PropertySystemWin = "PropertySystemWin";
}
