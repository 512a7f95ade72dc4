/*
 * Loads GuideDataParam from storage through IJsonData.InitData under the key "PlayerGuideData" and
 * exposes its flags as properties. Setters change only the in-memory object, so progress is kept
 * only after SaveData writes the whole object back as JSON. Completed guide steps are kept as a
 * list of unique ids.
 */
using Newtonsoft.Json;

public class PlayerGuideData : IJsonData<PlayerGuideData>
{
    public GuideDataParam guideData;
    public PlayerGuideData()
    {
        // The stored text is deserialized with Json.NET into guideData, which every property below
        // reads directly.
        string data = InitData("PlayerGuideData", isBinary: true);
        guideData = JsonConvert.DeserializeObject<GuideDataParam>(data);
    }

    public bool IsFirstEnterGame
    {
        get
        {
            return guideData.isFirstEnterGame;
        }

        set
        {
            guideData.isFirstEnterGame = value;
        }
    }

    /// <summary>
    /// 宝箱页面入口
    /// </summary>
    public bool IsEnterTreasure
    {
        get
        {
            return guideData.isUnlockTreasure || guideData.isOpenTreasure;
        }
    }

    public bool IsUnlockTreasure
    {
        get
        {
            return guideData.isUnlockTreasure;
        }

        set
        {
            guideData.isUnlockTreasure = value;
        }
    }

    public bool IsOpenTreasure
    {
        get
        {
            return guideData.isOpenTreasure;
        }

        set
        {
            guideData.isOpenTreasure = value;
        }
    }

    public bool IsCityPageUpgrade
    {
        get
        {
            return guideData.isCityPageUpgrade;
        }

        set
        {
            guideData.isCityPageUpgrade = value;
        }
    }

    public bool IsMainPageStart
    {
        get
        {
            return guideData.isMainPageStart;
        }

        set
        {
            guideData.isMainPageStart = value;
        }
    }

    public bool IsTaskPageGet
    {
        get
        {
            return guideData.isTaskPageGet;
        }

        set
        {
            guideData.isTaskPageGet = value;
        }
    }

    public bool IsRolePageChange
    {
        get
        {
            return guideData.isRolePageChange;
        }

        set
        {
            guideData.isRolePageChange = value;
        }
    }

    public bool IsRoleUpgrade
    {
        get
        {
            return guideData.isRoleUpgrade;
        }

        set
        {
            guideData.isRoleUpgrade = value;
        }
    }

    /// <summary>
    /// 展示装备升级引导
    /// </summary>
    public bool IsEquipUpgrade
    {
        get
        {
            return guideData.isEquipUpgrade;
        }

        set
        {
            guideData.isEquipUpgrade = value;
        }
    }

    /// <summary>
    /// Always false; the same holds for the next two methods.
    /// </summary>
    public bool GetCurrentTaskFinishState()
    {
        return false;
    }

    public bool GetUIGuideBuildUpgradeState()
    {
        return false;
    }

    public bool GetPlayBreathingEffectState()
    {
        return false;
    }
    public void SaveData()
    {
        // Serializes the whole guideData object, including the step list.
        SaveData(JsonConvert.SerializeObject(guideData));
    }

    /// <summary>
    /// 添加引导流程完成步骤
    /// </summary>
    public void AddFinishGuideStep(int guideStep)
    {
        // A step that is already recorded is ignored, so each id appears once.
        if (!guideData.finishGuideStep.Contains(guideStep))
        {
            guideData.finishGuideStep.Add(guideStep);
        }
    }

    public bool IsFinishGuideStep(int guideStep)
    {
        return guideData.finishGuideStep.Contains(guideStep);
    }
}
