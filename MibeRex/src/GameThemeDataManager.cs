using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Loads theme rows from a "root" array into a map keyed by the hash of InternalName, plus an
/// ID-to-name map. Themes are found by name or read as the whole map. Each theme splits its
/// comma-separated stage list and keeps its bonus stage and previous and next theme names as
/// unresolved strings.
/// </summary>
public class GameThemeDataManager
{
    private Dictionary<int, GameThemeData> m_data = new Dictionary<int, GameThemeData>();
    // ID to InternalName
    private Dictionary<int, string> m_idToInternalName = new Dictionary<int, string>();

    public GameThemeDataManager(Hashtable jsonHash)
    {
        ArrayList list = jsonHash["root"] as ArrayList;
        foreach (Hashtable t in list)
        {
            GameThemeData data = new GameThemeData(t);
            try
            {
                // A null InternalName or a duplicate key or ID throws; the error is logged and
                // that row is skipped.
                m_data.Add(data.InternalName.GetHashCode(), data);
                m_idToInternalName.Add(data.ID, data.InternalName);
            }
            catch (System.Exception e)
            {
                Debug.LogError("GameThemeData Error : " + data.InternalName + "\n" + e.ToString());
            }
        }
    }


    /// <summary>
    /// Returns the manager's own dictionary, keyed by name hash rather than by ID, so changes a
    /// caller makes affect later lookups.
    /// </summary>
    public Dictionary<int, GameThemeData> GetAllDatas()
    {
        return m_data;
    }

    public GameThemeData GetThemeData(string themeName)
    {
        GameThemeData themeData;
        if (m_data.TryGetValue(themeName.GetHashCode(), out themeData))
        {
            return themeData;
        }
        
        Debug.LogWarning("GameThemeData Missing : " + themeName);
        return null;
    }
}

public class GameThemeData
{
    private int m_id;
    private string m_internalName;

    private string m_themeName;
    private string m_themeDescription;
    private string[] m_stageDatas;
    private string m_bonusStage;
    private string m_iconName;

    public GameThemeData(Hashtable table)
    {
        m_id = ParseUtil.ConvertInt(table["ID"]);
        // This table's keys contain spaces and, for display text, a leading "#", unlike the keys
        // of the other tables.
        m_internalName = table["Internal Name"] as string;
        m_themeName = table["#Theme Name"] as string;
        m_themeDescription = table["#Theme Description"] as string;
        // Split does no trimming, so "a, b" gives "a" and " b". A missing "Stage Data" entry makes
        // the cast null, and Split then throws.
        m_stageDatas = (table["Stage Data"] as string).Split(',');
        m_bonusStage = table["Bonus Stage"] as string;
        m_iconName = table["IconName"] as string;

        // Kept as raw names; nothing here checks that the named themes exist.
        PrevThemeName = table["Prev Theme"] as string;
        NextThemeName = table["Next Theme"] as string;
    }

    public int ID { get { return m_id; } }
    public string InternalName { get { return m_internalName; } }
    public string ThemeName { get { return m_themeName; } }
    public string ThemeDescription { get { return m_themeDescription; } }
    public string[] StageDatas { get { return m_stageDatas; } }
    public string BonusStage { get { return m_bonusStage; } }
    public string IconName { get { return m_iconName; } }

    public string PrevThemeName
    {
        get;
        private set;
    }

    public string NextThemeName
    {
        get;
        private set;
    }
}
