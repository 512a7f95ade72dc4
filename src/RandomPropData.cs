/// <summary>
/// 随机道具掉落表：每行一种道具及其概率。
/// </summary>
public class RandomPropData : ICSVData<RandomPropData>
{
    public RandomPropData()
    {
        JustInit();
    }

    /// <summary>
    /// 读表 Resources/Data/RandomPropData.csv。
    /// </summary>
    public void JustInit()
    {
        InitData("RandomPropData");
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
    /// Rates are read per row as floats; how they turn into a pick is up to the caller.
    /// </summary>
    public float GetItemRate(int row)
    {
        return GetFloat("ItemRate", row);
    }
}
