/*
 * Fills one shop row from a ShopsConf and sells it. SetData keeps the row for the click handler.
 * SetData and each purchase both call UpdateState, which shows the remaining daily count from
 * TimeComponent and uses it to enable the buy button. A purchase checks the currency balance,
 * takes the price, grants the item and records the buy.
 */
using FairyGUI;

/// <summary>
/// One shop row: num of an item for price of a currency item, at most limit buys a day.
/// </summary>
public class ShopCell : ListCell
{
    GLoader imgIcon;
    GTextField txtName;
    GTextField txtNum;
    GTextField txtLimit;
    GButton btnBuy;
    ShopsConf conf;
    protected override void CacheComponents()
    {
        imgIcon = GetChild("img_Icon").asLoader;
        txtName = GetChild("txt_Name").asTextField;
        txtNum = GetChild("txt_Num").asTextField;
        txtLimit = GetChild("txt_Limit").asTextField;
        btnBuy = GetChild("btn_Buy").asButton;
        btnBuy.onClick.Add(OnBuyClick);
    }

    /// <summary>
    /// datas: the ShopsConf row.
    /// </summary>
    public override void SetData(params object[] datas)
    {
        conf = (ShopsConf)datas[0];
        ItemConf itemConf = Singleton<ItemConfMgr>.Instance.GetModel(conf.item);
        UiUtils.SetGLoaderUrl(imgIcon, itemConf.icon);
        txtName.text = itemConf.Name;
        txtNum.text = "x" + conf.num;
        // The buy button shows the currency's icon, with the price as its title.
        btnBuy.icon = UiUtils.GetUrlByName(Singleton<ItemConfMgr>.Instance.GetModel(conf.currency).icon);
        btnBuy.title = conf.price.ToString();
        UpdateState();
    }

    void UpdateState()
    {
        // With a limit of 5 and 2 bought today, left is 3 and string 7102 is filled with 3 and 5;
        // after 5 buys, left is 0.
        int left = conf.limit - TimeComponent.Instance.GetShopBought(conf.id);
        txtLimit.text = Singleton<StringConfMgr>.Instance.GetLanguage(7102, left, conf.limit);
        // Sold out for today.
        btnBuy.enabled = left > 0;
    }

    void OnBuyClick()
    {
        // When the balance is below the price, bubble 7101 names the currency and nothing is taken
        // or granted.
        if (ItemComponent.Instance.GetItemNumById(conf.currency) < conf.price)
        {
            UiUtils.Bubble(7101, null, Singleton<ItemConfMgr>.Instance.GetModel(conf.currency).Name);
            return;
        }
        ItemComponent.Instance.SubItem(conf.currency, conf.price);
        ItemComponent.Instance.AddItem(conf.item, conf.num);
        // The buy is recorded under the row id, so the UpdateState that follows lowers the count
        // shown.
        TimeComponent.Instance.AddShopBought(conf.id);
        UpdateState();
    }
}
