/*
 * Pushes the fog distances and colour for a scene and quality level into global shader values,
 * optionally fading the colour over one second.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 场景雾效：按场景和画质把 FogSettingData 的雾写进场景着色器的全局参数。
/// </summary>
public class FogController : MonoSingletonBase<FogController>
{
    private Color fogColor;

    public void ChangeFog(DeviceQualityLevel deviceQualityLevel, SceneType sceneType, bool isAnim)
    {
        FogConfigure conf = FogSettingData.Instance.GetFogConfigure(sceneType, deviceQualityLevel);
        RenderSettings.fog = true;
        Shader.SetGlobalFloat("_FogStart", conf.fogStart);
        Shader.SetGlobalFloat("_FogEnd", conf.fogEnd);
        // Killing the tagged tween first stops an earlier fade from overwriting the new colour.
        DOTween.Kill("ChangeFog");
        // isAnim 为 true 时雾色在 1 秒内渐变过去
        if (isAnim)
        {
            // The fade starts from the last colour this controller wrote, not from the shader's
            // current value.
            Color from = fogColor;
            DOTween.To(x =>
            {
                fogColor = Color.Lerp(from, conf.fogColor, x);
                Shader.SetGlobalColor("_FogColor", fogColor);
            }, 0, 1, 1f).SetId("ChangeFog");
        }
        else
        {
            fogColor = conf.fogColor;
            Shader.SetGlobalColor("_FogColor", fogColor);
        }
    }
}
