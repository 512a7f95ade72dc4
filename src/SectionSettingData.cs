/*
 * A ScriptableObject of tuning values, loaded lazily from Resources at "Config/Section Setting
 * Data" and cached in a static field; RefreshData reloads it. The per-speed counts and check-point
 * arrays drive the order of sections, and the other lookups index arrays by speed level or by
 * scene type.
 */
using System.Collections.Generic;
using UnityEngine;

public class SectionSettingData : ScriptableObject
{
    static SectionSettingData _instance;
    public static SectionSettingData Instance
    {
        get
        {
            // Resources.Load returns null when the asset is missing, so in that case the load is
            // retried on every access.
            if (_instance == null)
            {
                _instance = Resources.Load<SectionSettingData>("Config/Section Setting Data");
            }
            return _instance;
        }
    }

    //刷新数据
    public void RefreshData()
    {
        _instance = Resources.Load<SectionSettingData>("Config/Section Setting Data");
    }
    [Header("速度等级1的路段组数量")]
    public int Speed1SectionCount = 1;
    [Header("速度等级2的路段组数量")]
    public int Speed2SectionCount = 2;
    [Header("速度等级3的路段组数量")]
    public int Speed3SectionCount = 2;
    [Header("速度等级4的路段组数量")]
    public int Speed4SectionCount = 3;

    /// <summary>
    /// Indexed by position within the speed level, so each array needs at least that level's count
    /// of entries; a read past the end throws.
    /// </summary>
    [Header("0代表无检查点，1代表有检查点")]
    public int[] Speed1SectionCondition;
    [Header("0代表无检查点，1代表有检查点")]
    public int[] Speed2SectionCondition;
    [Header("0代表无检查点，1代表有检查点")]
    public int[] Speed3SectionCondition;
    [Header("0代表无检查点，1代表有检查点")]
    public int[] Speed4SectionCondition;

    [Header("车灯闪亮的距离")]
    public float lightDistance = 50;

    [Header("0:展示场景，1:Low，2:Middle，3:Hight")]
    public float[] farClipPlaneArr;

    [Header("金币初始角度的差值")]
    public float coinDeltaAngle = 15;
    [Header("金币旋转的速度")]
    public float coinRotateSpeed = 50;

    [Header("磁铁吸附的前置值")]
    public float[] magnetForwardLevel;
    [Header("障碍物从空中开始掉落时，与角色的Z轴距离")]
    public float fallDownDistance = 80;

    [Header("高分榜-用户数量")]
    public float topUserCount = 30;
    [Header("我的排行榜-用户数量")]
    public float nearUserCount = 30;
    [Header("赛季榜-用户数量")]
    public float seasonUserCount = 30;

    [Header("忽略回收的道具id列表")]
    public List<int> ignoreIdList = new List<int>();

    [Header("新手教程的SectionId")]
    public int guideSectionId = 11111;

    [Header("触发怪物惊吓的距离")]
    public float monsterScareTriggerDistance = 20;

    [Header("传送门的过度道路")]
    public string[] turnRoadNameArr;

    [Header("传送门的过度场景")]
    public string[] turnEnvironmentNameArr;

    /// <summary>
    /// Returns 0 for a SpeedType not listed.
    /// </summary>
    public int GetSectionCountBySpeedType(SpeedType sType)
    {
        int count = 0;
        switch (sType)
        {
            case SpeedType.One:
                count = Speed1SectionCount;
                break;
            case SpeedType.Two:
                count = Speed2SectionCount;
                break;
            case SpeedType.Three:
                count = Speed3SectionCount;
                break;
            case SpeedType.Four:
                count = Speed4SectionCount;
                break;
        }

        return count;
    }

    public bool GetHasCheckPointBySpeedTypeIndex(SpeedType sType, int index)
    {
        int result = 0;
        switch (sType)
        {
            case SpeedType.One:
                result = Speed1SectionCondition[index];
                break;
            case SpeedType.Two:
                result = Speed2SectionCondition[index];
                break;
            case SpeedType.Three:
                result = Speed3SectionCondition[index];
                break;
            case SpeedType.Four:
                result = Speed4SectionCondition[index];
                break;
        }

        // Only the value 1 means a check point; any other value means none.
        if (result == 1)
        {
            return true;
        }

        return false;
    }

    public float GetMagnetForward()
    {
        // Indexed by the player's current speedLevelIndex.
        return magnetForwardLevel[PlayerMoveData.Instance.speedLevelIndex];
    }

    public string GetTurnRoadName(SceneType sceneType)
    {
        // Indexed by the scene type's integer value, so both name arrays must follow the enum's
        // order.
        return turnRoadNameArr[(int)sceneType];
    }

    public string GetTurnEnvironmentName(SceneType sceneType)
    {
        return turnEnvironmentNameArr[(int)sceneType];
    }
}
