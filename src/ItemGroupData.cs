/// <summary>
/// 道具群组表：路段中的道具，位置相对路段起点，按 z 从近到远排列。
/// </summary>
public class ItemGroupData : ICSVData<ItemGroupData>
{
    public ItemGroupData()
    {
        JustInit();
    }

    /// <summary>
    /// 读表 Resources/Data/ItemGroupData.csv。
    /// </summary>
    public void JustInit()
    {
        InitData("ItemGroupData");
    }

    public string GetContent(int groupId)
    {
        return GetString("Content", groupId);
    }
}
