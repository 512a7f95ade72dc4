/*
 * Saved settings: quality stored as its enum name, sound and music on, and volumes at 100 by
 * default.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

public class SettingDataParam
{
    // 质量参数
    [JsonConverter(typeof(StringEnumConverter))]
    public DeviceQualityLevel QualityLevel;

    public bool SoundOn = true;
    public bool MusicOn = true;

    public float SoundVolume = 100f;
    public float MusicVolume = 100f;

}
