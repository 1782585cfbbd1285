/*
 * Boots the game: Awake caps the frame rate at 60 and initialises the SDK and crash reporting,
 * Start fits the UI, registers window scripts and opens the Login panel, and Update drives every
 * actor each frame.
 */
using UnityEngine;
using ZeroFramework;


public class GamePlay : MonoBehaviour
{
    /// <summary>
    /// 游戏入口初始化
    /// </summary>
    void Awake()
    {
        Application.targetFrameRate = 60;
        U8SDKInterface.Instance.Init();
        InitBugly();
    }

    // Start is called before the first frame update
    void Start()
    {
        Singleton<WindowManager>.Instance.FitUi();
        Singleton<WindowManager>.Instance.RegisterScripts();
        Singleton<PanelManager>.Instance.GoToPanel("Login");
        
    }

    private void Update()
    {
        // Milliseconds, matching the millisecond timestamps that Buff compares against.
        Singleton<ActorManager>.Instance.Update(Time.time * 1000);
    }

    private void InitBugly()
    {
        BuglyAgent.ConfigDefault("Channel", "1", null, 0);
        BuglyAgent.ConfigDebugMode(false);
        // 第一个参数传入您在Bugly平台上注册产品的App ID，第二个参数是您的产品版本号，第三个参数是您的产品发布渠道
        BuglyAgent.InitWithAppId("YOUR_BUGLY_APP_ID");
        BuglyAgent.EnableExceptionHandler();
    }
}
