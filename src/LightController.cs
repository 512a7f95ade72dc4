/*
 * Sets the global light colour shader value from an inspector array indexed by the numeric value
 * of SceneType.
 */
using UnityEngine;

/// <summary>
/// 场景灯光：按场景设置场景着色器的全局灯光颜色。
/// </summary>
public class LightController : MonoSingletonBase<LightController>
{
    [Header("各场景的灯光颜色，下标为 SceneType 的值")]
    public Color[] lightColorArr =
    {
        new Color(1f, 0.96f, 0.9f),     //City
        new Color(1f, 0.9f, 0.8f),      //City2
        new Color(0.9f, 0.95f, 1f),     //City3
        new Color(1f, 0.85f, 0.85f),    //City4
        new Color(0.85f, 1f, 0.9f),     //City5
        new Color(0.8f, 0.9f, 1f),      //SkyCity
        new Color(0.9f, 1f, 0.85f),     //6: 无场景
        Color.white,                    //Normal
    };

    public void ChangeLight(SceneType sceneType)
    {
        // The enum value is used as the index, so the array needs an entry, in enum order, for
        // every SceneType passed in.
        Shader.SetGlobalColor("_LightColor", lightColorArr[(int)sceneType]);
    }
}
