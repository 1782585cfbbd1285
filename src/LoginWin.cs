/*
 * Title screen that plays a looping Spine animation behind the UI. The login button either enters
 * the game directly or goes through the SDK login first. Channel 0 skips the SDK, and once a login
 * has succeeded a later tap enters at once. GoToPlay starts the time, hook and task systems, the
 * music and the UpdateTasks event, then switches to the Main panel.
 */
using FairyGUI;
using System;
using UnityEngine;
using ZeroFramework;

public class LoginWin : WindowBase
{
    GObject btnLogin;
    GObject objMask;
    bool loginResult;
    GLoader3D spine;
    const string loginSpName = "login/denglujiemian_SkeletonData";
    public override string panelName
    {
        get
        {
            return "Login";
        }
    }

    public override string winName
    {
        get
        {
            return "LoginWin";
        }
    }

    protected override void CacheComponents(GComponent panel)
    {
        base.CacheComponents(panel);
        btnLogin = contentPane.GetChild("btn_Login");
        objMask = contentPane.GetChild("objMask");
        // The SDK result arrives through this callback, not as a return value.
        U8SDKInterface.Instance.OnLoginSuc = OnLoginBack;
        btnLogin.onClick.Add(Login);

    }
    protected override void OnHide()
    {
        base.OnHide();
        SpineManager.Instance.DestoryLoader(spine);
        // The Spine loader is destroyed and unused assets are unloaded when the screen goes away.
        Resources.UnloadUnusedAssets();
    }
    protected override void OnShown()
    {
        base.OnShown();
        objMask.visible = false;
        loginResult = false;
        spine = SpineManager.Instance.LoadSpineLoader(loginSpName,true);
        spine.spineAnimation.state.SetAnimation(0, "animation", true);
        // Index 0 puts the animation behind every other child; it is anchored to the bottom of the
        // panel.
        contentPane.AddChildAt(spine,0);
        spine.y = contentPane.height;
        if (GRoot.inst.height - spine.height>0)
        {
            var fixScale = 0.0f;
            if (GRoot.inst.scaleY > 1)
            {
                fixScale = GRoot.inst.scaleY - 1;
            }
            // When the screen is taller than the animation it is stretched vertically, e.g. a root
            // height of 1920 over a 1600-high animation gives 1.2, plus any root scale above 1.
            spine.scaleY = GRoot.inst.height / spine.height+fixScale;
        }
    }

    

    void Login()
    {
        if (GameManager.Instance.ChannelId==0)
        {
            GoToPlay();
            return;
        }
        if(loginResult)
        {
            GoToPlay();
            return;
        }
        LoginSdk();
    }

    void LoginSdk()
    {
        // The mask stays up until OnLoginBack hides it.
        objMask.visible = true;
        U8SDKInterface.Instance.Login();
    }
    void OnLoginBack(U8LoginResult u8LoginResult)
    {
        loginResult = u8LoginResult.isSuc;
        objMask.visible = false;
        int msgid = 2054;
        if (u8LoginResult.isSuc)
        {
            msgid = 2053;
            GoToPlay();
        }
        else
        {
            // Only a failed login shows a message; a successful one goes straight to GoToPlay.
            UiUtils.Bubble(msgid);
        }
            
    }
    void GoToPlay()
    {
        TimeComponent.Instance.OnGameAwakeToTask(DateTime.Now);
        TimeComponent.Instance.ShopRefresh(DateTime.Now, false);
        HookTimeComponents.Instance.StartHook();
        TaskComponent.Instance.AddListener();
        SingletonMono<AudioManager>.Instance.Play("music_game", true);
        EventManager.Instance.DispatchEvent(EventName.UpdateTasks, TaskCondition.EnterGame);
        PlayerDataComponent.Instance.SetUserEnterTime();
        PanelManager.Instance.GoToPanel("Main");
    }
}
