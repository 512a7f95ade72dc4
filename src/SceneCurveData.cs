/*
 * Holds the curve settings as a ScriptableObject asset: one home configuration and a list of
 * per-scene entries. The asset is loaded lazily from Resources on first access to Instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//场景类型 弯曲度
[Serializable]
public class CurveConfigure
{
    /// <summary>
    /// changeTime is the tween duration passed to DOTween by ChangeToCurve. curveOffset and
    /// curveDistance end up in _UVOffset and _Dist.
    /// </summary>
    [Header("弯曲变化时间")]
    public float changeTime;
    [Header("场景类型")]
    public SceneType sceneType = SceneType.Null;
    [Header("弯曲值")]
    public Vector4 curveOffset = Vector4.zero;
    [Header("弯曲距离")]
    public float curveDistance = 1000;
}

public class SceneCurveData : ScriptableObject
{
    [Space(5f)]
    [Header("主页场景弯曲度")]
    public CurveConfigure homeCurveConfig;
    [Space(5f)]
    [Header("游戏场景弯曲度")]
    public List<CurveConfigure> sceneCurveConfigList = new List<CurveConfigure>();

    private static SceneCurveData _instance;
    public static SceneCurveData Instance
    {
        get
        {
            if (_instance == null)
            {
                // If the asset is missing, Resources.Load returns null, so every access tries the
                // load again.
                _instance = Resources.Load<SceneCurveData>("Config/Scene Curve Data");
            }
            return _instance;
        }
    }

    /// <summary>
    /// Linear search that returns the first entry for the scene, so later duplicates are ignored.
    /// It returns null when there is no match, which ChangeCurve logs as an error.
    /// </summary>
    public CurveConfigure GetSceneCurveConfig(SceneType sceneType)
    {
        for (int i = 0; i < sceneCurveConfigList.Count; i++)
        {
            if (sceneCurveConfigList[i].sceneType == sceneType)
            {
                return sceneCurveConfigList[i];
            }
        }
        return null;
    }
}
