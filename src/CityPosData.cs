/*
 * Stores lists of positions for the main page, the city page and clouds in a ScriptableObject
 * asset that is loaded lazily from Resources. Callers fetch each position by index.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "PlayerData/Create CityPosData")]
public class CityPosData : ScriptableObject
{
    /// <summary>
    /// The index must be within the list, or the List indexer throws; the same holds for the two
    /// getters below.
    /// </summary>
    public Vector3 GetMainPagePos(int index)
    {
        return mainPagePosList[index];
    }
    public Vector3 GetCityPagePos(int index)
    {
        return cityPagePosList[index];
    }
    public Vector3 GetCloudPos(int index)
    {
        return cloudPosList[index];
    }

    static CityPosData _instance;
    /// <summary>
    /// Loads "Config/City Pos Data" once it is first read; a missing asset yields null and is
    /// retried on the next access.
    /// </summary>
    public static CityPosData Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Resources.Load<CityPosData>("Config/City Pos Data");
            }

            return _instance;
        }
    }

    [Space(5)]
    [Header("MainPage位置参数")]
    public List<Vector3> mainPagePosList = new List<Vector3>();

    [Space(5)]
    [Header("CityPage位置参数")]
    public List<Vector3> cityPagePosList = new List<Vector3>();

    [Space(5)]
    [Header("Cloud位置参数")]
    public List<Vector3> cloudPosList = new List<Vector3>();
}
