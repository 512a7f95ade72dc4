/// <summary>
/// 音频管理. Nothing is audible here: it keeps only the music volume, which the settings toggles
/// set; playing, stopping and pausing have nothing to do.
/// </summary>
public class AudioManager : MonoSingletonBase<AudioManager>
{
    /// <summary>
    /// 0 to 100. The settings toggles set 100 or 0.
    /// </summary>
    public int MusicVolume { get; set; }

    private void Awake()
    {
        MusicVolume = SingletonBase<PlayerSettingData>.Instance.MusicState ? 100 : 0;
    }

    /// <summary>
    /// Replaces the current background music.
    /// </summary>
    public void PlayMusic(MusicName musicName)
    {
    }

    public void StopMusic()
    {
    }

    public void PlaySound(SoundName soundName)
    {
    }

    /// <summary>
    /// Stops a looping effect (fire, collapse, flight).
    /// </summary>
    public void StopSound(SoundName soundName)
    {
    }

    /// <summary>
    /// Music and sounds go on when GameController unpauses them on return from the background.
    /// </summary>
    public void UnPauseAll()
    {
    }
}
