using System;

/// <summary>
/// The quality level in use: the one chosen in the settings, or, while none is chosen, the level
/// Init picked for the device.
/// </summary>
public class QualitySetting : SingletonBase<QualitySetting>
{
    private DeviceQualityLevel deviceQualityLevel = DeviceQualityLevel.Middle;

    /// <summary>
    /// Rates the device by its processor count: 8 or more High, 4 or more Middle, else Low.
    /// </summary>
    public void Init()
    {
        int processorCount = Environment.ProcessorCount;
        if (processorCount >= 8)
        {
            deviceQualityLevel = DeviceQualityLevel.High;
        }
        else if (processorCount >= 4)
        {
            deviceQualityLevel = DeviceQualityLevel.Middle;
        }
        else
        {
            deviceQualityLevel = DeviceQualityLevel.Low;
        }
    }

    public DeviceQualityLevel CurDeviceQualityLevel
    {
        get
        {
            DeviceQualityLevel level = SingletonBase<PlayerSettingData>.Instance.QualityLevel;
            return level == DeviceQualityLevel.Null ? deviceQualityLevel : level;
        }
    }

    public bool IsHighQuality
    {
        get { return CurDeviceQualityLevel == DeviceQualityLevel.High; }
    }

    public bool IsLowQuality
    {
        get { return CurDeviceQualityLevel == DeviceQualityLevel.Low; }
    }
}
