// Stand-in for ADInterface, the game's bridge to the native ad SDKs (no ad network here): the SDK reports
// ready one frame after Init. How the videos go is the choice of the person at the phone (the host's "ads"
// command): watched to the end (the default), closed before the end (reported not watched), or no ad to show
// (no spot has an ad, and a video asked for anyway reports not watched); each is reported one frame later.
using System;
using System.Collections;
using UnityEngine;

public class ADInterface : MonoSingletonBase<ADInterface>
{
    internal enum VideoOutcome
    {
        Watched,
        Closed,
        NoAd
    }

    /// <summary>How the next videos go, until the person chooses otherwise.</summary>
    internal static VideoOutcome nextVideos = VideoOutcome.Watched;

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
        return nextVideos != VideoOutcome.NoAd;
    }

    /// <summary>Shows a rewarded video; one frame later callback(true) if it was watched to the end, else callback(false).</summary>
    public void SendADVideoEvent(ADType adType, ADSpot adSpot, Action<bool> callback)
    {
        string how = nextVideos == VideoOutcome.Closed ? " (closed before the end)" : nextVideos == VideoOutcome.NoAd ? " (no ad to show)" : "";
        Debug.Log("[ad] video " + adSpot + how);
        StartCoroutine(IEVideoFinished(callback, nextVideos == VideoOutcome.Watched));
    }

    IEnumerator IEVideoFinished(Action<bool> callback, bool watched)
    {
        yield return null;
        callback(watched);
    }

    /// <summary>Shows an interstitial ad; nothing reports back.</summary>
    public void SendADEvent(ADType adType, ADSpot adSpot)
    {
        Debug.Log("[ad] " + adSpot);
    }
}
