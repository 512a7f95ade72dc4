/*
 * Shown when the turntable cannot spin. InitData shows either the ad offer or the plain notice. A
 * finished ad adds five spins to the stored total, refreshes the turntable panel and closes this
 * one.
 */
using System;
using UnityEngine;

public class CashTurnTimeOutTipsPanel : BasePanel
{
    public static CashTurnTimeOutTipsPanel Instance;
    
    public GameObject adGo;
    public GameObject noAdGo;
    public Action<bool> callBack;
    /// <summary>
    /// Blocks repeat ad requests until the ad result comes back. A failed ad only clears this flag.
    /// </summary>
    private bool isClick;
    public override void Init()
    {
        base.Init();
        Instance = this;
    }


    public override void Show()
    {
        base.Show();
    }

    public void InitData(bool hasAd)
    {
        adGo.SetActive(hasAd);
        noAdGo.SetActive(!hasAd);
        if (hasAd)
        {
            CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_TurntableTime_Show,"state","show");
        }
    }

    public void OnAdClick()
    {
        if (isClick)
        {
            return;
        }

        isClick = true;
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_TurntableTime_Click,"state","click");
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.VideoGetFiveChange, (result) =>
        {
            isClick = false;
            if (!result)
            {
                return;
            }
            CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_TurntableTime_Finish,"state","finish");
            // Adding 5 to the total raises the remaining count that CashTurnTablePanel.Refresh
            // shows, so the refresh has to come after it.
            SingletonBase<PlayerCashTurnTableData>.Instance.LotteryTotalCount += 5;
            CashTurnTablePanel.Instance.Refresh();
            OnCloseClick();
        },false);
    }
}
