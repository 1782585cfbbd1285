/*
 * Singleton that keeps FairyGUI windows by their winName. A window is created by reflection on
 * first show and reused after that. It also computes the safe-area heights that WindowBase reads
 * while building its pane. Other jobs: registering custom classes for package item URLs, toggling
 * touch on the whole GRoot, and hiding or disposing every stored window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZeroFramework;
using FairyGUI;

namespace ZeroFramework
{
    public class WindowManager:Singleton<WindowManager>
    {
        private float safeHight;
        public float SafeHight { get { return safeHight; } }

        private float backHight;
        public float BackHight { get { return backHight; } }

        /// <summary>
        /// Keys come from each window's winName property, not from the type name given to ShowWind.
        /// </summary>
        private Dictionary<string, WindowBase> _uIArray = new Dictionary<string, WindowBase>();

        /// <summary>
        /// Nothing to set up here; SafeHight and BackHight stay 0 until FitUi runs.
        /// </summary>
        public override void Init()
        {
        }

        //一定要在设置safe area之后调用
        public void FitUi() {
            //获取屏幕安全区左下角坐标换算到以屏幕左下角为原点的坐标,(本质是scroll view的居中底部显示的原点)
            //这里实际取得是全局的safe area
            Vector2 position = new Vector2(0, Screen.height - Screen.safeArea.height);
            //全局坐标转换到本地位置(x = 0时y distance是从顶部开始算的)
            float distanceY = GRoot.inst.GlobalToLocal(position).y;
            // 调整界面y坐标（让Y坐标碰到边界线）
            GRoot.inst.y = distanceY * (GRoot.inst.scaleY);
            //可显示的有效高度
            safeHight = GRoot.inst.height - distanceY;

            // The full root height, so a background child can also cover the area outside the safe
            // region; e.g. with a root height of 1334 and a distanceY of 50, safeHight is 1284 and
            // backHight is 1334.
            backHight = GRoot.inst.height;
        }

        /// <summary>
        /// Must run before any object from these URLs is created, so that FairyGUI builds it as the
        /// given class; two URLs share PartItem.
        /// </summary>
        public void RegisterScripts() {
            //注册通用格子UI
            UIObjectFactory.SetPackageItemExtension("ui://Resources/item", typeof(NewItemCell));
            //注册车辆技能格UI
            UIObjectFactory.SetPackageItemExtension("ui://Fight/carSkillCell", typeof(CarSkillCell));
            //注册战斗怪物格子UI
            UIObjectFactory.SetPackageItemExtension("ui://Fight/fightMonsterCell", typeof(FightMonsterCell));
            //注册伤害数字UI
            UIObjectFactory.SetPackageItemExtension("ui://Fight/HurtNum", typeof(HurtNum));
            //注册道具格子UI
            UIObjectFactory.SetPackageItemExtension("ui://Fight/item", typeof(ItemCell));
            //注册每日任务UI
            UIObjectFactory.SetPackageItemExtension("ui://Main/dailyTaskItem", typeof(DailyTaskCell));
            //注册礼包按钮UI
            UIObjectFactory.SetPackageItemExtension("ui://Main/com_btnBox", typeof(AwardBoxCell));
            //注册怪物任务UI
            UIObjectFactory.SetPackageItemExtension("ui://Main/MainTaskItem", typeof(MainTaskCell));
            //注册礼包道具UI
            UIObjectFactory.SetPackageItemExtension("ui://Main/dailyAward", typeof(BoxItemCell));
            //注册赏格UI
            UIObjectFactory.SetPackageItemExtension("ui://Main/mainWard", typeof(MainWardCell));
            //注册商店UI
            UIObjectFactory.SetPackageItemExtension("ui://Main/shopItem", typeof(ShopCell));
            //注册任务UI
            UIObjectFactory.SetPackageItemExtension("ui://Mission/characterItem", typeof(MissionHeroCell));
            //注册3D模型UI
            UIObjectFactory.SetPackageItemExtension("ui://Mission/ModelLoader", typeof(ModelCell));
            //注册图纸列表UI
            UIObjectFactory.SetPackageItemExtension("ui://WeaponFactory/blueprintItem", typeof(BluePrintItem));
            //注册模具UI
            UIObjectFactory.SetPackageItemExtension("ui://WeaponFactory/moldItem", typeof(MoldItem));
            //注册材料UI
            UIObjectFactory.SetPackageItemExtension("ui://WeaponFactory/materialItem", typeof(MaterialCell));
            //注册队伍UI
            UIObjectFactory.SetPackageItemExtension("ui://WeaponFactory/partItem", typeof(PartItem));
            //注册图纸UI
            UIObjectFactory.SetPackageItemExtension("ui://WeaponFactory/partItemTop", typeof(PartItem));
        }

        /// <summary>
        /// 获取窗体的方式
        /// </summary>
        /// <param name="uiName">界面名称</param>
        /// <returns></returns>
        public WindowBase GetWindow(string uiName)
        {
            // A linear scan that gives the same result as a key lookup; null when no window is
            // stored under that name.
            WindowBase win = null;
            foreach (string winName in _uIArray.Keys)
            {
                if (winName == uiName)
                {
                    win = _uIArray[winName];
                    break;
                }
            }
            return win;
        }

        /// <summary>
        /// 创建窗体
        /// </summary>
        /// <param name="winName"></param>
        /// <returns></returns>
        public WindowBase CreateWindow(string winName)
        {
            WindowBase win = null;
            // Type.GetType with true throws when the name cannot be resolved, and CreateInstance
            // needs a parameterless constructor; a type that is not a WindowBase yields null
            // through the as cast.
            win = (System.Activator.CreateInstance(Type.GetType(winName, true))) as WindowBase;
            if (win == null)
            {
                return null;
            }
            return win;
        }

        /// <summary>
        /// 获取所有已打开的ui窗口
        /// </summary>
        /// <returns></returns>
        public List<string> GetAllOpenWindows()
        {
            // Only stored windows whose isShowing is true are listed; hidden instances are left
            // out.
            List<string> openList = new List<string>();
            foreach (string uiName in _uIArray.Keys)
            {
                if (IsOpenWindow(uiName))
                {
                    openList.Add(uiName);
                }
            }
            
            return openList;
        }

        /// <summary>
        /// 打开UITouch
        /// </summary>
        public void EnableUITouch()
        {
            // Touch is set on the whole root, so this and DisableUITouch turn input on or off for
            // all UI at once.
            GRoot.inst.touchable = true;
        }

        /// <summary>
        /// 关闭UITouch
        /// </summary>
        public void DisableUITouch()
        {
            GRoot.inst.touchable = false;
        }

        /// <summary>
        /// 删除所有窗口
        /// </summary>
        public void DeleteAllWindows()
        {
            // Each window is hidden before it is disposed; clearing the map afterwards makes the
            // next ShowWind create a fresh instance.
            foreach (var win in _uIArray.Values)
            {
                win.Hide();
                win.Dispose();
            }
            _uIArray.Clear();
        }

        /// <summary>
        /// 关闭所有窗口
        /// </summary>
        public void CloseAllWindows()
        {
            // Instances stay in the map, so a later ShowWind reuses them along with their cached
            // components.
            foreach (var win in _uIArray.Values)
            {
                win.Hide();
            }
        }

        /// <summary>
        /// 判断窗口是否已经打开
        /// </summary>
        /// <param name="uiName"></param>
        /// <returns></returns>
        public bool IsOpenWindow(string uiName)
        {
            var win = GetWindow(uiName);
            return (win != null && win.isShowing);
        }

        /// <summary>
        /// 显示窗体
        /// </summary>
        /// <param name="winName">界面名称</param>
        public WindowBase ShowWind(string winName, params object[] datas)
        {
            // The argument must equal the winName the created window reports; the instance is
            // stored under that property, so a later lookup by the same argument finds it.
            WindowBase win = GetWindow(winName);
            if (win == null)
            {
                win = CreateWindow(winName);
                _uIArray.Add(win.winName, win);
            }
            win.SetData(datas);
            win.Show();
            return win;
        }

        /// <summary>
        /// 关闭窗体
        /// </summary>
        /// <param name="winName"></param>
        public void CloseWind(string winName)
        {
            WindowBase win = GetWindow(winName);
            if (win == null)
            {
                // Only a window never created throws; one that is stored but already hidden just
                // gets Hide again.
                throw new Exception("该页面不存在！");
            }
            win.Hide();
        }
    }
}
