/*
 * A reward row: it looks up datas[0], the item id, in ItemConfMgr to get its icon and shows
 * datas[1] as the count. Both must be boxed ints, or the unbox casts throw.
 */
using FairyGUI;
using UnityEngine;
using ZeroFramework;

public class MainWardCell : ListCell
{

    GLoader loader;
    GTextField count ;
    protected override void CacheComponents()
    {
        base.CacheComponents();
        loader = GetChild("img_dailyItemLoader").asLoader;
        count = GetChild("txt_Num").asTextField;
    }
    public override void SetData(params object[] datas)
    {
        int goodsid = (int)datas[0];
        int num = (int)datas[1];
        ItemConf itemConf = Singleton<ItemConfMgr>.Instance.GetModel(goodsid);
        UiUtils.SetGLoaderUrl(loader, itemConf.icon);
        count.text = num.ToString();
    }
}
