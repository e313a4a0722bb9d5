using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A plain list of spare objects. Get takes one out: the given index, or the last for a negative
/// index.
/// </summary>
public class ObjectPool
{
    private List<GameObject> m_objects = new List<GameObject>();

    public bool isEmpty { get { return m_objects.Count == 0; } }

    public GameObject Get(int index)
    {
        if (index < 0 || index >= m_objects.Count)
            index = m_objects.Count - 1;
        GameObject go = m_objects[index];
        m_objects.RemoveAt(index);
        return go;
    }
}
