using System;

/// <summary>
/// 建筑升级花费表。行 id 由 Util.GetBuildingId(城市下标, 建筑下标, 当前等级) 得出：
/// 城市序号×100 + 建筑下标×10 + 当前等级 + 1。满级的建筑没有对应的行（查询会抛出异常）。
/// </summary>
public class BuildingData : ICSVData<BuildingData>
{
    public BuildingData()
    {
        InitData("BuildingData");
    }

    public PropType GetCostType(int buildingId)
    {
        return (PropType)Enum.Parse(typeof(PropType), GetString("CostType", buildingId));
    }

    public int GetCostCount(int buildingId)
    {
        return GetInt("CostCount", buildingId);
    }
}
