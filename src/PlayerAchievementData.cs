using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// Achievement progress, keyed by AchievementType name: the count reached and the reward level
/// claimed for each, plus the achievement experience and level.
/// </summary>
public class PlayerAchievementData : IJsonData<PlayerAchievementData>
{
    public AchievementDataParam achievementData;

    public Action<int> ExperienceChange;
    public Action<int> LevelChange;

    public PlayerAchievementData()
    {
        string data = InitData(nameof(PlayerAchievementData), isBinary: true);
        achievementData = JsonConvert.DeserializeObject<AchievementDataParam>(data);
    }

    public void SaveData()
    {
        SaveData(JsonConvert.SerializeObject(achievementData));
    }

    public int Experience
    {
        get
        {
            return achievementData.experience;
        }
        set
        {
            achievementData.experience = value;
            ExperienceChange?.Invoke(value);
        }
    }

    /// <summary>
    /// Achievement level, starting at 1 (the AchievementExperienceData row whose experience is
    /// needed next).
    /// </summary>
    public int Level
    {
        get
        {
            return achievementData.level;
        }
        set
        {
            achievementData.level = value;
            LevelChange?.Invoke(value);
        }
    }

    public int GetCount(string achievementType)
    {
        int count;
        achievementData.countDic.TryGetValue(achievementType, out count);
        return count;
    }

    /// <summary>
    /// Each change is sent as "Achievement_{type}", which the achievement's item listens for.
    /// </summary>
    public void SetCount(string achievementType, int count)
    {
        achievementData.countDic[achievementType] = count;
        EventManager.Send($"Achievement_{achievementType}");
    }

    public void AddCount(string achievementType, int count)
    {
        SetCount(achievementType, GetCount(achievementType) + count);
    }

    /// <summary>
    /// Rewards claimed for this achievement; also the index of its next target.
    /// </summary>
    public int GetLevel(string achievementType)
    {
        int level;
        achievementData.levelDic.TryGetValue(achievementType, out level);
        return level;
    }

    public void AddLevel(string achievementType, int value)
    {
        achievementData.levelDic[achievementType] = GetLevel(achievementType) + value;
    }
}

public class AchievementDataParam
{
    public int experience;
    public int level = 1;
    public Dictionary<string, int> countDic = new Dictionary<string, int>();
    public Dictionary<string, int> levelDic = new Dictionary<string, int>();
}
