// Stand-in for CollectInfoEvent, the game's analytics bridge (no analytics SDK here): prints what it would
// send as an "[event] ..." line.
using System;
using System.Text;
using UnityEngine;

public static class CollectInfoEvent
{
    /// <summary>The events the game reports (their names are what is sent).</summary>
    public enum EventType
    {
        AD_Award_Click, AD_ChestIsFull_Click, AD_ChestIsFull_Show, AD_ChestUnlock_Click,
        AD_ChestUnlock_Finish, AD_DoubleOfflineAward_Click, AD_DoubleOfflineAward_Finish, AD_IWantAll_Click,
        AD_IWantAll_Finish, AD_IWantAll_Show, AD_ManyTimeAward_Click, AD_ManyTimeAward_Finish,
        AD_ManyTimeAward_Show, AD_MultipleAward_Click, AD_MultipleAward_Finish, AD_NoEnoughCrystal_Click,
        AD_NoEnoughCrystal_Show, AD_NoEnoughEnergy_Click, AD_NoEnoughEnergy_Show, AD_NoEnoughJewel_Click,
        AD_NoEnoughJewel_Show, AD_StartAircraft_Click, AD_StartAircraft_Show, AD_THREEtoONEpanel_Click,
        AD_THREEtoONEpanel_Finish, AD_THREEtoONEpanel_Show, AD_TurntableTime_Click, AD_TurntableTime_Finish,
        AD_TurntableTime_Show, AD_Turntable_Click, AD_Turntable_Finish, Achievement_GetReward,
        AwakenUpgrade, BuidingUpgradeSkip, BuidingUpgrade_AD, BuidingUpgrade_ADClick, BuidingUpgrade_Money,
        Check_Point, Check_PointTime, Chest_Buy_AD, Chest_Buy_ADClick, Chest_Open_AD, Chest_Open_ADClick,
        Chest_Open_Money, Chest_Open_Natural, Chest_Prop, Chest_Unlock, DailyQuest_GetReward, DailySign,
        EquipCombine, EquipUnitGet, EquipUpgrade, Exchange_Click, Exchange_Success, Guide,
        LevelCheckRewardSucceed, Level_Gate, Level_Reborn_AD, Level_Reborn_ADClick, Level_Reborn_Money,
        Level_Sky, Level_Start, LuckyAward, LuckyAward_Close, LuckyDraw, LuckyDraw_Close,
        MainQuest_GetReward, OfflineTime, ReYun, Settlement, THREEtoONEpanelAward, THREEtoONEpanel_Close,
        TWOtoONEpanelAward, TWOtoONEpanel_Close, Toy1Finish, Toy2Finish, Toy3Finish, TurntableBoxAward,
        Turntable_Click, UI_Achievement, UI_Building, UI_Equip, UI_FreeToy, UI_Growth, UI_Loading, UI_Main,
        UI_MainQuest, UI_Player, UI_Setting, UI_Shop, UI_Sign, UI_Turntable, UI_TurntableIntroduce,
        UI_TurntableRecord, Ui_Turntable_Close, WheelPlay_Accumulate, WheelPlay_Local_Click,
        WheelPlay_Local_Finish
    }

    /// <summary>Tutorial steps reported through EventType.ReYun.</summary>
    public enum TrackType
    {
        event_2, event_3, event_4, event_5, event_6, event_7, event_8, event_9, event_10
    }

    /// <summary>Sends an event with its parameters as key, value pairs.</summary>
    public static void SendEvent(EventType eventType, params string[] keyValues)
    {
        StringBuilder line = new StringBuilder("[event] ").Append(eventType);
        for (int i = 0; i < keyValues.Length; i += 2)
        {
            line.Append(' ').Append(keyValues[i]);
            if (i + 1 < keyValues.Length) line.Append('=').Append(keyValues[i + 1]);
        }
        Debug.Log(line.ToString());
    }

    /// <summary>Starts timing a page.</summary>
    public static void PageStart(string pageName)
    {
        Debug.Log("[event] PageStart " + pageName);
    }

    /// <summary>Ends timing a page.</summary>
    public static void PageEnd(string pageName)
    {
        Debug.Log("[event] PageEnd " + pageName);
    }

    /// <summary>Sends the device's hardware description.</summary>
    public static void SendHardwareInfo()
    {
        Debug.Log("[event] HardwareInfo os=" + Environment.OSVersion + " processorCount=" + Environment.ProcessorCount
            + " screen=" + Screen.width + "x" + Screen.height);
    }
}
