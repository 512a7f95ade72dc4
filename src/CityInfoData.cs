/// <summary>
/// 城市表。id 为城市序号（城市下标 + 1）。
/// </summary>
public class CityInfoData : ICSVData<CityInfoData>
{
    public CityInfoData()
    {
        InitData("CityInfoData");
    }

    public string GetName(int id)
    {
        // Reads the Name cell of the row with this one-based id; city index 2 is read with id 3.
        return GetString("Name", id);
    }

    /// <summary>
    /// 主界面上方显示的关卡名。
    /// </summary>
    public string GetSectionName(int id)
    {
        return GetString("SectionName", id);
    }
}
