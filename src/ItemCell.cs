/*
 * List cell showing an item's icon and count from an ItemInfo passed as the second data entry.
 */
using UnityEngine;
using FairyGUI;
using ZeroFramework;

public class ItemCell : ListCell
{
    GLoader imgLoader;
    GTextField txtNum;
    ItemInfo itemInfo;
    
    protected override void CacheComponents()
    {
        base.CacheComponents();
        imgLoader = GetChild("img_Loader").asLoader;
        txtNum = GetChild("txt_ItemNum").asTextField;
    }

    public override void SetData(params object[] datas)
    {
        base.SetData(datas);
        int type = (int)datas[0];
        // A null second entry keeps the previously set item, so the icon and count are redrawn for
        // it.
        if (datas[1] != null)
        {
            itemInfo = (ItemInfo) datas[1];
        }
        ItemConf itemConf = ItemConfMgr.Instance.GetModel(itemInfo.id);
        UiUtils.SetGLoaderUrl(imgLoader, itemConf.icon);
        txtNum.text = itemInfo.num.ToString();
    }
}
