/*
 * Loads port rows from a "root" array into a map keyed by the hash of InternalName and an
 * ID-to-name map. A port is found by ID through the name map, or directly by name. The full set of
 * ports is exposed as the live value collection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class PortDataManager
{
    private Dictionary<int, PortData> m_data = new Dictionary<int, PortData>();
    // ID to InternalName
    private Dictionary<int, string> m_idToInternalName = new Dictionary<int, string>();

    public PortDataManager(Hashtable jsonHash)
    {
        ArrayList list = jsonHash["root"] as ArrayList;
        foreach (Hashtable t in list)
        {
            PortData data = new PortData(t);
            try
            {
                // A null InternalName or a duplicate key or ID throws; the error is logged and
                // that row is skipped.
                m_data.Add(data.InternalName.GetHashCode(), data);
                m_idToInternalName.Add(data.ID, data.InternalName);
            }
            catch (System.Exception e)
            {
                Debug.LogError("Port Error : " + data.InternalName + "\n" + e.ToString());
            }
        }
    }

    public string GetInternalName(int id)
    {
        string value;
        if (m_idToInternalName.TryGetValue(id, out value))
            return value;
        else
            return string.Empty;
    }

    /// <summary>
    /// An unknown ID becomes string.Empty, which is then looked up like any other name.
    /// </summary>
    public PortData GetPortData(int id)
    {
        return GetPortData(GetInternalName(id));
    }

    /// <summary>
    /// A null name throws on GetHashCode. A name that is not found logs a warning and returns null.
    /// </summary>
    public PortData GetPortData(string name)
    {
        PortData portData;
        if (m_data.TryGetValue(name.GetHashCode(), out portData))
        {
            return portData;
        }

        Debug.LogWarning("PortData Missing : " + name);
        return null;
    }

    /// <summary>
    /// The collection is a live view of m_data. Its order follows the dictionary's enumeration,
    /// which is not guaranteed to be sorted by ID.
    /// </summary>
    public Dictionary<int, PortData>.ValueCollection GetPortList()
    {
        return m_data.Values;
    }
}
