using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the background music and the sound effects, each on an AudioSource of its own on this
/// object. Clips load from Resources as Audio/Music/&lt;MusicName&gt; and Audio/Sound/&lt;SoundName&gt;.
/// </summary>
public class AudioManager : MonoSingletonBase<AudioManager>
{
    // 火焰、倒塌、飞行的声音循环播放，直到 StopSound
    private static readonly SoundName[] loopSounds = { SoundName.Fire, SoundName.SceneDestroy, SoundName.Fly };

    private AudioSource musicSource;
    private Dictionary<SoundName, AudioSource> soundSources = new Dictionary<SoundName, AudioSource>();
    private int musicVolume;

    /// <summary>
    /// 0 to 100. The settings toggles set 100 or 0: at 0 the music stops, and raising it plays the
    /// current music again.
    /// </summary>
    public int MusicVolume
    {
        get
        {
            return musicVolume;
        }
        set
        {
            musicVolume = value;
            musicSource.volume = value / 100f;
            if (!IsMusicOn())
            {
                musicSource.Stop();
            }
            else if (musicSource.clip != null && !musicSource.isPlaying)
            {
                musicSource.Play();
            }
        }
    }

    private void Awake()
    {
        musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.loop = true;
        MusicVolume = SingletonBase<PlayerSettingData>.Instance.MusicState ? 100 : 0;
    }

    /// <summary>
    /// Replaces the current background music. With the music off the clip is only kept, for the
    /// toggle to play it.
    /// </summary>
    public void PlayMusic(MusicName musicName)
    {
        AudioClip clip = Resources.Load<AudioClip>("Audio/Music/" + musicName);
        // 同一首正在放，不从头再放
        if (musicSource.clip == clip && musicSource.isPlaying)
        {
            return;
        }
        musicSource.clip = clip;
        if (IsMusicOn())
        {
            musicSource.Play();
        }
    }

    public void StopMusic()
    {
        musicSource.Stop();
        musicSource.clip = null;
    }

    /// <summary>
    /// Plays the sound once, or on a loop for the looping ones; nothing when the sound is off.
    /// </summary>
    public void PlaySound(SoundName soundName)
    {
        if (!SingletonBase<PlayerSettingData>.Instance.SoundState)
        {
            return;
        }
        AudioSource source;
        if (!soundSources.TryGetValue(soundName, out source))
        {
            source = gameObject.AddComponent<AudioSource>();
            source.clip = Resources.Load<AudioClip>("Audio/Sound/" + soundName);
            source.loop = Array.IndexOf(loopSounds, soundName) >= 0;
            soundSources.Add(soundName, source);
        }
        source.Play();
    }

    /// <summary>
    /// Stops a looping effect (fire, collapse, flight).
    /// </summary>
    public void StopSound(SoundName soundName)
    {
        AudioSource source;
        if (soundSources.TryGetValue(soundName, out source))
        {
            source.Stop();
        }
    }

    /// <summary>
    /// Music and sounds go on when GameController unpauses them on the return from the background.
    /// </summary>
    public void UnPauseAll()
    {
        musicSource.UnPause();
        foreach (AudioSource source in soundSources.Values)
        {
            source.UnPause();
        }
    }

    private bool IsMusicOn()
    {
        return SingletonBase<PlayerSettingData>.Instance.MusicState && musicVolume > 0;
    }
}
