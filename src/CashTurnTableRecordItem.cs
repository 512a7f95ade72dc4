/*
 * Fills one row of the reward record list, or blanks it as padding.
 */
using System;
using TMPro;
using UnityEngine;

public class CashTurnTableRecordItem : MonoBehaviour
{
    public TextMeshProUGUI timeTxt;
    public TextMeshProUGUI nameTxt;
    public TextMeshProUGUI countTxt;
    public void InitData(RewardRecord rewardRecord)
    {
        countTxt.text = rewardRecord.count.ToString();
        // The date is shown as year-month-day with no time.
        timeTxt.text = String.Format("{0:yyyy-MM-dd}", rewardRecord.time);
        // The display name comes from the reward list of the current loop, not the one in force
        // when the record was made.
        var reward = CashTurnTableSetting.Instance.GetCurLoopCashReward(rewardRecord.propType);
        nameTxt.text = reward.name;
    }

    public void SetEmpty()
    {
        timeTxt.gameObject.SetActive(false);
        nameTxt.gameObject.SetActive(false);
        countTxt.gameObject.SetActive(false);
    }
}
