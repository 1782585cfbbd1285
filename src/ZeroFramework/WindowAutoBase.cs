/*
 * Base class for FairyGUI windows: each subclass names a package and a component. Init creates
 * that component, logs and returns null on failure, stores it in Content and calls CacheComponents
 * so subclasses can look up child objects.
 */
using FairyGUI;
namespace ZeroFramework
{
    /// <summary>
    /// 自动化由FairyGUI生成的界面C#代码,实现该界面类
    /// </summary>

    public abstract class WindowAutoBase
    {
        public abstract string PanelResName { get; }//配置面板资源名
        public abstract string WindowResName { get; }//每个面板的资源名
        protected GComponent Content;

        public GComponent Init()
        {
            GObject panel= UIPackage.CreateObject(PanelResName, WindowResName);
            if (panel == null)
            {
                Logger.LogError("创建" + WindowResName + "窗口资源失败");
                return null;
            }
            Content =panel.asCom ;
            CacheComponents(Content);

            return Content;
        }

        protected virtual void CacheComponents(GComponent panel) { }
    }
}
