/*
 * Reads awakening levels from the "RoleEffectData" table and answers both per-level and cumulative
 * queries. Numeric lookups go through GetValue, which gives 0 for any level without a row.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 角色觉醒表。id 为觉醒等级（从 1 起）：AddValue 为该级增加的加成百分比，CityLevel 为需要到达的城市序号，
/// CostCount 为升到该级花费的胶囊数。满级时调用方仍会查询下一级（花费与城市要求不显示），
/// 表外的等级得到 0。
/// </summary>
public class RoleEffectData : ICSVData<RoleEffectData>
{
    public RoleEffectData()
    {
        InitData("RoleEffectData");
    }

    public List<int> GetIDList()
    {
        // Row keys are parsed as ints; a key that is not a number throws FormatException.
        return Rows.Select(int.Parse).ToList();
    }

    public int GetAddValue(int id)
    {
        return GetValue("AddValue", id);
    }

    public int GetCityLevel(int id)
    {
        return GetValue("CityLevel", id);
    }

    public int GetCostCount(int id)
    {
        return GetValue("CostCount", id);
    }

    public string GetIconName(int id)
    {
        return GetString("IconName", id);
    }

    /// <summary>
    /// 觉醒到 level 级的总加成百分比：1..level 级 AddValue 之和，0 级为 0。
    /// </summary>
    public int GetTotalValue(int level)
    {
        // Example: AddValue 5, 5 and 10 for levels 1 to 3 gives GetTotalValue(2) = 10. A level of
        // 0 or below skips the loop and returns 0.
        int total = 0;
        for (int id = 1; id <= level; id++)
        {
            total += GetValue("AddValue", id);
        }
        return total;
    }

    private int GetValue(string column, int id)
    {
        return HasRow(id) ? GetInt(column, id) : 0;
    }
}
