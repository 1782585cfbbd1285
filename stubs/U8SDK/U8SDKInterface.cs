// Stand-in for U8SDK (the channel SDK: sign-in, rewarded video, analytics; the service is not rebuilt).
// Answers come on a later frame through the callbacks, as the SDK's would; failAnswers makes them failures.
using System;
using UnityEngine;

public class U8SDKInterface
{
    public delegate void LoginSucHandler(U8LoginResult result);
    public delegate void ShowRewardResult(RewardVideoParam param);
    public delegate void OnClickReward();
    public delegate void OnCloseReward();
    public delegate void OnLoadReward();
    public delegate void OnShowReward();
    public delegate void OnSkipReward();

    public static U8SDKInterface Instance { get; } = new U8SDKInterface();

    public LoginSucHandler OnLoginSuc;
    public ShowRewardResult OnRewardResult;
    public OnClickReward onClickReward;
    public OnCloseReward onCloseReward;
    public OnLoadReward onLoadReward;
    public OnShowReward onShowReward;
    public OnSkipReward onSkipReward;

    /// <summary>Set by a test to make sign-in and ads fail.</summary>
    public bool failAnswers;

    public void Init() { }

    /// <summary>GAME_CHANNEL, default 0 (no sign-in needed).</summary>
    public int GetChannelId() => int.TryParse(Environment.GetEnvironmentVariable("GAME_CHANNEL"), out int id) ? id : 0;

    public void Login() => Later(() => OnLoginSuc?.Invoke(new U8LoginResult { isSuc = !failAnswers }));

    /// <summary>Shows, rewards (success unless failAnswers), then closes.</summary>
    public void ShowRewardVideo(RewardVideoParam param) => Later(() =>
    {
        onShowReward?.Invoke();
        param.success = !failAnswers;
        OnRewardResult?.Invoke(param);
        onCloseReward?.Invoke();
    });

    public void UMCollect(string eventId, string key, string value) => Debug.Log($"UMCollect {eventId} {key}={value}");

    /// <summary>Runs the answer once, after the Update of a frame later than the current one.</summary>
    static void Later(Action answer)
    {
        float asked = Time.time;
        Action once = null;
        once = () =>
        {
            if (Time.time <= asked) return;
            PlayerLoop.AfterUpdate -= once;
            answer();
        };
        PlayerLoop.AfterUpdate += once;
    }
}

public class U8LoginResult
{
    public bool isSuc { get; set; }
}

public class RewardVideoParam
{
    public string itemId;
    public int itemCount;
    public bool success;
}
