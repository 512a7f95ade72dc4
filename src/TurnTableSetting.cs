/*
 * Holds the wheel configuration in a ScriptableObject asset. The asset lists wheels, each with an
 * id, per-city award lists and spin parameters. Each award carries a prop, count, weight, text and
 * text colour. Instance loads the asset from Resources at Config/TurnTableSetting on first access
 * and caches it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 转盘数据
/// </summary>
[System.Serializable]
public class TurnTableData
{
    [Header("desc描述 | maxSpeed最大速度 | accelerate加速时间 | duration持续时间 | endCircle减速圈数")]
    public int id;
    public string desc;
    [Header("PropType道具 | Count数量 | Pb概率 | Desc描述 | DescColor描述颜色")]
    [Header("奖品列表")]
    public List<TurnTableAwardCity> turnTableAwardCities;
    /// <summary>
    /// Spin tuning clamped by the inspector ranges: speed 0–3000, acceleration 0–50, duration 0–10
    /// and 1–30 slowing circles.
    /// </summary>
    [SerializeField, Range(0, 3000)] public float maxSpeed = 1f;
    [SerializeField, Range(0, 50)] public float accelerate = 1f;
    [SerializeField, Range(0, 10)] public float duration = 2f;
    [SerializeField, Range(1, 30)] public int endCircle = 2;
}

/// <summary>
/// 奖励内容
/// </summary>
[System.Serializable]
public class TurnTableAward
{
    public PropType propType;
    public int count;
    /// <summary>
    /// Weight handed to ProbabilityMgr.GetRand for this slot when the wheel is drawn.
    /// </summary>
    public float pb;
    public string desc;
    public Color descColor;

    /// <summary>
    /// Field-by-field copy, so a spin can alter its awards without touching the asset.
    /// </summary>
    public TurnTableAward(TurnTableAward turnTableAward)
    {
        propType = turnTableAward.propType;
        count = turnTableAward.count;
        pb = turnTableAward.pb;
        desc = turnTableAward.desc;
        descColor = turnTableAward.descColor;
    }
}

[System.Serializable]
public class TurnTableAwardCity
{
    public int cityId;
    public List<TurnTableAward> turnTableAwards;
}

/// <summary>
/// 转盘设置
/// </summary>
[CreateAssetMenu(fileName = "TurnTableSetting", menuName = "PlayerData/Create TurnTableSetting", order = 1)]
public class TurnTableSetting : ScriptableObject
{
    private static TurnTableSetting _instance;

    /// <summary>
    /// If the load finds nothing, _instance stays null and every later access tries the load again.
    /// </summary>
    public static TurnTableSetting Instance => _instance != null
        ? _instance
        : _instance = Resources.Load<TurnTableSetting>("Config/TurnTableSetting");

    public List<TurnTableData> turnTableDatas = new List<TurnTableData>();

    /// <summary>
    /// Returns the first wheel whose id matches, or null when no wheel does.
    /// </summary>
    public TurnTableData GetTurnTableData(int id)
    {
        for (int i = 0; i < turnTableDatas.Count; i++)
        {
            if (turnTableDatas[i].id == id)
            {
                return turnTableDatas[i];
            }
        }

        return null;
    }
}
