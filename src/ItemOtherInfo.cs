/*
 * Applies the extra field of a level item entry to a spawned object. Items get a group id or a
 * guide input type, and roads get an environment model.
 */
using System;
using UnityEngine;

/// <summary>
/// 关卡数据中物体的附加信息（内容串的第 6 段）：道具的附加参数，道路的环境模型。
/// </summary>
public class ItemOtherInfo : SingletonBase<ItemOtherInfo>
{
    /// <summary>
    /// 组物的附加信息是群组 id（GroupData 的行），引导道具的附加信息是要提示的操作（PlayerInputType 的名字）。
    /// </summary>
    public void SetOtherInfoOfTrans(Transform itemTran, string otherInfo)
    {
        if (string.IsNullOrEmpty(otherInfo))
        {
            return;
        }
        GroupBase group = itemTran.GetComponent<GroupBase>();
        if (group != null)
        {
            // int.Parse throws on a non-numeric value, so group items need a numeric extra field.
            group.groupId = int.Parse(otherInfo);
        }
        GuideProp guideProp = itemTran.GetComponent<GuideProp>();
        if (guideProp != null)
        {
            // An object with both components receives both assignments, and Enum.Parse requires an
            // exact PlayerInputType name.
            guideProp.inputType = (PlayerInputType)Enum.Parse(typeof(PlayerInputType), otherInfo);
        }
    }

    /// <summary>
    /// 从 RoadPool 生成环境模型，放进道路的 EnvironmentGroup（道路回收时一起回收）。
    /// </summary>
    public void SetOtherInfoWithEnvironment(Transform curRoad, string environmentPrefabName)
    {
        if (string.IsNullOrEmpty(environmentPrefabName))
        {
            return;
        }
        Transform envGroup = curRoad.Find("EnvironmentGroup");
        Transform env = PathologicalGames.PoolManager.Pools["RoadPool"].Spawn(environmentPrefabName, envGroup);
        // The local pose is reset so the model lines up with the origin of the road's environment
        // group.
        env.localPosition = Vector3.zero;
        env.localRotation = Quaternion.identity;
    }
}
