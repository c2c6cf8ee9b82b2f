// Stand-in for M8's pool (M8.PoolController): named groups of templates whose instances are spawned, released and reused.
using System.Collections.Generic;
using UnityEngine;

namespace M8
{
    /// <summary>
    /// One pool per group name, on its own persistent GameObject; released instances wait inactive under it.
    /// Types are keyed by their template's name.
    /// </summary>
    public class PoolController : MonoBehaviour
    {
        private class PoolType
        {
            public Transform template;
            public int maxCapacity;
            public readonly Stack<Transform> available = new Stack<Transform>();
        }

        private static readonly Dictionary<string, PoolController> pools = new Dictionary<string, PoolController>();
        private static readonly Dictionary<Transform, (PoolController pool, string type)> owners = new Dictionary<Transform, (PoolController, string)>();

        private readonly Dictionary<string, PoolType> types = new Dictionary<string, PoolType>();

        public string group { get; private set; }

        public static PoolController CreatePool(string group)
        {
            PoolController pool = GetPool(group);
            if (pool != null)
                return pool;
            GameObject go = new GameObject("Pool_" + group);
            DontDestroyOnLoad(go);
            pool = go.AddComponent<PoolController>();
            pool.group = group;
            pools[group] = pool;
            return pool;
        }

        public static PoolController GetPool(string group)
        {
            PoolController pool;
            return pools.TryGetValue(group, out pool) && pool != null ? pool : null;
        }

        /// <summary>Instance of the named type taken from the pool (or newly made), activated under parent.</summary>
        public static Transform Spawn(string group, string type, string name, Transform parent)
        {
            PoolController pool = GetPool(group);
            if (pool == null)
            {
                Debug.LogError("PoolController: no pool " + group);
                return null;
            }
            return pool.Spawn(type, name, parent);
        }

        /// <summary>Returns a spawned instance to its pool; an object no pool made is destroyed.</summary>
        public static void ReleaseAuto(Transform entity)
        {
            if (entity == null)
                return;
            (PoolController pool, string type) owner;
            if (owners.TryGetValue(entity, out owner) && owner.pool != null)
                owner.pool.Release(entity, owner.type);
            else
                Destroy(entity.gameObject);
        }

        public void AddType(Transform template, int startCapacity, int maxCapacity)
        {
            if (template == null || types.ContainsKey(template.name))
                return;
            types[template.name] = new PoolType { template = template, maxCapacity = maxCapacity };
            Expand(template.name, startCapacity);
        }

        public int AvailableCount(string type)
        {
            PoolType poolType;
            return types.TryGetValue(type, out poolType) ? poolType.available.Count : 0;
        }

        /// <summary>Adds that many inactive instances; the maximum capacity is advisory, as growth past it is allowed.</summary>
        public void Expand(string type, int amount)
        {
            PoolType poolType;
            if (!types.TryGetValue(type, out poolType))
                return;
            for (int i = 0; i < amount; i++)
                poolType.available.Push(Create(poolType));
        }

        public Transform Spawn(string type, string name, Transform parent)
        {
            PoolType poolType;
            if (!types.TryGetValue(type, out poolType))
            {
                Debug.LogError("PoolController: no type " + type + " in pool " + group);
                return null;
            }
            Transform entity = null;
            while (entity == null && poolType.available.Count > 0)
                entity = poolType.available.Pop();
            if (entity == null)
                entity = Create(poolType);

            entity.name = string.IsNullOrEmpty(name) ? poolType.template.name : name;
            entity.SetParent(parent, false);
            entity.gameObject.SetActive(true);
            return entity;
        }

        private void Release(Transform entity, string type)
        {
            PoolType poolType = types[type];
            if (poolType.available.Contains(entity))
                return;
            entity.gameObject.SetActive(false);
            entity.SetParent(transform, false);
            poolType.available.Push(entity);
        }

        private Transform Create(PoolType poolType)
        {
            Transform entity = Instantiate(poolType.template);
            entity.name = poolType.template.name;
            entity.gameObject.SetActive(false);
            entity.SetParent(transform, false);
            owners[entity] = (this, poolType.template.name);
            return entity;
        }
    }
}
