//========================【角色进化】UI=======================
// 功能：
// - 角色进化；
// - 加成属性（全属性）信息展示（当前属性、下一级所需材料）。
//===============================================================
//===============================================================

using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// 角色进化
public class RoleUpgradePanel : BasePanel
{
    /// <summary>
    /// Static reference to the panel, assigned in Init, so other code can reach the most recently
    /// initialized panel.
    /// </summary>
    public static RoleUpgradePanel Instance;

    // 能量总数
    public TextMeshProUGUI energyText;

    // 晶体总数
    public TextMeshProUGUI crystalText;

    // 宝石总数
    public TextMeshProUGUI jewelText;

    // 觉醒礼包
    public List<RoleUpgradeItem> awakenItems;
    
    /// <summary>
    /// Only entries 1 and 2 are used: they are section headers for the levels that need city 4 and
    /// city 5. Refresh hides them once that city is reached, and Normal scrolls to them while the
    /// next level is still locked.
    /// </summary>
    public List<GameObject> titleGos;

    // 持有胶囊数量
    public TextMeshProUGUI capsuleTxt;

    // 升级所需胶囊数量
    public TextMeshProUGUI needCapsuleTxt;

    // 当前等级
    public TextMeshProUGUI curLvTxt;

    // 下一等级
    public TextMeshProUGUI nextLvTxt;

    // 当前角色属性值
    public TextMeshProUGUI curAddValue;

    // 下一级角色属性值
    public TextMeshProUGUI nextAddValue;

    // 升级按钮
    public Button btnUpgrade;

    // 未解锁按钮
    public Button btnLock;
    
    // 满级
    public GameObject btnFull;

    // 胶囊数目
    public TextMeshProUGUI btnLockcapsuleCountTxt;

    /// <summary>
    /// Set in Init to the number of IDs in RoleEffectData, so any RoleEffectLevel equal to or above
    /// this count counts as max level.
    /// </summary>
    private int maxLv;

    // 背景
    public RectTransform bgImg;
    /// <summary>
    /// Keeps the background's original anchored position, which OnScroll uses as the base of its
    /// parallax offset.
    /// </summary>
    private UITweenData bgImgData;

    // 刷新视野
    public ScrollRect scrollRect;

    // 底板
    public GameObject bottomGo;
    private UITweenData bottomGoData;

    // 关闭按钮
    public GameObject closeBtn;
    public UITweenData closeBtnData;

    /// <summary>
    /// Objects shown below max level and hidden at max level by Refresh.
    /// </summary>
    public List<GameObject> maxLvHides;

    /// <summary>
    /// Needs a ScrollViewNevigation component on the scroll rect's object; every scroll target in
    /// this panel goes through here.
    /// </summary>
    public void NavTo(RectTransform rt)
    {
        scrollRect.GetComponent<ScrollViewNevigation>().Nevigate(rt);
    }

    /// <summary>
    /// Must run before Show, IsLevelMax or OnScroll, because it fills maxLv and the tween data they
    /// read.
    /// </summary>
    public override void Init()
    {
        base.Init();
        Instance = this;
        
        bgImgData = new UITweenData(bgImg.transform);
        bottomGoData = new UITweenData(bottomGo.transform);
        closeBtnData = new UITweenData(closeBtn.transform);

        maxLv = RoleEffectData.Instance.GetIDList().Count;

        for (int i = 0; i < awakenItems.Count; i++)
        {
            // Items get 1-based ids, so awakenItems[0] is id 1 and awakenItems[n] matches the
            // level n + 1.
            awakenItems[i].Init(i + 1);
        }
    }

    public bool IsLevelMax()
    {
        return PlayerData.Instance.RoleEffectLevel >= maxLv;
    }

    /// <summary>
    /// The bottom panel starts 400 units below its original position and springs back in 0.5s with
    /// OutBack. The close button starts 500 units left of its current x and slides to its original
    /// x after a 0.4s delay.
    /// </summary>
    public override void Show()
    {
        base.Show();
        RectTransform botRt = bottomGoData.transform.GetComponent<RectTransform>();
        botRt.anchoredPosition = bottomGoData.GetOriAnchorPos() - new Vector2(0, 400);
        botRt.DOAnchorPosY(bottomGoData.GetOriAnchorPos().y, 0.5f).SetEase(Ease.OutBack);
        
        RectTransform closeBtnRt = closeBtnData.transform.GetComponent<RectTransform>();
        closeBtnRt.anchoredPosition = new Vector2(closeBtnRt.anchoredPosition.x - 500, closeBtnRt.anchoredPosition.y);
        closeBtnRt.DOAnchorPosX(closeBtnData.GetOriAnchorPos().x, 0.36f).SetDelay(0.4f);
        
        Normal();
        Refresh();

        for (int i = 0; i < awakenItems.Count; i++)
        {
            awakenItems[i].Refresh();
            awakenItems[i].ShowTween();
        }
    }

    /// <summary>
    /// Picks where the scroll view lands. If the next level needs a city beyond the one reached
    /// (MaxCityIndex + 1), it goes to that city's header; only cities 4 and 5 have headers, and any
    /// other value leaves the view where it is. Otherwise it goes to the next level's item, for
    /// example level 3 goes to awakenItems[3] (id 4), or to the last item when the level is past
    /// the list.
    /// </summary>
    void Normal()
    {
        if (!IsLevelMax())
        {
            int nextCityIndex = RoleEffectData.Instance.GetCityLevel(PlayerData.Instance.RoleEffectLevel + 1);
            if (PlayerData.Instance.MaxCityIndex + 1 < nextCityIndex)
            {
                switch (nextCityIndex)
                {
                    case 4:
                        NavTo(titleGos[1].GetComponent<RectTransform>());
                        break;
                    case 5:
                        NavTo(titleGos[2].GetComponent<RectTransform>());
                        break;
                }
            }
            else
            {
                if (PlayerData.Instance.RoleEffectLevel < awakenItems.Count)
                {
                    NavTo(awakenItems[PlayerData.Instance.RoleEffectLevel].GetComponent<RectTransform>());
                }
                else
                {
                    NavTo(awakenItems[PlayerData.Instance.RoleEffectLevel - 1].GetComponent<RectTransform>());
                }
            }
        }
        else
        {
            NavTo(titleGos[2].GetComponent<RectTransform>());
        }
    }


    /// <summary>
    /// The reached city is MaxCityIndex + 1: ids above 5 need city 4 and ids above 10 need city 5,
    /// before the level check applies. For example, MaxCityIndex 2 with level 8 still returns false
    /// for id 6.
    /// </summary>
    public bool IsUnLock(int id)
    {
        if (PlayerData.Instance.MaxCityIndex + 1 <= 3 && id > 5)
        {
            return false;
        }
        
        if (PlayerData.Instance.MaxCityIndex + 1 <= 4 && id > 10)
        {
            return false;
        }
        
        if (PlayerData.Instance.RoleEffectLevel >= id)
        {
            return true;
        }
        
        return false;
    }

    // 刷新
    public void Refresh()
    {
        // Headers are only hidden here, never shown again.
        if (PlayerData.Instance.MaxCityIndex + 1 >= 4)
        {
            titleGos[1].SetActive(false);
        }
        
        if (PlayerData.Instance.MaxCityIndex + 1 >= 5)
        {
            titleGos[2].SetActive(false);
        }
        
        energyText.text = PlayerData.Instance.GetPropNum(PropType.Energy).ToString();
        crystalText.text = PlayerData.Instance.GetPropNum(PropType.Crystal).ToString();
        jewelText.text = PlayerData.Instance.GetPropNum(PropType.Jewel).ToString();
        
        int curLevel = PlayerData.Instance.RoleEffectLevel;
        int next = PlayerData.Instance.RoleEffectLevel + 1;
        curLvTxt.text = curLevel.ToString();
        nextLvTxt.text = next.ToString();
        curAddValue.text = RoleEffectData.Instance.GetTotalValue(curLevel) + "%";
        nextAddValue.text = RoleEffectData.Instance.GetTotalValue(next) + "%";
        
        int holdCount = PlayerData.Instance.GetPropNum(PropType.Capsule);
        int needCount = RoleEffectData.Instance.GetCostCount(next);
        capsuleTxt.text = holdCount.ToString();
        needCapsuleTxt.text = needCount.ToString();
        btnLockcapsuleCountTxt .text = needCount.ToString();

        // All three buttons are hidden first so that exactly one of them ends up visible.
        btnUpgrade.gameObject.SetActive(false);
        btnLock.gameObject.SetActive(false);
        btnFull.gameObject.SetActive(false);
        if (IsLevelMax())
        {
            btnFull.gameObject.SetActive(true);

            for (int i = 0; i < maxLvHides.Count; i++)
            {
                maxLvHides[i].SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < maxLvHides.Count; i++)
            {
                maxLvHides[i].SetActive(true);
            }
            
            // Upgrade needs both enough capsules and the city required by the next level.
            // Otherwise the lock button shows, carrying the needed count.
            if (holdCount >= needCount && PlayerData.Instance.MaxCityIndex + 1 >= RoleEffectData.Instance.GetCityLevel(PlayerData.Instance.RoleEffectLevel + 1))
            {
                // 可以升级
                btnUpgrade.gameObject.SetActive(true);
            }
            else
            {
                btnLock.gameObject.SetActive(true);
            }
        }
    }

    public void OnUpgradeClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);

        int next = PlayerData.Instance.RoleEffectLevel + 1;
        int holdCount = PlayerData.Instance.GetPropNum(PropType.Capsule);
        int needCount = RoleEffectData.Instance.GetCostCount(next);
        // Only the capsule count is checked before upgrading.
        if (holdCount >= needCount)
        {
            // Deducts the cost, raises the level, then notifies the task checkers and the role
            // page, and redraws this panel with the new level.
            PlayerData.Instance.ReducePropNum(PropType.Capsule, needCount);
            PlayerData.Instance.RoleEffectLevel += 1;
            TaskCheckManager.Instance.Check(TaskType.RoleUpgrade);
            DailyTaskCheckManager.Instance.Check(DailyTaskType.RoleUpgrade, 1);
            RolePage.Instance.RefreshRoleEffect();
            Refresh();
			
            Sequence seq = DOTween.Sequence();
            seq.AppendCallback((() =>
            {
                // After the increment, RoleEffectLevel - 1 indexes the item just earned: going
                // from level 3 to 4 plays the effect on awakenItems[3] (id 4).
                awakenItems[PlayerData.Instance.RoleEffectLevel - 1].ShowUpEff();
            }));
            seq.AppendInterval(0.8f);
            seq.AppendCallback((() =>
            {
                // Once the new level reaches the item count there is no following item, so the
                // next-item effect is skipped.
                if (PlayerData.Instance.RoleEffectLevel >= awakenItems.Count)
                {
                    return;
                }
                var item = awakenItems[PlayerData.Instance.RoleEffectLevel];
                if (PlayerData.Instance.MaxCityIndex + 1 >=
                    RoleEffectData.Instance.GetCityLevel(PlayerData.Instance.RoleEffectLevel + 1))
                {
                    // 0.8s later, the following item is highlighted only if its required city is
                    // already reached.
                    item.ShowNextEff();
                }
            }));
            // Re-targets the scroll after 1s, once the 0.8s effect sequence has played.
            Invoke(nameof(UpGraderDelayRefresh), 1f);

            // Reports the new level, read after the increment.
            CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AwakenUpgrade,
                new string[] { "level", PlayerData.Instance.RoleEffectLevel.ToString() });
        }
    }

    public void UpGraderDelayRefresh()
    {
        Normal();
    }

    public void OnScroll()
    {
        // Parallax: y = oriY × (1 − 0.18 × normalized scroll). With oriY 1000, the top (1) gives
        // 820 and the bottom (0) gives 1000.
        bgImgData.rtTrasform.anchoredPosition =
            new Vector2(0, bgImgData.oriAnchorPos.y - scrollRect.verticalNormalizedPosition * bgImgData.oriAnchorPos.y * 0.18f);
    }

    public void OnLockClick()
    {
        // Outside test mode this click does nothing; in test mode it grants 10 capsules and
        // redraws.
        if (BuildSetting.Instance.TestMode)
        {
            PlayerData.Instance.AddPropNum(PropType.Capsule, 10);
            Refresh();
        }
    }

    public override void OnCloseClick()
    {
        // The base close runs before the click sound plays.
        base.OnCloseClick();

        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
    }

    public void OnSettingClick()
    {
        UIManager.Instance.ShowPanel(PanelType.SettingPanel);
    }
}
