// Stand-in for ADInterface, the game's bridge to the native ad SDKs (no ad network here): the SDK reports
// ready one frame after Init, every spot has an ad, and a rewarded video is "watched to the end" one frame
// after it is asked for (unless a test sets videoFailsForTest).
using System;
using System.Collections;
using UnityEngine;

public class ADInterface : MonoSingletonBase<ADInterface>
{
    /// <summary>TEST ONLY: when true, every rewarded video reports failure (not watched).</summary>
    public static bool videoFailsForTest = false;

    /// <summary>Starts the SDKs; they report ready to AdManager one frame later.</summary>
    public override void Init()
    {
        StartCoroutine(IEReportReady());
    }

    IEnumerator IEReportReady()
    {
        yield return null;
        MonoSingletonBase<AdManager>.Instance.SetReady();
    }

    /// <summary>Whether the SDK has an ad for the spot.</summary>
    public bool IsADEnable(ADSpot adSpot)
    {
        return true;
    }

    /// <summary>Shows a rewarded video; callback(true) once it was watched to the end, one frame later.</summary>
    public void SendADVideoEvent(ADType adType, ADSpot adSpot, Action<bool> callback)
    {
        Debug.Log("[ad] video " + adSpot);
        StartCoroutine(IEVideoFinished(callback));
    }

    IEnumerator IEVideoFinished(Action<bool> callback)
    {
        yield return null;
        callback(!videoFailsForTest);
    }

    /// <summary>Shows an interstitial ad; nothing reports back.</summary>
    public void SendADEvent(ADType adType, ADSpot adSpot)
    {
        Debug.Log("[ad] " + adSpot);
    }
}
