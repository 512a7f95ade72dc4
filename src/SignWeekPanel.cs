/*
 * Sign-in panel that lays out the week's day tiles from SignWeekSetting for the player's current
 * weekId and redraws them on show and after each sign-in. A tap is passed to SignWeekMgr.OnSign.
 * The manager's onSignCallBack then makes the panel refresh, update the sign red dot, grant the
 * day's award and open the reward panel.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static SignWeekMgr;


public class SignWeekPanel : BasePanel
{
    public List<SignWeekItem> signWeekItems=new List<SignWeekItem>();

    private SignWeekDataParam signWeekDataParam;
    private SignWeekSetting signWeekSetting;
    public override void Init()
    {
        base.Init();
        signWeekDataParam = SingletonBase<PlayerSignWeekData>.Instance.signWeekDataParam;
        signWeekSetting = SignWeekSetting.Instance;
        List<SignWeekSettingStruct> signWeekSettings = SignWeekSetting.Instance.GetSignWeekSettings(signWeekDataParam.weekId);
        MonoSingletonBase<SignWeekMgr>.Instance.onSignCallBack += Instance_OnSignCallBack;
        // Tile i gets day number i+1. signWeekItems needs at least as many entries as there are
        // settings, though null entries are skipped.
        for (int i = 0; i < signWeekSettings.Count; i++)
        {
            if (signWeekItems[i] != null)
            {
                signWeekItems[i].Init(i + 1, signWeekSettings[i], signWeekDataParam);
            }
        }
    }

    private void Instance_OnSignCallBack(SignWeekSettingStruct? signWeekSettingStruct)
    {
        Refresh();
        TrackPointMgr.Instance.SetTrackPoint(TrackPointType.SignRedDot, SingletonBase<PlayerSignWeekData>.Instance.signWeekDataParam.CanSign());
        // The award is read through Value, so the callback must pass a non-null setting.
        SingletonBase<PlayerData>.Instance.AddPropNum(signWeekSettingStruct.Value.propType, signWeekSettingStruct.Value.awardCount);
        RewardPanel.Instance.InitData((int)signWeekSettingStruct.Value.propType, signWeekSettingStruct.Value.awardCount);
        UIManager.Instance.ShowPanel(PanelType.RewardPanel);
    }

    public override void Show()
    {
        base.Show();
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.UI_Sign);
        // Refresh runs after CheckAll, so the tiles are drawn after the manager's check.
        MonoSingletonBase<SignWeekMgr>.Instance.CheckAll();
        Refresh();
    }
   
    public void Refresh()
    {
        List<SignWeekSettingStruct> signWeekSettings = SignWeekSetting.Instance.GetSignWeekSettings(signWeekDataParam.weekId);
        for (int i = 0; i < signWeekSettings.Count; i++)
        {
            if (signWeekItems[i] != null)
            {
                signWeekItems[i].Init(i + 1, signWeekSettings[i], signWeekDataParam);
            }
        }
    }

    public void OnClick()
    {
        MonoSingletonBase<SignWeekMgr>.Instance.OnSign();
    }
}
