/*
 * Routes rewarded-video ads through the U8SDK interface. Awake points the SDK's callback delegates
 * at this manager's handlers, ShowRewardAd stores the caller's callback and requests a video, and
 * OnRewardResult reports the success flag back. Each handler runs its stored callback at most once
 * and then clears it.
 */
using UnityEngine;

public class AdManager : SingletonMono<AdManager>
{
    private System.Action<bool> rewardCallBack;
    private System.Action onRewardLoad;
    private System.Action onRewardShow;
    private System.Action onRewardSkip;
    private System.Action onRewardClose;
    private System.Action onRewardClick;
   
    protected override void Awake()
    {
        base.Awake();
        // Assigned, not added, so these handlers replace any delegates set earlier on the SDK
        // singleton.
        U8SDKInterface.Instance.OnRewardResult = new U8SDKInterface.ShowRewardResult(OnRewardResult);
        U8SDKInterface.Instance.onClickReward = new U8SDKInterface.OnClickReward(OnClickReward);
        U8SDKInterface.Instance.onCloseReward = new U8SDKInterface.OnCloseReward(OnCloseReward);
        U8SDKInterface.Instance.onLoadReward = new U8SDKInterface.OnLoadReward(OnLoadReward);
        U8SDKInterface.Instance.onShowReward = new U8SDKInterface.OnShowReward(OnShowReward);
        U8SDKInterface.Instance.onSkipReward = new U8SDKInterface.OnSkipReward(OnSkipReward);
    }

    public void ShowRewardAd(System.Action<bool> action)
    {
        // A second request before a result arrives replaces this callback, so only the latest
        // caller hears the result.
        rewardCallBack = action;
        RewardVideoParam param = new RewardVideoParam();
        param.itemId = "1";
        param.itemCount = 1;
        U8SDKInterface.Instance.ShowRewardVideo(param);
    }

    private void OnRewardResult(RewardVideoParam data)
    {
        rewardCallBack?.Invoke(data.success);
        rewardCallBack = null;
    }
    private void OnCloseReward()
    {
        onRewardClose?.Invoke();
        onRewardClose = null;
    }

    private void OnSkipReward()
    {
        onRewardSkip?.Invoke();
        onRewardSkip = null;
    }

    private void OnShowReward()
    {
        onRewardShow?.Invoke();
        onRewardShow = null;
    }

    private void OnLoadReward()
    {
        onRewardLoad?.Invoke();
        onRewardLoad = null;
    }

    private void OnClickReward()
    {
        onRewardClick?.Invoke();
        onRewardClick = null;
    }

   
}
