/// <summary>
/// 道路群组表：路段中的道路，位置相对路段起点，按 z 从近到远排列；第 6 段为道路上的环境模型。
/// </summary>
public class RoadGroupData : ICSVData<RoadGroupData>
{
    public RoadGroupData()
    {
        JustInit();
    }

    /// <summary>
    /// 读表 Resources/Data/RoadGroupData.csv。
    /// </summary>
    public void JustInit()
    {
        InitData("RoadGroupData");
    }

    public string GetContent(int roadGroupId)
    {
        return GetString("Content", roadGroupId);
    }
}
