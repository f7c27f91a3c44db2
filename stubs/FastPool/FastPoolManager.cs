// Stand-in for FastPool (object pooling plug-in): FastPoolManager, the scene component that owns the pools.
using System.Collections.Generic;
using UnityEngine;

public class FastPoolManager : MonoBehaviour
{
    static FastPoolManager instance;

    static FastPoolManager()
    {
        StandIn.ResetHook += () => instance = null;
    }

    readonly Dictionary<int, FastPool> pools = new Dictionary<int, FastPool>();

    /// <summary>
    /// The first manager that woke up. If none exists, one is made on a new GameObject
    /// "FastPoolManager" that survives scene loads.
    /// </summary>
    public static FastPoolManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<FastPoolManager>();
            }
            if (instance == null)
            {
                var go = new GameObject("FastPoolManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<FastPoolManager>();
            }
            return instance;
        }
    }

    /// <summary>Pools by id (the source prefab's instance id unless given), in creation order.</summary>
    public Dictionary<int, FastPool> Pools
    {
        get { return pools; }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    /// <summary>Registers a pool for the prefab on the current manager, or returns the existing one.</summary>
    public static FastPool CreatePool(GameObject prefab)
    {
        return CreatePool(prefab.GetInstanceID(), prefab);
    }

    public static FastPool CreatePool(int id, GameObject prefab)
    {
        var manager = Instance;
        FastPool pool;
        if (!manager.pools.TryGetValue(id, out pool))
        {
            pool = new FastPool(id, prefab, manager.transform);
            manager.pools.Add(id, pool);
        }
        return pool;
    }

    public static FastPool GetPool(GameObject prefab, bool createIfNotExists = true)
    {
        return prefab == null ? null : GetPool(prefab.GetInstanceID(), prefab, createIfNotExists);
    }

    public static FastPool GetPool(Component prefab, bool createIfNotExists = true)
    {
        return prefab == null ? null : GetPool(prefab.gameObject, createIfNotExists);
    }

    public static FastPool GetPool(int id, GameObject prefab, bool createIfNotExists = true)
    {
        FastPool pool;
        if (Instance.pools.TryGetValue(id, out pool))
        {
            return pool;
        }
        if (createIfNotExists && prefab != null)
        {
            return CreatePool(id, prefab);
        }
        Debug.LogError("FastPoolManager: no pool with id " + id);
        return null;
    }
}
