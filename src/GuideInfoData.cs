/// <summary>
/// 新手引导步骤名表（统计用）。行 id 为 GuidePanel.GuideStepCount。
/// </summary>
public class GuideInfoData : ICSVData<GuideInfoData>
{
    public GuideInfoData()
    {
        InitData("GuideInfoData");
    }

    public string GetGuideInfo(int guideStepCount)
    {
        return GetString("Info", guideStepCount);
    }
}
