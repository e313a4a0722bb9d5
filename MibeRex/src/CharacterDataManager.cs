/*
 * Builds the character tables from the parsed JSON's "root" array and answers lookups by ID or by
 * name. A lookup by ID goes through the ID-to-name map and then the hash-keyed map, so a card is
 * found by ID only when both maps hold it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Character cards keyed by the hash of InternalName, IDs mapped to names, as the other tables
/// do; the list keeps file order. An unknown ID (0: no card equipped) gives null.
/// </summary>
public class CharacterDataManager
{
    private Dictionary<int, CharacterData> m_data = new Dictionary<int, CharacterData>();
    // ID to InternalName
    private Dictionary<int, string> m_idToInternalName = new Dictionary<int, string>();
    private List<CharacterData> m_list = new List<CharacterData>();

    public CharacterDataManager(Hashtable jsonHash)
    {
        ArrayList list = jsonHash["root"] as ArrayList;
        foreach (Hashtable t in list)
        {
            CharacterData data = new CharacterData(t);
            try
            {
                // A duplicate name hash throws here and skips the card, but a duplicate ID throws
                // after this line, leaving the card findable by name only.
                m_data.Add(data.InternalName.GetHashCode(), data);
                m_idToInternalName.Add(data.ID, data.InternalName);
                m_list.Add(data);
            }
            catch (System.Exception e)
            {
                Debug.LogError("CharacterData Error : " + data.InternalName + "\n" + e.ToString());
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

    public CharacterData GetCharacterData(int id)
    {
        return GetCharacterData(GetInternalName(id));
    }

    public CharacterData GetCharacterData(string name)
    {
        CharacterData characterData;
        // Only hash codes are compared, so another name with the same hash would return this card.
        if (name != null && m_data.TryGetValue(name.GetHashCode(), out characterData))
        {
            return characterData;
        }

        Debug.LogWarning("CharacterData Missing : " + name);
        return null;
    }

    public List<CharacterData> GetCharacterDataList()
    {
        // The live list is returned, so a caller's changes reach every later caller.
        return m_list;
    }
}
