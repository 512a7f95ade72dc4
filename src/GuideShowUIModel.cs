using PathologicalGames;
using UnityEngine;

/// <summary>
/// The hero who talks in the guide's tips. The model is spawned from ModelPool under this object
/// on the first tip and kept for the later ones while the hero stays the same.
/// </summary>
public class GuideShowUIModel : MonoBehaviour
{
    private Transform modelTran;
    private int modelId;

    public void LoadModel(int roleId, PanelType panelType)
    {
        if (modelTran != null && modelId == roleId)
        {
            return;
        }
        if (modelTran != null)
        {
            PoolManager.Pools["ModelPool"].Despawn(modelTran);
        }
        modelId = roleId;
        modelTran = PoolManager.Pools["ModelPool"].Spawn(SingletonBase<ModelData>.Instance.GetPrefabName(roleId), transform);
    }
}
