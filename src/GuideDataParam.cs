/*
 * Saved guide progress. Every flag starts true and the step list starts empty; a missing JSON
 * field keeps these defaults.
 */
using System.Collections.Generic;

public class GuideDataParam
{
    public bool isFirstEnterGame = true;
    public bool isUnlockTreasure = true;
    public bool isOpenTreasure = true;
    public bool isCityPageUpgrade = true;
    public bool isMainPageStart = true;
    public bool isTaskPageGet = true;
    public bool isRolePageChange = true;
    public bool isEquipUpgrade = true;
    public bool isRoleUpgrade = true;
    public bool CharacterUpgradeState = true;
    public bool RankingState = true;
    public bool RankingRuleState = true;
    public bool RankingDanState = true;
    public bool EquipmentState = true;
    /// <summary>
    /// Completed step ids; PlayerGuideData.AddFinishGuideStep keeps them unique.
    /// </summary>
    public List<int> finishGuideStep = new List<int>();
}
