/*
 * Indexes every star box in the root array of a parsed JSON table by the hash of its internal
 * name. A second map leads from numeric ID to internal name. Lookups by ID pass through the name
 * map first and then the hash map.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class StarBoxDataManager
{
	/// <summary>
	/// Keys are InternalName.GetHashCode(), so two different names with equal hashes are treated as
	/// a duplicate.
	/// </summary>
	private Dictionary<int, StarBoxData> m_data   = new Dictionary<int, StarBoxData>();
    private Dictionary<int, string>     m_idToInternalName = new Dictionary<int, string>();

    public StarBoxDataManager(Hashtable jsonHash)
	{
		ArrayList root = jsonHash["root"] as ArrayList;

		foreach(Hashtable hash in root)
		{
            StarBoxData boxData = new StarBoxData(hash);
        
            // If the name hash already exists, neither map receives the box. If only the ID
            // repeats, the box can still be found by name but not by that ID.
            try
			{
                m_data.Add(boxData.InternalName.GetHashCode(), boxData);
                m_idToInternalName.Add(boxData.ID, boxData.InternalName);
			}
			catch (Exception e)
			{
				Debug.LogError("StarBox Error : " + boxData.InternalName + "\n" + e.ToString());
			}
		}
	}

    public string GetInternalName(int id)
    {
        string result;

        if (m_idToInternalName.TryGetValue(id, out result))
        {
            return result;
        }
        
        return string.Empty;
    }

	public StarBoxData GetStarBoxData(int id)
	{
        // An unknown ID gives the empty string, and looking that up logs a warning and returns
        // null.
        return GetStarBoxData(GetInternalName(id));
	}

    public StarBoxData GetStarBoxData(string name)
	{
		StarBoxData result;

        if (m_data.TryGetValue(name.GetHashCode(), out result))
		{
			return result;
		}

		Debug.LogWarning("StarBoxData Missing : " + name);

		return null;
	}


	/// <summary>
	/// Returns the first box whose ThemeName matches, in dictionary enumeration order, or null if
	/// none match.
	/// </summary>
	public StarBoxData GetStarBoxDataInTheme(string themeName)
	{
        foreach (KeyValuePair<int, StarBoxData> pair in m_data)
        {
            if (pair.Value.ThemeName == themeName)
            {
                return pair.Value;
            }
        }

        return null;
    }
}
