/*
 * Decides whether and how an ad request for a spot is served. ShowAD looks up the spot's ad type.
 * It reports failure to the callback when the type is None or SetReady has not been called yet.
 * When the build enables default ads it grants success at once. Otherwise it forwards to
 * ADInterface, as a video event when a callback is given or as a plain ad event when it is not.
 */
using System;

public class AdManager : MonoSingletonBase<AdManager>
{
    public override void Init()
    {
        
    }

    bool isReady = false;

    public bool IsShowAdIcon => BuildSetting.Instance.IsShowAdIcon;

    public void SetReady()
    {
        isReady = true;
    }

    /// <summary>
    /// Ignores both arguments and always reports enabled; the build flag and per-spot check live in
    /// the other overload.
    /// </summary>
    public bool IsEnable(ADType adType, ADSpot adSpot)
    {
        return true;
    }

    public bool IsEnable(ADSpot adSpot)
    {
        if (!BuildSetting.Instance.adEnable) return false;
        return MonoSingletonBase<ADInterface>.Instance.IsADEnable(adSpot);
    }

    public void ShowAD(ADSpot adSpot, Action<bool> callback = null, bool isAuto = false)
    {
        ADType adType = SingletonBase<AdConfigData>.Instance.GetADType(adSpot);
        if (adType == ADType.None || !isReady)
        {
            if (callback != null)
                callback(false);
            return;
        }

        if (BuildSetting.Instance.adDefaultEnable)
        {
            if (callback != null)
                callback(true);
            return;
        }
        if (callback != null)
        {
            MonoSingletonBase<ADInterface>.Instance.SendADVideoEvent(adType, adSpot, callback);
        }
        else
        {
            MonoSingletonBase<ADInterface>.Instance.SendADEvent(adType, adSpot);
        }
    }

    /// <summary>
    /// Sends the show event with the player's total city level, as text, as its value.
    /// </summary>
    public void AdShowStatistics(CollectInfoEvent.EventType evt)
    {
        string curLv = SingletonBase<PlayerData>.Instance.GetCityTotalLevel().ToString();
        CollectInfoEvent.SendEvent(evt, "show", curLv);
    }
}
