/*
 * Wraps SettingDataParam, loaded from storage under the class name, and passes music, sound,
 * volume and quality settings straight through to it. Changes persist only after SaveData
 * serializes settingData.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

public class PlayerSettingData : IJsonData<PlayerSettingData>
{
    public SettingDataParam settingData;


    public PlayerSettingData()
    {
        string data = InitData(nameof(PlayerSettingData), isBinary: true);
        settingData = JsonConvert.DeserializeObject<SettingDataParam>(data);
    }

    public void SaveData()
    {
        SaveData(JsonConvert.SerializeObject(settingData));
    }

    public bool MusicState
    {
        get
        {
            return settingData.MusicOn;
        }

        set
        {
            settingData.MusicOn = value;
        }
    }

    public bool SoundState
    {
        get
        {
            return settingData.SoundOn;
        }

        set
        {
            settingData.SoundOn = value;
        }
    }

    public float MusicVolume
    {
        get
        {
            return settingData.MusicVolume;
        }

        set
        {
            settingData.MusicVolume = value;
        }
    }

    public float SoundVolume
    {
        get
        {
            return settingData.SoundVolume;
        }

        set
        {
            settingData.SoundVolume = value;
        }
    }

    /// <summary>
    /// Lives on this wrapper rather than in settingData, so it is not part of the saved JSON;
    /// nothing shown invokes it.
    /// </summary>
    public Action<LanguageType> LanguageChange;

    /// <summary>
    /// Stored as the enum's name because SettingDataParam marks it with StringEnumConverter.
    /// </summary>
    public DeviceQualityLevel QualityLevel
    {
        get
        {
            return settingData.QualityLevel;
        }
        set
        {
            settingData.QualityLevel = value;
        }
    }


}
