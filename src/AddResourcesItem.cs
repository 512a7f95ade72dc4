/*
 * Turns two parallel inspector lists, one of Resources paths and one of the SceneType each path
 * belongs to, into lookup tables in Awake. It then loads those prefabs into the SpawnPool on the
 * same GameObject, one per frame. It can load a chosen set of scene types or the Normal set with a
 * completion callback. It can also remove, after a delay, every pool whose type is neither Normal
 * nor the current scene type. The prefab name used as a key is the text after the last '/' in its
 * path, so names must be unique across both lists, or Awake throws on the duplicate key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

/// <summary>
/// 脚本挂载在PoolResGroup上
/// 用来统一预加载资源，统一管理删除资源
/// </summary>
[ExecuteInEditMode]
public class AddResourcesItem : MonoBehaviour
{
    [Header("刷新")]
    public bool isRreshPrefab = false;
    [Header("路径配置")]
    public List<ResourcesPathData> resPathConfigList = new List<ResourcesPathData>();
    
    /// <summary>
    /// Taken from this GameObject in Awake; every load and removal below goes through it.
    /// </summary>
    SpawnPool pool;
    /// <summary>
    /// Set false when PreLoadNormalTypeRes starts and true only after its coroutine has loaded
    /// every Normal path; PreLoadResources does not touch it.
    /// </summary>
    public bool isFinishPreLoad = false;//标识是否准备好了场景需要的内容

    /// <summary>
    /// Kept between calls: a later PreLoadNormalTypeRes with no callback reuses this one, so it
    /// runs again on completion.
    /// </summary>
    Action PreLoadNormalTypeResCallBack;

    /// <summary>
    /// 资源路径反射配置
    /// </summary>
    [Serializable]
    public class ResourcesPathData
    {
        public SceneType sceneType;
        public string resPath;
    }

    [Space(20)]
    [Header("全部prafab路径 展示")]
    public List<string> resourcesPathList = new List<string>();
    /// <summary>
    /// Parallel to resourcesPathList: entry i here is the type of path i there. Awake loops over
    /// this list's count, so the path list needs at least as many entries.
    /// </summary>
    public List<SceneType> resourcesLableList = new List<SceneType>();//标记 资源对应的类型

    /// <summary>
    /// Scene type to the full Resources paths to preload for it, filled in Awake.
    /// </summary>
    Dictionary<SceneType, List<string>> resTypeListDic = new Dictionary<SceneType, List<string>>();//场景需要预载的资源
    /// <summary>
    /// Prefab name to full path, used by AddNewPrefabPool.
    /// </summary>
    Dictionary<string, string> resourcesPathDic = new Dictionary<string, string>();//资源路径字典
    /// <summary>
    /// Prefab name to scene type, used by IsPrefabCanUnLoad.
    /// </summary>
    Dictionary<string, SceneType> prefabTypeDic = new Dictionary<string, SceneType>();//  便签
    /// <summary>
    /// Every prefab name in list order; the unload sweep walks this.
    /// </summary>
    List<string> prefabNameList = new List<string>();
    private void Awake()
    {
        pool = this.GetComponent<SpawnPool>();
        resTypeListDic.Clear();
        prefabTypeDic.Clear();
        prefabNameList.Clear();
        #region 
        for (int i = 0; i < resourcesLableList.Count; i++)
        {
            SceneType sceneType = resourcesLableList[i];
            string path = resourcesPathList[i];
            if (!resTypeListDic.ContainsKey(sceneType))
            {
                List<string> resList = new List<string>();
                resTypeListDic.Add(sceneType, resList);
            }
            resTypeListDic[sceneType].Add(path);
            // A path such as "Prefabs/City/Tower" gives "Tower"; a path with no '/' gives
            // LastIndexOf of -1, so the whole path is the name.
            string prefabName = path.Substring(path.LastIndexOf('/') + 1);
            // Dictionary.Add throws on a second prefab with the same name, even under a different
            // scene type.
            prefabTypeDic.Add(prefabName, sceneType);
            prefabNameList.Add(prefabName);
            resourcesPathDic.Add(prefabName, path);
        }
        #endregion
    }


    /// <summary>
    /// 判断预制体是否可以卸载
    /// </summary>
    public virtual bool IsPrefabCanUnLoad(string prefabName)
    {
        // Names not in the table fall through and count as unloadable.
        if (prefabTypeDic.ContainsKey(prefabName))
        {
            SceneType sceneType = prefabTypeDic[prefabName];
            // Normal prefabs and those of ResourcesManager's current scene type stay loaded.
            if (sceneType == SceneType.Normal || sceneType == MonoSingletonBase<ResourcesManager>.Instance.curSceneType)
            {
                return false;
            }
        }
        return true;
    }

    public void UnLoadUnUseRes()
    {
        // Stopping by name only reaches coroutines started by name, so both calls use the string
        // form; a repeat call restarts the sweep and its delay.
        StopCoroutine("IEUnLoadUnUseRes");
        StartCoroutine("IEUnLoadUnUseRes");
    }

    //卸载未使用的Prefab
    IEnumerator IEUnLoadUnUseRes()
    {
        // The sweep starts five seconds after the last UnLoadUnUseRes call.
        yield return new WaitForSeconds(5f);

        for (int i = 0; i < prefabNameList.Count; i++)
        {
            if(IsPrefabCanUnLoad(prefabNameList[i]))
            {
                pool.RemovePrefabPoolAndResources(prefabNameList[i]);
                // A frame is yielded only after an actual removal, spreading the cost across
                // frames.
                yield return null;
            }
        }
    }

    /// <summary> 
    /// 预加载指定场景预制体
    /// </summary>
    public void PreLoadResources(params SceneType[] types)
    {
        StartCoroutine(IEPreLoadResources(types));
    }

    IEnumerator IEPreLoadResources(params SceneType[] types)
    {
        List<string> resPathList = new List<string>();

        // Paths of every requested type are merged in argument order; types with no entries are
        // skipped.
        for (int i = 0; i < types.Length; i++)
        {
            if (resTypeListDic.ContainsKey(types[i]))
            {
                resPathList.AddRange(resTypeListDic[types[i]]);
            }
        }

        for (int i = 0; i < resPathList.Count; i++)
        {
            LoadResourcesByPath(resPathList[i]);
            // One prefab is loaded per frame.
            yield return null;
        }

    }
    /// <summary>
    /// 预加载Normal下的资源
    /// </summary>
    public void PreLoadNormalTypeRes(Action callBack = null)
    {
        isFinishPreLoad = false;

        if (callBack != null)
        {
            PreLoadNormalTypeResCallBack = callBack;
        }

        List<string> resPathList = new List<string>();
        if (resTypeListDic.ContainsKey(SceneType.Normal))
        {
            resPathList.AddRange(resTypeListDic[SceneType.Normal]);
        }

        // With no Normal entries the list is empty, and the coroutine finishes at once, setting
        // the flag and calling the callback.
        StartCoroutine(IELoadResourcesByPath(resPathList));
    }

    IEnumerator IELoadResourcesByPath(List<string> resPathList)
    {
        // One WaitForEndOfFrame instance is reused for every step.
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        int len = resPathList.Count;

        for (int i = 0; i < len; i++)
        {
            LoadResourcesByPath(resPathList[i]);
            yield return wait;
        }

        isFinishPreLoad = true;
        if (PreLoadNormalTypeResCallBack != null)
        {
            PreLoadNormalTypeResCallBack();
        }
    }


    /// <summary>
    /// Returns true only when a new prefab pool was created; false if the name is already pooled or
    /// the asset is missing from Resources.
    /// </summary>
    bool LoadResourcesByPath(string path)
    {
        string prefabName = path.Substring(path.LastIndexOf('/') + 1);

        if (!pool.prefabs.ContainsKey(prefabName))
        {
            Transform prefab = Resources.Load<Transform>(path);
            if (prefab == null)
            {
                Debug.LogError(prefabName + " is Not exist in resources");
                return false;
            }
            PrefabPool prefabPool = new PrefabPool(prefab);
            // Each new pool preloads one instance.
            prefabPool.preloadAmount = 1;

            pool.CreatePrefabPool(prefabPool);
            // The new pool is also recorded in the SpawnPool's _perPrefabPoolOptions list.
            pool._perPrefabPoolOptions.Add(prefabPool);
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 在预加载之后需要加载prefab
    /// </summary>
    public void AddNewPrefabPool(string prefabName)
    {
        // Only names registered in Awake can be added this way; the full path comes from
        // resourcesPathDic.
        if (!resourcesPathDic.ContainsKey(prefabName))
        {
            Debug.LogError(" no exist Dic " + prefabName);
            return;
        }
        Transform prefab = Resources.Load<Transform>(resourcesPathDic[prefabName]);
        if (prefab == null)
        {
            Debug.LogError(prefabName + " is Not exist in resources");
            return;
        }
        PrefabPool prefabPool = new PrefabPool(prefab);
        prefabPool.preloadAmount = 1;
        // Unlike pools made during preloading, this one also sets cullDespawned.
        prefabPool.cullDespawned = true;
        pool.CreatePrefabPool(prefabPool);
        pool._perPrefabPoolOptions.Add(prefabPool);
    }
}
