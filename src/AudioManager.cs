/*
 * Controls game audio: one AudioSource on this GameObject plays background music, while one-shot
 * and stoppable effects go through FairyGUI's Stage. Two on/off states, where 0 means on and 1
 * means off, are stored in ZeroFramework.DataUtils under "gameswitch" and "bgswitch". Start
 * restores both states, and the switch methods change and save them again. All clips are loaded
 * from Resources by name through GetClip.
 */
using System;
using UnityEngine;

public class AudioManager : SingletonMono<AudioManager>
{
    /// <summary>
    /// The background music source, fetched in Awake; all music, pause and volume calls act on it.
    /// </summary>
    private AudioSource bg_audioSource;
    /// <summary>
    /// 0 means effects are on and 1 means off, the same coding as the saved "gameswitch" text.
    /// </summary>
    private int gameSwitch;
    /// <summary>
    /// 0 means music is on and 1 means off, the same coding as the saved "bgswitch" text.
    /// </summary>
    private int bgSwitch;

    #region 生命周期
    protected override void Awake()
    {
        base.Awake();
        // Needs an AudioSource on the same GameObject; Awake runs before Start, so the source
        // exists when Start sets its volume.
        bg_audioSource = GetComponent<AudioSource>();
    }

    protected override void Start()
    {
        base.Start();
        string eff_switch = ZeroFramework.DataUtils.GetStringData("gameswitch");
        // With nothing saved, effects default to on, which also stores "0".
        if (string.IsNullOrEmpty(eff_switch))
            EFVolumeChanged(1);
        else
        {
            // int.Parse throws if the saved text is not a whole number.
            gameSwitch = int.Parse(eff_switch);
            if (gameSwitch == 1)
            {
                FairyGUI.GRoot.inst.DisableSound();
            }
            else
            {
                FairyGUI.GRoot.inst.EnableSound();
            }
            ZeroFramework.DataUtils.SaveData("gameswitch", gameSwitch.ToString());
        }
        string bgsw = ZeroFramework.DataUtils.GetStringData("bgswitch");
        if (string.IsNullOrEmpty(bgsw))
            BGSwitchChanged(1);
        else
        {
            int bgsState = int.Parse(bgsw);
            // A stored 1 (off) gives volume 0, and a stored 0 (on) gives full volume 1.
            bg_audioSource.volume = bgsState == 1 ? 0 : 1;
            bgSwitch = bgsState;
            ZeroFramework.DataUtils.SaveData("bgswitch", bgSwitch.ToString());
        }
    }
    #endregion

    /// <summary>
    /// 音效开关状态 0开启 1关闭
    /// </summary>
    public int GameSwitch
    {
        get { return gameSwitch; }
    }

    /// <summary>
    /// 背景音乐开关状态 0开启 1关闭
    /// </summary>
    public int BGSwitch
    {
        get { return bgSwitch; }
    }

    /// <summary>
    /// 播放声音 循坏播放背景音乐
    /// </summary>
    /// <param name="name"></param>
    /// <param name="isLoop"></param>
    public void Play(string name, bool isLoop)
    {
        bg_audioSource.clip = GetClip(name);
        bg_audioSource.loop = isLoop;
        bg_audioSource.Play();
    }

    /// <summary>
    /// 暂停播放
    /// </summary>
    public void Pause()
    {
        bg_audioSource.Pause();
    }

    /// <summary>
    /// 播放声音（FairyGUI的方式）
    /// </summary>
    /// <param name="name"></param>
    public void PlayOneShot(string name)
    {
        FairyGUI.Stage.inst.PlayOneShotSound(GetClip(name));
    }

    /// <summary>
    /// 判断播放状态
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public bool IsOneShotPlaying(string name)
    {
        return FairyGUI.Stage.inst.IsPlaying(name);
    }

    /// <summary>
    /// 背景音乐开关
    /// </summary>
    /// <param name="value"></param>
    public void BGSwitchChanged(int value)
    {
        // value uses the opposite coding to bgSwitch: 1 (on) stores 0, and 0 (off) stores 1. Any
        // other value stores 1 and leaves the volume unchanged.
        bgSwitch = value == 1 ? 0 : 1;
        if (value == 0)//关
        {
            // value is 0 here, so the music is muted.
            bg_audioSource.volume = value;
        }
        else if (value == 1)//开
        {
            bg_audioSource.volume = value;
        }
        ZeroFramework.DataUtils.SaveData("bgswitch", bgSwitch.ToString());
    }

    /// <summary>
    /// 背景音乐大小
    /// </summary>
    /// <param name="value"></param>
    public void BgVolumeChanged(float value)
    {
        // While music is switched off, slider changes are ignored so muted music stays silent.
        if (bgSwitch == 1)
            return;
        bg_audioSource.volume = value;
    }

    /// <summary>
    /// 音效开关
    /// </summary>
    /// <param name="value"></param>
    public void EFVolumeChanged(int value)
    {
        // Any value other than 1 turns effects off.
        if (value == 1)//开
        {
            gameSwitch = 0;
            FairyGUI.Stage.inst.EnableSound();
        }
        else//关
        {
            gameSwitch = 1;
            FairyGUI.Stage.inst.DisableSound();
        }
        ZeroFramework.DataUtils.SaveData("gameswitch", gameSwitch.ToString());
    }

    /// <summary>
    /// 获取声音资源 全部是从Resources加载的
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public AudioClip GetClip(string name)
    {
        // For example, "sound_bow01" loads the Resources path "AudioClips/sound_bow01".
        return Resources.Load<AudioClip>(string.Format("{0}/{1}", "AudioClips", name));
    }

    /// <summary>
    /// 玩家攻击声音
    /// </summary>
    /// <param name="type"></param>
    public void PlayAtkSound(WeaponType type)
    {
        // Weapon types not listed here play no sound.
        switch (type)
        {
            case WeaponType.Sword:
                // Next(2) returns 0 or 1, so each sword clip plays about half the time.
                if (new System.Random().Next(2) == 0)
                    PlayOneShot(AudioName.swordattack01);
                else
                    PlayOneShot(AudioName.swordattack02);
                break;
            case WeaponType.Bow:
                PlayOneShot("sound_bow01");
                break;
            case WeaponType.Pike:
                PlayOneShot("sound_spear01");
                break;
            case WeaponType.Axe:
                PlayOneShot( "sound_axe01");
                break;
            case WeaponType.Hammer:
                PlayOneShot("sound_mace01");
                break;
            case WeaponType.Shield:
                PlayOneShot("sound_shield01");
                break;
        }
    }

    public void HeatingAudio(string clipName)
    {
        // Pairs with PauseHeating, which calls Stage.StopSound.
        FairyGUI.Stage.inst.PlaySound(GetClip(clipName));
    }

    public void PauseHeating()
    {
        FairyGUI.Stage.inst.StopSound();
    }
}
