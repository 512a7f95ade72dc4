/*
 * Offers the player an ad to open a full treasure chest at once. InitData stores the chest id
 * before Show, which pauses the game and fills the prompt text, icon and hint for chest ids 1 to
 * 3. A successful ad leads to OpenTreasure, either straight away or through the roll-change panel
 * when free toys are on. OpenTreasure draws a weighted award entry, grants its props, swaps clip
 * awards for a part the player does not already own, and for chest 2 runs a counter that forces a
 * clip on the third open without one. The result goes to OpenTreasurePanel, and Hide resumes the
 * game unless the roll-change panel will do so.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class MaxTreasurePanel : BasePanel
{
    public static MaxTreasurePanel Instance;

    public TextMeshProUGUI tipsTxt;
    /// <summary>
    /// Set by InitData, which must run before Show or OnAdClick, since the texts, icon and awards
    /// all depend on it.
    /// </summary>
    private int treasureId;

    public Image treasureIcon;
    public TextMeshProUGUI bottomTipTxt;

    public override void Init()
    {
        base.Init();
        Instance = this;
    }

    public override void Show()
    {
        base.Show();

        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.MaxTreasurePanelStart);

        tipsTxt.text = string.Format("是否观看广告直接打开{0}", TreasureSetting.Instance.GetTreasureSetting(treasureId).treasureName);

        // Only ids 1 to 3 get an icon; chest 1 leaves bottomTipTxt with whatever text it last
        // held.
        switch (treasureId)
        {
            case 1:
                treasureIcon.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, "icon-ptbx");
                break;
            case 2:
                treasureIcon.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, "icon-zbbx");
                bottomTipTxt.text = "打开有一定几率获得装备碎片";
                break;
            case 3:
                treasureIcon.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, "icon-jxbx");
                bottomTipTxt.text = "打开有一定几率获得觉醒胶囊";
                break;
        }

        // The game stays paused until Hide or a failed ad resumes it.
        MonoSingletonBase<GameController>.Instance.Pause();

        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_ChestIsFull_Show, new string[] { "Type", TreasureSetting.Instance.GetTreasureSetting((int)GameData.Instance.SkyTreasureType).treasureName });
    }

    public override void Resume()
    {
        base.Resume();
    }

    /// <summary>
    /// Grants the rewards of one chest opening and hands the granted types and counts, kept
    /// index-aligned in propsType and counts, to OpenTreasurePanel for display.
    /// </summary>
    private void OpenTreasure()
    {
        TreasureSettingStruct ts = TreasureSetting.Instance.GetTreasureSetting(treasureId);

        List<TreasureAward> awards = ts.treasureAwards;

        // One weight per award entry, in list order, so the index GetRand returns selects the
        // matching entry.
        List<float> odds = new List<float>();
        for (int i = 0; i < awards.Count; i++)
        {
            odds.Add(awards[i].pb);
        }

        int index = GetRand(odds);
        List<PropType> propsType = new List<PropType>(awards[index].propTypes);
        List<int> counts = new List<int>();

        // Award counts are looked up for the next city after the highest one reached.
        int cityIndex = PlayerData.Instance.MaxCityIndex + 1;

        bool isClipAward = false;

        for (int i = 0; i < propsType.Count; i++)
        {
            List<int> awardCounts = ts.GetAwardCounts(cityIndex, propsType[i]);

            int countIndex = Random.Range(0, awardCounts.Count);
            int count = awardCounts[countIndex];

            // A clip award does not grant the rolled count; it is replaced by one clip the player
            // does not already own, granted once.
            if (propsType[i] == PropType.Equip_Clip)
            {
                isClipAward = true;
                // Any clip award restarts the chest 2 counter checked further down.
                PlayerTreasureData.Instance.treasureDataParam.accruingTime = 0;
                // Keys are clip ids held as strings; entries matching parts already fitted are
                // removed below.
                List<string> keys = EquipClipData.Instance.CanDrawIds();//相机本身就是飞机，无需独立出来

                //去掉飞机装备已经拥有的组件和配件
                List<MachineInfo> planeInfo = PlayerEquipData.Instance.equipData.planeList;
                for (int planeIndex = 0; planeIndex < planeInfo.Count; planeIndex++)
                {
                    for (int planeClipIndex = 0; planeClipIndex < planeInfo[planeIndex].clipList.Count; planeClipIndex++)
                    {
                        for (int keysIndex = 0; keysIndex < keys.Count; keysIndex++)
                        {
                            int id = int.Parse(keys[keysIndex]);
                            // GetIndex is compared with the one-based plane slot followed by the
                            // part name, and only ids up to Clip16 count as plane parts.
                            if (EquipClipData.Instance.GetIndex(id) == ((planeIndex + 1).ToString() + planeInfo[planeIndex].clipList[planeClipIndex])&& id <= (int)PropType.Clip16)
                            {
                                keys.Remove(keys[keysIndex]);
                            }
                        }
                    }
                }

                List<MachineInfo> wingInfo = PlayerEquipData.Instance.equipData.wingList;
                for (int wingIndex = 0; wingIndex < wingInfo.Count; wingIndex++)
                {
                    for (int wingClipIndex = 0; wingClipIndex < wingInfo[wingIndex].clipList.Count; wingClipIndex++)
                    {
                        for (int keysIndex = 0; keysIndex < keys.Count; keysIndex++)
                        {
                            int id = int.Parse(keys[keysIndex]);
                            // Ids above Clip16 are matched against wing slots the same way the
                            // planes were.
                            if (EquipClipData.Instance.GetIndex(id) == ((wingIndex + 1).ToString() + wingInfo[wingIndex].clipList[wingClipIndex]) && id > (int)PropType.Clip16)
                            {
                                keys.Remove(keys[keysIndex]);
                            }
                        }
                    }
                }

                // With nothing left to draw, the clip entry is dropped and i steps back so the
                // next entry, shifted into this index, is not skipped; counts gets nothing, so the
                // two lists stay aligned.
                if (keys.Count < 1)
                {
                    propsType.RemoveAt(i);
                    i--;
                    continue;
                }
                else
                {
                    propsType[i] = (PropType)int.Parse(keys[Random.Range(0, keys.Count)]);
                    CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.EquipUnitGet, new string[] { "type", "宝箱获取" });
                    PlayerData.Instance.AddPropNum(propsType[i], 1);
                    counts.Add(1);
                }
            }
            else
            {
                // Non-clip awards grant the rolled count directly.
                PlayerData.Instance.AddPropNum(propsType[i], count);//概率表会出2种不同奖品，这里做拦截，碎片奖励只能通过单独接口接收
                counts.Add(count);
            }
        }

        // Counter for chest 2 opens that gave no clip: from 0 it goes 1, 2, then 3 on the third
        // such open, which exceeds 2, resets it and grants a forced clip.
        if (treasureId == 2 && !isClipAward)
        {
            PlayerTreasureData.Instance.treasureDataParam.accruingTime += 1;
            if (PlayerTreasureData.Instance.treasureDataParam.accruingTime > 2)
            {
                PlayerTreasureData.Instance.treasureDataParam.accruingTime = 0;
                List<string> keys = EquipClipData.Instance.CanDrawIds();//相机本身就是飞机，无需独立出来

                //去掉飞机装备已经拥有的组件和配件
                List<MachineInfo> planeInfo = PlayerEquipData.Instance.equipData.planeList;
                for (int planeIndex = 0; planeIndex < planeInfo.Count; planeIndex++)
                {
                    for (int planeClipIndex = 0; planeClipIndex < planeInfo[planeIndex].clipList.Count; planeClipIndex++)
                    {
                        for (int keysIndex = 0; keysIndex < keys.Count; keysIndex++)
                        {
                            int id = int.Parse(keys[keysIndex]);
                            if (EquipClipData.Instance.GetIndex(id) == ((planeIndex + 1).ToString() + planeInfo[planeIndex].clipList[planeClipIndex]) && id <= (int)PropType.Clip16)
                            {
                                keys.Remove(keys[keysIndex]);
                            }
                        }
                    }
                }

                List<MachineInfo> wingInfo = PlayerEquipData.Instance.equipData.wingList;
                for (int wingIndex = 0; wingIndex < wingInfo.Count; wingIndex++)
                {
                    for (int wingClipIndex = 0; wingClipIndex < wingInfo[wingIndex].clipList.Count; wingClipIndex++)
                    {
                        for (int keysIndex = 0; keysIndex < keys.Count; keysIndex++)
                        {
                            int id = int.Parse(keys[keysIndex]);
                            if (EquipClipData.Instance.GetIndex(id) == ((wingIndex + 1).ToString() + wingInfo[wingIndex].clipList[wingClipIndex]) && id > (int)PropType.Clip16)
                            {
                                keys.Remove(keys[keysIndex]);
                            }
                        }
                    }
                }

                // If every clip is already owned, the forced award is skipped and the counter
                // still stays reset.
                if (keys.Count > 0)
                {
                    PropType newClipType = (PropType)int.Parse(keys[Random.Range(0, keys.Count)]);
                    PlayerData.Instance.AddPropNum(newClipType, 1);
                    CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.EquipUnitGet, new string[] { "type", "宝箱获取" });

                    propsType.Add(newClipType);
                    counts.Add(1);
                }
            }
        }

        // InitData must precede ShowPanel; closing the result panel also closes this one.
        OpenTreasurePanel.Instance.InitData(treasureId, propsType, counts, false);
        UIManager.Instance.ShowPanel(PanelType.OpenTreasurePanel, () =>
        {
            OnCloseClick();
        });
    }

    public void OnAdClick()
    {
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_ChestIsFull_Click, new string[] { "Type", TreasureSetting.Instance.GetTreasureSetting((int)GameData.Instance.SkyTreasureType).treasureName });
        // On success the chest opens; on failure the game resumes and this panel stays up.
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.VideoMaxTreasure, (isSuccess) =>
        {
            if (isSuccess)
            {
                if (BuildSetting.Instance.isOpenFreeToy)
                {
                    // OpenTreasure is handed over as a callback for the roll-change panel to run.
                    GetRollChangePanel.Instance.InitData(OpenTreasure, true);
                    UIManager.Instance.ShowPanel(PanelType.GetRollChangePanel);
                }
                else
                {
                    // Closing first takes this panel down before the result panel opens.
                    OnCloseClick();
                    OpenTreasure();
                }
            }
            else
            {
                MonoSingletonBase<GameController>.Instance.Resume();
            }
        });
    }

    public void InitData(int treasureId)
    {
        this.treasureId = treasureId;
    }

    /// <summary>
    /// Weighted random pick: returns an index with chance proportional to its weight. For weights
    /// 0.2, 0.5 and 0.3 with Random.value 0.6, the point 0.6 is not below 0.2, drops to 0.4, which
    /// is below 0.5, so index 1 is chosen. An empty list returns -1.
    /// </summary>
    public static int GetRand(List<float> probs)
    {
        float total = 0;
        for (int i = 0; i < probs.Count; i++)
        {
            total += probs[i];
        }

        // Random.value can reach 1, so the point can equal the total.
        float randomPoint = Random.value * total;

        for (int i = 0; i < probs.Count; i++)
        {
            if (randomPoint < probs[i])
            {
                return i;
            }
            else
            {
                randomPoint -= probs[i];
            }
        }

        // Reached when the point is not below any remaining weight, as when it equals the total,
        // so the last index is returned.
        return probs.Count - 1;
    }

    /// <summary>
    /// Hide closes the panel and plays the end-of-panel ad spot.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.MaxTreasurePanelEnd);

        // With free toys on, resuming is left to the roll-change flow.
        if (!BuildSetting.Instance.isOpenFreeToy)//转场从单独的接口出来 避免界面层叠
        {
            MonoSingletonBase<GameController>.Instance.Resume();
        }
    }
}
