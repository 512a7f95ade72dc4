/*
 * Runs one spin of the prize wheel and later pays out the result. OnStartTurn copies the award
 * list for the player's highest city and weights each slot by its pb. It draws an index through
 * ProbabilityMgr and hands the award and a stop angle to the caller's callback. GetAward, given
 * that award, shows the reward panel and applies the prize. Both methods filter the drawable
 * equipment clips against the player's plane and wing clip lists by the same rule, so a change to
 * one loop should be mirrored in the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 游戏大转盘管理
/// </summary>
public class TurnTableMgr : MonoSingletonBase<TurnTableMgr>
{
    public delegate void OnSignCallBack(SignWeekSettingStruct? signWeekSettingStruct);

    public event OnSignCallBack onSignCallBack;

    public override void Init()
    {
        
    }
    /// <summary>
    /// 开始转盘
    /// </summary>
    /// <param name="turnTableData"></param>
    /// <param name="turnCallBack"></param>
    public void OnStartTurn(TurnTableData turnTableData, Action<TurnTableAward, float> turnCallBack)
    {
        // pbList and tempAwards share indexes with the configured award list; MaxCityIndex selects
        // the city entry, so turnTableAwardCities must have an entry at that index.
        List<float> pbList = turnTableData.turnTableAwardCities[SingletonBase<PlayerData>.Instance.MaxCityIndex].turnTableAwards.Select(x => x.pb).ToList();
        var awards = turnTableData.turnTableAwardCities[SingletonBase<PlayerData>.Instance.MaxCityIndex].turnTableAwards;
        var tempAwards = new List<TurnTableAward>();
        
        // Copies each award so the DoubleScore substitution below changes only this spin's copies,
        // never the configured asset.
        for (int i = 0; i < awards.Count; i++)
        {
            tempAwards.Add(new TurnTableAward(awards[i]));
        }

        // Only wheel id 2, and only past the first city, checks whether any equipment clip can
        // still be drawn.
        if (turnTableData.id == 2 && SingletonBase<PlayerData>.Instance.MaxCityIndex > 0)
        {
            // Ids arrive as strings. A clip is dropped when its GetIndex key equals the one-based
            // plane position followed by an entry of that plane's clipList; for example, plane 0
            // with entry 3 gives "13". Ids up to Clip16 are matched against planes and higher ids
            // against wings.
            var resultClipIdList = SingletonBase<EquipClipData>.Instance.CanDrawIds();
            var planeInfoList = SingletonBase<PlayerEquipData>.Instance.equipData.planeList;

            for (int i = 0; i < planeInfoList.Count; i++)
            {
                for (int j = 0; j < planeInfoList[i].clipList.Count; j++)
                {
                    for (int k = 0; k < resultClipIdList.Count; k++)
                    {
                        int id = int.Parse(resultClipIdList[k]);
                        if (SingletonBase<EquipClipData>.Instance.GetIndex(id) == $"{i + 1}{planeInfoList[i].clipList[j]}" && id <= (int)PropType.Clip16)
                        {
                            resultClipIdList.Remove(resultClipIdList[k]);
                        }
                    }
                }
            }
            
            var wingInfoList = SingletonBase<PlayerEquipData>.Instance.equipData.wingList;
            
            for (int i = 0; i < wingInfoList.Count; i++)
            {
                for (int j = 0; j < wingInfoList[i].clipList.Count; j++)
                {
                    for (int k = 0; k < resultClipIdList.Count; k++)
                    {
                        int id = int.Parse(resultClipIdList[k]);
                        if (SingletonBase<EquipClipData>.Instance.GetIndex(id) == $"{i + 1}{wingInfoList[i].clipList[j]}" && id > (int)PropType.Clip16)
                        {
                            resultClipIdList.Remove(resultClipIdList[k]);
                        }
                    }
                }
            }
            
            // When no piece is left to draw, the equipment slot gets no weight, so it is never drawn
            // and the other slots keep their places. If several slots qualify, only the last one.
            if (resultClipIdList.Count < 1)
            {
                int index = -1;
                for (int i = 0; i < tempAwards.Count; i++)
                {
                    if (tempAwards[i].propType == PropType.Equip_Clip)
                    {
                        index = i;
                    }
                }
                if (index != -1)
                {
                    pbList[index] = 0;
                }
            }
        }

        // The drawn index addresses both pbList and tempAwards.
        int awardIndex = ProbabilityMgr.GetRand(pbList);
        TurnTableAward turnTableAward = tempAwards[awardIndex];

        // On wheel id 1 outside the City scene, every Aircraft prize becomes DoubleScore with new
        // text. The draw has already happened, so the award is read again at the same index to
        // pick up a substituted copy.
        if (turnTableData.id == 1 && SingletonBase<GameData>.Instance.CurRunSceneType != SceneType.City)
        {
            for (int i = 0; i < tempAwards.Count; i++)
            {
                if (tempAwards[i].propType == PropType.Aircraft)
                {
                    tempAwards[i].propType = PropType.DoubleScore;
                    tempAwards[i].desc = "双倍积分";
                }
            }
            
            turnTableAward = tempAwards[awardIndex];
        }

        // Each slot spans 60 degrees and the angle counts back from 360: index 2 gives 360 - 120 =
        // 240, and index 0 gives 360.
        int targetAngle = awardIndex * 60;
        targetAngle = 360 - targetAngle;

        turnCallBack?.Invoke(turnTableAward, targetAngle);
    }

    /// <summary>
    /// 领取奖励
    /// </summary>
    public void GetAward(TurnTableAward award)
    {
        // An equipment clip shows its panel only after a concrete clip is chosen below; other
        // props show it now with the award's own count.
        if (award.propType != PropType.Equip_Clip)
        {
            RewardPanel.Instance.InitData((int)award.propType, award.count);
            UIManager.Instance.ShowPanel(PanelType.RewardPanel);
        }
        
        // Counts every claimed reward, including an equipment slot that ends up granting nothing,
        // and reports the new total.
        SingletonBase<PlayerData>.Instance.Level_CheckRewardSucceed++;
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.LevelCheckRewardSucceed, "Num", SingletonBase<PlayerData>.Instance.Level_CheckRewardSucceed.ToString());
        switch (award.propType)
        {
            case PropType.Magnet:
                // These timed props are started on the player's controllers rather than added to
                // the inventory.
                PlayerController.Instance.playerPropController.StartMagnet(1);
                break;
            case PropType.Shield:
                PlayerController.Instance.playerPropController.StartProtectShield(0f);
                break;
            case PropType.Aircraft:
                PlayerController.Instance.playerMoveController.StartFly(PlayerMoveController.FlyType.NormalFly, 1);
                break;
            case PropType.DoubleEnergy:
                PlayerController.Instance.playerPropController.StartDoubleCoin(false, 1);
                break;
            case PropType.DoubleScore:
                PlayerController.Instance.playerPropController.StartDoubleScore(1);
                break;
            case PropType.Equip_Clip:
            {
                // Same filtering as in OnStartTurn, re-run at claim time against the player's
                // current clip lists.
                var resultClipIdList = SingletonBase<EquipClipData>.Instance.CanDrawIds();
                var planeInfoList = SingletonBase<PlayerEquipData>.Instance.equipData.planeList;

                for (int i = 0; i < planeInfoList.Count; i++)
                {
                    for (int j = 0; j < planeInfoList[i].clipList.Count; j++)
                    {
                        for (int k = 0; k < resultClipIdList.Count; k++)
                        {
                            int id = int.Parse(resultClipIdList[k]);
                            if (SingletonBase<EquipClipData>.Instance.GetIndex(id) == $"{i + 1}{planeInfoList[i].clipList[j]}" && id <= (int)PropType.Clip16)
                            {
                                resultClipIdList.Remove(resultClipIdList[k]);
                            }
                        }
                    }
                }
            
                var wingInfoList = SingletonBase<PlayerEquipData>.Instance.equipData.wingList;
            
                for (int i = 0; i < wingInfoList.Count; i++)
                {
                    for (int j = 0; j < wingInfoList[i].clipList.Count; j++)
                    {
                        for (int k = 0; k < resultClipIdList.Count; k++)
                        {
                            int id = int.Parse(resultClipIdList[k]);
                            if (SingletonBase<EquipClipData>.Instance.GetIndex(id) == $"{i + 1}{wingInfoList[i].clipList[j]}" && id > (int)PropType.Clip16)
                            {
                                resultClipIdList.Remove(resultClipIdList[k]);
                            }
                        }
                    }
                }

                // One surviving id is picked uniformly (integer Random.Range excludes the upper
                // bound) and granted as a single unit; if none survives, nothing is granted and no
                // panel opens.
                if (resultClipIdList.Count >= 1)
                {
                    PropType propType = (PropType)int.Parse(resultClipIdList[UnityEngine.Random.Range(0, resultClipIdList.Count)]);
                    SingletonBase<PlayerData>.Instance.AddPropNum(propType,1);
                    RewardPanel.Instance.InitData((int)propType, 1);
                    UIManager.Instance.ShowPanel(PanelType.RewardPanel);
                    CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.EquipUnitGet,"type", "转盘");
                }
                break;
            }
            default:
                // Other props are stored only when their numeric id is 1 to 4; any other id has
                // already been shown in the panel but is not added.
                int propId = (int)award.propType;
                if (propId >= 1 && propId <= 4)
                {
                    SingletonBase<PlayerData>.Instance.AddPropNum(award.propType,award.count);
                }
                break;
        }
    }
}
