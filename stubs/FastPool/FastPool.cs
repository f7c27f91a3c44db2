// Stand-in for FastPool (object pooling plug-in): FastPool, one pool of clones of a source prefab.
using System.Collections.Generic;
using UnityEngine;

public class FastPool
{
    readonly Stack<GameObject> cache = new Stack<GameObject>();
    readonly HashSet<GameObject> cached = new HashSet<GameObject>();
    readonly Transform despawnParent;

    internal FastPool(int id, GameObject sourcePrefab, Transform despawnParent)
    {
        ID = id;
        SourcePrefab = sourcePrefab;
        Name = sourcePrefab.name;
        this.despawnParent = despawnParent;
    }

    public int ID { get; private set; }
    public string Name { get; private set; }
    public GameObject SourcePrefab { get; private set; }

    /// <summary>Objects waiting in the pool for reuse.</summary>
    public int Cached
    {
        get { return cache.Count; }
    }

    public GameObject FastInstantiate(Transform parent = null)
    {
        return Spawn(parent, false, Vector3.zero, Quaternion.identity);
    }

    public GameObject FastInstantiate(Vector3 position, Quaternion rotation, Transform parent = null)
    {
        return Spawn(parent, true, position, rotation);
    }

    GameObject Spawn(Transform parent, bool place, Vector3 position, Quaternion rotation)
    {
        GameObject go = null;
        while (go == null && cache.Count > 0)
        {
            go = cache.Pop();
            cached.Remove(go);
        }
        if (go == null)
        {
            go = Object.Instantiate(SourcePrefab, parent, false);
        }
        else
        {
            go.transform.SetParent(parent, false);
        }
        if (place)
        {
            go.transform.position = position;
            go.transform.rotation = rotation;
        }
        go.SetActive(true);
        return go;
    }

    public void FastDestroy(GameObject go)
    {
        if (go == null || cached.Contains(go))
        {
            return;
        }
        go.SetActive(false);
        go.transform.SetParent(despawnParent != null ? despawnParent : null, false);
        cache.Push(go);
        cached.Add(go);
    }
}
