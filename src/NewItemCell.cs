using FairyGUI;
using ZeroFramework;

/// <summary>
/// An item with its count and quality frame; a tap opens ItemDataWin.
/// </summary>
public class NewItemCell : ListCell
{
    GLoader imgBg;
    GLoader imgIcon;
    GTextField txtNum;
    int itemId;
    protected override void CacheComponents()
    {
        imgBg = GetChild("img_bg").asLoader;
        imgIcon = GetChild("img_Icon").asLoader;
        txtNum = GetChild("txt_Num").asTextField;
        onClick.Add(() => WindowManager.Instance.ShowWind(WinName.ItemDataWin, itemId));
    }

    /// <summary>
    /// datas: item id, then count.
    /// </summary>
    public override void SetData(params object[] datas)
    {
        itemId = (int)datas[0];
        ItemConf conf = Singleton<ItemConfMgr>.Instance.GetModel(itemId);
        UiUtils.SetGLoaderUrl(imgIcon, conf.icon);
        UiUtils.SetItemBg(imgBg, conf.quality);
        txtNum.text = datas[1].ToString();
    }
}
