/*
 * Runs the weekly sign-in. Init caches the player's sign data and the settings asset, then
 * CheckAll starts a new week when due and refreshes today's state. OnSign records at most one
 * sign-in per day, shows an ad, and sends an analytics event for the first fourteen sign-ins. It
 * then passes that day's reward settings to onSignCallBack subscribers. Sign data is saved on
 * pause and on quit.
 */
using System;
using UnityEngine;

public class SignWeekMgr : MonoSingletonBase<SignWeekMgr>
{
    private SignWeekDataParam signWeekDataParam;
    private SignWeekSetting signWeekSetting;

    public delegate void OnSignCallBack(SignWeekSettingStruct? signWeekSettingStruct);

    public event OnSignCallBack onSignCallBack;

    public override void Init()
    {
        //1. 加载数据
        signWeekDataParam = SingletonBase<PlayerSignWeekData>.Instance.signWeekDataParam;
        //2. 加载设置
        signWeekSetting = SignWeekSetting.Instance;

        CheckAll();
    }

    public void CheckAll()
    {
        CheckChangeSignWeek();
        signWeekDataParam.CheckSignToday();
    }

    /// <summary>
    /// A new week starts once the last signed day equals dayLoopCount and GetOffsetDays is at least
    /// 1. Example with dayLoopCount 7: after day 7 of week 1 is signed, the next check sets week 2
    /// and resets. From then on only the reset happens, so week 2 repeats.
    /// </summary>
    private void CheckChangeSignWeek()
    {
        //7天循环 切换至第2周
        if (signWeekDataParam.lastSignDayId == signWeekSetting.dayLoopCount && signWeekDataParam.GetOffsetDays() >= 1)
        {
            //如果 签到至 第1周 的 第七天
            if (signWeekDataParam.weekId == 1)
            {
                signWeekDataParam.weekId = 2;
            }
            signWeekDataParam.WeekReset();
        }
    }

    #region 签到
    public void OnSign()
    {
        //检查当天是否签到
        signWeekDataParam.CheckSignToday();
        // Returns without changes when CanSign is false. Otherwise the ad is shown, the day id and
        // total count are advanced, and today is marked as signed.
        if (!signWeekDataParam.CanSign())
        {
            return;
        }

        //签到广告
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.SceneSignWeekPanel);

        //更新参数
        signWeekDataParam.lastSignDayId++;
        signWeekDataParam.signCount++;
        signWeekDataParam.lastSignTime = DateTime.Now;
        //签到参数
        signWeekDataParam.isSignToday = true;

        //CollinfoEvent
        string eventStr = GetEventStr(signWeekDataParam.signCount);
        // Only sign counts 1 to 14 have a label, so later sign-ins send no event.
        if (!string.IsNullOrEmpty(eventStr))
            CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.DailySign, "Count", eventStr);

        //信号
        var curWeekStruct = signWeekSetting.GetWeekSettingStruct(signWeekDataParam.weekId, signWeekDataParam.lastSignDayId);
        // The callback receives the settings found by weekId and the incremented lastSignDayId. It
        // is skipped when no settings exist for that day.
        if (onSignCallBack != null && curWeekStruct != null)
            onSignCallBack(curWeekStruct);

        DebugObject(signWeekDataParam);
    }

    private string GetEventStr(int signCount)
    {
        switch (signCount)
        {
            case 1:
                return "第一天";
            case 2:
                return "第二天";
            case 3:
                return "第三天";
            case 4:
                return "第四天";
            case 5:
                return "第五天";
            case 6:
                return "第六天";
            case 7:
                return "第七天";
            case 8:
                return "第八天";
            case 9:
                return "第九天";
            case 10:
                return "第十天";
            case 11:
                return "第十一天";
            case 12:
                return "第十二天";
            case 13:
                return "第十三天";
            case 14:
                return "第十四天";
            default:
                return string.Empty;
        }
    }
    #endregion


    public static void DebugObject(object obj)
    {
    }

    private void OnApplicationPause(bool isPause)
    {
        try
        {
            if (isPause)
            {
                SingletonBase<PlayerSignWeekData>.Instance.SaveData();
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    private void OnApplicationQuit()
    {
        try
        {
            SingletonBase<PlayerSignWeekData>.Instance.SaveData();
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }
}
