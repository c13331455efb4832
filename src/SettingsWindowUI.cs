using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The settings: music and sound effects switched on or off. The sound manager keeps the choice
/// in the player's prefs.
/// </summary>
public class SettingsWindowUI : Window
{
    public Toggle musicToggle;
    public Toggle soundToggle;

    private bool listening;

    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, contentParams);
        // The toggles show the current state before they are listened to, so opening changes
        // nothing.
        musicToggle.isOn = SoundManager.Instance.IsPlaySoundMusic;
        soundToggle.isOn = SoundManager.Instance.IsPlaySoundEfx;
        if (!listening)
        {
            musicToggle.onValueChanged.AddListener(SetMusic);
            soundToggle.onValueChanged.AddListener(SetSound);
            listening = true;
        }
    }

    public void SetMusic(bool on)
    {
        SoundManager.Instance.IsPlaySoundMusic = on;
    }

    public void SetSound(bool on)
    {
        SoundManager.Instance.IsPlaySoundEfx = on;
    }
}
