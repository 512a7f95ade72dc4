/*
 * Computes the reward for time spent away since PlayerData.LastQuitTime, capped at maxOfflineTime
 * minutes and scaled by one factor for the player's dan rank and one for the highest city reached.
 * Show works out the energy and jewel amounts, displays them and keeps them in fields. OnGetClick
 * grants them, while OnDoubleGetClick doubles them after a successful rewarded video and grants
 * the doubled amounts. Either path then opens RewardPanel.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OfflinePanel : BasePanel
{
    /// <summary>
    /// Cap in minutes: 240 is four hours, the duration the fixed text shows once the cap is
    /// reached.
    /// </summary>
    public static int maxOfflineTime = 240;
    
    /// <summary>
    /// Indexed by dan index minus one; the first dan's factor is 0, so its rewards come out as
    /// zero.
    /// </summary>
    public static List<float> danFactors = new List<float>
    {
        0,
        1,
        1.5f,
        2f,
        2.5f,
        3
    };

    /// <summary>
    /// Indexed directly by MaxCityIndex, so the five entries cover indices 0 to 4.
    /// </summary>
    public static List<float> cityFactors = new List<float>
    {
        1,
        2.38095238f,
        2.678571425f,
        2.976190475f,
        3.348214275f
    };

    public List<RewardItem> rewardItems;
    public TextMeshProUGUI timeTxt;

    public Image danIcon;
    public TextMeshProUGUI danNameTxt;
    public TextMeshProUGUI danAddTxt;

    bool isMaxOfflineTime = false;

    int energy;
    int jewel;

    public override void Init()
    {
        base.Init();
    }

    public override void Show()
    {
        base.Show();

        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.OfflinePanelStart, null);

        // 设置离线乘数
        int danIndex = SingletonBase<DanData>.Instance.GetDanIndex(SingletonBase<PlayerData>.Instance.ScoreRecord);
        float danFactor = danFactors[danIndex - 1];
        danIcon.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas,SingletonBase<DanData>.Instance.GetSpriteName(danIndex));
        danIcon.SetNativeSize();
        danNameTxt.text = SingletonBase<DanData>.Instance.GetName(danIndex);
        // Shows the factor as a whole percentage; for example, 1.5 displays as 150%.
        danAddTxt.text = ((int)(danFactors[danIndex - 1] * 100)) + "%";

        float cityFactor = cityFactors[SingletonBase<PlayerData>.Instance.MaxCityIndex];
        System.TimeSpan timeSpan = System.DateTime.Now - SingletonBase<PlayerData>.Instance.LastQuitTime;
        int minutes = (int)timeSpan.TotalMinutes;

        if (minutes < maxOfflineTime)
        {
            // Splits the elapsed time for display; for example, 7385 seconds gives 2 hours, 3
            // minutes and 5 seconds, with minutes and seconds padded to two digits.
            int totalSeconds = (int) timeSpan.TotalSeconds;
            int hour = totalSeconds / 3600;
            int minute = totalSeconds % 3600 / 60;
            int second = totalSeconds % 3600 % 60;
            string hourStr = hour.ToString();
            string minuteStr = minute.ToString().PadLeft(2, '0');
            string secondStr = second.ToString().PadLeft(2, '0');
            timeTxt.text = string.Format("{0}小时{1}分{2}秒",hourStr,minuteStr,secondStr);
            isMaxOfflineTime = false;
        }
        else
        {
            minutes = maxOfflineTime;
            timeTxt.text = "4小时0分0秒";
            isMaxOfflineTime = true;
        }

        // Each ten minutes is worth 26 energy and 0.67 jewel, times both factors, then truncated.
        // For example, 120 minutes with city factor 1 and dan factor 1.5 gives 12*26*1.5 = 468
        // energy and 12*0.67*1.5 = 12.06, so 12 jewels.
        energy = (int) (((float) minutes / 10 * 26 * cityFactor * danFactor));
        jewel = (int) (((float) minutes / 10 * 0.67f * cityFactor * danFactor));

        rewardItems[0].Init((int)PropType.Energy, energy,PanelType.None);
        // The jewel slot is hidden when truncation leaves zero jewels.
        rewardItems[1].gameObject.SetActive(jewel > 0);
        rewardItems[1].Init((int)PropType.Jewel, jewel,PanelType.None);
    }

    public override void Hide()
    {
        base.Hide();
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.OfflinePanelEnd, null);
    }

    public void OnGetClick()
    {
        SingletonBase<PlayerData>.Instance.AddPropNum(PropType.Energy, energy);
        SingletonBase<PlayerData>.Instance.AddPropNum(PropType.Jewel, jewel);

        // RewardPanel lists two items only when jewels were earned.
        if (jewel > 0)
        {
            RewardPanel.Instance.InitData (new PropType[] { PropType.Energy, PropType.Jewel }, new int[] { energy, jewel });
        }
        else
        {
            RewardPanel.Instance.InitData((int)PropType.Energy, energy);
        }

        UIManager.Instance.ShowPanel(PanelType.RewardPanel);

        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.OfflineTime, new string[] { "Max", isMaxOfflineTime.ToString() });
    }

    public override void Resume()
    {
        base.Resume();
        // Resuming this panel closes it through UIManager.
        OnCloseClick();
    }

    public void OnDoubleGetClick()
    {
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_DoubleOfflineAward_Click, new string[]{ "Max", isMaxOfflineTime.ToString() });

        // 播放视频
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.VideoOffline, (isSuccess) =>
        {
            if (isSuccess)
            {
                // Doubles the stored fields in place and then grants the doubled amounts; if the
                // ad does not succeed, nothing is granted.
                energy *= 2;
                jewel *= 2;

                SingletonBase<PlayerData>.Instance.AddPropNum(PropType.Energy, energy);
                SingletonBase<PlayerData>.Instance.AddPropNum(PropType.Jewel, jewel);

                if (jewel > 0)
                {
                    RewardPanel.Instance.InitData(new PropType[] { PropType.Energy, PropType.Jewel }, new int[] { energy, jewel });
                }
                else
                {
                    RewardPanel.Instance.InitData((int)PropType.Energy, energy);
                }

                UIManager.Instance.ShowPanel(PanelType.RewardPanel, () =>
                {
                    // 转盘
                    if (BuildSetting.Instance.isOpenFreeToy)
                    {
                        // After the reward panel closes, the free-toy panel takes priority.
                        // Otherwise the cash lucky panel shows for the first five doubled claims
                        // counted by WatchAdCount, and GoCashTurnTablePanel shows after that.
                        UIManager.Instance.ShowPanel(PanelType.GetRollChangePanel);
                    }
                    else if (BuildSetting.Instance.isOpenCashTurnTable)
                    {
                        if (SingletonBase<PlayerCashTurnTableData>.Instance.WatchAdCount < 5)
                        {
                            SingletonBase<PlayerCashTurnTableData>.Instance.WatchAdCount += 1;
                            UIManager.Instance.ShowPanel(PanelType.CashLuckyRewardPanel);
                        }
                        else
                        {
                            UIManager.Instance.ShowPanel(PanelType.GoCashTurnTablePanel);
                        }

                    }
                });

                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_DoubleOfflineAward_Finish, new string[] { "Max", isMaxOfflineTime.ToString() });
            }
        });
    }
}
