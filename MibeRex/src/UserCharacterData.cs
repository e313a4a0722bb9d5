/*
 * Stores the player's character cards (copies, level, experience) keyed by the character name's
 * hash code. Each card caches its character config on first access and keeps its "new" badge in
 * PlayerPrefsData. The collection persists in binary and JSON forms, each stamped with a UTC
 * modification time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CharacterCardInfo
{
	public string CharacterName;

	public int Num;

	public int Level;

	public int Exp;

	public CharacterData m_characterData;

	public CharacterCardInfo(string charName, int num, int level, int exp)
	{
		CharacterName = charName;
		Num = num;
		Level = level;
		Exp = exp;
	}

	/// <summary>
	/// Every assignment writes the flag and saves PlayerPrefsData immediately.
	/// </summary>
	public bool IsNew
	{
		get
		{
			return PlayerPrefsData.GetCharacterCardNewInfo(CharacterName);
		}
		set
		{
			PlayerPrefsData.SetCharacterCardNewInfo(CharacterName, value);
			PlayerPrefsData.SaveCharacterCardNewInfo();
		}
	}

	public CharacterData CharacterData
	{
		get
		{
			if (m_characterData == null)
			{
				m_characterData = DataManager.instance.Character.GetCharacterData(CharacterName);
			}
			return m_characterData;
		}
	}

	/// <summary>
	/// Returns 0 at the maximum level; otherwise returns the Card value of the next level's data,
	/// so level 4 reads level 5.
	/// </summary>
	public int GetNextLevelExp()
	{
		if (Level == DataManager.instance.CharacterLevel.MaxLevel)
		{
			return 0;
		}
		LevelData levelData = DataManager.instance.CharacterLevel.GetLevelData(Level + 1);
		return levelData.Card;
	}
}
[Serializable]
public class UserCharacterData : IFileData
{
	protected long m_lastModifiedTime;

	private Dictionary<int, CharacterCardInfo> m_characterInfos = new Dictionary<int, CharacterCardInfo>();

	public Dictionary<int, CharacterCardInfo> characterInfos
	{
		get
		{
			return m_characterInfos;
		}
	}

	public void Clear()
	{
		m_characterInfos.Clear();
	}

	/// <summary>
	/// Merging adds num to the stored copies. Level is replaced only when above 1 and exp only when
	/// above 0; replacement is not a maximum, so a stored level 5 given level 3 becomes 3.
	/// </summary>
	public void AddCharacterInfo(string charName, int num = 1, int level = 1, int exp = 0)
	{
		CharacterCardInfo characterInfo = GetCharacterInfo(charName);
		if (characterInfo != null)
		{
			characterInfo.Num += num;
			if (level > 1)
			{
				characterInfo.Level = level;
			}
			if (exp > 0)
			{
				characterInfo.Exp = exp;
			}
		}
		else
		{
			AddCharacterInfo(new CharacterCardInfo(charName, num, level, exp));
		}
	}

	private void AddCharacterInfo(CharacterCardInfo info)
	{
		m_characterInfos.Add(info.CharacterName.GetHashCode(), info);
	}

	public CharacterCardInfo GetCharacterInfo(string charName)
	{
		if (charName == null)
		{
			charName = string.Empty;
		}
		CharacterCardInfo value;
		if (m_characterInfos.TryGetValue(charName.GetHashCode(), out value))
		{
			return value;
		}
		return null;
	}

	public long LastModifiedTime
	{
		get
		{
			return m_lastModifiedTime;
		}
	}

	/// <summary>
	/// Layout: Int32 count, then name, num, level and exp as Int32 each, then an Int64 modification
	/// time.
	/// </summary>
	public void WriteTo(BinaryWriter writer)
	{
		writer.Write(m_characterInfos.Count);
		foreach (CharacterCardInfo value in m_characterInfos.Values)
		{
			writer.Write(value.CharacterName);
			writer.Write(value.Num);
			writer.Write(value.Level);
			writer.Write(value.Exp);
		}
		m_lastModifiedTime = DateTime.UtcNow.Ticks;
		writer.Write(m_lastModifiedTime);
	}

	/// <summary>
	/// Cards merge through AddCharacterInfo, so loading onto existing cards adds their Num values
	/// together.
	/// </summary>
	public void ReadFrom(BinaryReader reader)
	{
		int cardCount = reader.ReadInt32();
		for (int i = 0; i < cardCount; i++)
		{
			string charName = reader.ReadString();
			int num = reader.ReadInt32();
			int level = reader.ReadInt32();
			int exp = reader.ReadInt32();
			AddCharacterInfo(charName, num, level, exp);
		}
		if (reader.BaseStream.Position < reader.BaseStream.Length)
		{
			m_lastModifiedTime = reader.ReadInt64();
		}
	}

	public string WriteToJson()
	{
		Hashtable hashtable = new Hashtable();
		foreach (CharacterCardInfo value in m_characterInfos.Values)
		{
			Hashtable cardTable = new Hashtable();
			cardTable.Add("character_name", value.CharacterName);
			cardTable.Add("num", value.Num);
			cardTable.Add("level", value.Level);
			cardTable.Add("exp", value.Exp);
			hashtable.Add(value.CharacterName, cardTable);
		}
		m_lastModifiedTime = DateTime.UtcNow.Ticks;
		hashtable.Add("last_modified_time", m_lastModifiedTime);
		return MiniJSON.JsonEncode(hashtable);
	}

	/// <summary>
	/// Only nested tables are cards; the numeric last_modified_time entry is skipped by the type
	/// check.
	/// </summary>
	public void ReadFrom(Hashtable hashtable)
	{
		foreach (DictionaryEntry item in hashtable)
		{
			if (item.Value.GetType() != typeof(Hashtable))
			{
				continue;
			}
			Hashtable cardTable = item.Value as Hashtable;
			AddCharacterInfo(Convert.ToString(cardTable["character_name"]), Convert.ToInt32(cardTable["num"]), Convert.ToInt32(cardTable["level"]), Convert.ToInt32(cardTable["exp"]));
		}
		m_lastModifiedTime = Convert.ToInt64(hashtable["last_modified_time"]);
	}
}
