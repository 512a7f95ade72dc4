/*
 * Spins the cash turntable and pays out its prizes. OnStartTurn copies the configured prize
 * weights and lowers the weight of any prize the player has nearly finished collecting. It then
 * draws an index and passes the prize and a stop angle to the caller. GetAward works out a
 * multiplier from how many spins have been used and opens CashReward1Panel. The panel's callback
 * adds progress and calls PopReward to show a pop-up for the amount earned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class CashTurnTableMgr : MonoSingletonBase<CashTurnTableMgr>
{
    public override void Init()
    {
    }

    /// <summary>
    /// 开始转动
    /// </summary>
    public void OnStartTurn(Action<CashRewardLottery, float> turnCallBack)
    {
        // The weights are read from the config, then each entry is overwritten below with its
        // adjusted weight, so this list stays index-aligned with tempCashLotteries.
        List<float> probabilityList = CashTurnTableSetting.Instance.cashRewardLottery.Select(x => x.pb).ToList();
        // The weights are scaled on a deep copy so the shared config asset keeps its original
        // values for later spins.
        List<CashRewardLottery> tempCashLotteries = Util.DeepCloneObject(CashTurnTableSetting.Instance.cashRewardLottery);
        for (int i = 0; i < tempCashLotteries.Count; i++)
        {
            var progress = GetRewardProgress(tempCashLotteries[i].propType);
            // Progress is the collected/max ratio from GetRewardProgress. From 0.8667 up the prize
            // is removed from the draw, from 0.6 its weight keeps two thirds, and from 0.4 one
            // third. Example: a weight of 30 at progress 0.5 becomes 10.
            if (progress >= 0.8667f)
            {
                tempCashLotteries[i].pb = 0;
            }
            else if (progress >= 0.6f)
            {
                tempCashLotteries[i].pb *= 2.0f / 3.0f;
            }
            else if (progress >= 0.4f)
            {
                tempCashLotteries[i].pb *= 1.0f / 3.0f;
            }
            probabilityList[i] = tempCashLotteries[i].pb;
        }
        // The drawn index maps to a wheel sector 60 degrees wide, which fits six entries.
        int index = ProbabilityMgr.GetRand(probabilityList);
        CashRewardLottery res = tempCashLotteries[index];
        int angle = index * 60;
        // The angle is mirrored so the wheel turns the other way onto the sector. Example: index 2
        // gives 120, so the callback gets 240; index 0 gives 360.
        angle = 360 - angle;
        turnCallBack?.Invoke(res, angle);
    }

    /// <summary>
    /// The ratio uses float division. Example: 26 collected out of a max of 30 gives 0.8667, which
    /// reaches the top cut-off in OnStartTurn.
    /// </summary>
    private float GetRewardProgress(PropType propType)
    {
        int have = SingletonBase<PlayerCashTurnTableData>.Instance.GetRewardProgressCount(propType);
        int max = CashTurnTableSetting.Instance.GetCashRewardMaxCount(propType);
        return have * 1f / max;
    }

    /// <summary>
    /// 获得转盘的奖励
    /// </summary>
    public void GetAward(CashRewardLottery award)
    {
        int useCount = SingletonBase<PlayerCashTurnTableData>.Instance.UselotteryCount;
        int totalCount = SingletonBase<PlayerCashTurnTableData>.Instance.LotteryTotalCount;
        int rewardCount = 1;
        int mulTims = 1;
        // The multiplier works out as 3 for used counts 0 to 2, 1 for counts 3, 6 and 9, and 2 for
        // every other count.
        switch (useCount)
        {
            case 3:
            case 6:
            case 9:
                break;
            default:
                if (useCount < 2)
                {
                    mulTims = 3;
                }
                else if (useCount <= 2)
                {
                    mulTims = 3;
                }
                else if(useCount == 5 || useCount == 8)
                {
                    mulTims = 2;
                }
                else
                {
                    mulTims = 2;
                }
                break;
        }
        var reward = CashTurnTableSetting.Instance.GetCurLoopCashReward(award.propType);
        // Nothing is granted until the panel reports back. A successful ad pays rewardCount times
        // mulTims, otherwise the base amount of 1. The same amount goes to the stored progress and
        // to the pop-up.
        CashReward1Panel.Instance.InitData(reward.iconName, mulTims, (adSuccess) =>
        {
            if (adSuccess)
            {
                SingletonBase<PlayerCashTurnTableData>.Instance.AddRewardProgressCount(award.propType, rewardCount * mulTims);
                MonoSingletonBase<CashTurnTableMgr>.Instance.PopReward(award.propType, rewardCount * mulTims);
            }
            else
            {
                SingletonBase<PlayerCashTurnTableData>.Instance.AddRewardProgressCount(award.propType, rewardCount);
                MonoSingletonBase<CashTurnTableMgr>.Instance.PopReward(award.propType, rewardCount);
            }
        } );
        UIManager.Instance.ShowPanel(PanelType.CashReward1Panel);
    }

    

    /// <summary>
    /// The pop-up is parented to the UI root and moved to the last sibling, so it draws above the
    /// open panels. The delay is passed on to the item, which lets two pop-ups be staggered.
    /// </summary>
    public void PopReward(PropType propType, int count, float delay = 0)
    {
        var go = MonoSingletonBase<ResourcesManager>.Instance.LoadUIItem("CashRewardPopItem");
        go.transform.SetParent(UIManager.Instance.transform);
        go.transform.SetAsLastSibling();
        CashRewardPopItem item = go.GetComponent<CashRewardPopItem>();
        item.InitData(propType, count, delay);
    }
}
