/*
 * Saved weekly sign-in state. Signing needs more than one full day since lastSignTime, not a
 * change of calendar date, and day ids must be signed in order. WeekReset clears progress but
 * keeps signCount and weekId.
 */
using System;
using UnityEngine;

public class SignWeekDataParam
{
    public int lastSignDayId;
    public int signCount;
    public bool isSignToday;
    public DateTime lastSignTime = DateTime.MinValue;
    public int weekId = 1;
    /// <summary>
    /// 获取离上次签到相差的天数
    /// </summary>
    public double GetOffsetDays()
    {
        TimeSpan dis = DateTime.Now - lastSignTime;
        // Measured in elapsed time: 14 hours since the last sign gives about 0.58.
        return dis.TotalDays;
    }

    public void CheckSignToday()
    {
        // Nothing to update before the first sign of the week.
        if (lastSignTime == DateTime.MinValue || lastSignDayId == 0) return;
        if (GetOffsetDays() >1)
        {
            isSignToday = false;
        }
    }

    public bool CanSign(int dayId)
    {
        // Also requires dayId to be the next day after lastSignDayId; from a reset state, where
        // lastSignTime is MinValue, the offset is huge, so only day 1 passes.
        if (GetOffsetDays() > 1 && !isSignToday && dayId == lastSignDayId + 1)
        {
            return true;
        }
        return false;
    }

    public bool CanSign()
    {
        if (GetOffsetDays() > 1 && !isSignToday)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 天数是否已签到
    /// </summary>
    public bool HasSign(int dayId)
    {
        // Every day up to and including lastSignDayId counts as signed; after WeekReset none do.
        if (dayId <= lastSignDayId)
        {
            return true;
        }
        return false;
    }

    public void WeekReset()
    {
        lastSignDayId = 0;
        isSignToday = false;
        lastSignTime = DateTime.MinValue;
    }
}
