/*
 * Builds a list of per-level Gold and Card values from the "root" array of a JSON table, in file
 * order. Levels are read back by 1-based position, and the list's length serves as the maximum
 * level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterLevelData
{
    private List<LevelData> m_levelList = new List<LevelData>();

    public CharacterLevelData(Hashtable jsonHash)
    {
        ArrayList list = jsonHash["root"] as ArrayList;
        foreach (Hashtable e in list)
        {
            LevelData data = new LevelData(e);
            m_levelList.Add(data);
        }
    }

    /// <summary>
    /// Indexes by position, not by the row's Level field, so level 1 reads element 0. The rows must
    /// be stored in level order. A level of 0, or one above MaxLevel, is out of range for the list.
    /// </summary>
    public LevelData GetLevelData(int level)
    {
        return m_levelList[level - 1];
    }

    public int MaxLevel
    {
        get
        {
            return m_levelList.Count;
        }
    }
}

public class LevelData
{
    public LevelData(Hashtable levelData)
    {
        Level = ParseUtil.ConvertInt(levelData["Level"]);
        Gold = ParseUtil.ConvertInt(levelData["Gold"]);
        Card = ParseUtil.ConvertInt(levelData["Card"]);
    }

    public int Level { get; private set; }
    public int Gold { get; private set; }
    public int Card { get; private set; }
}
