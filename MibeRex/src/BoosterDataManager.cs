/*
 * Builds the booster lookup from the JSON root array. Each row is parsed, then registered by the
 * hash of its InternalName and by its ID, and appended to the list. Lookups by ID go through the
 * name map, so both paths end in the same dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Boosters keyed by the hash of InternalName, IDs mapped to names, as the other tables do; the
/// list keeps file order.
/// </summary>
public class BoosterDataManager
{
    private Dictionary<int, BoosterData> m_data = new Dictionary<int, BoosterData>();
    // ID to InternalName
    private Dictionary<int, string> m_idToInternalName = new Dictionary<int, string>();
    private List<BoosterData> m_list = new List<BoosterData>();

    public BoosterDataManager(Hashtable jsonHash)
    {
        ArrayList list = jsonHash["root"] as ArrayList;
        foreach (Hashtable t in list)
        {
            BoosterData data = new BoosterData(t);
            // A repeated name hash, a repeated ID or a null InternalName makes a step throw, and
            // the row is logged and skipped. A row whose ID alone repeats is already in m_data, so
            // it stays findable by name but is missing from the list.
            try
            {
                m_data.Add(data.InternalName.GetHashCode(), data);
                m_idToInternalName.Add(data.ID, data.InternalName);
                m_list.Add(data);
            }
            catch (System.Exception e)
            {
                Debug.LogError("BoosterData Error : " + data.InternalName + "\n" + e.ToString());
            }
        }
    }

    public string GetInternalName(int id)
    {
        string value;
        // An unknown ID returns string.Empty rather than null.
        if (m_idToInternalName.TryGetValue(id, out value))
            return value;
        else
            return string.Empty;
    }

    public BoosterData GetBoosterData(int id)
    {
        return GetBoosterData(GetInternalName(id));
    }

    public BoosterData GetBoosterData(string name)
    {
        BoosterData boosterData;
        if (name != null && m_data.TryGetValue(name.GetHashCode(), out boosterData))
        {
            return boosterData;
        }

        // A null or unknown name logs a warning and returns null, so callers must check.
        Debug.LogWarning("BoosterData Missing : " + name);
        return null;
    }

    public List<BoosterData> GetBoosterList()
    {
        // Returns the live list rather than a copy, so a caller that changes it changes the
        // manager's data.
        return m_list;
    }
}
