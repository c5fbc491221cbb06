using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps objects for reuse: listInUse holds the ones handed out, the cache the ones given back.
/// </summary>
public class PoolGameObject
{
    public List<GameObject> listInUse = new List<GameObject>();
    List<GameObject> listCache = new List<GameObject>();

    /// <summary>
    /// Hands back a cached object, active again and now in use, or null when the cache is empty.
    /// </summary>
    public GameObject getInCache()
    {
        if (listCache.Count == 0)
        {
            return null;
        }
        GameObject obj = listCache[0];
        listCache.RemoveAt(0);
        obj.SetActive(true);
        listInUse.Add(obj);
        return obj;
    }

    public void cacheNew(GameObject obj)
    {
        listInUse.Add(obj);
    }

    public void backToCache(GameObject obj)
    {
        listInUse.Remove(obj);
        listCache.Add(obj);
    }

    public void deleteAllCurrent()
    {
        foreach (GameObject obj in listInUse)
        {
            obj.SetActive(false);
        }
        listCache.AddRange(listInUse);
        listInUse.Clear();
    }
}
