/*
 * Loads UI item prefabs straight from Resources. For each of the four named spawn pools, it
 * forwards preload and unload requests to the AddResourcesItem component on that pool.
 */
using PathologicalGames;
using UnityEngine;

/// <summary>
/// 资源管理：界面条目的加载，以及各对象池（AddResourcesItem）按场景类型预加载、卸载预制体。
/// </summary>
public class ResourcesManager : MonoSingletonBase<ResourcesManager>
{
    /// <summary>
    /// Each name must match a pool registered in PoolManager.Pools whose GameObject has an
    /// AddResourcesItem.
    /// </summary>
    private static readonly string[] poolNames = { "ItemPool", "RoadPool", "ParticlePool", "ModelPool" };

    /// <summary>
    /// 正在跑的场景（不在跑时为 Normal）：它和 Normal 的预制体不会被卸载。
    /// </summary>
    public SceneType curSceneType
    {
        get
        {
            GameData gameData = SingletonBase<GameData>.Instance;
            // GameData is read on every access, so the value switches to Normal as soon as
            // IsRunning turns false.
            return gameData.IsRunning ? gameData.CurRunSceneType : SceneType.Normal;
        }
    }

    /// <summary>
    /// 生成 Resources/UI/Items 下的界面条目。
    /// </summary>
    public GameObject LoadUIItem(string itemName)
    {
        return Instantiate(Resources.Load<GameObject>("UI/Items/" + itemName));
    }

    public void PreLoadResoureces(SceneType sType)
    {
        for (int i = 0; i < poolNames.Length; i++)
        {
            // Normal is always passed along with sType, so the shared prefabs are loaded together
            // with the scene's own.
            PoolManager.Pools[poolNames[i]].GetComponent<AddResourcesItem>().PreLoadResources(SceneType.Normal, sType);
        }
    }

    /// <summary>
    /// 卸载不属于当前场景的池中预制体（AddResourcesItem 延时逐个卸载）。
    /// </summary>
    public void UnLoadUnUsePoolItem()
    {
        for (int i = 0; i < poolNames.Length; i++)
        {
            PoolManager.Pools[poolNames[i]].GetComponent<AddResourcesItem>().UnLoadUnUseRes();
        }
    }

    /// <summary>
    /// 回到主界面后（已不在跑）卸载各场景的预制体，只留 Normal 的。
    /// </summary>
    public void UnLoadUnUseResources()
    {
        UnLoadUnUsePoolItem();
    }
}
