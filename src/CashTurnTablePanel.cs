    /*
     * Runs the turntable screen. Init applies daily and weekly resets to the stored turntable
     * data. Show refreshes the view, plays the entrance animation and requests an ad. Refresh
     * chooses which spin button and hint hand to show from the used and remaining spin counts.
     * TurnClick sends the player to the out-of-spins tips panel, to a rewarded ad, or straight to
     * a spin through cashTurnTable. The two box buttons each grant a pair of random debris rewards
     * once a use-count threshold is reached. The static Instance lets other panels call Refresh
     * after they change the data.
     */
    using System;
    using System.Collections.Generic;
    using DG.Tweening;
    using TMPro;
    using UnityEngine;
    using UnityEngine.Serialization;
    using UnityEngine.UI;

    public class CashTurnTablePanel : BasePanel
    {
        public static CashTurnTablePanel Instance;
        public CashTurnTable cashTurnTable;
        public LoopTxtCommon loopTxtCommon;
        public Image extProgressImg;
        public Image box1;
        public Image box2;
        public List<CashTurnTableItem> cashTurnTableItems;
        public List<CashLotteryItem> cashLotteryItems;
        public TextMeshProUGUI leftTimeTxt;
        public GameObject turnBtnFree;
        public GameObject turnBtnAD;
        public GameObject turnBtnNo;
        public GameObject turnBtnADAddCount;
        public TextMeshProUGUI actTimetxt;
        public GameObject titleGo;
        private UITweenData titleGoData;
        public GameObject contentGo;
        private UITweenData contentGoData;
        public GameObject drawBtn;
        private UITweenData drawBtnData;
        public GameObject tips1;
        private UITweenData tips1Data;
        public List<GameObject> leftLights;
        public List<GameObject> rightLights;
        public List<Image> box1State;
        public List<Image> box2State;
        public GameObject handObj;
        public GameObject box1HandObj;
        public GameObject box2HandObj;
        private Action callBack;

        /// <summary>
        /// Each call runs an endless DOTween loop that lights one child of one light at a time and
        /// moves to the next light every interval. Killing by id first keeps repeated Refresh calls
        /// from stacking duplicate loops.
        /// </summary>
        private void ShowLight(string id, int startIndex, List<GameObject> lights, int childIndex, float interval)
        {
            DOTween.Kill(id);
            Sequence seq = DOTween.Sequence();
            seq.AppendCallback(() =>
            {
                // startIndex is captured by both callbacks and increases every loop. It wraps here
                // at the start of the next cycle. Example: with 4 lights and a start of 2, the lit
                // light runs 2, 3, 0, 1.
                if (startIndex >= lights.Count)
                {
                    startIndex = 0;
                }

                lights[startIndex].transform.GetChild(childIndex).gameObject.SetActive(true);
            });
            seq.AppendInterval(interval);
            seq.AppendCallback(() =>
            {
                lights[startIndex].transform.GetChild(childIndex).gameObject.SetActive(false);
                startIndex++;
            });
            // Int32.MaxValue loops make the sequence run for as long as it lives, until it is
            // killed by id.
            seq.SetLoops(Int32.MaxValue, LoopType.Restart).SetId(id);
        }

        private void PlayShowAnim()
        {
            float sTime = 0;
            // The content starts squashed and, after 0.145 s, bounces in y to 1.08, 0.96 and 1.03
            // of its original scale before settling. The whole bounce takes about 0.725 s.
            contentGoData.transform.localScale = new Vector2(0.96f, 0.83f);
            Vector2 vv1 = new Vector2(contentGoData.GetOriScale().x * 1f, contentGoData.GetOriScale().y * 1.08f);
            Vector2 vv2 = new Vector2(contentGoData.GetOriScale().x * 1f, contentGoData.GetOriScale().y * 0.96f);
            Vector2 vv3 = new Vector2(contentGoData.GetOriScale().x * 1f, contentGoData.GetOriScale().y * 1.03f);
            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(0.145f);
            seq.Append(contentGoData.transform.DOScale(vv1, 0.16f));
            seq.Append(contentGoData.transform.DOScale(vv2, 0.17f).SetEase(Ease.OutSine));
            seq.Append(contentGoData.transform.DOScale(vv3, 0.13f));
            seq.Append(contentGoData.transform.DOScale(contentGoData.GetOriScale(), 0.12f).SetEase(Ease.OutSine));
            sTime += 0.15f;
            // The title grows from zero with an overshoot, starting 0.15 s in.
            titleGoData.transform.localScale = Vector2.zero;
            titleGoData.transform.DOScale(titleGoData.GetOriScale(), 0.38f).SetEase(Ease.OutBack).SetDelay(sTime);
            float itemDelay = sTime;
            // All items are hidden first so none shows before its turn. They then appear 0.055 s
            // apart; the third starts at 0.15 + 0.11 = 0.26 s.
            for (int i = 0; i < cashLotteryItems.Count; i++)
            {
                cashLotteryItems[i].HideItem();
            }
            for (int i = 0; i < cashLotteryItems.Count; i++)
            {
                cashLotteryItems[i].ShowAnim(itemDelay);
                itemDelay += 0.055f;
            }
        }

        public override void Init()
        {
            base.Init();
            Instance = this;
            DateTime nowTime = DateTime.Now;
            var cleanDay = SingletonBase<PlayerCashTurnTableData>.Instance.CleanDay;
            var cleanWeek = SingletonBase<PlayerCashTurnTableData>.Instance.CleanWeek;
            // Resets run only when the current time is later than the stored CleanDay. The daily
            // reset also needs a different calendar date.
            if (nowTime > cleanDay)
            {
                if (nowTime.Date != cleanDay.Date)
                {
                    //执行每日清理
                    SingletonBase<PlayerCashTurnTableData>.Instance.DailyCleanData();
                }

                // CleanWeek moves forward in whole 7-day steps until it is less than 7 days
                // behind, so the week boundaries stay fixed. Example: 17 days behind gives two
                // steps and leaves 3 days. The weekly clear then runs once.
                if ((nowTime - cleanWeek).Days >= 7)
                {
                    //执行每周清理
                    while ((nowTime - SingletonBase<PlayerCashTurnTableData>.Instance.CleanWeek).Days >= 7)
                    {
                        SingletonBase<PlayerCashTurnTableData>.Instance.CleanWeek = SingletonBase<PlayerCashTurnTableData>.Instance.CleanWeek.AddDays(7f);
                    }

                    SingletonBase<PlayerCashTurnTableData>.Instance.WeekCleanData();
                }
            }
            // The tween data made here is read by PlayShowAnim, so Init has to run before Show.
            titleGoData = new UITweenData(titleGo.transform);
            contentGoData = new UITweenData(contentGo.transform);
        }

        public void InitData(Action callBack)
        {
            this.callBack = callBack;
        }

        public override void Show()
        {
            base.Show();
            Refresh();
            PlayShowAnim();
            MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.ScorePanelEnd, null, false);
        }

        public void Refresh()
        {
            // The reward list is indexed in step with both item lists, so it must hold at least as
            // many entries as either list.
            List<CashReward> cashRewards = CashTurnTableSetting.Instance.GetCurLoopCashRewardList();
                
            for (int i = 0; i < cashTurnTableItems.Count; i++)
            {
                cashTurnTableItems[i].InitData(cashRewards[i]);
            }

            for (int i = 0; i < cashLotteryItems.Count; i++)
            {
                cashLotteryItems[i].InitData(cashRewards[i]);
            }
            int useCount = SingletonBase<PlayerCashTurnTableData>.Instance.UselotteryCount;
            int totalCount = SingletonBase<PlayerCashTurnTableData>.Instance.LotteryTotalCount;
            int leftCount = totalCount - useCount;
            // The hint hands and the remaining-count text are hidden first. Each branch below
            // turns back on only what its state needs.
            leftTimeTxt.text = string.Format("剩余{0}次", leftCount);
            handObj.SetActive(false);
            box1HandObj.SetActive(false);
            box2HandObj.SetActive(false);
            leftTimeTxt.gameObject.SetActive(false);
            // Three states: at 11 or more used spins only the disabled button shows; with no spins
            // left, the add-spins ad button shows; otherwise used counts 2, 5 and 8 need an ad
            // spin and all other counts get a free spin.
            if (useCount >= 11)
            {
                turnBtnFree.SetActive(false);
                turnBtnAD.SetActive(false);
                turnBtnNo.SetActive(true);
                turnBtnADAddCount.SetActive(false);
                leftTimeTxt.gameObject.SetActive(true);
            }
            else if (leftCount <= 0 && useCount < 11)
            {
                turnBtnFree.SetActive(false);
                turnBtnAD.SetActive(false);
                turnBtnNo.SetActive(false);
                turnBtnADAddCount.SetActive(true);
                handObj.SetActive(true);
            }
            else
            {
                switch (useCount)
                {
                    case 2:
                    case 5:
                    case 8:
                        turnBtnFree.SetActive(false);
                        turnBtnAD.SetActive(true);
                        turnBtnNo.SetActive(false);
                        turnBtnADAddCount.SetActive(false);
                        leftTimeTxt.gameObject.SetActive(true);
                        handObj.SetActive(true);
                        break;
                    default:
                        turnBtnFree.SetActive(true);
                        turnBtnAD.SetActive(false);
                        turnBtnNo.SetActive(false);
                        turnBtnADAddCount.SetActive(false);
                        leftTimeTxt.gameObject.SetActive(true);
                        handObj.SetActive(true);
                        break;
                }
            }

            // A box hand replaces the spin hand. Box 1 comes first, so box 2's hand shows only
            // once box 1 is open.
            if (useCount >= 5 && !SingletonBase<PlayerCashTurnTableData>.Instance.IsOpenBox1)
            {
                handObj.SetActive(false);
                box1HandObj.SetActive(true);
            }else if (useCount >= 10 && !SingletonBase<PlayerCashTurnTableData>.Instance.IsOpenBox2)
            {
                handObj.SetActive(false);
                box2HandObj.SetActive(true);
            }

            // The event period runs from CleanWeek to seven days after it.
            actTimetxt.text = String.Format("活动时间：{0:yyyy年MM月dd日}~{1:MM月dd日}", SingletonBase<PlayerCashTurnTableData>.Instance.CleanWeek,
                SingletonBase<PlayerCashTurnTableData>.Instance.CleanWeek.AddDays(7f));

            // Each side runs three loops that start one light apart and light different children.
            ShowLight("FreeToyPanel_left_lightSeq1", 2, leftLights, 0, 0.12f);
            ShowLight("FreeToyPanel_left_lightSeq2", 1, leftLights, 1, 0.12f);
            ShowLight("FreeToyPanel_left_lightSeq3", 0, leftLights, 2, 0.12f);

            ShowLight("FreeToyPanel_right_lightSeq1", 2, rightLights, 0, 0.12f);
            ShowLight("FreeToyPanel_right_lightSeq2", 1, rightLights, 1, 0.12f);
            ShowLight("FreeToyPanel_right_lightSeq3", 0, rightLights, 2, 0.12f);
            RefreshBox();
            
            // The bar fills a tenth per used spin. Example: 4 spins give 0.4. Image.fillAmount is
            // clamped to 0–1, so 10 or more spins show a full bar.
            extProgressImg.fillAmount =  SingletonBase<PlayerCashTurnTableData>.Instance.UselotteryCount * 1f / 10f;
        }

        /// <summary>
        /// Each box has three state images. Index 0 shows below its threshold, index 1 (with its
        /// button tween on) once the threshold is reached, and index 2 after the box is opened. Box
        /// 1 uses a threshold of 5 used spins, box 2 uses 10.
        /// </summary>
        private void RefreshBox()
        {
            int useCount = SingletonBase<PlayerCashTurnTableData>.Instance.UselotteryCount;
            // Every state is switched off first, and the index 1 tween disabled, so exactly one
            // state ends up visible.
            for (int i = 0; i < box1State.Count; i++)
            {
                box1State[i].gameObject.SetActive(false);
                if (i == 1)
                {
                    box1State[i].GetComponent<UIButtomTween>().enabled = false;
                }
            }

            if (SingletonBase<PlayerCashTurnTableData>.Instance.IsOpenBox1)
            {
                box1State[2].gameObject.SetActive(true);
            }
            else if (useCount >= 5)
            {
                box1State[1].gameObject.SetActive(true);
                box1State[1].GetComponent<UIButtomTween>().enabled = true;
            }
            else
            {
                box1State[0].gameObject.SetActive(true);
            }
            
            
            for (int i = 0; i < box2State.Count; i++)
            {
                box2State[i].gameObject.SetActive(false);
                if (i == 1)
                {
                    box2State[i].GetComponent<UIButtomTween>().enabled = false;
                }
            }

            if (SingletonBase<PlayerCashTurnTableData>.Instance.IsOpenBox2)
            {
                box2State[2].gameObject.SetActive(true);
                return;
            }
            
            if (useCount >= 10)
            {
                box2State[1].gameObject.SetActive(true);
                box2State[1].GetComponent<UIButtomTween>().enabled = true;
                return;
            }

            box2State[0].gameObject.SetActive(true);
        }

        public override void Hide()
        {
            base.Hide();
        }

        public override void Resume()
        {
            base.Resume();
        }

        public override void OnCloseClick()
        {
            base.OnCloseClick();
            // The event reports the count from before this close, so the first close sends "0".
            CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Ui_Turntable_Close,"count", SingletonBase<PlayerCashTurnTableData>.Instance.Ui_Turntable_CloseCount.ToString());
            SingletonBase<PlayerCashTurnTableData>.Instance.Ui_Turntable_CloseCount++;
        }

        public void TurnClick()
        {
            int useCount = SingletonBase<PlayerCashTurnTableData>.Instance.UselotteryCount;
            int totalCount = SingletonBase<PlayerCashTurnTableData>.Instance.LotteryTotalCount;
            int leftCount = totalCount - useCount;
            // The event reports the number of the spin being attempted, one more than the used
            // count.
            if (useCount < 11)
            {
                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Turntable_Click,"Count",(useCount+1).ToString());
            }
            if (useCount >= 11 || leftCount <= 0)
            {
                // A used count of 11 or more opens the tips panel without its ad option. Running
                // out of spins opens it with the ad for more spins.
                if (useCount >= 11)
                {
                    UIManager.Instance.ShowPanel(PanelType.CashTurnTimeOutTipsPanel, null);
                    CashTurnTimeOutTipsPanel.Instance.InitData(false);
                    return;
                }
                if (leftCount <= 0)
                {
                    UIManager.Instance.ShowPanel(PanelType.CashTurnTimeOutTipsPanel, null);
                    CashTurnTimeOutTipsPanel.Instance.InitData(true);
                    return;
                }
            }
            else
            {
                switch (useCount)
                {
                    case 2:
                    case 5:
                    case 8:
                        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_Turntable_Click,"state","Click");
                        // UI raycasts are turned off while the ad plays. They are turned back on
                        // here only if the ad fails; on success the wheel starts at once.
                        UIManager.Instance.SetGraphicRaycasterState(false);
                        handObj.SetActive(false);
                        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.VideoCashLottery, (result) =>
                        {
                            if (!result)
                            {
                                UIManager.Instance.SetGraphicRaycasterState(true);
                            }
                            else
                            {
                                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_Turntable_Finish,"state","Finish");
                                cashTurnTable.OnTurnClick();
                            }
                        }, false);
                        break;
                    default:
                        handObj.SetActive(false);
                        UIManager.Instance.SetGraphicRaycasterState(false);
                        cashTurnTable.OnTurnClick();
                        break;
                }
            }
        }

        public void OnIntroduceClick()
        {
            UIManager.Instance.ShowPanel(PanelType.CashTurnTipsPanel, null);
        }

        public void OnRecordClick()
        {
            UIManager.Instance.ShowPanel(PanelType.CashTurnTableRecordPanel, null);
        }

        /// <summary>
        /// These flags block a second open of the same box while its reward panel is waiting for a
        /// result. They are cleared in the panel's callback.
        /// </summary>
        private bool click1;
        private bool click2;

        public void OnBox1Click()
        {
            if (click1)
            {
                return;
            }

            if (SingletonBase<PlayerCashTurnTableData>.Instance.UselotteryCount >= 5 && !SingletonBase<PlayerCashTurnTableData>.Instance.IsOpenBox1)
            {
                click1 = true;
                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.TurntableBoxAward, "state","宝箱1");  
                // The two debris ids are drawn independently, so both rewards can be the same
                // type.
                var id1 = RandomGetDebrisId();
                var id2 = RandomGetDebrisId();
                var reward1 = CashTurnTableSetting.Instance.GetCurLoopCashReward(id1);
                var reward2 = CashTurnTableSetting.Instance.GetCurLoopCashReward(id2);
                    
                CashReward2Panel.Instance.InitData(reward1.iconName,
                    reward2.iconName,2,(isAdSuccess) =>
                    {
                        click1 = false;
                        // A successful ad doubles each reward to 2, otherwise each is 1. The
                        // second pop-up is delayed 0.6 s so the two do not overlap.
                        if (isAdSuccess)
                        {
                            SingletonBase<PlayerCashTurnTableData>.Instance.AddRewardProgressCount(reward1.propType, 1*2);
                            MonoSingletonBase<CashTurnTableMgr>.Instance.PopReward(reward1.propType, 1*2);
                            SingletonBase<PlayerCashTurnTableData>.Instance.AddRewardProgressCount(reward2.propType, 1*2);
                            MonoSingletonBase<CashTurnTableMgr>.Instance.PopReward(reward2.propType, 1*2,0.6f);
                        }
                        else
                        {
                            SingletonBase<PlayerCashTurnTableData>.Instance.AddRewardProgressCount(reward1.propType, 1);
                            MonoSingletonBase<CashTurnTableMgr>.Instance.PopReward(reward1.propType, 1);
                            SingletonBase<PlayerCashTurnTableData>.Instance.AddRewardProgressCount(reward2.propType, 1);
                            MonoSingletonBase<CashTurnTableMgr>.Instance.PopReward(reward2.propType, 1,0.6f);
                        }
                        // The box is marked open whichever way the ad went, and Refresh moves the
                        // box to its opened state.
                        SingletonBase<PlayerCashTurnTableData>.Instance.IsOpenBox1 = true;
                        Refresh();
                    });
                UIManager.Instance.ShowPanel(PanelType.CashReward2Panel);
            }
        }

        public void OnBox2Click()
        {
            if (click2)
            {
                return;
            }

            if (SingletonBase<PlayerCashTurnTableData>.Instance.UselotteryCount >= 10 && !SingletonBase<PlayerCashTurnTableData>.Instance.IsOpenBox2)
            {
                click2 = true;
                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.TurntableBoxAward, "state","宝箱2");  
                var id1 = RandomGetDebrisId();
                var id2 = RandomGetDebrisId();
                var reward1 = CashTurnTableSetting.Instance.GetCurLoopCashReward(id1);
                var reward2 = CashTurnTableSetting.Instance.GetCurLoopCashReward(id2);
                    
                CashReward2Panel.Instance.InitData(reward1.iconName,
                    reward2.iconName,2,(isAdSuccess) =>
                    {
                        click2 = false;
                        if (isAdSuccess)
                        {
                            SingletonBase<PlayerCashTurnTableData>.Instance.AddRewardProgressCount(reward1.propType, 1*2);
                            MonoSingletonBase<CashTurnTableMgr>.Instance.PopReward(reward1.propType, 1*2);
                            SingletonBase<PlayerCashTurnTableData>.Instance.AddRewardProgressCount(reward2.propType, 1*2);
                            MonoSingletonBase<CashTurnTableMgr>.Instance.PopReward(reward2.propType, 1*2,0.6f);
                        }
                        else
                        {
                            SingletonBase<PlayerCashTurnTableData>.Instance.AddRewardProgressCount(reward1.propType, 1);
                            MonoSingletonBase<CashTurnTableMgr>.Instance.PopReward(reward1.propType, 1);
                            SingletonBase<PlayerCashTurnTableData>.Instance.AddRewardProgressCount(reward2.propType, 1);
                            MonoSingletonBase<CashTurnTableMgr>.Instance.PopReward(reward2.propType, 1,0.6f);
                        }
                        SingletonBase<PlayerCashTurnTableData>.Instance.IsOpenBox2 = true;
                        Refresh();
                    });
                UIManager.Instance.ShowPanel(PanelType.CashReward2Panel);
            }
        }
        
        /// <summary>
        /// UnityEngine.Random.Range with ints excludes the upper bound, so ids run from 36 to 41. A
        /// draw is retried while the player's progress for that type is 52 or more.
        /// </summary>
        private PropType RandomGetDebrisId()
        {
            int debrisId = UnityEngine.Random.Range(36, 42);
            while (SingletonBase<PlayerCashTurnTableData>.Instance.GetRewardProgressCount(
                       (PropType) debrisId) >= 52)
            {
                debrisId = UnityEngine.Random.Range(36, 42);
            }

            return (PropType) debrisId;
        }
    }
