/*
 * Feeds achievement progress into the player's achievement record, turning a type name into its
 * enum value when it is given as a string.
 */
using System;
using UnityEngine;

public class AchievementCheckManager : SingletonBase<AchievementCheckManager>
{
    public void Check(string achievementType, int count)
    {
        // Enum.Parse throws if the name matches no AchievementType member.
        Check((AchievementType)Enum.Parse(typeof(AchievementType), achievementType), count);
    }
    
    public void Check(AchievementType achievementType, int count)
    {
        // The two score types overwrite the stored count with the new value; every other type adds
        // count onto its running total.
        if (achievementType == AchievementType.HistoryScore || achievementType == AchievementType.MaxScore)
        {
            SingletonBase<PlayerAchievementData>.Instance.SetCount(achievementType.ToString(), count);
        }
        else
        {
            SingletonBase<PlayerAchievementData>.Instance.AddCount(achievementType.ToString(), count);
        }
    }
}
