using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One red dot of the red-dot tree. The dot shows while its own state is on or while any point
/// registered under its type as parent shows, so a lit item also lights its tab and bottom button.
/// </summary>
public class TrackPoint
{
    public GameObject redDot;
    public TrackPointType trackPointType;
    public TrackPointType parentType;

    private bool isOn;

    public TrackPoint(GameObject redDot, TrackPointType trackPointType, TrackPointType parentType)
    {
        this.redDot = redDot;
        this.trackPointType = trackPointType;
        this.parentType = parentType;
    }

    public bool IsShow
    {
        get { return redDot.activeSelf; }
    }

    public void Show()
    {
        Show(true);
    }

    public void Show(bool isOn)
    {
        this.isOn = isOn;
        Refresh();
    }

    /// <summary>
    /// Recomputes this dot from its own state and its children, then passes the change up to the
    /// points of the parent type.
    /// </summary>
    public void Refresh()
    {
        bool show = isOn;
        List<TrackPoint> children = SingletonMonoBehaviour<TrackPointMgr>.Instance.GetTrackPoints(t => t.parentType == trackPointType);
        for (int i = 0; i < children.Count && !show; i++)
        {
            show = children[i].IsShow;
        }
        redDot.SetActive(show);

        if (parentType != TrackPointType.None)
        {
            List<TrackPoint> parents = SingletonMonoBehaviour<TrackPointMgr>.Instance.GetTrackPoints(t => t.trackPointType == parentType);
            for (int i = 0; i < parents.Count; i++)
            {
                parents[i].Refresh();
            }
        }
    }
}
