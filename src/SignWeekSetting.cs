/*
 * Sign-in configuration asset loaded from Resources on first access. It holds the loop length, the
 * week used for looping, and per-week lists of day settings looked up by week and day.
 */
using System.Collections.Generic;
using UnityEngine;

public class SignWeekSetting : ScriptableObject
{
    private static SignWeekSetting _instance;

    public static SignWeekSetting Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Resources.Load<SignWeekSetting>(@"Config/SignWeekSetting");
            }
            return _instance;
        }
    }



    [Header("7天循环")] public int dayLoopCount = 7;
    [Header("用于循环签到的周")] public int loopWeek = 1;
    [Header("签到-周列表")] public List<SignWeekSettingStructList> signWeekSettingStructList = new List<SignWeekSettingStructList>();

    /// <summary>
    /// 获取签到数据
    /// </summary>
    /// <param name="weekId">周Id</param>
    /// <param name="dayId">天Id</param>
    /// <returns>签到数据</returns>
    public SignWeekSettingStruct? GetWeekSettingStruct(int weekId, int dayId)
    {
        // Returns null when the week is missing or has no entry for dayId; if a day appears twice,
        // the first match wins.
        var signWeekSettingStructs = GetSignWeekSettings(weekId);
        if (signWeekSettingStructs == null)
        {
            return null;
        }
        for (int l = 0; l < signWeekSettingStructs.Count; l++)
        {
            if (dayId == signWeekSettingStructs[l].day)
            {
                return signWeekSettingStructs[l];
            }
        }
        
        return null;
    }

    public List<SignWeekSettingStruct> GetSignWeekSettings(int weekId)
    {
        // Returns the day list of the first entry whose week equals weekId, or null if no entry
        // matches.
        for (int l = 0; l < signWeekSettingStructList.Count; l++)
        {
            if (signWeekSettingStructList[l].week == weekId)
            {
                return signWeekSettingStructList[l].signWeekSettingStructs;
            }
        }
        return null;
    }
}
