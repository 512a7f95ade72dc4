/*
 * Holds one ShowCameraConfigure per camera view: game, single-lane game, flight, main page, city,
 * role select and equipment select. The data is kept in a ScriptableObject asset that is loaded
 * lazily from Resources.
 */
using UnityEngine;

public class CameraPosData : ScriptableObject
{
    static CameraPosData _instance;
    /// <summary>
    /// Loads "Config/Camera Pos Data" on first access. If the asset is missing, this returns null
    /// and the load is retried on the next access.
    /// </summary>
    public static CameraPosData Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Resources.Load<CameraPosData>("Config/Camera Pos Data");
            }

            return _instance;
        }
    }

    [Space(5)]
    [Header("游戏镜头参数")]
    public ShowCameraConfigure gameCamConfig;

    [Space(5)]
    [Header("单道游戏镜头参数")]
    public ShowCameraConfigure singleCamConfig;

    [Space(5)]
    [Header("飞行镜头参数")]
    public ShowCameraConfigure flyCamConfig;

    [Space(5)]
    [Header("主界面镜头参数")]
    public ShowCameraConfigure mainCamConfig;

    [Space(5)]
    [Header("城市镜头参数")]
    public ShowCameraConfigure cityCamConfig;

    [Space(5)]
    [Header("角色选择镜头参数")]
    public ShowCameraConfigure roleCamConfig;

    [Space(5)]
    [Header("装备选择镜头参数")]
    public ShowCameraConfigure equipCamConfig;
}
