/*
 * Base for FairyGUI windows. On init it builds the content pane from the package and component
 * names a subclass supplies, sets its height to the WindowManager's safe height, stretches a child
 * named "backgroud" to the full background height, then hands the pane to CacheComponents. Each
 * show calls AddListener and announces OnWinShow to EventManager and NewGuideCompontent; each hide
 * unregisters every listener recorded through AddUIListener and announces OnWinHide. eventMap
 * keeps those subscriptions so they can be removed as a set.
 */
using System;
using System.Collections.Generic;
using ZeroFramework;
using FairyGUI;

namespace ZeroFramework
{
    public abstract class WindowBase : Window
    {
        /// <summary>
        /// win 数据
        /// </summary>
        protected object[] WinData;

        /// <summary>
        /// panel名字
        /// </summary>
        public abstract string panelName { get; }

        /// <summary>
        /// win名字-获取对应组件名用
        /// </summary>
        public abstract string winName { get; }

        /// <summary>
        /// 记录注册过的事件
        /// </summary>
        Dictionary<EventName, List<Action<object[]>>> eventMap;


        /// <summary>
        /// 设置数据
        /// </summary>
        /// <param name="data"></param>
        public virtual void SetData(params object[] data)
        {
            // WindowManager.ShowWind calls this before Show on every show, replacing earlier data
            // (an empty array when no arguments are passed).
            WinData = data;
        }

        /// <summary>
        /// 重写启动函数
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            GObject mainUI = UIPackage.CreateObject(panelName, winName);
            // On failure contentPane is left unset and CacheComponents is skipped.
            if (mainUI == null)
            {
                Logger.LogError("创建" + winName + "窗口资源失败");
                return;
            }

            contentPane = mainUI.asCom;
            contentPane.MakeFullScreen();

            //全屏界面高度时，将componeng高度设置为安全区高度，刘海屏手机适配
            contentPane.height = Singleton<WindowManager>.Instance.SafeHight;

            // The child is found only if the package names it exactly "backgroud"; if it is
            // missing, nothing is resized.
            GObject background = contentPane.GetChild("backgroud");
            if (background != null) {
                background.height = Singleton<WindowManager>.Instance.BackHight;
            }

            CacheComponents(contentPane);
        }

        /// <summary>
        /// 缓存GComponet
        /// </summary>
        protected virtual void CacheComponents(GComponent panel) { }

        protected override void OnShown()
        {
            base.OnShown();
            // Listeners are added on every show and removed on every hide, so subscriptions exist
            // only while the window is visible.
            AddListener();

            //发送界面显示的消息
            Singleton<EventManager>.Instance.DispatchEvent(EventName.OnWinShow, winName);

            Singleton<NewGuideCompontent>.Instance.OnWinShow(winName);
        }

        /// <summary>
        /// 重写关闭按钮的关闭窗体方法，可以进行一些额外的操作。
        /// 例如添加了关闭动画的窗体在动画播放完后调用父类的Hide方法关闭窗体等等
        /// </summary>
        protected virtual void OnBtnClose()
        {
            Hide();
        }

        protected override void OnHide()
        {
            base.OnHide();
            RemoveAllListener();

            //发送界面隐藏的消息
            Singleton<EventManager>.Instance.DispatchEvent(EventName.OnWinHide, winName);

            Singleton<NewGuideCompontent>.Instance.OnWinHide(winName);
        }

        protected virtual void AddListener() { }
        protected void AddUIListener(EventName eventName, Action<object[]> action)
        {
            List<Action<object[]>> list = null;
            if (eventMap == null)
            {
                eventMap = new Dictionary<EventName, List<Action<object[]>>>();
            }
            if (eventMap.TryGetValue(eventName, out list))
            {
                // Delegates are compared by equality; a repeat logs a warning and is neither
                // stored again nor passed to EventManager a second time.
                if (list.Find(value => value == action) != null)
                {
                    Logger.LogWarning("添加重复事件:" + eventName.ToString());
                    return;
                }
                else
                {
                    list.Add(action);
                }
            }
            else
            {
                list = new List<Action<object[]>>();
                list.Add(action);
                eventMap.Add(eventName, list);
            }

            // Only reached for a new action, so EventManager holds each action at most once per
            // event for this window.
            Singleton<EventManager>.Instance.AddUIListener(eventName, action);
        }

        protected virtual void RemoveAllListener()
        {
            if (eventMap == null)
            {
                return;
            }
            // eventMap is only read inside the loop, which lets it be enumerated safely; it is
            // cleared afterwards so the next show starts empty.
            foreach (EventName eventName in eventMap.Keys)
            {
                List<Action<object[]>> list = null;
                if (eventMap.TryGetValue(eventName, out list))
                {
                    foreach (Action<object[]> action in list)
                    {
                        RemoveUIListener(eventName, action);
                    }
                }
            }
            eventMap.Clear();
        }

        protected void RemoveUIListener(EventName eventName, Action<object[]> action)
        {
            // This leaves the entry in eventMap, so RemoveAllListener will pass the same action to
            // EventManager again on hide.
            Singleton<EventManager>.Instance.RemoveUIListener(eventName, action);
        }
    }
}
