using PathologicalGames;
using UnityEngine;

/// <summary>
/// Shows 3D models inside a panel: a hero (or the current hero wearing a wing) from ModelPool, a
/// plane from ParticlePool, or a chest from Resources/UIModel/Treasure&lt;id&gt;. The models are
/// placed under this object; modelGO is the hero or chest on show.
/// </summary>
public class ShowUIModel : MonoBehaviour
{
    [HideInInspector]
    public GameObject modelGO;

    private Transform roleTran;
    private Transform planeTran;
    private GameObject treasureGO;

    /// <summary>
    /// Replaces the hero on show. Every panel shows the hero the same way, whichever panelType
    /// asks.
    /// </summary>
    public void LoadModel(int roleId, PanelType panelType)
    {
        UnLoadModel();
        roleTran = PoolManager.Pools["ModelPool"].Spawn(SingletonBase<ModelData>.Instance.GetPrefabName(roleId), transform);
        modelGO = roleTran.gameObject;
    }

    /// <summary>
    /// Shows the current hero wearing the wing, as the run does.
    /// </summary>
    public void LoadWing(int wingId, PanelType panelType)
    {
        LoadModel(SingletonBase<PlayerData>.Instance.CurRoleId, panelType);
        PlayerTransformControl tranControl = roleTran.GetComponent<PlayerTransformControl>();
        tranControl.Init();
        tranControl.ShowWing(wingId, true);
    }

    public void UnLoadModel()
    {
        if (roleTran == null)
        {
            return;
        }
        PoolManager.Pools["ModelPool"].Despawn(roleTran);
        if (modelGO == roleTran.gameObject)
        {
            modelGO = null;
        }
        roleTran = null;
    }

    public void LoadPlane(int planeId)
    {
        UnLoadPlane();
        planeTran = PoolManager.Pools["ParticlePool"].Spawn(SingletonBase<EquipPlaneData>.Instance.GetPrefabName(planeId), transform);
    }

    public void UnLoadPlane()
    {
        if (planeTran == null)
        {
            return;
        }
        PoolManager.Pools["ParticlePool"].Despawn(planeTran);
        planeTran = null;
    }

    /// <summary>
    /// The chest prefab carries the TreasureController that plays its opening.
    /// </summary>
    public void LoadTreasure(int treasureId)
    {
        UnLoadTreasure();
        treasureGO = Instantiate(Resources.Load<GameObject>("UIModel/Treasure" + treasureId));
        treasureGO.transform.SetParent(transform);
        modelGO = treasureGO;
    }

    public void UnLoadTreasure()
    {
        if (treasureGO == null)
        {
            return;
        }
        Destroy(treasureGO);
        if (modelGO == treasureGO)
        {
            modelGO = null;
        }
        treasureGO = null;
    }
}
