/*
 * Shows a plane or wing's upgrade screen and performs the upgrade. InitData reads the player's
 * level and the item's table data to fill texts, stars, cost and layout, and it loads the 3D
 * preview. UpgradeOnClick spends jewels, raises the level, reports to analytics and task trackers,
 * and starts the flying-star animation. It then calls InitData again with isUpLv set, so the new
 * star lights only when the animation lands. isTweening blocks further upgrades until StartAnimEnd
 * or Hide clears it.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EquipUpgradePanel : BasePanel
{
    public static EquipUpgradePanel Instance;

    public Image iconImage;
    public Transform equipEffectTran;
    public Transform linkNameTran;
    public Transform linkEffectTran;
    public GameObject btnUpgrade;
    public GameObject btnFull;

    public TextMeshProUGUI nameText;
    public TextMeshProUGUI equipEffectText;
    public TextMeshProUGUI equipEffectCountText;
    public TextMeshProUGUI linkNameText;
    public TextMeshProUGUI linkEffectText;
    public TextMeshProUGUI countText;

    public List<GameObject> starList;

    /// <summary>
    /// curEquipType, machineId and index are all set from InitData's arguments and read back by
    /// UpgradeOnClick and Hide.
    /// </summary>
    EquipPageType curEquipType;
    int machineId;
    int level ;
    int maxLevel ;
    /// <summary>
    /// Current effect value shown in the description: the base value plus level times the per-level
    /// gain.
    /// </summary>
    int addCount;

    /// <summary>
    /// Layout 1 positions, used for a plane or for a wing with one linked plane; the link effect
    /// sits beside the link name.
    /// </summary>
    Vector3 equipEffectPos1 = new Vector3(-310, 61,0);
    Vector3 linkNamePos1 = new Vector3(-310, -50,0);
    Vector3 linkEffectPos1 = new Vector3(130, -50, 0);

    float contentHigth1 = 287;
    float bgHight1 = 1217;

    /// <summary>
    /// Layout 2 positions, used for a wing with more than one linked plane; the three rows stack
    /// vertically.
    /// </summary>
    Vector3 equipEffectPos2 = new Vector3(-310, 88, 0);
    Vector3 linkNamePos2 = new Vector3(-310, 0, 0);
    Vector3 linkEffectPos2 = new Vector3(-310, -85, 0);

    float contentHigth2 = 287;
    float bgHight2 = 1217;

    public TextMeshProUGUI upCostTxt;
    public Image nameImg;
    public RectTransform bgImgRT;
    public RectTransform BottomContentRT;

    public ShowUIModel showUIModel;
    public RawImage modelImg;
    int index;
    public Image upStarGo;
    /// <summary>
    /// Captured in Init; its original position and scale are where each star animation starts.
    /// </summary>
    public UITweenData upStarData;

    /// <summary>
    /// True from a successful upgrade until StartAnimEnd or Hide runs; UpgradeOnClick returns at
    /// once while it is set.
    /// </summary>
    bool isTweening;
    /// <summary>
    /// Kept so a running sequence can be killed before a new one starts or when the panel hides.
    /// </summary>
    Sequence starSeq;

    public override void Init()
    {
        base.Init();
        Instance = this;
        upStarData = new UITweenData(upStarGo.transform);
        upStarGo.gameObject.SetActive(false);
    }
    /// <summary>
    /// isUpLv is true only when this is called right after an upgrade. In that case the star row
    /// keeps its old state, and the sequence's completion lights the new star.
    /// </summary>
    public void InitData(EquipPageType equipType, int index,bool isUpLv=false)
    {
        this.index = index;
        curEquipType = equipType;
        machineId = index;
        // Heights are reset to layout 1 first so a previous two-plane wing does not leave its
        // layout behind.
        bgImgRT.sizeDelta = new Vector2(bgImgRT.sizeDelta.x, bgHight1);
        BottomContentRT.sizeDelta = new Vector2(BottomContentRT.sizeDelta.x, contentHigth1);
        string imgName = "";
        string desc = "";
        if (equipType == EquipPageType.Plane)
        {
            level = SingletonBase<PlayerEquipData>.Instance.GetPlaneLevel(index);
            maxLevel = SingletonBase<EquipPlaneData>.Instance.GetMaxLevel(index);
            // For example, base value 5, per-level gain 3 and level 2 give 5 + 2 * 3 = 11.
            addCount = SingletonBase<EquipPlaneData>.Instance.GetPropValue(index) + level * SingletonBase<EquipPlaneData>.Instance.GetPropUp(index);
            desc = SingletonBase<EquipPlaneData>.Instance.GetDesc(index);
            nameText.text = SingletonBase<EquipPlaneData>.Instance.GetName(index);
            imgName = SingletonBase<EquipPlaneData>.Instance.GetImg(index);
            equipEffectCountText.text = "+" + SingletonBase<EquipPlaneData>.Instance.GetPropUp(index) + "秒";
            // A plane has one linked wing, whose name is shown as the link.
            int wingId = SingletonBase<EquipPlaneData>.Instance.GetWingId(index);
            equipEffectTran.localPosition = equipEffectPos1;
            linkNameTran.localPosition = linkNamePos1;
            linkEffectTran.localPosition = linkEffectPos1;
            linkNameText.text = SingletonBase<EquipWingData>.Instance.GetName(wingId);
            linkEffectText.text = SingletonBase<EquipPlaneData>.Instance.GetLinkEffect(index);
            nameImg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, SingletonBase<EquipPlaneData>.Instance.GetNameImg(index));
            // The price grows with level: a unit cost of 100 at level 2 shows 300, the same
            // formula UpgradeOnClick charges.
            upCostTxt.text = (SingletonBase<EquipPlaneData>.Instance.GetCost(index) * (level + 1)).ToString();
            if (showUIModel != null)
            {
                showUIModel.LoadPlane(index);
            }
        }
        else
        {
            level = SingletonBase<PlayerEquipData>.Instance.GetWingLevel(index);
            maxLevel = SingletonBase<EquipWingData>.Instance.GetMaxLevel(index);
            addCount = SingletonBase<EquipWingData>.Instance.GetPropValue(index) + level * SingletonBase<EquipWingData>.Instance.GetPropUp(index);
            desc = SingletonBase<EquipWingData>.Instance.GetDesc(index);
            nameText.text = SingletonBase<EquipWingData>.Instance.GetName(index);
            imgName = SingletonBase<EquipWingData>.Instance.GetImg(index);
            equipEffectCountText.text = "+" + SingletonBase<EquipWingData>.Instance.GetPropUp(index) + "秒";
            nameImg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, SingletonBase<EquipWingData>.Instance.GetNameImg(index));
            upCostTxt.text = (SingletonBase<EquipWingData>.Instance.GetCost(index) * (level + 1)).ToString();
            int[] planeIds = SingletonBase<EquipWingData>.Instance.GetPlaneId(index);
            if (showUIModel != null)
            {
                showUIModel.LoadWing(index, PanelType.EquipUpgradePanel);
            }


            // Any count other than one takes the two-plane branch, which reads planeIds[0] and
            // planeIds[1].
            if (planeIds.Length == 1)
            {
                equipEffectTran.localPosition = equipEffectPos1;
                linkNameTran.localPosition = linkNamePos1;
                linkEffectTran.localPosition = linkEffectPos1;
                linkNameText.text = SingletonBase<EquipPlaneData>.Instance.GetName(planeIds[0]);
                linkEffectText.text = SingletonBase<EquipPlaneData>.Instance.GetLinkEffect(planeIds[0]);
            }
            else
            {

                bgImgRT.sizeDelta = new Vector2(bgImgRT.sizeDelta.x, bgHight2);
                BottomContentRT.sizeDelta = new Vector2(BottomContentRT.sizeDelta.x, contentHigth2);
                equipEffectTran.localPosition = equipEffectPos2;
                linkNameTran.localPosition = linkNamePos2;
                linkEffectTran.localPosition = linkEffectPos2;
                linkNameText.text = SingletonBase<EquipPlaneData>.Instance.GetName(planeIds[0]) + "、" + SingletonBase<EquipPlaneData>.Instance.GetName(planeIds[1]);
                linkEffectText.text = SingletonBase<EquipPlaneData>.Instance.GetLinkEffect(planeIds[0]) + "、" + SingletonBase<EquipPlaneData>.Instance.GetLinkEffect(planeIds[1]);
            }
        }

        if (!isUpLv)
        {
            for (int i = 0; i < starList.Count; i++)
            {
                // Lights the first level stars: level 3 shows stars 0, 1 and 2.
                starList[i].SetActive(i < level);

            }

        }


        iconImage.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, imgName);
        iconImage.SetNativeSize();
        // Every N in the description text is replaced by addCount.
        equipEffectText.text = desc.Replace("N", addCount.ToString());
        // Below max level the per-level gain and the upgrade button show; at exactly max level
        // only the full marker shows.
        equipEffectCountText.gameObject.SetActive(level < maxLevel);
        btnUpgrade.SetActive(level < maxLevel);
        btnFull.SetActive(level == maxLevel);
        nameImg.SetNativeSize();
    }

    public override void Show()
    {
        base.Show();
        // Ad spots bracket the panel: the start spot plays on Show and the matching end spot on
        // Hide.
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.EquipUpgradePanelStart);
    }


    public void CloseOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        OnCloseClick();
    }


    public void UpgradeOnClick()
    {
        if (isTweening)
        {
            return;
        }

        int cost = 0;
        if (curEquipType == EquipPageType.Plane)
        {
            // Recomputed with the same formula as the price label, using the level before this
            // upgrade.
            cost = SingletonBase<EquipPlaneData>.Instance.GetCost(index) * (level + 1);
        }
        else
        {
            cost = SingletonBase<EquipWingData>.Instance.GetCost(index) * (level + 1);
        }

        // With too few jewels nothing is spent, and the jewel tips panel opens instead.
        if (SingletonBase<PlayerData>.Instance.HasProp(PropType.Jewel, cost))
        {
            SingletonBase<PlayerData>.Instance.ReducePropNum(PropType.Jewel, cost);
            AudioManager.Instance.PlaySound(SoundName.ButtonClick);

            if (curEquipType == EquipPageType.Plane)
            {
                SingletonBase<PlayerEquipData>.Instance.AddPlaneLevel(machineId, 1);
                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.EquipUpgrade, new string[] { "Name", SingletonBase<EquipPlaneData>.Instance.GetName(machineId) });
            }
            else
            {
                SingletonBase<PlayerEquipData>.Instance.AddWingLevel(machineId, 1);
                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.EquipUpgrade, new string[] { "Name", SingletonBase<EquipWingData>.Instance.GetName(machineId) });
            }


            SingletonBase<DailyTaskCheckManager>.Instance.Check(DailyTaskType.EquipUpgrade,1);
            SingletonBase<TaskCheckManager>.Instance.Check(TaskType.EquipUpgrade,0);
            SingletonBase<AchievementCheckManager>.Instance.Check(AchievementType.EquipUpgradeCount, 1);
            // Resets the flying star: both children off, transparent, back at its resting position
            // and at 0.6 of its original scale.
            upStarGo.gameObject.SetActive(true);
            upStarGo.transform.GetChild(0).gameObject.SetActive(false);
            upStarGo.transform.GetChild(1).gameObject.SetActive(false);
            upStarGo.color = new Color(255, 255, 255, 0);
            upStarGo.DOFade(1, 0.1f);
            upStarData.transform.localPosition = new Vector2(upStarData.oriLocalPos.x, upStarData.oriLocalPos.y );
            upStarData.transform.localScale = upStarData.GetOriScale() * 0.6f;


            // Kill(false) stops the old sequence without running its completion callback.
            if (starSeq != null)
            {
                starSeq.Kill(false);
            }

            upStarGo.transform.GetChild(0).gameObject.SetActive(true);
            // The star grows to 1.15x over 0.23s, settles over 0.16s and holds for 0.25s. It then
            // flies to its slot over 0.15s while shrinking to 0.2x over 0.17s, about 0.81s in all.
            starSeq = DOTween.Sequence();
            starSeq.Append(upStarData.transform.DOScale(upStarData.oriLocalScale * 1.15f, 0.23f));
            starSeq.Append(upStarData.transform.DOScale(upStarData.oriLocalScale, 0.16f));
            starSeq.AppendInterval(0.25f);
            // level is read here before InitData raises it, so it is the zero-based slot of the
            // new star: from level 2 the star flies to starList[2].
            starSeq.Append(upStarData.transform.DOMove(starList[level].transform.position,0.15f).OnComplete(() => {
                upStarGo.transform.GetChild(1).gameObject.SetActive(true);
            }));
            starSeq.Join(upStarData.transform.DOScale(upStarData.oriLocalScale.x * 0.2f, 0.17f));
            // This callback reads level after InitData has raised it, so an upgrade from level 2
            // now lights stars 0 to 2. StartAnimEnd runs 0.55s later to hide the star and allow
            // the next upgrade.
            starSeq.OnComplete(() =>
            {
                for (int i = 0; i < starList.Count; i++)
                {
                    starList[i].SetActive(i < level);
                    upStarGo.transform.GetChild(0).gameObject.SetActive(false);
                    Invoke("StartAnimEnd", 0.55f);
                }
            });

            // Refreshes texts, cost and buttons for the new level while leaving the star row
            // untouched.
            InitData(curEquipType, machineId,true);
            isTweening = true;
        }
        else
        {
            TipsPanel.Instance.InitData(PropType.Jewel);
            UIManager.Instance.ShowPanel(PanelType.TipsPanel);
        }



    }

    /// <summary>
    /// Ends the upgrade animation and releases the isTweening guard.
    /// </summary>
    void StartAnimEnd()
    {
        upStarGo.gameObject.SetActive(false); 
        isTweening = false;
    }

    public override void Hide()
    {
        base.Hide();
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.EquipUpgradePanelEnd);
        if (showUIModel != null)
        {
            if (curEquipType == EquipPageType.Plane)
            {
                showUIModel.UnLoadPlane();
            }
            else if (curEquipType == EquipPageType.Wing)
            {
                showUIModel.UnLoadModel();
            }
        }

        // Stops a star animation in flight and hides its object. The pending StartAnimEnd is then
        // cancelled and isTweening cleared, so the panel opens unlocked next time.
        if (starSeq != null)
        {
            starSeq.Kill(false);
            upStarGo.gameObject.SetActive(false);
            upStarGo.transform.GetChild(0).gameObject.SetActive(false);
        }

        CancelInvoke("StartAnimEnd");
        isTweening = false;
    }
}
