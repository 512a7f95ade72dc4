/*
 * Holds one shared configuration asset of character display settings: a per-role list plus home,
 * equip and city entries.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色位置
/// </summary>
[CreateAssetMenu(menuName = "PlayerData/Create PlayerPosData")]
public class PlayerPosData : ScriptableObject {
    static PlayerPosData _instance;
    /// <summary>
    /// Loaded from Resources at "Config/Player Pos Data" on first access and cached. If no such
    /// asset is found it stays null and the load is retried on each access.
    /// </summary>
    public static PlayerPosData Instance {
        get {
            if (_instance == null) {
                _instance = Resources.Load<PlayerPosData>("Config/Player Pos Data");
            }

            return _instance;
        }
    }

    public List<ShowCharacterConfigure> roleConfigList = new List<ShowCharacterConfigure>();

    public ShowCharacterConfigure homeConfig;
    public ShowCharacterConfigure equipConfig;
    public ShowCharacterConfigure cityConfig;

    public ShowCharacterConfigure GetRoleConfig(int index) {
        // There is no bounds check, so an index outside the list throws
        // ArgumentOutOfRangeException.
        return roleConfigList[index];
    }
}
