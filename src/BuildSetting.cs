/*
 * ScriptableObject asset holding build-time switches and tuning values, reached through a lazily
 * loaded static Instance. Ad flags, feature toggles, prop durations in seconds, per-city ad reward
 * amounts, daily ad limits and the leaderboard server base address are all set in the inspector.
 */
using UnityEngine;

/// <summary>
/// 打包开关与数值：广告、功能开关、道具时长、按城市的广告奖励数量、排行服务器地址。
/// </summary>
[CreateAssetMenu(fileName = "BuildSetting", menuName = "PlayerData/Create BuildSetting", order = 1)]
public class BuildSetting : ScriptableObject
{
    private static BuildSetting _instance;
    /// <summary>
    /// Loaded lazily from Resources/Config/BuildSetting on first use.
    /// </summary>
    public static BuildSetting Instance
    {
        get
        {
            if (_instance == null)
            {
                // If the asset is missing from Resources, Load returns null and every later access
                // tries to load it again.
                _instance = Resources.Load<BuildSetting>("Config/BuildSetting");
            }
            return _instance;
        }
    }

    [Header("广告")]
    public bool adEnable = true;
    /// <summary>
    /// 为 true 时广告不播放，直接按观看成功回调
    /// </summary>
    public bool adDefaultEnable;
    public bool IsShowAdIcon = true;
    public AdChannelsType adChannel;

    [Header("功能开关")]
    public bool showCompanyInfo;
    public bool isOpenCashTurnTable = true;
    public bool isOpenFreeToy = true;
    public bool TestMode;

    [Header("道具时长（秒）")]
    public float magnetTime = 10;
    public float protectShieldTime = 10;
    public float aircraftTime = 5;
    public float doubleCoinTime = 10;
    public float doubleScoreTime = 10;

    [Header("看广告得资源 - 按最高城市下标取数量")]
    public int[] adGetEnergyCouns;
    public int[] adGetCrystalCounts;
    public int[] adGetJewelCounts;
    /// <summary>
    /// 每天每种资源可看广告的次数
    /// </summary>
    public int adGetResLimit = 5;
    /// <summary>
    /// 看广告买宝箱的次数上限
    /// </summary>
    public int adGetTreasureLimit = 5;

    [Header("排行服务器")]
    public string serverUrl = "http://127.0.0.1:8787";
}
