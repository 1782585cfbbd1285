/*
 * Shows one reward in the box preview: SetData takes an item id and an amount, loads the icon
 * named in that item's config and prints the amount.
 */
using FairyGUI;


public class BoxItemCell : ListCell
{
    GLoader itemLoader;
    GTextField itemNumText;
    int itemId;
    int itemNum;
    protected override void CacheComponents()
    {
        itemLoader = GetChild("img_dailyItemLoader").asLoader;
        itemNumText = GetChild("txt_ItemNum").asTextField;
    }

    /// <summary>
    /// Both values must be boxed ints, id first and amount second.
    /// </summary>
    public override void SetData(params object[] datas)
    {
        itemId = (int)datas[0];
        itemNum = (int)datas[1];
        ItemConf itemConf = Singleton<ItemConfMgr>.Instance.GetModel(itemId);
        UiUtils.SetGLoaderUrl(itemLoader, itemConf.icon, null);
        itemNumText.text = itemNum.ToString();
    }
}
