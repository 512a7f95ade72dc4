/*
 * Manages a fixed row of treasure chest slots held in PlayerTreasureData and moves each slot
 * through the states None or Buy, then Lock or UnLock, then RemianingTime (counting down), then
 * Get, and finally grants the rewards. Init binds the stored slot list and the TreasureSetting
 * config, then runs RefreshAll. RefreshAll recomputes the ad flags, refills an all-empty row with
 * a chest to buy, and decides whether locked chests can be unlocked for free, only by ad, or not
 * at all, based on how many chests are already counting down. LateUpdate polls every 0.8 seconds
 * to recompute countdowns from their stored start times. Most state changes go through
 * ChangeState, which notifies the UI through refreshTreasureDataInfo and saves the player data.
 * Buying, unlocking and opening a chest each go through an ad callback or a jewel payment before
 * the state changes.
 */
using Jalraria.UIFiveCore;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TreasureMgr : MonoSingletonBase<TreasureMgr>
{
    public delegate void OnGetAward();
    public delegate void RefreshTreasureDataInfo(TreasureDataInfo treasureDataInfo);
    public delegate void TreasureStateChange();
    /// <summary>
    /// 刷新宝箱信息
    /// </summary>
    public event RefreshTreasureDataInfo refreshTreasureDataInfo;
    /// <summary>
    /// 宝箱数量改变
    /// </summary>
    public event TreasureStateChange treasureStateChange;
    /// <summary>
    /// 宝箱奖励
    /// </summary>
    public event OnGetAward onGetAward;

    /// <summary> 宝箱数据 </summary>
    private TreasureDataParam treasureData;
    /// <summary> 宝箱设置 </summary>
    private TreasureSetting treasureSetting;
    /// <summary> 被选中的宝箱 </summary>
    private TreasureDataInfo selectedTreasure;

    /// <summary> 更新间隔 </summary>
    private const float updateInterval = 0.8f;
    /// <summary> 当前更新间隔 </summary>
    private float curUpdateInterval;

    /// <summary>
    /// Runs from Awake. Both fields must be assigned before RefreshAll, because every helper it
    /// calls reads treasureData or treasureSetting.
    /// </summary>
    public override void Init()
    {
        treasureData = PlayerTreasureData.Instance.treasureDataParam;
        treasureSetting = TreasureSetting.Instance;
        RefreshAll();
        CheckAutoOpen();
    }

    public void SetSelectedTreasure(TreasureDataInfo treasureDataInfo )
    {
        selectedTreasure = treasureDataInfo;
    }

    public TreasureDataInfo GetSelectedTreasure ()
    {
        return selectedTreasure;
    }

    private void Awake()
    {
        Init();
    }

    private void LateUpdate()
    {
        // Time builds up each frame. Once it passes 0.8 seconds, countdowns are recomputed and the
        // total is reset to 0, so any extra time beyond 0.8 seconds is dropped.
        curUpdateInterval += Time.deltaTime;
        if (curUpdateInterval > updateInterval)
        {
            UpdateState();
            curUpdateInterval = 0;
        }
        // Pressing X adds a chest with item id 2 through the normal AddTreasure path. Pressing Z
        // shows GetRollChangePanel.
        if (Input.GetKeyDown(KeyCode.X))
        {
            AddTreasure(2); 
        }
        if (Input.GetKeyDown(KeyCode.Z))
        {
            UIManager.Instance.ShowPanel(PanelType.GetRollChangePanel);
        }
    }

    /// <summary>
    /// 检测自动开宝箱
    /// </summary>
    public void CheckAutoOpen()
    {
        // Automatic unlocking only happens while the month card is active.
        if (!PlayerShopData.Instance.IsMonthCardActive())
        {
            return;
        }
        //判断当前可打开数量
        if (GetTreasureCount(TreasureState.RemianingTime) < GetSameTimeOpenCount())
        {
            // Takes the first UnLock slot in list order. GetSameTimeOpenCount is 1 plus the shop
            // bonus, so with a bonus of 1 and one chest already counting down, one more chest is
            // started.
            TreasureDataInfo treasure = GetTreasureDataInfo(TreasureState.UnLock);
            if (treasure != null)
            {
                //解锁宝箱
                OnUnlockClick(treasure);
            }
        }
    }


    /// <summary>
    /// 获取宝箱信息列表
    /// </summary>
    public List<TreasureDataInfo> GetTreasureDataInfos()
    {
        // Returns null before Init has bound the data, so callers must handle null.
        if (treasureData == null)
        {
            return null;
        }
        return treasureData.treasureDataParams;
    }

    /// <summary>
    /// 更新宝箱剩余时间
    /// </summary>
    private void UpdateState()
    {
        if (treasureData == null || treasureData.treasureDataParams == null)
        {
            return;
        }
        List<TreasureDataInfo> list = treasureData.treasureDataParams;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].state == TreasureState.RemianingTime)
            {//剩余时间更新
                // remainingTime holds the moment the countdown started, so the time left is the
                // configured duration minus the seconds elapsed since then. For example, a
                // 3600-second chest started 1000 seconds ago gives 2600.
                list[i].totalRemainingTime = treasureSetting.GetTreasureRemainingTime(list[i].itemId) - (float)(System.DateTime.Now - list[i].remainingTime).TotalSeconds;
                if (list[i].totalRemainingTime <= 0)
                {
                    // DateTime.MinValue marks a slot with no running timer. RefreshAll and
                    // CheckAutoOpen run right after the change to Get, so a freed concurrent slot
                    // can start the next chest within the same tick.
                    list[i].remainingTime = DateTime.MinValue;
                    ChangeState(list[i], TreasureState.Get);
                    RefreshAll();
                    CheckAutoOpen();
                    // OnGetAwardClick reads this flag before resetting the info and passes it to
                    // OpenTreasurePanel, so a chest that finished on its timer can be shown
                    // differently.
                    list[i].natureUnlock = true;
                    CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Chest_Open_Natural, new string[]{"Name", TreasureSetting.Instance.GetTreasureSetting(list[i].itemId).treasureName});
                }
            }
            else if (list[i].state == TreasureState.Lock || list[i].state == TreasureState.UnLock)
            {//检测广告解锁
                // RefreshAll runs once for each locked or unlocked chest on every tick, so ad
                // availability and the unlock rules stay current while chests wait.
                RefreshAll();
            }
        }
    }

    /// <summary>
    /// 购买宝箱
    /// </summary>
    public void OnBuyClick(TreasureDataInfo treasureDataInfo, Action<bool> buyCallBack)
    {
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Chest_Buy_ADClick, new string[]
        {
            "Name","普通宝箱"
        });
        // On the ad path, a successful ad always adds a chest with item id 1 and raises the
        // counter that CheckAd compares against adGetTreasureLimit. buyCallBack receives the ad
        // result in both the success and failure cases.
        if (treasureDataInfo.buyAd)
        {
            AdManager.Instance.ShowAD(ADSpot.VideoTreasureBuy, (isSuccess) =>
            {
                if (isSuccess)
                {
                    AddTreasure(1);
                    CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Chest_Buy_AD, new string[]
                    {
                        "Name","普通宝箱"
                    });
                    PlayerData.Instance.playerData.adInfo.VideoTreasureBuy += 1;
                }
                buyCallBack(isSuccess);
                return;
            });
            return;
        }
        // The jewel price comes from the config entry for the passed chest's itemId, so that
        // itemId must exist in TreasureSettingList. The chest added here also has item id 1.
        int jewelNum = PlayerData.Instance.GetPropNum(PropType.Jewel);
        TreasureSettingStruct buySetting = TreasureSetting.Instance.GetTreasureSetting(treasureDataInfo.itemId);
        if (jewelNum >= buySetting.buyCost)
        {
            PlayerData.Instance.ReducePropNum(PropType.Jewel, buySetting.buyCost);
            AddTreasure(1);
            buyCallBack(true);
            return;
        }
        // When there are not enough jewels, the Jewel tips panel opens and the callback reports
        // false.
        Debug.LogWarning("稀有货币不足");
        TipsPanel.Instance.InitData(PropType.Jewel);
        UIManager.Instance.ShowPanel(PanelType.TipsPanel);
        buyCallBack(false);
    }

    /// <summary>
    /// 解锁宝箱
    /// </summary>
    public void OnUnlockClick(TreasureDataInfo treasureDataInfo, Action<bool> unLockCallBack = null)
    {
        // On the ad path the countdown starts only after the ad succeeds. If the ad fails, the
        // state stays as it was and unLockCallBack is not called.
        if (treasureDataInfo.unlockAd)
        {
            CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_ChestUnlock_Click, new string[]
            {
                "click", TreasureSetting.Instance.GetTreasureSetting(treasureDataInfo.itemId).treasureName
            });
            AdManager.Instance.ShowAD(ADSpot.VideoTreasureUnLock, (isSuccess) =>
            {
                if (isSuccess)
                {
                    CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_ChestUnlock_Finish, new string[]
                    {
                        "finish", TreasureSetting.Instance.GetTreasureSetting(treasureDataInfo.itemId).treasureName
                    });
                    // This stores the start time rather than a duration. UpdateState subtracts the
                    // elapsed seconds from the configured duration.
                    treasureDataInfo.remainingTime = System.DateTime.Now;
                    ChangeState(treasureDataInfo, TreasureState.RemianingTime);
                    if (unLockCallBack != null)
                    {
                        unLockCallBack(true);
                    }

                    // 开启直接打开宝箱活动
                    if (BuildSetting.Instance.isOpenFreeToy)
                    {
                        UIManager.Instance.ShowPanel(PanelType.GetRollChangePanel);
                    }else if (isSuccess && BuildSetting.Instance.isOpenCashTurnTable)
                    {
                        if (PlayerCashTurnTableData.Instance.WatchAdCount < 5)
                        {
                            PlayerCashTurnTableData.Instance.WatchAdCount += 1;
                            UIManager.Instance.ShowPanel(PanelType.CashLuckyRewardPanel);
                        }
                        else
                        {
                            UIManager.Instance.ShowPanel(PanelType.GoCashTurnTablePanel);
                        }
                    }
                    
                }
                return;
            });
        }
        else
        {
            // 解锁方式没有变现的时候，直接开启宝箱
            treasureDataInfo.remainingTime = System.DateTime.Now;
            ChangeState(treasureDataInfo, TreasureState.RemianingTime);
            if (unLockCallBack != null)
            {
                unLockCallBack(true);
            }
        }

        // This analytics event is only sent while the guide flag IsEnterTreasure is false. On the
        // ad path it is sent right away, not after the ad finishes.
        if (!PlayerGuideData.Instance.IsEnterTreasure)
        {
            CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Chest_Unlock, new string[]
            {
                "Name", TreasureSetting.Instance.GetTreasureSetting(treasureDataInfo.itemId).treasureName
            });
        }
        
        // Runs as soon as ShowAD returns. Whether the ad callback has already changed the state by
        // then depends on AdManager.
        RefreshAll();
    }

    /// <summary>
    /// 打开宝箱
    /// </summary>
    public void OnOpenClick(TreasureDataInfo treasureDataInfo, Action<bool, bool> openCallBack)
    {
        // Once IsEnterTreasure is true, opening skips ads and jewels. The slot goes straight to
        // Get, and rewards are granted right after openCallBack(true, true).
        if (PlayerGuideData.Instance.IsEnterTreasure)
        {//进入过宝箱界面
            treasureDataInfo.remainingTime = DateTime.MinValue;
            ChangeState(treasureDataInfo, TreasureState.Get);
            RefreshAll();
            openCallBack(true, true);
            OnGetAwardClick(treasureDataInfo);
            return;
        }
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Chest_Open_ADClick, new string[]
        {
            "Name",TreasureSetting.Instance.GetTreasureSetting(treasureDataInfo.itemId).treasureName
        });
        // On the ad path, an ad does not open the chest outright. It only moves the start time
        // back.
        if (treasureDataInfo.getAd)
        {
            AdManager.Instance.ShowAD(ADSpot.VideoTreasureOpen, (isSuccess) =>
            {
                if (isSuccess)
                {
                    // Example: adReduceTime 3600 plus a shop bonus of 0, on a 7200-second chest
                    // started 1000 seconds ago. The start moves to 4600 seconds ago, leaving 2600
                    // seconds, so the chest keeps counting and openCallBack is not called.
                    int reduceTime = treasureSetting.adReduceTime + PlayerShopData.Instance.GetTreasureADReduceTime();
                    treasureDataInfo.remainingTime = treasureDataInfo.remainingTime.AddSeconds(-reduceTime);
                    treasureDataInfo.totalRemainingTime = treasureSetting.GetTreasureRemainingTime(treasureDataInfo.itemId) - (float)(System.DateTime.Now - treasureDataInfo.remainingTime).TotalSeconds;
                    if (treasureDataInfo.totalRemainingTime <= 0)
                    {
                        // When the countdown reaches zero or less, the chest becomes Get. Rewards
                        // are granted either when the shown panel's callback fires or straight
                        // away when neither activity is on.
                        treasureDataInfo.remainingTime = DateTime.MinValue;
                        ChangeState(treasureDataInfo, TreasureState.Get);
                        RefreshAll();
                        CheckAutoOpen();
                        openCallBack(true, true);
                        // 开启直接打开宝箱活动
                        if (BuildSetting.Instance.isOpenFreeToy)
                        {
                            UIManager.Instance.ShowPanel(PanelType.GetRollChangePanel, () =>
                            {
                                OnGetAwardClick(treasureDataInfo);
                            });
                        }else if (BuildSetting.Instance.isOpenCashTurnTable)
                        {
                            if (PlayerCashTurnTableData.Instance.WatchAdCount < 5)
                            {
                                PlayerCashTurnTableData.Instance.WatchAdCount += 1;
                                UIManager.Instance.ShowPanel(PanelType.CashLuckyRewardPanel, () =>
                                {
                                    OnGetAwardClick(treasureDataInfo);
                                });
                            }
                            else
                            {
                                UIManager.Instance.ShowPanel(PanelType.GoCashTurnTablePanel, () =>
                                {
                                    OnGetAwardClick(treasureDataInfo);
                                });
                            }
                        }
                        else
                        {
                            OnGetAwardClick(treasureDataInfo);
                        }

                        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Chest_Open_AD, new string[]
                        {
                            "Name",TreasureSetting.Instance.GetTreasureSetting(treasureDataInfo.itemId).treasureName
                        });
                    }
                }
                return;
            });
        }
        else
        {
            // The jewel path pays openNowCost and sets the state to Get, but does not call
            // OnGetAwardClick here and leaves remainingTime as it was.
            int jewelNum = PlayerData.Instance.GetPropNum(PropType.Jewel);
            TreasureSettingStruct nowSetting = TreasureSetting.Instance.GetTreasureSetting(treasureDataInfo.itemId);
            if (jewelNum >= nowSetting.openNowCost)
            {
                PlayerData.Instance.ReducePropNum(PropType.Jewel, nowSetting.openNowCost);
                ChangeState(treasureDataInfo, TreasureState.Get);
                openCallBack(true, true);
                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Chest_Open_Money, new string[]
                {
                    "Name",TreasureSetting.Instance.GetTreasureSetting(treasureDataInfo.itemId).treasureName
                });
            }
            else
            {
                // When there are not enough jewels, the tips panel opens and the callback reports
                // false for both flags.
                Debug.LogWarning("稀有货币不足");
                TipsPanel.Instance.InitData(PropType.Jewel);
                UIManager.Instance.ShowPanel(PanelType.TipsPanel);
                openCallBack(false, false);
            }
        }
        // Runs for both the ad and jewel paths, right after the ad request or the payment.
        RefreshAll();
    }

    /// <summary>
    /// 获取宝箱奖励
    /// </summary>
    public void OnGetAwardClick(TreasureDataInfo treasureDataInfo, Action getCallBack = null)
    {
        // Read before treasureDataInfo.Init() runs, so the panel gets the value from before that
        // call.
        bool natureUnlock = treasureDataInfo.natureUnlock;
        treasureDataInfo.Init();
        // Setting the state to None frees the slot, which lets GetEmptyCount and AddTreasure reuse
        // it.
        ChangeState(treasureDataInfo, TreasureState.None);
        TreasureSettingStruct setting = TreasureSetting.Instance.GetTreasureSetting(treasureDataInfo.itemId);
        List<TreasureAward> awards = setting.treasureAwards;
        // Each award's pb is a relative weight. GetRand returns the index of one award group, and
        // that group's prop list becomes the reward.
        List<float> probs = new List<float>();
        for (int i = 0; i < awards.Count; i++)
        {
            probs.Add(awards[i].pb);
        }
        int rand = GetRand(probs);
        List<PropType> returnProps = new List<PropType>(awards[rand].propTypes);
        List<int> nums = new List<int>();
        // The count table is chosen by city id, which is one more than MaxCityIndex.
        // GetAwardCounts returns null when that city or prop is missing, so the config must cover
        // every reachable city and every prop in the award group.
        int cityId = PlayerData.Instance.MaxCityIndex + 1;
        bool getClip = false;
        for (int i = 0; i < returnProps.Count; i++)
        {
            List<int> counts = setting.GetAwardCounts(cityId, returnProps[i]);
            // Picks one count uniformly.
            int countIndex = UnityEngine.Random.Range(0, counts.Count);
            int count = counts[countIndex];
            // Equip_Clip is a placeholder that gets replaced by one concrete clip id the player
            // does not already own. The rolled count is not used for clips.
            if (returnProps[i] == PropType.Equip_Clip)
            {
                getClip = true;
                // Any clip drop resets the pity counter used for item id 2 further down.
                PlayerTreasureData.Instance.treasureDataParam.accruingTime = 0;
                // Ids up to Clip16 are checked against planes and higher ids against wings.
                // GetIndex is compared with the slot number (index + 1) joined to the clip entry,
                // so plane index 0 with entry 3 matches "13". Matching ids are dropped from the
                // candidates.
                List<string> clipIds = EquipClipData.Instance.CanDrawIds();
                List<MachineInfo> planes = PlayerEquipData.Instance.equipData.planeList;
                for (int p = 0; p < planes.Count; p++)
                {
                    for (int c = 0; c < planes[p].clipList.Count; c++)
                    {
                        for (int s = 0; s < clipIds.Count; s++)
                        {
                            int cid = int.Parse(clipIds[s]);
                            if (EquipClipData.Instance.GetIndex(cid) == string.Format("{0}{1}", p + 1, planes[p].clipList[c]))
                            {
                                if (cid <= (int)PropType.Clip16)
                                {
                                    clipIds.Remove(clipIds[s]);
                                }
                            }
                        }
                    }
                }
                List<MachineInfo> wings = PlayerEquipData.Instance.equipData.wingList;
                for (int w = 0; w < wings.Count; w++)
                {
                    for (int c = 0; c < wings[w].clipList.Count; c++)
                    {
                        for (int s = 0; s < clipIds.Count; s++)
                        {
                            int cid = int.Parse(clipIds[s]);
                            if (EquipClipData.Instance.GetIndex(cid) == string.Format("{0}{1}", w + 1, wings[w].clipList[c]))
                            {
                                if (cid > (int)PropType.Clip16)
                                {
                                    clipIds.Remove(clipIds[s]);
                                }
                            }
                        }
                    }
                }
                // When no candidate is left, the placeholder is removed and i is stepped back so
                // the next prop is not skipped. Nothing is added to nums, which keeps returnProps
                // and nums aligned.
                if (clipIds.Count < 1)
                {
                    returnProps.RemoveAt(i);
                    i--;
                }
                else
                {
                    // One random remaining candidate is granted, always with an amount of 1.
                    returnProps[i] = (PropType)int.Parse(clipIds[UnityEngine.Random.Range(0, clipIds.Count)]);
                    CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.EquipUnitGet, new string[] { "type", "宝箱获取" });
                    PlayerData.Instance.AddPropNum(returnProps[i], 1);
                    nums.Add(1);
                }
            }
            else
            {
                PlayerData.Instance.AddPropNum(returnProps[i], count);
                nums.Add(count);
            }

        }
        // Pity rule for item id 2: each opening without a clip raises accruingTime. When it goes
        // above 2, a clip is attempted using the same filtering. Starting from 0, the third
        // opening in a row without a clip triggers it.
        if (treasureDataInfo.itemId == 2 && !getClip)
        {
            PlayerTreasureData.Instance.treasureDataParam.accruingTime++;
            if (PlayerTreasureData.Instance.treasureDataParam.accruingTime > 2)
            {
                PlayerTreasureData.Instance.treasureDataParam.accruingTime = 0;
                List<string> clipIds = EquipClipData.Instance.CanDrawIds();
                List<MachineInfo> planes = PlayerEquipData.Instance.equipData.planeList;
                for (int p = 0; p < planes.Count; p++)
                {
                    for (int c = 0; c < planes[p].clipList.Count; c++)
                    {
                        for (int s = 0; s < clipIds.Count; s++)
                        {
                            int cid = int.Parse(clipIds[s]);
                            if (EquipClipData.Instance.GetIndex(cid) == string.Format("{0}{1}", p + 1, planes[p].clipList[c]))
                            {
                                if (cid <= (int)PropType.Clip16)
                                {
                                    clipIds.Remove(clipIds[s]);
                                }
                            }
                        }
                    }
                }
                List<MachineInfo> wings = PlayerEquipData.Instance.equipData.wingList;
                for (int w = 0; w < wings.Count; w++)
                {
                    for (int c = 0; c < wings[w].clipList.Count; c++)
                    {
                        for (int s = 0; s < clipIds.Count; s++)
                        {
                            int cid = int.Parse(clipIds[s]);
                            if (EquipClipData.Instance.GetIndex(cid) == string.Format("{0}{1}", w + 1, wings[w].clipList[c]))
                            {
                                if (cid > (int)PropType.Clip16)
                                {
                                    clipIds.Remove(clipIds[s]);
                                }
                            }
                        }
                    }
                }
                // If no candidate remains, nothing is granted, but the counter has already been
                // reset.
                if (clipIds.Count > 0)
                {
                    PropType type = (PropType)int.Parse(clipIds[UnityEngine.Random.Range(0, clipIds.Count)]);
                    PlayerData.Instance.AddPropNum(type, 1);
                    CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.EquipUnitGet, new string[] { "type", "宝箱获取" });
                    returnProps.Add(type);
                    nums.Add(1);
                }
            }
        }
        // returnProps and nums are parallel lists with one amount per prop, shown in the reward
        // panel.
        OpenTreasurePanel.Instance.InitData(treasureDataInfo.itemId, returnProps, nums, natureUnlock);
        UIManager.Instance.ShowPanel(PanelType.OpenTreasurePanel);
        if (getCallBack != null)
        {
            getCallBack();
        }
        // Item ids 1, 2 and 3 feed different achievements. Ids 2 and 3 both count toward the
        // OpenTreasure2 daily task.
        switch (treasureDataInfo.itemId)
        {
            case 1:
                DailyTaskCheckManager.Instance.Check(DailyTaskType.OpenTreasure1, 1);
                AchievementCheckManager.Instance.Check(AchievementType.OpenCommonCount, 1);
                break;
            case 2:
                AchievementCheckManager.Instance.Check(AchievementType.OpenEquipCount, 1);
                DailyTaskCheckManager.Instance.Check(DailyTaskType.OpenTreasure2, 1);
                break;
            case 3:
                AchievementCheckManager.Instance.Check(AchievementType.OpenRoleCount, 1);
                DailyTaskCheckManager.Instance.Check(DailyTaskType.OpenTreasure2, 1);
                break;
            default:
                break;
        }
        TaskCheckManager.Instance.Check(TaskType.OpenTreasure, 1);
        RefreshAll();
    }

    /// <summary>
    /// 检测清空
    /// </summary>
    private void CheckEmpty()
    {
        // When every slot is None or Buy, slot 0 becomes a purchasable chest with item id 1, so
        // the row always offers a purchase. PlayBoxAnim is called on every such check, even when
        // slot 0 is already in Buy.
        if (GetEmptyCount() == treasureSetting.maxTreasureCount)
        {
            TreasureDataInfo data = GetTreasureDataInfo(0);
            data.itemId = 1;
            ChangeState(data, TreasureState.Buy);
            if (TreasureBox.Instance != null && data != null)
            {
                TreasureBox.Instance.PlayBoxAnim(data);
            }
        }
    }

    /// <summary>
    /// 刷新
    /// </summary>
    private void Refresh(TreasureDataInfo treasureDataInfo)
    {
        // Slots with itemId 0 hold no chest, so no event is raised for them. Nothing is sent when
        // there are no subscribers.
        if (treasureDataInfo.itemId == 0)
        {
            return;
        }
        if (refreshTreasureDataInfo == null)
        {
            return;
        }
        refreshTreasureDataInfo(treasureDataInfo);
    }

    /// <summary>
    /// 获取一次性能开多少宝箱
    /// </summary>
    public int GetSameTimeOpenCount()
    {
        // Example: a shop bonus of 1 allows two chests to count down at the same time.
        return 1 + PlayerShopData.Instance.TreasureOpenCount();
    }

    /// <summary>
    /// 检测广告解锁
    /// </summary>
    private void CheckAdUnlock()
    {
        // There are three cases, based on how many chests are counting down compared with the
        // limit. With a limit of 2: 1 running means unlocking is free, 2 running means unlocking
        // needs an ad, and 3 running sends UnLock slots back to Lock.
        List<TreasureDataInfo> list = treasureData.treasureDataParams;
        if (GetTreasureCount(TreasureState.RemianingTime) < GetSameTimeOpenCount())
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].state == TreasureState.Lock)
                {
                    ChangeState(list[i], TreasureState.UnLock);
                }

                if (list[i].state == TreasureState.UnLock)
                {
                    list[i].unlockAd = false;
                }
                // In the first two cases every slot is re-sent to the UI, including slots whose
                // state did not change.
                if (refreshTreasureDataInfo != null)
                {
                    refreshTreasureDataInfo(list[i]);
                }
            }
            return;
        }
        if (GetTreasureCount(TreasureState.RemianingTime) == GetSameTimeOpenCount())
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].state == TreasureState.Lock)
                {
                    ChangeState(list[i], TreasureState.UnLock);
                }

                if (list[i].state == TreasureState.UnLock)
                {
                    list[i].unlockAd = true;
                }
                if (refreshTreasureDataInfo != null)
                {
                    refreshTreasureDataInfo(list[i]);
                }
            }
            return;
        }
        // Above the limit, only the UnLock slots are touched, and they notify only through
        // ChangeState.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].state == TreasureState.UnLock)
            {
                list[i].unlockAd = false;
                ChangeState(list[i], TreasureState.Lock);
            }
        }
    }

    /// <summary>
    /// 检测解锁
    /// </summary>
    private bool IsCanUnlock()
    {
        // Returns true only when no chest is counting down.
        if (GetTreasureCount(TreasureState.RemianingTime) > 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 状态转换
    /// </summary>
    private void ChangeState(TreasureDataInfo treasureDataInfo, TreasureState state)
    {
        // Returning early when the state is unchanged avoids a redundant UI event and save.
        if (treasureDataInfo.state == state)
        {
            return;
        }
        treasureDataInfo.state = state;
        Refresh(treasureDataInfo);
        PlayerTreasureData.Instance.SaveData();
    }

    /// <summary>
    /// 更新所有状态
    /// </summary>
    private void RefreshAll()
    {
        // CheckAd runs first so the ad flags are current. CheckEmpty can turn slot 0 into Buy
        // before CheckAdUnlock counts states. CheckAutoOpen can call OnUnlockClick, which calls
        // RefreshAll again. That nesting stops once the running count reaches the limit or no
        // UnLock slot remains.
        CheckAd();
        CheckEmpty();
        CheckAdUnlock();
        CheckAutoOpen();
    }

    /// <summary>
    /// 检测广告
    /// </summary>
    private void CheckAd()
    {
        foreach (TreasureDataInfo treasureDataInfo in treasureData.treasureDataParams)
        {
            // buyAd needs both the ad-bought count to be under adGetTreasureLimit and the buy ad
            // spot to be enabled. getAd only reflects whether the open ad spot is enabled. Both
            // are set on every slot.
            if (PlayerData.Instance.playerData.adInfo.VideoTreasureBuy < BuildSetting.Instance.adGetTreasureLimit && MonoSingletonBase<AdManager>.Instance.IsEnable(ADSpot.VideoTreasureBuy)
                    )
            {
                treasureDataInfo.buyAd = true;
            }
            else
            {
                treasureDataInfo.buyAd = false;
            }
            treasureDataInfo.getAd = MonoSingletonBase<AdManager>.Instance.IsEnable(ADSpot.VideoTreasureOpen);
        }
    }

    /// <summary>
    /// 根据index拿到某个宝箱信息
    /// </summary>
    private TreasureDataInfo GetTreasureDataInfo(int index)
    {
        // Returns null only when index is greater than maxTreasureCount; otherwise it indexes the
        // stored list directly.
        if (index > treasureSetting.maxTreasureCount)
        {
            return null;
        }
        return treasureData.treasureDataParams[index];
    }


    /// <summary>
    /// 根据状态拿到某个宝箱信息
    /// </summary>
    private TreasureDataInfo GetTreasureDataInfo(TreasureState state)
    {
        // Returns the first slot in list order with the given state, or null if none matches.
        foreach (TreasureDataInfo item in treasureData.treasureDataParams)
        {
            if (item.state == state)
            {
                return item;
            }
        }
        return null;
        
    }

    /// <summary>
    /// 获得一个宝箱
    /// </summary>
    public int AddTreasure(int itemId)
    {
        // Buy slots count as empty, so a new chest can replace the purchase offer. Returns -1 when
        // every slot is occupied.
        if (GetEmptyCount() < 1)
        {
            Debug.LogError("宝箱栏已满");
            return -1;
        }
        // The item id is cast to TreasureType only to get the name sent to analytics.
        TreasureType treasureType = (TreasureType)itemId;
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Chest_Prop, new string[]
        {
            "Type", treasureType.ToString()
        });
        List<TreasureDataInfo> list = treasureData.treasureDataParams;
        int returnIndex = -1;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].state == TreasureState.None || list[i].state == TreasureState.Buy)
            {
                list[i].itemId = itemId;
                // The state is set directly, not through ChangeState, so this slot gets no event
                // or save here. RefreshAll then recomputes Lock or UnLock and notifies.
                list[i].state = TreasureState.UnLock;
                returnIndex = i;
                break;
            }
        }
        TaskCheckManager.Instance.Check(TaskType.ColletTreasure, 1);
        switch (itemId)
        {
            case 1:
                AchievementCheckManager.Instance.Check(AchievementType.CommonBoxCount, 1);
                break;
            case 2:
                AchievementCheckManager.Instance.Check(AchievementType.EquipBoxCount, 1);
                break;
            case 3:
                AchievementCheckManager.Instance.Check(AchievementType.RoleBoxCount, 1);
                break;
            default:
                break;
        }
        RefreshAll();
        return returnIndex;
    }

    /// <summary>
    /// 获取当前状态宝箱数量
    /// </summary>
    public int GetTreasureCount(TreasureState state)
    {
        List<TreasureDataInfo> list = treasureData.treasureDataParams;
        int count = 0;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].state == state)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary> 获取当前空宝箱数量 </summary>
    public int GetEmptyCount()
    {
        List<TreasureDataInfo> list = treasureData.treasureDataParams;
        int count = 0;
        for (int i = 0; i < list.Count; i++)
        {
            // Both None and Buy count as free slots, which matches the check AddTreasure uses.
            if (list[i].state == TreasureState.None || list[i].state == TreasureState.Buy)
            {
                count++;
            }
        }
        return count;
    }

    private void OnApplicationPause(bool isPause)
    {
        try
        {
            // Saves only when the app goes into pause, not when it resumes. Exceptions are logged
            // so this Unity callback does not throw.
            if (isPause)
            {
                PlayerTreasureData.Instance.SaveData();
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
        }
    }

    private void OnApplicationQuit()
    {
        try
        {
            PlayerTreasureData.Instance.SaveData();
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
        }
    }

    /// <summary>
    /// Weighted choice: value is uniform over the total weight, and the weights are subtracted in
    /// order until value falls below one. For weights [0.5, 0.3, 0.2] and value 0.65, 0.65 minus
    /// 0.5 leaves 0.15, which is below 0.3, so the result is 1.
    /// </summary>
    public static int GetRand(List<float> probs)
    {
        var total = probs.Sum(prob => prob);
        var value = UnityEngine.Random.value * total;
        for (var i = 0; i < probs.Count; i++)
        {
            if (value < probs[i]) return i;
            value -= probs[i];
        }

        // Covers Random.value being exactly 1, which Unity allows. An empty list returns -1.
        return probs.Count - 1;
    }
}
