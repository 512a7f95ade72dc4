/*
 * Fog settings per scene type, stored as a lazily loaded ScriptableObject. GetFogConfigure finds
 * the first entry for the scene and returns a fresh copy whose end distance comes from a
 * per-quality array rather than from the entry itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//场景类型 雾效
[Serializable]
public class FogConfigure
{
    [Header("场景类型")]
    public SceneType sceneType = SceneType.Null;
    [Header("雾的颜色")]
    public Color fogColor = Color.white;
    [Header("雾开始的距离")]
    public float fogStart;
    [Header("雾最浓的距离")]
    public float fogEnd;
}

/// <summary>
/// 各场景的雾效配置，从 Resources "Config/Fog Setting Data" 读取。雾的终点随画质（摄像机远近）不同。
/// </summary>
public class FogSettingData : ScriptableObject
{
    private static FogSettingData _instance;
    public static FogSettingData Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Resources.Load<FogSettingData>("Config/Fog Setting Data");
            }
            return _instance;
        }
    }

    [Header("各场景的雾效")]
    public List<FogConfigure> fogConfigList = new List<FogConfigure>();

    [Header("0:展示场景，1:Low，2:Middle，3:Hight 的雾终点")]
    public float[] fogEndArr;

    /// <summary>
    /// 该场景的雾效，fogEnd 取该画质的值。
    /// </summary>
    public FogConfigure GetFogConfigure(SceneType sceneType, DeviceQualityLevel level)
    {
        // Linear scan: with duplicate entries the first one wins, and an unknown scene returns
        // null.
        for (int i = 0; i < fogConfigList.Count; i++)
        {
            if (fogConfigList[i].sceneType == sceneType)
            {
                FogConfigure conf = fogConfigList[i];
                // A new object is returned so the stored entry is never altered. The quality enum
                // value indexes fogEndArr directly, so the array needs an entry for every level
                // passed in.
                return new FogConfigure
                {
                    sceneType = sceneType,
                    fogColor = conf.fogColor,
                    fogStart = conf.fogStart,
                    fogEnd = fogEndArr[(int)level],
                };
            }
        }
        return null;
    }
}
