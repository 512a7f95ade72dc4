// Stand-in for Path-o-logical Games' PoolManager (PathologicalGames; the plugin isn't available here), in the
// project's modified form: SpawnPools register by name in PoolManager.Pools, Spawn reuses a despawned
// instance or clones the prefab, Despawn deactivates and keeps it, RemovePrefabPoolAndResources drops a prefab.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    /// <summary>The SpawnPools of the scene by poolName.</summary>
    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string key]
        {
            get
            {
                if (!pools.TryGetValue(key, out SpawnPool pool))
                {
                    throw new KeyNotFoundException(string.Format("A Pool with the name '{0}' not found. Pools={1}", key, string.Join(", ", pools.Keys)));
                }
                return pool;
            }
        }

        internal void Add(SpawnPool pool)
        {
            if (pools.ContainsKey(pool.poolName))
            {
                Debug.LogError(string.Format("A pool with the name '{0}' already exists. This should only happen if a SpawnPool with this name is added to a scene twice.", pool.poolName));
                return;
            }
            pools.Add(pool.poolName, pool);
        }

        internal void Remove(SpawnPool pool)
        {
            if (pools.TryGetValue(pool.poolName, out SpawnPool found) && found == pool) pools.Remove(pool.poolName);
        }
    }

    /// <summary>The prefabs a SpawnPool can spawn, by prefab name.</summary>
    public class PrefabsDict
    {
        internal readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();

        public Transform this[string key]
        {
            get
            {
                if (!prefabs.TryGetValue(key, out Transform prefab))
                {
                    throw new KeyNotFoundException(string.Format("A Prefab with the name '{0}' not found.", key));
                }
                return prefab;
            }
        }

        public bool ContainsKey(string prefabName)
        {
            return prefabs.ContainsKey(prefabName);
        }
    }

    /// <summary>The instances of one prefab in a SpawnPool: spawned ones and despawned ones kept for reuse.</summary>
    [Serializable]
    public class PrefabPool
    {
        public Transform prefab;

        /// <summary>How many instances CreatePrefabPool makes ahead of time (inactive).</summary>
        public int preloadAmount = 1;

        /// <summary>Culling despawned instances above a limit; kept as a setting, nothing is culled here.</summary>
        public bool cullDespawned = false;

        internal SpawnPool spawnPool;
        internal readonly List<Transform> spawned = new List<Transform>();
        internal readonly List<Transform> despawned = new List<Transform>();

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
        }

        public PrefabPool()
        {
        }

        /// <summary>A despawned instance, or a new clone of the prefab (named as the prefab) under the pool.</summary>
        internal Transform SpawnInstance()
        {
            Transform inst;
            if (despawned.Count == 0)
            {
                inst = SpawnNew();
            }
            else
            {
                inst = despawned[0];
                despawned.RemoveAt(0);
            }
            spawned.Add(inst);
            return inst;
        }

        internal Transform SpawnNew()
        {
            Transform inst = UnityEngine.Object.Instantiate(prefab);
            inst.name = prefab.name;
            inst.parent = spawnPool.transform;
            return inst;
        }
    }

    /// <summary>
    /// A pool of prefab instances, registered in PoolManager.Pools under poolName (the GameObject's name
    /// when left empty) while it exists. The PrefabPools listed in _perPrefabPoolOptions are created in Awake.
    /// </summary>
    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";

        public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();

        public PrefabsDict prefabs = new PrefabsDict();

        readonly Dictionary<string, PrefabPool> prefabPools = new Dictionary<string, PrefabPool>();

        void Awake()
        {
            if (string.IsNullOrEmpty(poolName)) poolName = gameObject.name;
            for (int i = 0; i < _perPrefabPoolOptions.Count; i++)
            {
                if (_perPrefabPoolOptions[i].prefab == null)
                {
                    Debug.LogWarning(string.Format("SpawnPool {0}: a PrefabPool in the inspector has no prefab", poolName));
                    continue;
                }
                CreatePrefabPool(_perPrefabPoolOptions[i]);
            }
            PoolManager.Pools.Add(this);
        }

        void OnDestroy()
        {
            PoolManager.Pools.Remove(this);
        }

        /// <summary>Adds a prefab to the pool and makes its preloadAmount instances (inactive).</summary>
        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            string name = prefabPool.prefab.name;
            if (prefabPools.ContainsKey(name))
            {
                Debug.LogWarning(string.Format("SpawnPool {0}: a PrefabPool for '{1}' already exists", poolName, name));
                return;
            }
            prefabPool.spawnPool = this;
            prefabPools.Add(name, prefabPool);
            prefabs.prefabs.Add(name, prefabPool.prefab);
            for (int i = prefabPool.spawned.Count + prefabPool.despawned.Count; i < prefabPool.preloadAmount; i++)
            {
                Transform inst = prefabPool.SpawnNew();
                inst.gameObject.SetActive(false);
                prefabPool.despawned.Add(inst);
            }
        }

        /// <summary>
        /// Spawns the prefab of that name under the pool, at local zero, active, and sends it "OnSpawned".
        /// A name not pooled yet is first loaded through the AddResourcesItem on the pool's object.
        /// </summary>
        public Transform Spawn(string prefabName)
        {
            return Spawn(prefabName, transform);
        }

        /// <summary>Spawns the prefab of that name under parent, at local zero.</summary>
        public Transform Spawn(string prefabName, Transform parent)
        {
            if (!prefabs.ContainsKey(prefabName))
            {
                AddResourcesItem loader = GetComponent<AddResourcesItem>();
                if (loader != null) loader.AddNewPrefabPool(prefabName);
            }
            // A name that still isn't pooled throws KeyNotFoundException, as PrefabsDict does.
            Transform inst = prefabPools[prefabs[prefabName].name].SpawnInstance();
            inst.parent = parent != null ? parent : transform;
            inst.localPosition = Vector3.zero;
            inst.localRotation = Quaternion.identity;
            inst.gameObject.SetActive(true);
            Broadcast(inst, "OnSpawned");
            return inst;
        }

        /// <summary>Deactivates an instance of this pool and keeps it for reuse; it stays where it is.</summary>
        public void Despawn(Transform instance)
        {
            foreach (PrefabPool prefabPool in prefabPools.Values)
            {
                if (prefabPool.spawned.Remove(instance))
                {
                    prefabPool.despawned.Add(instance);
                    Broadcast(instance, "OnDespawned");
                    instance.gameObject.SetActive(false);
                    return;
                }
                if (prefabPool.despawned.Contains(instance))
                {
                    Debug.LogWarning(string.Format("SpawnPool {0}: {1} has already been despawned", poolName, instance.name));
                    return;
                }
            }
            Debug.LogError(string.Format("SpawnPool {0}: {1} not found in SpawnPool", poolName, instance.name));
        }

        /// <summary>Destroys every instance of the prefab and forgets it, so its resources can be unloaded.</summary>
        public void RemovePrefabPoolAndResources(string prefabName)
        {
            if (!prefabPools.TryGetValue(prefabName, out PrefabPool prefabPool)) return;
            foreach (Transform inst in prefabPool.spawned)
            {
                Destroy(inst.gameObject);
            }
            foreach (Transform inst in prefabPool.despawned)
            {
                Destroy(inst.gameObject);
            }
            prefabPool.spawned.Clear();
            prefabPool.despawned.Clear();
            prefabPools.Remove(prefabName);
            prefabs.prefabs.Remove(prefabName);
            _perPrefabPoolOptions.Remove(prefabPool);
        }

        /// <summary>Calls the message on every script of the active instance and its children, as BroadcastMessage.</summary>
        void Broadcast(Transform inst, string message)
        {
            foreach (MonoBehaviour script in inst.GetComponentsInChildren<MonoBehaviour>())
            {
                MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method == null) continue;
                method.Invoke(script, method.GetParameters().Length == 1 ? new object[] { this } : null);
            }
        }
    }
}
