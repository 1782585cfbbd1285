/*
 * Pop-up describing one item whose config id arrives as WinData[0]. OnShown fills in the name and
 * description, then switches on the item type to choose a controller page, the icon and two stat
 * lines, and it sets the quality background last. Weapon blueprints show attack and durability
 * ranges plus the weapon's skill text. Ores show ranges scaled by two global factors, parts show
 * two fixed attributes, and gold shows the icon alone.
 */
using FairyGUI;
using UnityEngine;
using ZeroFramework;

public class ItemDataWin : WindowBase
{

    private GTextField txtName;
    private GTextField txtDes;
    private GLoader imgBg;
    private GLoader imgIcon;
    private GTextField txtAtk;
    private GTextField txtNud;
    private Controller ctr;
    public override string panelName
    {
        get
        {
            return "GeneralWindow";
        }
    }

    public override string winName
    {
        get
        {
            return "ItemDataWin";
        }
    }

    protected override void CacheComponents(GComponent panel)
    {
        base.CacheComponents(panel);
        // The mask and the close button both just hide the window.
        contentPane.GetChild("btn_Mask").asButton.onClick.Add(Hide);
        contentPane.GetChild("n1").asCom.GetChild("btn_Close").asButton.onClick.Add(Hide);

        txtName = contentPane.GetChild("txtName").asTextField;
        txtDes = contentPane.GetChild("txtDes").asTextField;
        txtAtk = contentPane.GetChild("n10").asCom.GetChild("title").asTextField;
        txtNud = contentPane.GetChild("n9").asCom.GetChild("title").asTextField;
        imgIcon = contentPane.GetChild("img_Icon").asLoader;
        imgBg = contentPane.GetChild("img_bg").asLoader;
        ctr = contentPane.GetControllerAt(0);
    }
    protected override void OnShown()
    {
        base.OnShown();
        int id = (int)WinData[0];
        ItemConf conf = Singleton<ItemConfMgr>.Instance.GetModel(id);
        // Rotation and controller page are reset first because the window is reused and the cases
        // below change them; types not handled below stay on page 1.
        imgIcon.rotation = 0;
        ctr.selectedIndex = 1;
        txtName.text = conf.Name;
        txtDes.text = Singleton<StringConfMgr>.Instance.GetLanguage(conf.des);
        switch (conf.type)
        {
            case ItemType.Paper:
                ctr.selectedIndex = 0;
                WeaponsConf weaponsConf = Singleton<WeaponsConfMgr>.Instance.GetModel(conf.name);
                UiUtils.SetGLoaderUrl(imgIcon, conf.icon, "WeaponDraw");
                // Sword, and every type from Pike through Hammer in enum order, is drawn tilted 45
                // degrees.
                if (weaponsConf.type == WeaponType.Sword || weaponsConf.type >= WeaponType.Pike && weaponsConf.type <= WeaponType.Hammer)
                    imgIcon.rotation = 45.0f;

                string atkMin, atkMax, durMin, durMax;
                Singleton<WeaponComponent>.Instance.GetBluePrintProDes(weaponsConf.id, out atkMin, out atkMax, out durMin, out durMax);
                txtAtk.text = atkMin + "~" + atkMax;
                txtNud.text = durMin + "~" + durMax;
                // Stays empty when the weapon has no skill or its skill config is missing, so only
                // the label shows.
                string weaponDes = "";
                if (weaponsConf.skill != 0)
                {
                    var skillConf = Singleton<SkillConfMgr>.Instance.GetModel(weaponsConf.skill);
                    if (skillConf != null)
                    {
                        weaponDes = skillConf.Des;
                    }
                }
                txtDes.text = Singleton<StringConfMgr>.Instance.GetLanguage(10003)+ "：" + weaponDes;
                break;
            case ItemType.Gold:
                UiUtils.SetGLoaderUrl(imgIcon, conf.icon, null);
                ctr.selectedIndex = 2;
                break;
            case ItemType.Ores:
                UiUtils.SetGLoaderUrl(imgIcon, conf.icon, null);
                int[] cailiaos = Singleton<GlobalConfMgr>.Instance.GetCailiaoAdd(id);
                if (cailiaos!=null)
                {
                    // Global entries 27 and 28 hold the low and high factors as text; e.g. factors
                    // 0.8 and 1.2 on a base of 10 show 8-12 after flooring.
                    float minFactor = float.Parse(Singleton<GlobalConfMgr>.Instance.GetModel(27).param);
                    float maxFactor = float.Parse(Singleton<GlobalConfMgr>.Instance.GetModel(28).param);
                    txtAtk.text = Mathf.FloorToInt(minFactor * cailiaos[0])+"-"+ Mathf.FloorToInt(maxFactor * cailiaos[0]);
                    txtNud.text = Mathf.FloorToInt(minFactor * cailiaos[1]) + "-" + Mathf.FloorToInt(maxFactor * cailiaos[1]);
                }
                else
                {
                    // Ores without material data switch to page 2.
                    ctr.selectedIndex = 2;
                }
                break;
            case ItemType.Parts:
                PartsConf partsConf = Singleton<PartsConfMgr>.Instance.GetModel(conf.id);
                UiUtils.SetGLoaderUrl(imgIcon, conf.icon, null);
                txtAtk.text = partsConf.attr[0].ToString();
                txtNud.text = partsConf.attr[1].ToString();
                break;
        }
        UiUtils.SetItemBg(imgBg, conf.quality);
    }
}
