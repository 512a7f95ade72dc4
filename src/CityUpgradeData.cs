/*
 * Holds the per-city configuration as a ScriptableObject asset, in which each CityConfig carries a
 * total level, a name and a list of BuildingConfig entries. The static Instance loads the asset
 * from Resources on first access and caches it, and the getters index the lists directly, so an
 * out-of-range city or building index throws.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CityConfig
{
    [Header("总等级")]
    public int totalLevel;
    
    [Header("城市名称")]
    public string name = "城市N";

    [Header("建筑配置列表")]
    public List<BuildingConfig> buildingConfigList = new List<BuildingConfig>();
}

[System.Serializable]
public class BuildingConfig
{
    [Header("最大等级")]
    public int maxLevel;

    [Header("建筑名称")]
    public string name = "建筑N";

    [Header("按钮位置")]
    public Vector3 btnPos = Vector3.zero;
}

[CreateAssetMenu(menuName = "PlayerData/Create CityUpgradeData ")]
public class CityUpgradeData : ScriptableObject
{
    private static CityUpgradeData _instance;
    public static CityUpgradeData Instance
    {
        get
        {
            if (_instance == null)
            {
                // If no asset exists at this path, Load returns null, so the field stays null and
                // the load is retried on the next access.
                _instance = Resources.Load<CityUpgradeData>("Config/City Upgrade Data");
            }
            return _instance;
        }
    }
    
    [Header("城市配置列表")]
    public List<CityConfig> cityConfigList = new List<CityConfig>();

    public int GetCityCount()
    {
        return cityConfigList.Count;
    }
    
    public int GetBuildingCount(int cityIndex)
    {
        return cityConfigList[cityIndex].buildingConfigList.Count;
    }
    
    public string GetCityName(int cityIndex)
    {
        return cityConfigList[cityIndex].name;
    }
    
    public int GetTotalLevel(int cityIndex)
    {
        return cityConfigList[cityIndex].totalLevel;
    }
    
    public BuildingConfig GetBuildingConfig(int cityIndex, int buildingIndex)
    {
        return cityConfigList[cityIndex].buildingConfigList[buildingIndex];
    }
}
