/*
 * Decides which scene a door leads to. Init builds the pool of eligible cities from the play count
 * and the highest unlocked city. GetSceneType chooses SkyCity when its door and guide conditions
 * hold and sets the reward type. Otherwise it draws a random eligible city for a single lane, or
 * returns plain City.
 */
using System.Collections.Generic;
using UnityEngine;

public class TurnDoorManager : SingletonBase<TurnDoorManager>
{
    List<SceneType> sceneList = new List<SceneType>();
    public void Init()
    {
        sceneList.Clear();

        int gameCount = PlayerData.Instance.GameCount;
        if (gameCount >= 2)
        {
            sceneList.Add(SceneType.City2);
        }
        if (gameCount >= 7)
        {
            sceneList.Add(SceneType.City3);
        }
        if (gameCount >= 10)
        {
            sceneList.Add(SceneType.City4);
        }
        if (gameCount >= 15)
        {
            sceneList.Add(SceneType.City5);
        }

        // Casts 1 through 4 to SceneType and adds those at or below MaxCityIndex that are not
        // already present, so no scene is listed twice.
        for (int i = 1; i < 5; i++)
        {
            SceneType sceneType = (SceneType)i;
            if (i <= PlayerData.Instance.MaxCityIndex && !sceneList.Contains(sceneType))
            {
                sceneList.Add(sceneType);
            }
        }
    }

    public SceneType GetSceneType(bool isSingleLane)
    {
        SceneType sType = SceneType.City;

        bool enableEquipUpgrade = !PlayerGuideData.Instance.IsEquipUpgrade;
        // IsEquipUpgrade stays true while the equipment guide is pending, so the sky city comes
        // only after that guide; its first visit always gives EquipBox.
        if (enableEquipUpgrade && PlayerData.Instance.SkyGameCount == 0)
        {
            sType = SceneType.SkyCity;
            GameData.Instance.SkyTreasureType = TreasureType.EquipBox;//新引导，特定烟花
            return sType;//返回，出现速度天堂（特定烟花）
        }

        int cappedSkyCount = Mathf.Min(PlayerData.Instance.SkyCount, 3); //烟花消耗[0,3]
        int numDoor = cappedSkyCount + 2;
        // SkyCity needs DoorCount of at least min(SkyCount, 3) + 2: 2 doors at first, and 5 once
        // SkyCount reaches 3 or more.
        if (enableEquipUpgrade && PlayerData.Instance.DoorCount >= numDoor)
        {
            sType = SceneType.SkyCity;
            if (PlayerData.Instance.MaxCityIndex < 2)//新手、且通关至多1种场景，固定特定烟花
            {
                GameData.Instance.SkyTreasureType = TreasureType.EquipBox;
            }
            else if (Random.Range(0, 10) < 5) // 特定烟花：50%概率
            {
                GameData.Instance.SkyTreasureType = TreasureType.EquipBox;
            }
            else // 普通烟花：50%概率
            {
                GameData.Instance.SkyTreasureType = TreasureType.RoleEffectBox;
            }
        }
        else if (isSingleLane)
        {
            sType = GetRandomSceneType();
        }
        else // 普通城市
        {
            sType = SceneType.City;
        }

        return sType;
    }

    private SceneType GetRandomSceneType()
    {
        int length = sceneList.Count;
        if (length > 0)
        {
            return sceneList[Random.Range(0, length)];
        }
        // Null is returned when no city qualified in Init.
        return SceneType.Null;
    }
}
