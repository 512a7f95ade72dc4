/*
 * Shows each city building at its saved level, with a monster on level-0 buildings, and runs the
 * timed upgrade sequence. UpgradeBuilding records which building changed, swaps its model at once,
 * shows a skip button and starts a timer. Either the timer or SkipUpgradeBuilding then calls
 * UpgradeEnd, which closes the sequence exactly once and triggers the city page effects and the
 * guide step. Models are found by name under the city container using one-based city and building
 * numbers.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 城市建筑：每座建筑显示当前等级的模型，未修复（0 级）的建筑上有怪物。升级时播放升级过程（可跳过），
/// 结束后刷新城市页的倍率并放特效。模型在 CityController.cityContainer 下：
/// "City{城市}/Building{建筑}/Level{等级}" 与 "City{城市}/Building{建筑}/Monster"（从 1 起数）。
/// </summary>
public class BuildingManager : MonoSingletonBase<BuildingManager>
{
    [Header("升级过程的时长 (秒)")]
    public float upgradeTime = 3f;

    /// <summary>
    /// 升级特效飞出的位置（点中的建筑条目）。
    /// </summary>
    [HideInInspector]
    public Vector3 EffStartPos;

    private int curCityIndex;
    private int curBuildingIndex;
    private bool isUpgrading;

    private Transform GetBuildingTran(int cityIndex, int buildingIndex)
    {
        // Indices are zero-based here but the names are one-based: city 0, building 2 resolves to
        // City1/Building3.
        return MonoSingletonBase<CityController>.Instance.cityContainer.Find("City" + (cityIndex + 1) + "/Building" + (buildingIndex + 1));
    }

    //显示建筑当前等级的模型，0 级时显示怪物
    private void ShowBuilding(int cityIndex, int buildingIndex)
    {
        Transform building = GetBuildingTran(cityIndex, buildingIndex);
        // A building missing from the scene is skipped without error.
        if (building == null)
        {
            return;
        }
        int level = SingletonBase<PlayerData>.Instance.GetBuildingLevel(cityIndex, buildingIndex);
        for (int i = 0; i < building.childCount; i++)
        {
            Transform child = building.GetChild(i);
            if (child.name == "Monster")
            {
                child.gameObject.SetActive(level == 0);
            }
            else
            {
                // Every child other than Monster is treated as a level model, so level 2 keeps
                // only the child named Level2 active.
                child.gameObject.SetActive(child.name == "Level" + level);
            }
        }
    }

    public void UpgradeBuilding(int cityIndex, int buildingIndex)
    {
        curCityIndex = cityIndex;
        curBuildingIndex = buildingIndex;
        isUpgrading = true;
        ShowBuilding(cityIndex, buildingIndex);
        AudioManager.Instance.PlaySound(SoundName.BuildUpgrade);
        CityPage.Instance.ShowBtnSkip();
        // BuildingItem turned touch off for its fill; the upgrade itself can be skipped by touch.
        UIManager.Instance.SetGraphicRaycasterState(true);
        // Stopping by name before starting leaves only one timer alive when upgrades come in quick
        // succession. StopCoroutine with a string only stops coroutines that were started with the
        // same string.
        StopCoroutine("IEUpgradeEnd");
        StartCoroutine("IEUpgradeEnd");
    }

    private IEnumerator IEUpgradeEnd()
    {
        yield return new WaitForSeconds(upgradeTime);
        UpgradeEnd();
    }

    public void SkipUpgradeBuilding()
    {
        StopCoroutine("IEUpgradeEnd");
        UpgradeEnd();
    }

    private void UpgradeEnd()
    {
        // This guard makes UpgradeEnd act once per upgrade, whether the timer or the skip button
        // arrives first.
        if (!isUpgrading)
        {
            return;
        }
        isUpgrading = false;
        CityPage.Instance.HideBtnSkip();
        CityPage.Instance.ShowUpEff(EffStartPos);
        CityPage.Instance.PlayYanHuaEff();
        CityPage.Instance.ScoreMultipleTween();
        if (SingletonBase<PlayerGuideData>.Instance.IsCityPageUpgrade)
        {
            MonoSingletonBase<GuidePanel>.Instance.Show(GuideStep.CityUpgradeFinish);
        }
    }

    /// <summary>
    /// 最近一次升级的建筑，如 "1_3"（城市 1 第 3 座）。
    /// </summary>
    public string GetBuildingId()
    {
        return (curCityIndex + 1) + "_" + (curBuildingIndex + 1);
    }

    /// <summary>
    /// 城市切换到位后刷新建筑。
    /// </summary>
    public void CityMoveEndCallBack()
    {
        RefreshMonster();
    }

    /// <summary>
    /// 回到城市场景时刷新所有城市的建筑和怪物。
    /// </summary>
    public void RefreshMonster()
    {
        for (int c = 0; c < CityUpgradeData.Instance.GetCityCount(); c++)
        {
            for (int b = 0; b < CityUpgradeData.Instance.GetBuildingCount(c); b++)
            {
                ShowBuilding(c, b);
            }
        }
    }
}
