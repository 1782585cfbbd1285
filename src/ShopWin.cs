using FairyGUI;
using ZeroFramework;

/// <summary>
/// Shop tab page: one ShopCell per row of the shops table; MainBtnWin shows and hides it.
/// </summary>
public class ShopWin : WindowBase
{
    public override string panelName => "Main";

    public override string winName => "ShopWin";

    GList listShop;
    ShopsConf[] goods;
    protected override void CacheComponents(GComponent panel)
    {
        goods = ShopsConfMgr.Instance.GetAllModel();
        listShop = contentPane.GetChild("list_Shop").asList;
        listShop.itemRenderer = (i, obj) => ((ShopCell)obj).SetData(goods[i]);
    }

    protected override void OnShown()
    {
        base.OnShown();
        // Rendered on every show, so a daily refresh of the bought counts shows.
        listShop.numItems = goods.Length;
    }
}
