/// <summary>
/// Maps an ad spot to the ADType to show. The AdConfigData table is loaded on construction, the
/// channel and spot names are passed to GetProperty, and the returned text is parsed as an ADType
/// name; the channel defaults to the build setting.
/// </summary>
public class AdConfigData : ICSVData<AdConfigData>
{
    public AdConfigData()
    {
        RefreshData();
    }

    public void RefreshData()
    {
        InitData("AdConfigData");
    }

    public ADType GetADType(ADSpot adspot)
    {
        return GetADType(adspot, BuildSetting.Instance.adChannel);
    }

    public ADType GetADType(ADSpot adspot, AdChannelsType adChannels)
    {
        return GetADType(adspot.ToString(), adChannels.ToString());
    }
    
    public ADType GetADType(string adspot, string adChannels)
    {
        return (ADType) System.Enum.Parse(typeof(ADType), GetProperty(adChannels, adspot));
    }
}
