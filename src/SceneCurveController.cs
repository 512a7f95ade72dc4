/*
 * Pushes world-bending curve parameters to global shader properties. SetHomeCurve and ChangeCurve
 * take a CurveConfigure from SceneCurveData and apply it at once or tween curveOffset with
 * DOTween. ChangeToStright tweens it back to zero and turns the curve off. Every tween carries the
 * id "ChangeCurve" and each new one kills the previous, so only one runs at a time. While one
 * runs, isCurveChange makes Update push the values each frame through SetCurveData, which also
 * toggles the SkyCity-only keywords.
 */
using DG.Tweening;
using UnityEngine;

[ExecuteInEditMode]
public class SceneCurveController : MonoSingletonBase<SceneCurveController>
{
    //区域弯曲值
    public Vector4 curveOffset = Vector4.zero;
    //弯曲到哪个距离消失
    public float curveDistance = 1000;

    public bool turnOnCurve;
    private bool isCurveChange;
    private SceneType curSceneType = SceneType.Null;

    public override void Init()
    {
        // Set once at initialization; nothing else in this class changes _TurnOnFog.
        Shader.SetGlobalFloat("_TurnOnFog", 1.0f);
    }
    private void Update()
    {
        // Shader globals are pushed only while a tween runs. Pause or delayed death stops the
        // pushes, but the tween keeps advancing curveOffset and pushes its end value on completion.
        if (!isCurveChange || SingletonBase<GameData>.Instance.IsPause || PlayerController.Instance.playerMoveController.isDelayDead)
        {
            return;
        }
        SetCurveData();
    }

    /// <summary> 设置主页弯曲度 </summary>
    public void SetHomeCurve()
    {
        // Resetting to Null means a following ChangeCurve for any real scene is not skipped as a
        // repeat. The home curve is always applied without animation.
        curSceneType = SceneType.Null;
        var conf = SceneCurveData.Instance.homeCurveConfig;
        curveDistance = conf.curveDistance;
        ChangeToCurve(conf, false);
    }

    /// <summary> 改变弯曲 </summary>
    public void ChangeCurve(SceneType sceneType, bool isAnim = true)
    {
        // Asking for the current scene again is a no-op, so the tween is not restarted.
        if (sceneType == curSceneType)
        {
            return;
        }
        curSceneType = sceneType;
        CurveConfigure conf = SceneCurveData.Instance.GetSceneCurveConfig(curSceneType);
        if (conf == null)
        {
            Debug.LogError("你没配置这个场景的弯曲效果啊 ： " + sceneType);
            return;
        }
        curveDistance = conf.curveDistance;
        ChangeToCurve(conf, isAnim);
    }

    //弯曲到主游戏
    public void ChangeToStright(bool isAnim = true)
    {
        // Killing by id stops a running curve tween, so two tweens never write curveOffset at
        // once.
        DOTween.Kill("ChangeCurve");
        curSceneType = SceneType.Null;
        if (isAnim)
        {
            isCurveChange = true;
            turnOnCurve = true;
            // The fixed 3-second ease keeps turnOnCurve true so the shader keeps bending while the
            // offset shrinks. Bending is switched off, and the final values pushed, only on
            // completion.
            DOTween.To(() => { return curveOffset; }, x => { curveOffset = x; }, Vector4.zero, 3f).OnComplete(() => { isCurveChange = false; turnOnCurve = false; SetCurveData(); }).SetId("ChangeCurve");
        }
        else
        {
            isCurveChange = false;
            turnOnCurve = false;
            SetCurveData();
        }
    }
    /// <summary>
    /// Always enables the curve. The animated path relies on Update to push the intermediate values
    /// and on OnComplete for the final push; the instant path pushes immediately.
    /// </summary>
    void ChangeToCurve(CurveConfigure conf, bool isAnim = true)
    {
        DOTween.Kill("ChangeCurve");
        turnOnCurve = true;
        if (isAnim)
        {
            isCurveChange = true;
            DOTween.To(() => { return curveOffset; }, x => { curveOffset = x; }, conf.curveOffset, conf.changeTime).OnComplete(() => { isCurveChange = false; SetCurveData(); }).SetId("ChangeCurve");
        }
        else
        {
            curveOffset = conf.curveOffset;
            SetCurveData();
        }
    }

    void SetCurveData()
    {
        Shader.SetGlobalFloat("_TurnOnCurve", turnOnCurve ? 1 : 0);
        Shader.SetGlobalVector("_UVOffset", curveOffset);
        Shader.SetGlobalFloat("_Dist", curveDistance);

        // Only SkyCity gets the cut and fog keywords, and its fog colour is always taken from the
        // High quality configuration. Every other scene disables both keywords.
        if (curSceneType == SceneType.SkyCity)
        {
            Shader.EnableKeyword("CUT_ON");
            Shader.SetGlobalFloat("_CutWidth", 3.3f);
            Shader.EnableKeyword("VFOG_ON");
            Shader.SetGlobalColor("_FogColor", FogSettingData.Instance.GetFogConfigure(curSceneType, DeviceQualityLevel.High).fogColor);
            Shader.SetGlobalFloat("_FogStart", -10);
            Shader.SetGlobalFloat("_FogEnd", 0f);
        }
        else
        {
            Shader.DisableKeyword("CUT_ON");
            Shader.DisableKeyword("VFOG_ON");
        }
    }
}
