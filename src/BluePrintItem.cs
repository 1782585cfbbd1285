/*
 * A list cell for one weapon blueprint that, when clicked while unlocked, fills a shared detail
 * panel two levels up. The panel gets the weapon's name, attack and durability ranges, skill text,
 * element icon and up to four required-material slots, and its build button is rewired to this
 * cell. Pressing build the first time something is short pops a message listing the missing names.
 * Otherwise it offers an ad window for the first short material, or dispatches OnSelectdModel with
 * the config. Ad rewards add items and broadcast UpdateBluePintViewAfterAD with the weapon id, and
 * only the cell whose config id matches refreshes its slots.
 */
using System.Collections.Generic;
using ZeroFramework;
using FairyGUI;
using LitJson;

public class BluePrintItem : ListCell
{
        private GTextField txtNdurance;

        private GTextField txtOhter;

        private GTextField txtAtk;

        private GTextField txtName;

        /// <summary>
        /// Set from datas[0] in SetData and read by nearly every other method, so SetData has to
        /// run before any click, build press or ad event reaches this cell.
        /// </summary>
        private WeaponsConf curConf;

        private bool isUnLock;

        /// <summary>
        /// The cell's grandparent, shared by every cell in the list; all detail widgets are looked
        /// up here rather than on the cell itself.
        /// </summary>
        private GComponent comPanel;

        private GLoader imgWeapon;

        private GLoader imgBg;

        //weapon的属性
        private GLoader imgElement;
        //合成弩机的按钮
        private GButton btnBuild;
        //需求材料1
        private GComponent needMaterial1;
        //需求材料2
        private GComponent needMaterial2;
        //需求材料3
        private GComponent needMaterial3;
        //需求材料4
        private GComponent needMaterial4;
        //所有需求材料的面板列表
        private List<GComponent> needMaterials;
        //材料表
        private Dictionary<int, int> dic;

        //用于判断是否已经提示过
        private bool isDesShow;
        //用于记录看广告增加相应数量
        private int idInDic;
        /// <summary>
        /// Paired with idInDic: the shortfall of that material (needed minus owned), which
        /// WatchAdOnClickPaper adds to the bag.
        /// </summary>
        private int countDiviation;
        //用于记录看广告增加相应数量
        private int idBtn;
        /// <summary>
        /// Amount shown in the ad window opened from a slot's obtain button; WatchAdOnClickBtn
        /// recomputes its own amount from idBtn instead of reading this.
        /// </summary>
        private int countBtn;

        /// <summary>
        /// Controller 0 of the cell: SetLock selects index 0 when unlocked and 1 when locked.
        /// </summary>
        private Controller ctrState;
        protected override void CacheComponents()
        {
            base.CacheComponents();
            imgWeapon = GetChild("img_weapon").asLoader;
            imgBg = GetChild("img_ItemBg").asLoader;
            ctrState = GetControllerAt(0);
            // Clicking the cell itself, not the panel, triggers OnClick.
            onClick.Add(OnClick);

            // One event is shared by all cells, so UpdateBluePintView filters by weapon id;
            // Dispose removes this listener.
            Singleton<EventManager>.Instance.AddUIListener(EventName.UpdateBluePintViewAfterAD, UpdateBluePintView);
        }
        public override void SetData(params object[] datas)
        {
            base.SetData(datas);

            // Every cell writes the same panel, so whichever cell was clicked last decides what
            // the panel shows and whose OnClickBtn the build button runs.
            comPanel = this.parent.parent;
            txtName = comPanel.GetChild("txt_Name").asTextField;
            txtNdurance = comPanel.GetChild("atr_Nud").asCom.GetChild("title").asTextField;
            txtAtk = comPanel.GetChild("atr_Atk").asCom.GetChild("title").asTextField;
            txtOhter = comPanel.GetChild("txt_Property").asTextField;
            imgElement = comPanel.GetChild("img_Element").asLoader;

            //需求材料和制作按钮
            btnBuild = comPanel.GetChild("btnBuild").asButton;
            needMaterial1 = comPanel.GetChild("n60").asCom;
            needMaterial2 = comPanel.GetChild("n61").asCom;
            needMaterial3 = comPanel.GetChild("n62").asCom;
            needMaterial4 = comPanel.GetChild("n63").asCom;
            //将所有的需求材料放在List中
            if (needMaterials != null)
            {
                // Clearing rather than appending keeps exactly four entries in slot order n60 to
                // n63 when SetData runs again on a reused cell; CreateMaterialDataCom picks slots
                // by this position.
                needMaterials.Clear();
            }
            else
            {
                needMaterials = new List<GComponent>();
            }
            needMaterials.Add(needMaterial1);
            needMaterials.Add(needMaterial2);
            needMaterials.Add(needMaterial3);
            needMaterials.Add(needMaterial4);

            curConf = datas[0] as WeaponsConf;
            // Starts empty, so a build press before UpdatePaperMaterials has run finds no
            // materials to check; UpdatePaperMaterials later replaces it.
            dic = new Dictionary<int, int>();
            // SetLock and UpdateNomal both read isUnLock, so it is set before either is called.
            isUnLock=Singleton<WeaponComponent>.Instance.IsWeaponUnlocked(curConf.id);
            SetLock();
            UpdateNomal();
        }
        private void SetLock()
        {
            if (isUnLock == true)
            {
                ctrState.selectedIndex = 0;
                // The locked branch leaves touchable as it was; OnClick still handles the locked
                // case by showing bubble 2044.
                this.touchable = true;
            }
            else
            {
                ctrState.selectedIndex = 1;
            }
        }

        /// <summary>
        /// 当接收到看完广告的之后这个方法会被调用 
        /// </summary>
        /// <param name="data"></param>
        private void UpdateBluePintView(params object[] data)
        {
            // data[0] must be a boxed int weapon id, as sent by both ad callbacks; another type
            // throws on this cast.
            int id = (int)data[0];
            //确定是当前界面被调用
            if (id == curConf.id)
            {
                UpdatePaperMaterials();
            }
        }
         private void UpdateNomal()
        {
            // Locked cells skip all drawing, keeping whatever background and weapon image the
            // loaders already hold.
            if (!this.isUnLock)
            { 
				return;
			}
			Singleton<ItemConfMgr>.Instance.GetModel(curConf.id);
            //设置外框颜色
            UiUtils.SetItemBg(imgBg, curConf.quality);
            //设置绘制方式
            UiUtils.SetGLoaderUrl(imgWeapon, curConf.draw, "WeaponDraw");
            // Reset first so a reused cell does not keep the previous weapon's transform; types
            // not listed stay at scale 1 and rotation 0. A Sword gets scale (-0.3, 0.3), mirrored
            // horizontally, and a 45 degree turn.
            imgWeapon.rotation = 0;
            imgWeapon.SetScale(1f, 1f);
            switch (curConf.type)
            {
                case WeaponType.Sword:
                    imgWeapon.SetScale(-0.3f, 0.3f);
                    imgWeapon.rotation = 45f;
                    break;

                case WeaponType.Hammer:
                    imgWeapon.SetScale(0.3f, 0.3f);
                    imgWeapon.rotation = 45f;
                    break;

                case WeaponType.Bow:
                    imgWeapon.SetScale(0.35f, 0.35f);
                    break;

                case WeaponType.Pike:
                    imgWeapon.rotation = 45f;
                    break;
                case WeaponType.Axe:
                    imgWeapon.rotation = 45f;
                    break;
                case WeaponType.Shield:
                    imgWeapon.rotation = 0f;
                    imgWeapon.SetScale(0.15f, 0.15f);
                    break;
            }
        }
       

        /// <summary>
        /// 武器名，描述等
        /// </summary>
        private void UpdateData()
        {
            txtName.text = curConf.Name;
            string attack1;
            string attack2;
            string ndurance1;
            string ndurance2;
            // The four out strings are the low and high ends of attack and durability, shown below
            // as "low-high".
            Singleton<WeaponComponent>.Instance.GetBluePrintProDes(curConf.id, out attack1, out attack2, out ndurance1, out ndurance2);
            txtNdurance.text = ndurance1 + "-" + ndurance2;
            txtAtk.text = attack1 + "-" + attack2;
            //技能属性
            string skillDes = "";
            // A skill id of 0, or one with no config, leaves skillDes empty, so the label shows
            // only string 10003 and the colon.
            if (curConf.skill != 0)
            {
                SkillConf skillConf = Singleton<SkillConfMgr>.Instance.GetModel(curConf.skill);
                if (skillConf != null)
                {
                    skillDes = skillConf.Des;
                }
            }

            txtOhter.text = Singleton<StringConfMgr>.Instance.GetLanguage(10003) + "：" + skillDes;

            // Only the first element of Attributes sets the icon; an empty array throws here.
            UiUtils.SetAttribute(imgElement, curConf.Attributes[0]);
            //需求材料
            UpdatePaperMaterials();
        }
        public void OnClick()
        {
            SingletonMono<AudioManager>.Instance.PlayOneShot("sound_button01");
            //如果解锁直接开始，如果没有解锁则提示
            if (isUnLock == true)
            {
                // Clearing before adding keeps a single handler on the shared build button, bound
                // to the cell clicked most recently.
                btnBuild.onClick.Clear();
                btnBuild.onClick.Add(OnClickBtn);
                // The panel is filled only on click, not in SetData.
                UpdateData();
            }
            else
            {
                UiUtils.Bubble(2044);
            }
        }
        private void OnClickBtn()
        {
            if (isUnLock == true)
            {
                //下引导
                Singleton<NewGuideCompontent>.Instance.EndStep();
                //获取弩机部件是否足够，如果足够打造，如果不足提示差何物
                string diviationItemStrName = "";
                // The break ends this loop after its first entry, so only the first material in
                // dic can add a name here.
                foreach (var kv in dic)
                {
                    int id = kv.Key;
                    //得到背包里的数量
                    int num = Singleton<ItemComponent>.Instance.GetItemNumById(id);
                    //数量不足
                    if (num < kv.Value)
                    {
                        ItemConf itemConf = Singleton<ItemConfMgr>.Instance.GetModel(id);
                        diviationItemStrName = diviationItemStrName + "," + itemConf.Name + ",";
                    }
                    break;
                }
                // A special part counts as missing only when the bag holds none of it; names after
                // the first are joined with a comma.
                for (int i = 0; i < curConf.specilPart.Length; i++)
                {
                    if (Singleton<ItemComponent>.Instance.GetItemNumById(curConf.specilPart[i]) == 0)
                    {
                        ItemConf itemConf = Singleton<ItemConfMgr>.Instance.GetModel(curConf.specilPart[i]);
                        if (i > 0)
                        {
                            diviationItemStrName = diviationItemStrName + "," + itemConf.Name;
                        }
                        else
                        {
                            diviationItemStrName += itemConf.Name;
                        }
                    }
                }

                Singleton<GuideComponent>.Instance.EndGuide(GuideSystemID.CheBinYinDaoId4Pos2);
                //如果是弹出后的第二次点击，进去提示比较次数
                if (isDesShow)
                {
                    // Once the popup has been shown, later presses go straight to the ad or build
                    // branch even if items are still short; isDesShow is reset only in Dispose.
                    diviationItemStrName = null;
                }
                if (!string.IsNullOrEmpty(diviationItemStrName))
                {
                    isDesShow = true;
                    UiUtils.PopUpWin(Singleton<StringConfMgr>.Instance.GetLanguage(2012, diviationItemStrName));
                }
                else
                {
                    // The first dic entry with too few in the bag opens an ad window offering the
                    // shortfall: 5 needed with 2 owned gives countDiviation 3. Special parts are
                    // not rechecked on this path.
                    foreach (var kv in dic)
                    {
                        int id = kv.Key;
                        //得到背包里的数量
                        int num = Singleton<ItemComponent>.Instance.GetItemNumById(id);
                        //数量不足
                        if (num < kv.Value)
                        {
                            idInDic = kv.Key;
                            countDiviation = kv.Value - num;
                            ADPopWin win = Singleton<WindowManager>.Instance.ShowWind("ADPopWin", 2039, countDiviation, 0, idInDic) as ADPopWin;
                            win.action = WatchAdOnClickPaper;
                            win.UmCollect("TuZhiWinAddPart");
                            return;
                        }
                    }
                    // Reached only when every dic entry is met, including when dic is empty.
                    Singleton<EventManager>.Instance.DispatchEvent(EventName.OnSelectdModel, curConf);
                }
            }

        }
        /// <summary>
        /// 读取需求材料表,更新面板
        /// </summary>
        void UpdatePaperMaterials()
        {
            // If GetWeaponMaterials returns null, the slots keep their previous visibility and
            // contents.
            dic = Singleton<WeaponsConfMgr>.Instance.GetWeaponMaterials(curConf);
            if (dic != null)
            {
                // All four slots are hidden first, so a weapon needing fewer materials shows no
                // leftovers. Each entry then re-shows one slot in order, so dic can hold at most
                // four entries.
                for (int i = 0; i < needMaterials.Count; i++)
                {
                    needMaterials[i].visible = false;
                }
                int index = 0;
                foreach (var kv in dic)
                {
                    //给以刷新道具
                    CreateMaterialDataCom(index, kv.Key, kv.Value);
                    index++;
                }

            }

        }
        void CreateMaterialDataCom(int index, int id, int neededCount)
        {
            //设置显示区，以及各个需求点位
            GComponent com = needMaterials[index];
            com.visible = true;
            GLoader img = com.GetChild("img_Material").asLoader;
            GTextField txtCount = com.GetChild("txt_hanNum").asTextField;
            GButton btnObtain = com.GetChild("btn_Obtain").asButton;

            ItemConf itemConf = Singleton<ItemConfMgr>.Instance.GetModel(id);
            int curCount = Singleton<ItemComponent>.Instance.GetItemNumById(id);
            UiUtils.SetGLoaderUrl(img, itemConf.icon);
            // Shows owned over needed, e.g. 3 owned of 5 needed reads "3/5".
            txtCount.text = string.Format("{0}/{1}", curCount, neededCount);
            //获取途径按钮的文字
            btnObtain.title = Singleton<StringConfMgr>.Instance.GetLanguage(5005);
            // Slots are reused across weapons and refreshes, so clearing keeps one obtain handler
            // per slot.
            btnObtain.onClick.Clear();
            //添加按钮这个点击方法
            btnObtain.onClick.Add(delegate ()
            {
                // idBtn is stored on the cell because WatchAdOnClickBtn needs to know which item
                // to add after the window closes.
                idBtn = id;
                // Defaults to 1; ore items with ids 10005 to 10009 instead read their amount from
                // the matching global config entry, parsed as an int.
                countBtn = 1;
                if (itemConf.type == ItemType.Ores)
                {
                    switch (idBtn)
                    {
                        case 10005:
                            countBtn = int.Parse(Singleton<GlobalConfMgr>.Instance.GetModel((int)GlobalKey.WatchAddPartOfCrossbow1).param);
                            break;
                        case 10006:
                            countBtn = int.Parse(Singleton<GlobalConfMgr>.Instance.GetModel((int)GlobalKey.WatchAddPartOfCrossbow2).param);
                            break;
                        case 10007:
                            countBtn = int.Parse(Singleton<GlobalConfMgr>.Instance.GetModel((int)GlobalKey.WatchAddPartOfCrossbow3).param);
                            break;
                        case 10008:
                            countBtn = int.Parse(Singleton<GlobalConfMgr>.Instance.GetModel((int)GlobalKey.WatchAddPartOfCrossbow4).param);
                            break;
                        case 10009:
                            countBtn = int.Parse(Singleton<GlobalConfMgr>.Instance.GetModel((int)GlobalKey.WatchAddPartOfCrossbow5).param);
                            break;
                    }
                }

                ADPopWin win = Singleton<WindowManager>.Instance.ShowWind("ADPopWin", 2039, countBtn, 0, id) as ADPopWin;
                // The window calls this action with whether the ad finished; it is assigned after
                // ShowWind returns.
                win.action = WatchAdOnClickBtn;
                win.UmCollect("TuZhiWinAddPart");
            });
        }
        /// <summary>
        /// 看广告获得弩机后调用
        /// </summary>
        void WatchAdOnClickPaper(bool result)
        {
            // A false result grants nothing; idInDic and countDiviation were set in OnClickBtn
            // just before the window opened.
            if (!result) return;
            Singleton<ItemComponent>.Instance.AddItem(idInDic, countDiviation, true);
            Singleton<EventManager>.Instance.DispatchEvent(EventName.UpdateBluePintViewAfterAD, curConf.id);
        }


        /// <summary>
        /// 看广告获得材料后调用这个方法
        /// </summary>
        void WatchAdOnClickBtn(bool result)
        {
            if (!result) return;
            // Repeats the slot handler's table so the amount added matches the amount the window
            // displayed.
            int addCount = 1;
            ItemConf itemConf = Singleton<ItemConfMgr>.Instance.GetModel(idBtn);
            if (itemConf.type == ItemType.Ores)
            {
                switch (idBtn)
                {
                    case 10005:
                        addCount = int.Parse(Singleton<GlobalConfMgr>.Instance.GetModel((int)GlobalKey.WatchAddPartOfCrossbow1).param);
                        break;
                    case 10006:
                        addCount = int.Parse(Singleton<GlobalConfMgr>.Instance.GetModel((int)GlobalKey.WatchAddPartOfCrossbow2).param);
                        break;
                    case 10007:
                        addCount = int.Parse(Singleton<GlobalConfMgr>.Instance.GetModel((int)GlobalKey.WatchAddPartOfCrossbow3).param);
                        break;
                    case 10008:
                        addCount = int.Parse(Singleton<GlobalConfMgr>.Instance.GetModel((int)GlobalKey.WatchAddPartOfCrossbow4).param);
                        break;
                    case 10009:
                        addCount = int.Parse(Singleton<GlobalConfMgr>.Instance.GetModel((int)GlobalKey.WatchAddPartOfCrossbow5).param);
                        break;
                }
            }
            Singleton<ItemComponent>.Instance.AddItem(idBtn, addCount, true);
            // Broadcasting instead of calling UpdatePaperMaterials routes the refresh through
            // UpdateBluePintView's id check.
            Singleton<EventManager>.Instance.DispatchEvent(EventName.UpdateBluePintViewAfterAD, this.curConf.id);
        }
        public override void Dispose()
        {
            base.Dispose();
            if (dic != null)
            {
                dic = null;
            }
            // Resetting isDesShow lets a reused cell show the shortage popup again.
            isDesShow = false;
            // Unregistering here stops a disposed cell from reacting to later ad refreshes.
            Singleton<EventManager>.Instance.RemoveUIListener(EventName.UpdateBluePintViewAfterAD, UpdateBluePintView);
            if (needMaterials!=null)
            {
                needMaterials.Clear();
                needMaterials = null;
            }
        }
}
