/// <summary>
/// 组物表：组物（道具 id 6）里的道具，位置相对组物。
/// </summary>
public class GroupData : ICSVData<GroupData>
{
    public GroupData()
    {
        JustInit();
    }

    /// <summary>
    /// 读表 Resources/Data/GroupData.csv。
    /// </summary>
    public void JustInit()
    {
        InitData("GroupData");
    }

    public string GetContent(int groupId)
    {
        return GetString("Content", groupId);
    }
}
