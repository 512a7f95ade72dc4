/// <summary>
/// 道具表：道具 id 对应的预制体名与处理码。处理码第二位表示角色怎样通过：0 不能通过（换道），3 滑铲，5 可直接通过，其它为跳过；"0" 表示不用理会。
/// </summary>
public class ItemData : ICSVData<ItemData>
{
    public ItemData()
    {
        JustInit();
    }

    /// <summary>
    /// 读表 Resources/Data/ItemData.csv。
    /// </summary>
    public void JustInit()
    {
        InitData("ItemData");
    }

    public string GetPrefabName(int id)
    {
        return GetString("PrefabName", id);
    }

    public string GetHandleCode(int id)
    {
        return GetString("HandleCode", id);
    }
}
