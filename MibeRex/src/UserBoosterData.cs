/*
 * Tracks per-player booster counts and refill timestamps, keyed by the booster name's hash code.
 * For time-priced boosters, a free use becomes available once PriceParam seconds have passed since
 * LastUpdateTime. UseBooster restarts that timer only when a booster is used from its configured
 * maximum. Counts persist in binary and JSON forms, each stamped with a UTC modification time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[Serializable]
public class BoosterInfo
{
	public string BoosterName;

	public int Count;

	public long LastUpdateTime;

	private BoosterData m_boosterData;

	public BoosterInfo(string boosterName, int count, long lastTime)
	{
		BoosterName = boosterName;
		Count = count;
		LastUpdateTime = lastTime;
	}

	public BoosterData BoosterData
	{
		get
		{
			if (m_boosterData == null)
			{
				m_boosterData = DataManager.instance.Booster.GetBoosterData(BoosterName);
			}
			return m_boosterData;
		}
	}

	public long RemainBoosterTime
	{
		get
		{
			if (BoosterData.PriceType != global::BoosterData.PRICE_TYPE.BPT_TIME)
			{
				return 0L;
			}
			// Example: LastUpdateTime t and PriceParam 3600 give a free booster at t plus one
			// hour; a negative result means that point has passed.
			return new DateTime(LastUpdateTime).AddSeconds((double)BoosterData.PriceParam).Ticks - XCSingleton<TimeManager>.instance.CurTime.Ticks;
		}
	}

	public bool FreeBoosterAvailable
	{
		get
		{
			if (BoosterData.PriceType != global::BoosterData.PRICE_TYPE.BPT_TIME)
			{
				return false;
			}
			return RemainBoosterTime <= 0;
		}
	}
}
public class UserBoosterData : IFileData
{
	protected long m_lastModifiedTime;

	private Dictionary<int, BoosterInfo> m_boosterInfos = new Dictionary<int, BoosterInfo>();

	public Dictionary<int, BoosterInfo> boosterInfos
	{
		get
		{
			return m_boosterInfos;
		}
	}

	/// <summary>
	/// Counts drop to zero, but entries and their timestamps stay.
	/// </summary>
	public void Clear()
	{
		foreach (BoosterInfo value in m_boosterInfos.Values)
		{
			value.Count = 0;
		}
	}

	/// <summary>
	/// A time of 0 means "now" on the game clock.
	/// </summary>
	private long GetTime(long time)
	{
		return (time != 0) ? time : XCSingleton<TimeManager>.instance.CurTime.Ticks;
	}

	/// <summary>
	/// An existing entry adds count, so a negative count subtracts. Its timestamp is replaced only
	/// when updateTime is set, and then with addTime as given, even 0.
	/// </summary>
	public void AddBooster(string boosterName, int count, long addTime = 0L, bool updateTime = false)
	{
		BoosterInfo boosterInfo = GetBoosterInfo(boosterName);
		if (boosterInfo != null)
		{
			boosterInfo.Count += count;
			if (updateTime)
			{
				boosterInfo.LastUpdateTime = addTime;
			}
		}
		else
		{
			AddBoosterInfo(new BoosterInfo(boosterName, count, GetTime(addTime)));
		}
	}

	/// <summary>
	/// The refill timer starts only when the count is at the configured Max before this use. With
	/// Max 3, using at count 3 stamps the time and leaves 2; using at count 2 leaves the timer
	/// alone.
	/// </summary>
	public void UseBooster(string boosterName, long usedTime = 0L)
	{
		BoosterInfo boosterInfo = GetBoosterInfo(boosterName);
		if (boosterInfo != null)
		{
			BoosterData boosterData = DataManager.instance.Booster.GetBoosterData(boosterName);
			if (boosterInfo.Count == boosterData.Max)
			{
				boosterInfo.LastUpdateTime = GetTime(usedTime);
			}
			boosterInfo.Count--;
			return;
		}
		AddBoosterInfo(new BoosterInfo(boosterName, -1, GetTime(0L)));
	}

	private void AddBoosterInfo(BoosterInfo info)
	{
		m_boosterInfos.Add(info.BoosterName.GetHashCode(), info);
	}

	/// <summary>
	/// Unknown names get a zero-count entry stamped with the current time, so this never returns
	/// null. A null name throws on GetHashCode.
	/// </summary>
	public BoosterInfo GetBoosterInfo(string boosterName)
	{
		BoosterInfo value;
		if (m_boosterInfos.TryGetValue(boosterName.GetHashCode(), out value))
		{
			return value;
		}
		value = new BoosterInfo(boosterName, 0, GetTime(0L));
		m_boosterInfos.Add(boosterName.GetHashCode(), value);
		return value;
	}

	/// <summary>
	/// Adds a zero-count entry for each untracked time-priced booster whose open conditions are
	/// met.
	/// </summary>
	public void CheckNewOpenBooster()
	{
		List<BoosterData> boosterList = DataManager.instance.Booster.GetBoosterList();
		foreach (BoosterData item in boosterList)
		{
			if (!m_boosterInfos.ContainsKey(item.InternalName.GetHashCode()) && item.PriceType == BoosterData.PRICE_TYPE.BPT_TIME && IsBoosterOpen(item))
			{
				AddBooster(item.InternalName, 0, 0L, false);
			}
		}
	}

	public bool IsBoosterOpen(BoosterData booster)
	{
		if (booster == null)
		{
			return false;
		}
		bool result = true;
		BoosterData.OpenCondition[] openConditions = booster.OpenConditions;
		foreach (BoosterData.OpenCondition openCondition in openConditions)
		{
			// Only STAGE_COMPLETE conditions are checked; every such condition must have its stage
			// cleared, other types are ignored.
			if (openCondition.Type != BoosterData.OpenCondition.Type_e.STAGE_COMPLETE)
			{
				continue;
			}
			if (XCSingleton<UserDataManager>.instance.StageClearData.GetStageClearInfo(openCondition.Param) == null)
			{
				result = false;
			}
		}
		return result;
	}

	public long LastModifiedTime
	{
		get
		{
			return m_lastModifiedTime;
		}
	}

	/// <summary>
	/// Layout: Int32 count, then name, Int32 count and Int64 timestamp per booster, then an Int64
	/// modification time.
	/// </summary>
	public void WriteTo(BinaryWriter writer)
	{
		writer.Write(m_boosterInfos.Count);
		foreach (BoosterInfo value in m_boosterInfos.Values)
		{
			writer.Write(value.BoosterName);
			writer.Write(value.Count);
			writer.Write(value.LastUpdateTime);
		}
		m_lastModifiedTime = DateTime.UtcNow.Ticks;
		writer.Write(m_lastModifiedTime);
	}

	/// <summary>
	/// Entries go straight into the dictionary, so a name already present makes Dictionary.Add
	/// throw; load into an empty object.
	/// </summary>
	public void ReadFrom(BinaryReader reader)
	{
		int boosterCount = reader.ReadInt32();
		for (int i = 0; i < boosterCount; i++)
		{
			string boosterName = reader.ReadString();
			int count = reader.ReadInt32();
			long lastTime = reader.ReadInt64();
			AddBoosterInfo(new BoosterInfo(boosterName, count, lastTime));
		}
		if (reader.BaseStream.Position < reader.BaseStream.Length)
		{
			m_lastModifiedTime = reader.ReadInt64();
		}
	}

	public string WriteToJson()
	{
		Hashtable hashtable = new Hashtable();
		foreach (BoosterInfo value in m_boosterInfos.Values)
		{
			Hashtable boosterTable = new Hashtable();
			boosterTable.Add("booster_name", value.BoosterName);
			boosterTable.Add("count", value.Count);
			boosterTable.Add("last_update_time", value.LastUpdateTime);
			hashtable.Add(value.BoosterName, boosterTable);
		}
		m_lastModifiedTime = DateTime.UtcNow.Ticks;
		hashtable.Add("last_modified_time", m_lastModifiedTime);
		return MiniJSON.JsonEncode(hashtable);
	}

	/// <summary>
	/// Booster entries are the nested tables. The top-level last_modified_time is a plain number,
	/// so the type check skips it.
	/// </summary>
	public void ReadFrom(Hashtable hashtable)
	{
		foreach (DictionaryEntry item in hashtable)
		{
			if (item.Value.GetType() != typeof(Hashtable))
			{
				continue;
			}
			Hashtable boosterTable = item.Value as Hashtable;
			AddBoosterInfo(new BoosterInfo(Convert.ToString(boosterTable["booster_name"]), Convert.ToInt32(boosterTable["count"]), Convert.ToInt64(boosterTable["last_update_time"])));
		}
		m_lastModifiedTime = Convert.ToInt64(hashtable["last_modified_time"]);
	}
}
