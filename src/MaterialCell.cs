/*
 * A list cell that shows one item's quality background, icon, name and bag count, with a lock
 * marker when the item needs a stage not yet reached. SetData expects datas[0] to be an ItemConf
 * and datas[1] a WeaponMoldType; it sets the lock, fills the display and enables the cell. The
 * count refreshes on OnItemChanged, filtered to this item's id, and a negative count shows a
 * placeholder string and always counts as enough. Callers use MissionLock on click to show the
 * unlock hint, and Enough to compare the count with a requirement.
 */
using ZeroFramework;
using FairyGUI;
using LitJson;
using UnityEngine;

public class MaterialCell : ListCell
{
        //背景框颜色
        private GLoader imgBg;

        private GLoader imgIcon;

        private GTextField txtName;

        private GTextField txtCount;

        private GObject objLock;

        //道具配置
        public ItemConf conf;

        //此材料当前数量
        private int curNum;

        //是否需要关卡解锁
        private bool missionLock;

        //当前关卡Id
        private int curMissionId;

        /// <summary>
        /// Stage id that must be reached, read from global config; 0 for items outside the switch
        /// in SetLock.
        /// </summary>
        private int lockId;
        protected override void CacheComponents()
        {
            base.CacheComponents();
            imgBg = GetChild("img_bg").asLoader;
            imgIcon = GetChild("img_Icon").asLoader;
            txtName = GetChild("txt_Name").asTextField;
            txtCount = GetChild("txt_Count").asTextField;
            objLock = GetChild("img_lock");
            // Each cached cell listens to the shared item-change event; Dispose removes the
            // listener.
            Singleton<EventManager>.Instance.AddUIListener(EventName.OnItemChanged, UpdateNum);
        }
        public override void SetData(params object[] datas)
        {
            base.SetData(datas);
            // A datas[0] that is not an ItemConf leaves conf null, and the next line throws.
            conf = datas[0] as ItemConf;
            UiUtils.SetItemBg(imgBg, conf.quality);
            SetLock((WeaponMoldType)datas[1]);
            UiUtils.SetGLoaderUrl(imgIcon, conf.icon);
            txtName.text = conf.Name;
            // Passing null skips UpdateNum's id filter, so the count is always read here.
            UpdateNum(null);
            SetState(true);
        }
        /// <summary>
        /// 设置xx关卡解锁
        /// </summary>
        void SetLock(WeaponMoldType weaponMoldType)
        {
            //当前解锁状态
            curMissionId = Singleton<MissionComponent>.Instance.GetCurMissionId();
            switch (conf.id)
            {
                case 10006:
                    lockId = int.Parse(Singleton<GlobalConfMgr>.Instance.GetModel((int)GlobalKey.UnlockYinMuMission).param);
                    break;
                case 10007:
                    lockId = int.Parse(Singleton<GlobalConfMgr>.Instance.GetModel((int)GlobalKey.UnlockSnowMission).param);
                    break;
                case 10008:
                    lockId = int.Parse(Singleton<GlobalConfMgr>.Instance.GetModel((int)GlobalKey.UnlockDarkMission).param);
                    break;
                case 10009:
                    lockId = int.Parse(Singleton<GlobalConfMgr>.Instance.GetModel((int)GlobalKey.UnlockJinMuMission).param);
                    break;
                default:
                    lockId = 0;
                    break;
            }
            // Locks only in Mold mode and only while the current stage is below lockId; with
            // current 5 and lockId 10 in Mold mode the lock shows, and any other mode never locks.
            objLock.visible =  curMissionId < lockId && weaponMoldType == WeaponMoldType.Mold;
            missionLock = curMissionId < lockId && weaponMoldType == WeaponMoldType.Mold;
        }
        /// <summary>
        /// 点击的时候判断是否可用
        /// </summary>
        public bool MissionLock()
        {
            if (missionLock)
            {
                UiUtils.Bubble(2052, this.parent, GetLockDes());
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// 获取关卡未解锁提示文本
        /// Only the "chapter-index" argument: Bubble formats string 2052 with it.
        /// </summary>
        private string GetLockDes()
        {
            ChapterConf[] chapterConf = Singleton<ChapterConfMgr>.Instance.GetAllModel();
            //减去90000得到具体关卡id
            int curId = lockId - 90000;
            int chapterId = 0;
            for (int i = 0; i < chapterConf.Length; i++)
            {
                // A chapter holds mission_num stages from name_des on.
                if (curId >= chapterConf[i].name_des && curId < chapterConf[i].name_des + chapterConf[i].mission_num)
                {
                    chapterId = chapterConf[i].id;
                    // A chapter with name_des 10 and mission_num 5 covers 10 to 14; curId 12 gives
                    // index 3, so the text reads "<chapter id>-3".
                    int index = curId - chapterConf[i].name_des + 1;
                    return chapterId.ToString() + "-" + index.ToString();
                }
            }
            // Empty when no chapter range contains curId.
            return "";
        }
        /// <summary>
        /// 刷新数量，参数是物品id
        /// </summary>
        /// <param name="data"></param>
        private void UpdateNum(params object[] data)
        {
            // data[0] must be a boxed int item id; changes to other items are ignored.
            if (data != null && (int)data[0] != conf.id)
            {
                return;
            }
            curNum = Singleton<ItemComponent>.Instance.GetItemNumById(conf.id);
            //判断如果是 战俘灵魂没有被搜索到的情况,显示问号
            if (curNum < 0)
            {
                txtCount.text = Singleton<StringConfMgr>.Instance.GetLanguage(10004);
                return;
            }
            txtCount.text = Singleton<StringConfMgr>.Instance.GetLanguage(10005, curNum);
        }
        /// <summary>
        /// 状态变灰 
        /// </summary>
        /// <param name="state"></param>
        public void SetState(bool state)
        {
            // A false state grays the cell and stops it receiving touches.
            this.grayed = !state;
            this.touchable = state;
        }
        /// <summary>
        ///  判断材料是否充足
        /// </summary>
        public bool Enough(int num)
        {
            //如果小于0则表示，没有搜索到该料为战俘灵魂，默认可用
            if (curNum < 0)
            {
                // A negative count is always treated as enough, whatever num is.
                return true;
            }
            else
            {
                return curNum >= num;
            }
        }


        public override void Dispose()
        {
            base.Dispose();
            Singleton<EventManager>.Instance.RemoveUIListener(EventName.OnItemChanged, UpdateNum);
        }
}
