/*
 * Holds the sign-in rewards as plain serializable data: each week groups its days, and each day
 * gives an amount of one prop type.
 */
using System.Collections.Generic;

/// <summary>
/// 签到一天的奖励。iconName 为空时用道具自身的图标。
/// </summary>
[System.Serializable]
public struct SignWeekSettingStruct
{
    public int day;
    public PropType propType;
    public int awardCount;
    public string iconName;
}

/// <summary>
/// 一周（week 从 1 起）的签到奖励。
/// </summary>
[System.Serializable]
public class SignWeekSettingStructList
{
    public int week;
    public List<SignWeekSettingStruct> signWeekSettingStructs = new List<SignWeekSettingStruct>();
}
