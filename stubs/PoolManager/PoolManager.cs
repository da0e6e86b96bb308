// Replacement for the PoolManager object-pooling library (PathologicalGames): named pools of
// inactive instances that are reused on Spawn and parked on Despawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        private readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string poolName]
        {
            get
            {
                if (poolName == null || !pools.TryGetValue(poolName, out SpawnPool pool) || pool == null)
                {
                    throw new KeyNotFoundException("A SpawnPool named '" + poolName + "' is not registered");
                }
                return pool;
            }
        }

        internal void Add(SpawnPool pool) => pools[pool.poolName] = pool;
    }

    /// <summary>
    /// Only the prefab and preload count exist here; the library's limit and culling options have
    /// no counterpart, so instances are never capped or destroyed.
    /// </summary>
    [Serializable]
    public class PrefabPool
    {
        public Transform prefab;
        public int preloadAmount = 1;

        internal readonly List<Transform> spawned = new List<Transform>();
        internal readonly List<Transform> despawned = new List<Transform>();

        public PrefabPool()
        {
        }

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";

        /// <summary>The prefab pools set in the scene.</summary>
        public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();

        public Dictionary<string, PrefabPool> prefabPools { get; } = new Dictionary<string, PrefabPool>();

        private void Awake()
        {
            if (string.IsNullOrEmpty(poolName))
            {
                poolName = gameObject.name;
            }
            PoolManager.Pools.Add(this);
            _perPrefabPoolOptions.ForEach(CreatePrefabPool);
        }

        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            if (prefabPools.ContainsKey(prefabPool.prefab.name))
            {
                Debug.LogWarning("SpawnPool " + poolName + ": a prefab pool for " + prefabPool.prefab.name + " exists already");
                return;
            }
            prefabPools[prefabPool.prefab.name] = prefabPool;
            for (int i = 0; i < prefabPool.preloadAmount; i++)
            {
                Transform t = Make(prefabPool);
                t.gameObject.SetActive(false);
                prefabPool.despawned.Add(t);
            }
        }

        private Transform Make(PrefabPool pool)
        {
            Transform t = Instantiate(pool.prefab, transform);
            t.name = pool.prefab.name;
            return t;
        }

        private PrefabPool PoolOf(Transform prefab)
        {
            if (!prefabPools.TryGetValue(prefab.name, out PrefabPool pool))
            {
                pool = new PrefabPool(prefab) { preloadAmount = 0 };
                CreatePrefabPool(pool);
            }
            return pool;
        }

        public Transform Spawn(GameObject prefab) => Spawn(prefab.transform);

        /// <summary>Reuses a despawned instance or instantiates one, and activates it.</summary>
        public Transform Spawn(Transform prefab)
        {
            PrefabPool pool = PoolOf(prefab);
            pool.despawned.RemoveAll(t => t == null);
            Transform instance;
            if (pool.despawned.Count > 0)
            {
                instance = pool.despawned[0];
                pool.despawned.RemoveAt(0);
            }
            else
            {
                instance = Make(pool);
            }
            pool.spawned.Add(instance);
            // Only activation happens: no OnSpawned message reaches the instance, unlike
            // PoolManager, which sends one on each spawn.
            instance.gameObject.SetActive(true);
            return instance;
        }

        public void Despawn(Transform instance) => Despawn(instance, transform);

        public void Despawn(Transform instance, Transform parent)
        {
            foreach (PrefabPool pool in prefabPools.Values)
            {
                if (pool.spawned.Remove(instance))
                {
                    // Likewise no OnDespawned message is sent here.
                    instance.gameObject.SetActive(false);
                    instance.SetParent(parent);
                    pool.despawned.Add(instance);
                    return;
                }
            }
            Debug.LogWarning("SpawnPool " + poolName + ": " + instance.name + " was not spawned by this pool");
        }

        public void DespawnAll()
        {
            foreach (PrefabPool pool in prefabPools.Values)
            {
                foreach (Transform t in pool.spawned.ToArray())
                {
                    Despawn(t);
                }
            }
        }
    }
}
