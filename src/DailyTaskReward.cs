/*
 * Serializable record linking a city and an award to its daily task boxes.
 */
using System.Collections.Generic;

[System.Serializable]
public class DailyTaskReward
{
    public int cityId;
    public int awardId;
    public List<DailyTaskBox> dailyTaskBoxes;
}
