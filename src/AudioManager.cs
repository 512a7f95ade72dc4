using UnityEngine;

/// <summary>
/// 音频管理. Nothing is audible here: it keeps the music volume, the background music that would
/// play and whether it plays or is paused, and the last sound effect.
/// </summary>
public class AudioManager : MonoSingletonBase<AudioManager>
{
    /// <summary>
    /// 0 to 100. The settings toggles set 100 or 0.
    /// </summary>
    public int MusicVolume { get; set; }

    public MusicName CurMusic { get; private set; }

    public bool IsMusicPlaying { get; private set; }

    public bool IsPaused { get; private set; }

    private void Awake()
    {
        MusicVolume = SingletonBase<PlayerSettingData>.Instance.MusicState ? 100 : 0;
    }

    /// <summary>
    /// Replaces the current background music.
    /// </summary>
    public void PlayMusic(MusicName musicName)
    {
        CurMusic = musicName;
        IsMusicPlaying = true;
    }

    public void StopMusic()
    {
        IsMusicPlaying = false;
    }

    /// <summary>
    /// The last effect started; effects are skipped while sound is switched off in the settings.
    /// </summary>
    public SoundName LastSound { get; private set; }

    public void PlaySound(SoundName soundName)
    {
        if (SingletonBase<PlayerSettingData>.Instance.SoundState)
        {
            LastSound = soundName;
        }
    }

    /// <summary>
    /// Stops a looping effect (fire, collapse, flight). With no audio output there is nothing
    /// left running to stop.
    /// </summary>
    public void StopSound(SoundName soundName)
    {
    }

    /// <summary>
    /// Music and sounds pause while the app is in the background and go on when GameController
    /// unpauses them on return.
    /// </summary>
    public void UnPauseAll()
    {
        IsPaused = false;
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            IsPaused = true;
        }
    }
}
