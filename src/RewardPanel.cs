/*
 * Shows rewards in rewardList cells and lets the close button step through queued rewards before
 * the panel closes. Each Init or InitData overload activates the first cells it needs and hides
 * the rest. AddQueueReward stores extra rewards; CloseOnClick shows the next queued one in the
 * first cell, and only once the queue is empty does it close the panel and run the callback given
 * to the string-based Init.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Holds one prop id and count pair waiting to be shown by CloseOnClick.
/// </summary>
public class RewardQueue
{
    public int propType;
    public int propCount;
    public RewardQueue(int propType, int propCount)
    {
        this.propType = propType;
        this.propCount = propCount;
    }
}

public class RewardPanel : BasePanel
{
    /// <summary>
    /// Points to the panel whose Init last ran, so other code can queue rewards on it.
    /// </summary>
    public static RewardPanel Instance;

    public List<RewardItem> rewardList = new List<RewardItem>();

    Queue<RewardQueue> rewardQuenes = new Queue<RewardQueue>();

    System.Action closeAction;

    public override void Init()
    {
        base.Init();
        Instance = this;
        // Rewards queued before the panel's Init runs are discarded here.
        rewardQuenes.Clear();
    }

    /// <summary>
    /// 初始化奖励
    /// </summary>
    /// <param name="name">物品名称</param>
    /// <param name="count">数量</param>
    public void Init(string iconName, string bgName, string propName, int count, System.Action closeAction = null)
    {
        // Only this overload sets the close callback; the InitData overloads leave any earlier
        // callback in place.
        this.closeAction = closeAction;
        for (int a = 0; a < rewardList.Count; a++)
        {
            if (a == 0)
            {
                rewardList[a].gameObject.SetActive(true);
                rewardList[a].Init(iconName, bgName, propName, count);
            }
            else
            {
                rewardList[a].gameObject.SetActive(false);
            }
        }
    }

    public void AddQueueReward(RewardQueue rewardQueue)
    {
        rewardQuenes.Enqueue(rewardQueue);
    }

    public void InitData(int propType, int propCount)
    {
        for (int a = 0; a < rewardList.Count; a++)
        {
            if (a == 0)
            {
                rewardList[a].gameObject.SetActive(true);
                rewardList[a].Init(propType, propCount);
            }
            else
            {
                rewardList[a].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 物品类型和奖励数量
    /// </summary>
    /// <param name="propTypeArr"></param>
    /// <param name="propCountArr"></param>
    public void InitData(int[] propTypeArr, int[] propCountArr)
    {
        // Cell a shows entry a while a is below the type array length; two types over four cells
        // show cells 0 and 1 and hide 2 and 3. The count array must cover every shown index.
        for (int a = 0; a < rewardList.Count; a++)
        {
            if (a < propTypeArr.Length)
            {
                rewardList[a].gameObject.SetActive(true);
                rewardList[a].Init(propTypeArr[a], propCountArr[a]);
            }
            else
            {
                rewardList[a].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 物品类型和奖励数量
    /// </summary>
    /// <param name="propTypeArr"></param>
    /// <param name="propCountArr"></param>
    public void InitData(PropType[] propTypeArr, int[] propCountArr)
    {
        for (int a = 0; a < rewardList.Count; a++)
        {
            if (a < propTypeArr.Length)
            {
                rewardList[a].gameObject.SetActive(true);
                rewardList[a].Init((int)propTypeArr[a], propCountArr[a]);
            }
            else
            {
                rewardList[a].gameObject.SetActive(false);
            }
        }
    }



    public void CloseOnClick()
    {
        // Clicks during the base panel's open or close animation are ignored, so one tap cannot
        // dequeue twice.
        if (isClosing || isOpening)
        {
            return;
        }
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        if (rewardQuenes.Count > 0)
        {
            // The dequeued reward replaces whatever was shown, in the first cell only.
            RewardQueue queue = rewardQuenes.Dequeue();
            InitData(queue.propType, queue.propCount);
        }
        else
        {
            base.OnCloseClick();
            // The close callback given to Init runs once, when the panel closes.
            closeAction?.Invoke();
            closeAction = null;
        }
    }

    public override void Hide()
    {
        base.Hide();
    }

    public override void Show()
    {
        base.Show();
        AudioManager.Instance.PlaySound(SoundName.Reward);
    }
}
