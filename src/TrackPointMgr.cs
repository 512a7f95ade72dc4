using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps every registered red dot. Several dots may share a type (one per building,
/// achievement or equipment card); a dot whose type is another dot's parent type feeds it.
/// </summary>
public class TrackPointMgr : SingletonMonoBehaviour<TrackPointMgr>
{
    private List<TrackPoint> trackPoints = new List<TrackPoint>();

    /// <summary>
    /// Registers redDot under trackPointType, fed into the dots of parentType (None for a root).
    /// Registering the same object again returns its existing point. A new dot starts hidden
    /// unless its children are already on.
    /// </summary>
    public TrackPoint RegistTrackPoint(GameObject redDot, TrackPointType trackPointType, TrackPointType parentType)
    {
        TrackPoint trackPoint = trackPoints.Find(t => t.redDot == redDot);
        if (trackPoint == null)
        {
            trackPoint = new TrackPoint(redDot, trackPointType, parentType);
            trackPoints.Add(trackPoint);
            trackPoint.Refresh();
        }
        return trackPoint;
    }

    /// <summary>
    /// Sets the own state of every dot of this type.
    /// </summary>
    public void SetTrackPoint(TrackPointType trackPointType, bool isOn)
    {
        List<TrackPoint> points = GetTrackPoints(t => t.trackPointType == trackPointType);
        for (int i = 0; i < points.Count; i++)
        {
            points[i].Show(isOn);
        }
    }

    /// <summary>
    /// Dots whose object was destroyed (e.g. with their panel on a scene change) are dropped first.
    /// </summary>
    public List<TrackPoint> GetTrackPoints(Predicate<TrackPoint> match)
    {
        trackPoints.RemoveAll(t => t.redDot == null);
        return trackPoints.FindAll(match);
    }
}
