/// <summary>
/// 检查点掉落表：每行一种掉落道具及其概率（概率和为 1 时必掉一个）。
/// </summary>
public class RewardData : ICSVData<RewardData>
{
    public RewardData()
    {
        JustInit();
    }

    /// <summary>
    /// 读表 Resources/Data/RewardData.csv。
    /// </summary>
    public void JustInit()
    {
        InitData("RewardData");
    }

    /// <summary>
    /// Number of rows in the loaded table, that is, the number of drop entries.
    /// </summary>
    public int GetDataRow()
    {
        return Rows.Count;
    }

    public int GetItemId(int row)
    {
        return GetInt("ItemId", row);
    }

    /// <summary>
    /// Rates are read per row as floats; how they turn into a drop is up to the caller.
    /// </summary>
    public float GetItemRate(int row)
    {
        return GetFloat("ItemRate", row);
    }
}
