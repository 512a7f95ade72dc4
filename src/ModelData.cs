/*
 * Lookups into the character table by role id. RoleEffect is split on '|' into effect names, and
 * RoleUpgradeType is returned as a list of ints.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 角色表。id 为角色 id（1..5）：名称、名字图、头像、模型预制体名（ModelPool 中），
/// RoleEffect 为觉醒效果（RoleEffectType 名，'|' 分隔），RoleUpgradeType 为角色页显示的效果栏下标。
/// </summary>
public class ModelData : ICSVData<ModelData>
{
    public ModelData()
    {
        InitData("ModelData");
    }

    public string GetName(int roleId)
    {
        return GetString("Name", roleId);
    }

    public string GetNameImg(int roleId)
    {
        return GetString("NameImg", roleId);
    }

    public string GetPlayerIcon(int roleId)
    {
        return GetString("PlayerIcon", roleId);
    }

    public string GetPrefabName(int modelId)
    {
        // CharacterShowManager calls this with the role id to pick the model prefab.
        return GetString("PrefabName", modelId);
    }

    public string[] GetRoleEffectArr(int roleId)
    {
        return GetString("RoleEffect", roleId).Split('|');
    }

    public List<int> GetRoleUpgradeType(int roleId)
    {
        return GetIntArray("RoleUpgradeType", roleId).ToList();
    }
}
