/*
 * A button is selected when its switch is on. OnShown copies the stored state onto both buttons.
 * Music clicks go through BGSwitchChanged and sound clicks through EFVolumeChanged.
 */
using FairyGUI;
using ZeroFramework;

/// <summary>
/// Music and sound switches; AudioManager saves them (stored 0 = on).
/// </summary>
public class SettingWin : WindowBase
{
    public override string panelName => "GeneralWindow";

    public override string winName => "SettingWin";

    GButton btnMusic;
    GButton btnSound;
    protected override void CacheComponents(GComponent panel)
    {
        btnMusic = contentPane.GetChild("btn_Music").asButton;
        btnSound = contentPane.GetChild("btn_Sound").asButton;
        btnMusic.onClick.Add(OnMusicClick);
        btnSound.onClick.Add(OnSoundClick);
        contentPane.GetChild("btn_Close").onClick.Add(Hide);
    }

    protected override void OnShown()
    {
        base.OnShown();
        btnMusic.selected = SingletonMono<AudioManager>.Instance.BGSwitch == 0;
        btnSound.selected = SingletonMono<AudioManager>.Instance.GameSwitch == 0;
    }

    // Each click flips the saved state, then shows it, whatever the button toggled itself.
    void OnMusicClick()
    {
        bool on = SingletonMono<AudioManager>.Instance.BGSwitch == 1;
        // A stored 1 (off) passes 0 and selects the button; a stored 0 passes 1 and deselects it.
        SingletonMono<AudioManager>.Instance.BGSwitchChanged(on ? 1 : 0);
        btnMusic.selected = on;
    }

    void OnSoundClick()
    {
        bool on = SingletonMono<AudioManager>.Instance.GameSwitch == 1;
        // Same flip as music: a stored 1 passes 0 and selects the button, and a stored 0 passes 1
        // and deselects it.
        SingletonMono<AudioManager>.Instance.EFVolumeChanged(on ? 1 : 0);
        btnSound.selected = on;
    }
}
