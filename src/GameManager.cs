/*
 * A singleton that reads the channel id once from U8SDKInterface in Init, logs it, and exposes it
 * through ChannelId.
 */
using UnityEngine;

public class GameManager:Singleton<GameManager>
{
    private int _channelId;

    public int ChannelId
    {
        get { return _channelId; }
    }



    public override void Init()
    {
        base.Init();

        _channelId = U8SDKInterface.Instance.GetChannelId();
        Debug.Log("当前渠道id：" + _channelId);
    }
}
