using System.Collections.Generic;
using FairyGUI;
using ZeroFramework;

/// <summary>
/// Switches panels (Login, Main, Fight, WeaponFactory): adds their packages, hides the previous
/// windows, shows the new ones and dispatches SceneLoaded on a later frame.
/// </summary>
public class PanelManager : Singleton<PanelManager>
{
    static readonly string[] commonPackages = { "Resources", "GeneralWindow", "Fonts", "Mission", "WeaponDraw", "Loading" };
    /// <summary>
    /// Saved once the intro plot has been shown: a new player's first Main goes through it.
    /// </summary>
    const string PlotKey = "firstGamePlot";

    string curPanel;

    public void GoToPanel(string panel, params object[] data)
    {
        GoToPanelWithWin(panel, null, data);
    }

    public void GoToPanelWithWin(string panel, string win, params object[] winData)
    {
        // AddPackage returns the package already added under that name.
        foreach (string pkg in commonPackages)
        {
            UIPackage.AddPackage(pkg);
        }
        UIPackage.AddPackage(panel);
        WindowManager windows = Singleton<WindowManager>.Instance;
        windows.CloseAllWindows();
        if (curPanel == "Fight")
        {
            Singleton<ActorManager>.Instance.ClearAllActor();
        }
        curPanel = panel;
        if (panel == "Login")
        {
            windows.ShowWind(WinName.LoginWin);
        }
        else if (panel == "Main" && DataUtils.GetIntData(PlotKey) == 0)
        {
            DataUtils.SaveData(PlotKey, 1);
            // FirstGamePlotWin opens MainWin itself when SceneLoaded arrives.
            windows.ShowWind(WinName.FirstGamePlotWin);
        }
        else
        {
            windows.ShowWind(WinName.LoadingWin);
            if (panel == "Main")
            {
                windows.ShowWind(WinName.MainWin);
            }
            else if (panel == "Fight")
            {
                windows.ShowWind(WinName.FightWin);
                new FightLogic((List<HeroFightData>)winData[0]).Start();
            }
            else
            {
                windows.ShowWind(win, winData);
            }
        }
        Timers.inst.Add(0.1f, 1, OnPanelReady);
    }

    void OnPanelReady(object param)
    {
        Singleton<EventManager>.Instance.DispatchEvent(EventName.SceneLoaded);
    }
}
