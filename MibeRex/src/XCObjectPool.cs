using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pools prefab instances by name. Prefabs load from resourcePath + subPath + name; a failed load
/// gives null. An object handed out carries the requested name and gets OnActive; Destroy sends
/// OnDeactive, deactivates it and keeps it for the next request of that name.
/// </summary>
public class XCObjectPool : XCSingleton<XCObjectPool>
{
    public static string resourcePath = string.Empty;

    private Dictionary<string, GameObject> m_prefabs = new Dictionary<string, GameObject>();
    private Dictionary<string, Stack<GameObject>> m_pools = new Dictionary<string, Stack<GameObject>>();
    private HashSet<GameObject> m_pooled = new HashSet<GameObject>();

    public GameObject GetPrefab(string subPath, string name)
    {
        string path = resourcePath + subPath + name;
        GameObject prefab;
        if (!m_prefabs.TryGetValue(path, out prefab))
        {
            prefab = Resources.Load<GameObject>(path);
            m_prefabs[path] = prefab;
        }
        return prefab;
    }

    public GameObject CreateObject(string name, string subPath = "")
    {
        GameObject go = Take(name, GetPrefab(subPath, name), null);
        if (go != null)
            Activate(go);
        return go;
    }

    public GameObject CreateNGUIObject(string name, GameObject parent, string subPath = "")
    {
        return CreateNGUIObject(name, GetPrefab(subPath, name), parent);
    }

    public GameObject CreateNGUIObject(GameObject prefab, GameObject parent)
    {
        if (prefab == null)
            return null;
        return CreateNGUIObject(prefab.name, prefab, parent);
    }

    private GameObject CreateNGUIObject(string name, GameObject prefab, GameObject parent)
    {
        GameObject go = Take(name, prefab, parent != null ? parent.transform : null);
        if (go == null)
            return null;
        // Placed as NGUITools.AddChild places a child: at the parent's origin, on its layer.
        Transform t = go.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        if (parent != null)
            go.layer = parent.layer;
        Activate(go);
        return go;
    }

    public void Destroy(GameObject go)
    {
        if (go == null || m_pooled.Contains(go))
            return;
        go.BroadcastMessage("OnDeactive", null, SendMessageOptions.DontRequireReceiver);
        go.SetActive(false);
        go.transform.SetParent(transform, false);
        Stack<GameObject> pool;
        if (!m_pools.TryGetValue(go.name, out pool))
        {
            pool = new Stack<GameObject>();
            m_pools.Add(go.name, pool);
        }
        pool.Push(go);
        m_pooled.Add(go);
    }

    /// <summary>
    /// A pooled object of that name, or a new instance of the prefab; null when neither exists.
    /// </summary>
    private GameObject Take(string name, GameObject prefab, Transform parent)
    {
        Stack<GameObject> pool;
        if (m_pools.TryGetValue(name, out pool))
        {
            while (pool.Count > 0)
            {
                GameObject pooled = pool.Pop();
                m_pooled.Remove(pooled);
                if (pooled != null)
                {
                    pooled.transform.SetParent(parent, false);
                    return pooled;
                }
            }
        }
        if (prefab == null)
            return null;
        GameObject go = (GameObject)Instantiate(prefab, parent);
        go.name = name;
        return go;
    }

    private void Activate(GameObject go)
    {
        go.SetActive(true);
        go.BroadcastMessage("OnActive", null, SendMessageOptions.DontRequireReceiver);
    }
}
