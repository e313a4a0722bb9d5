/*
 * Keeps a player's stage progress: clear records, cleared themes, play counts, star box receipts
 * and port states. Each collection is a dictionary keyed by the GetHashCode of a name, and every
 * lookup hashes the name the same way. The Add methods merge into an existing record or create
 * one. Both load paths feed each stored record back through those Add methods, so loading into an
 * object that already holds data merges rather than replaces. WriteTo and WriteToJson each stamp a
 * fresh UTC modification time into the output.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[Serializable]
public class StageClearData : IFileData
{
	/// <summary>
	/// UTC ticks set on every write and restored by either ReadFrom overload.
	/// </summary>
	protected long m_lastModifiedTime;

	private Dictionary<int, StageClearInfo> m_stageClearInfos = new Dictionary<int, StageClearInfo>();

	/// <summary>
	/// Themes with at least one cleared stage. This list is never written out; loading rebuilds it
	/// because cleared stages are re-added through the private AddStageClearInfo.
	/// </summary>
	private List<string> m_cleardThemes = new List<string>();

	private Dictionary<int, StagePlayInfo> m_stagePlayInfos = new Dictionary<int, StagePlayInfo>();

	private Dictionary<int, StarBoxInfo> m_starBoxInfos = new Dictionary<int, StarBoxInfo>();

	private Dictionary<int, PortInfo> m_portInfos = new Dictionary<int, PortInfo>();

	/// <summary>
	/// These properties return the live dictionaries, so callers that change them change this
	/// object's state.
	/// </summary>
	public Dictionary<int, StageClearInfo> stageClearInfos
	{
		get
		{
			return m_stageClearInfos;
		}
	}

	public Dictionary<int, StagePlayInfo> stagePlayInfos
	{
		get
		{
			return m_stagePlayInfos;
		}
	}

	public Dictionary<int, StarBoxInfo> starBoxInfos
	{
		get
		{
			return m_starBoxInfos;
		}
	}

	public Dictionary<int, PortInfo> portInfos
	{
		get
		{
			return m_portInfos;
		}
	}

	/// <summary>
	/// Resets and rebuilds progress by walking the NextStage chain from "stage1". Each visited
	/// stage gets one play, a clear with score 300 and 3 stars, and any ports in its open
	/// conditions marked passed. For chain stage1→stage2→stage3 and lastStageName "stage3": with
	/// clearLastStage false, only stage1 and stage2 are cleared. With it true, stage3 is also
	/// cleared, and stage3's successor gets its ports added open but not passed.
	/// </summary>
	public void AddStageInfoForTest(string lastStageName, bool clearLastStage = false)
	{
		m_stageClearInfos.Clear();
		m_cleardThemes.Clear();
		m_stagePlayInfos.Clear();
		m_portInfos.Clear();
		GameStageData gameStageData = DataManager.instance.GameStage.GetStageData("stage1");
		while (true)
		{
			for (int i = 0; i < gameStageData.OpenConditions.Length; i++)
			{
				if (gameStageData.OpenConditions[i].Type == GameStageData.OpenCondition.TYPE.SOC_PORT_OPEN)
				{
					// An open time of 0 leaves an existing port's OpenTime unchanged, because
					// AddPortInfo replaces it only when positive.
					AddPortInfo(gameStageData.OpenConditions[i].Param, 0L, true);
				}
			}
			AddStagePlayInfo(gameStageData.InternalName);
			AddStageClearInfo(gameStageData.InternalName, 300, 3);
			if (clearLastStage && gameStageData.InternalName == lastStageName)
			{
				GameStageData nextStage = gameStageData.NextStage;
				if (nextStage != null)
				{
					for (int j = 0; j < nextStage.OpenConditions.Length; j++)
					{
						if (nextStage.OpenConditions[j].Type == GameStageData.OpenCondition.TYPE.SOC_PORT_OPEN)
						{
							AddPortInfo(nextStage.OpenConditions[j].Param, 0L, false);
						}
					}
				}
				break;
			}
			gameStageData = gameStageData.NextStage;
			if (gameStageData == null)
			{
				break;
			}
			// The name is checked only after advancing. If lastStageName is "stage1" and
			// clearLastStage is false, stage1 is still cleared.
			if (!clearLastStage && gameStageData.InternalName == lastStageName)
			{
				break;
			}
		}
	}

	public void Clear()
	{
		m_stageClearInfos.Clear();
		m_cleardThemes.Clear();
		m_stagePlayInfos.Clear();
		m_starBoxInfos.Clear();
	}

	/// <summary>
	/// With no argument, starts from the first normal-type clear record the dictionary enumerates.
	/// It then recurses along NextStageName while the next stage also has a clear record, and
	/// returns the last one reached. Example: stage1 and stage2 cleared, stage3 not, so stage2 is
	/// returned. Returns null when nothing is cleared or no cleared stage is of the normal type.
	/// </summary>
	public StageClearInfo GetLastStageClearInfo(StageClearInfo stageClearInfo = null)
	{
		if (m_stageClearInfos.Count == 0)
		{
			return null;
		}
		if (stageClearInfo == null)
		{
			foreach (KeyValuePair<int, StageClearInfo> entry in m_stageClearInfos)
			{
				if (entry.Value.GameStageData.Type == GameStageData.STAGE_TYPE.ST_NORMAL)
				{
					stageClearInfo = entry.Value;
					break;
				}
			}
			if (stageClearInfo == null)
			{
				return null;
			}
			return GetLastStageClearInfo(stageClearInfo);
		}
		StageClearInfo nextClearInfo = GetStageClearInfo(stageClearInfo.GameStageData.NextStageName);
		if (nextClearInfo == null)
		{
			return stageClearInfo;
		}
		return GetLastStageClearInfo(nextClearInfo);
	}

	/// <summary>
	/// Server messages carry a numeric stage_id, which is turned into the internal name that keys
	/// this data.
	/// </summary>
	public void AddStagePlayInfo(c2s.StageStart.StageStartInfo start)
	{
		AddStagePlayInfo(DataManager.instance.GameStage.GetInternalName(start.stage_id));
	}

	public void AddStagePlayInfo(string stageName, int playCount = 1)
	{
		StagePlayInfo stagePlayInfo = GetStagePlayInfo(stageName);
		if (stagePlayInfo != null)
		{
			stagePlayInfo.PlayCount += playCount;
		}
		else
		{
			AddStagePlayInfo(new StagePlayInfo(stageName, playCount));
		}
	}

	/// <summary>
	/// Dictionary.Add throws if the name is already present; the string overload checks for an
	/// existing record first.
	/// </summary>
	public void AddStagePlayInfo(StagePlayInfo info)
	{
		m_stagePlayInfos.Add(info.StageName.GetHashCode(), info);
	}

	/// <summary>
	/// A null name is looked up as the empty string, so GetHashCode never runs on null.
	/// </summary>
	public StagePlayInfo GetStagePlayInfo(string stageName)
	{
		if (stageName == null)
		{
			stageName = string.Empty;
		}
		StagePlayInfo value;
		if (m_stagePlayInfos.TryGetValue(stageName.GetHashCode(), out value))
		{
			return value;
		}
		return null;
	}

	public void AddStageClearInfo(c2s.StageClear.StageClearInfo clear)
	{
		AddStageClearInfo(DataManager.instance.GameStage.GetInternalName(clear.stage_id), clear.score, clear.star);
	}

	/// <summary>
	/// Merging keeps the higher star and the higher score independently and sums play counts.
	/// Example: a stored record of 2 stars and 500 plus a new clear of 3 stars and 300 gives 3
	/// stars and 500.
	/// </summary>
	public void AddStageClearInfo(string stageName, int score, int star, int playCount = 1)
	{
		StageClearInfo stageClearInfo = GetStageClearInfo(stageName);
		if (stageClearInfo != null)
		{
			stageClearInfo.Star = Mathf.Max(star, stageClearInfo.Star);
			stageClearInfo.Score = Mathf.Max(score, stageClearInfo.Score);
			stageClearInfo.PlayCount += playCount;
		}
		else
		{
			AddStageClearInfo(new StageClearInfo(stageName, score, star, playCount));
		}
	}

	/// <summary>
	/// Besides storing the record, registers the stage's theme once so IsClearedTheme can answer
	/// from the list.
	/// </summary>
	private void AddStageClearInfo(StageClearInfo info)
	{
		m_stageClearInfos.Add(info.StageInternalName.GetHashCode(), info);
		if (!m_cleardThemes.Contains(info.GameStageData.Theme))
		{
			m_cleardThemes.Add(info.GameStageData.Theme);
		}
	}

	public StageClearInfo GetStageClearInfo(string stageName)
	{
		if (stageName == null)
		{
			stageName = string.Empty;
		}
		StageClearInfo value;
		if (m_stageClearInfos.TryGetValue(stageName.GetHashCode(), out value))
		{
			return value;
		}
		return null;
	}

	public bool IsClearedTheme(string themeName)
	{
		return m_cleardThemes.Contains(themeName);
	}

	/// <summary>
	/// Sums stars over the theme's stage list. Stages without a clear record add nothing, and an
	/// unknown theme yields 0.
	/// </summary>
	public int GetThemeStarNum(string themeName)
	{
		int starNum = 0;
		GameThemeData themeData = DataManager.instance.GameTheme.GetThemeData(themeName);
		if (themeData != null)
		{
			foreach (string stageData in themeData.StageDatas)
			{
				StageClearInfo stageClearInfo = GetStageClearInfo(stageData);
				if (stageClearInfo != null)
				{
					starNum += stageClearInfo.Star;
				}
			}
		}
		return starNum;
	}

	public void AddStarBoxInfo(c2s.StarBoxReceive.StarBoxReceiveInfo info)
	{
		AddStarBoxInfo(DataManager.instance.StarBox.GetInternalName(info.starbox_id));
	}

	/// <summary>
	/// An existing entry only has its received flag overwritten.
	/// </summary>
	public void AddStarBoxInfo(string starBoxName, bool received = true)
	{
		StarBoxInfo starBoxInfo = GetStarBoxInfo(starBoxName);
		if (starBoxInfo != null)
		{
			starBoxInfo.Received = received;
		}
		else
		{
			AddStarBoxInfo(new StarBoxInfo(starBoxName, received));
		}
	}

	private void AddStarBoxInfo(StarBoxInfo info)
	{
		m_starBoxInfos.Add(info.StarBoxInternalName.GetHashCode(), info);
	}

	public StarBoxInfo GetStarBoxInfo(string starBoxName)
	{
		if (starBoxName == null)
		{
			starBoxName = string.Empty;
		}
		StarBoxInfo value;
		if (m_starBoxInfos.TryGetValue(starBoxName.GetHashCode(), out value))
		{
			return value;
		}
		return null;
	}

	/// <summary>
	/// Opens each configured port that is not tracked yet and whose start-condition stage has a
	/// clear record. It is stamped with the current game time and not passed; ports already tracked
	/// are left alone.
	/// </summary>
	public void CheckNewOpenPort()
	{
		Dictionary<int, PortData>.ValueCollection portList = DataManager.instance.Port.GetPortList();
		foreach (PortData item in portList)
		{
			if (GetPortInfo(item.InternalName) == null && GetStageClearInfo(item.StartConditionStage) != null)
			{
				AddPortInfo(item.InternalName, XCSingleton<TimeManager>.instance.CurTime.Ticks);
			}
		}
	}

	/// <summary>
	/// For an existing port, a positive openTime replaces OpenTime and 0 keeps it, while passed
	/// always overwrites. A new port stores openTime as given, even 0.
	/// </summary>
	public void AddPortInfo(string portName, long openTime, bool passed = false)
	{
		PortInfo portInfo = GetPortInfo(portName);
		if (portInfo != null)
		{
			if (openTime > 0)
			{
				portInfo.OpenTime = openTime;
			}
			portInfo.Passed = passed;
		}
		else
		{
			m_portInfos.Add(portName.GetHashCode(), new PortInfo(portName, openTime, passed));
		}
	}

	public PortInfo GetPortInfo(string portName)
	{
		if (portName == null)
		{
			portName = string.Empty;
		}
		PortInfo value;
		if (m_portInfos.TryGetValue(portName.GetHashCode(), out value))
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
	/// Layout, in order: four sections, each an Int32 count followed by its records. Clear records
	/// are name, score, star and play count; star boxes are name and received; plays are name and
	/// count; ports are name, Int64 open time and passed. A trailing Int64 timestamp follows, and
	/// ReadFrom reads in exactly this order.
	/// </summary>
	public void WriteTo(BinaryWriter writer)
	{
		writer.Write(m_stageClearInfos.Count);
		foreach (StageClearInfo clearInfo in m_stageClearInfos.Values)
		{
			writer.Write(clearInfo.StageInternalName);
			writer.Write(clearInfo.Score);
			writer.Write(clearInfo.Star);
			writer.Write(clearInfo.PlayCount);
		}
		writer.Write(m_starBoxInfos.Count);
		foreach (StarBoxInfo starBoxInfo in m_starBoxInfos.Values)
		{
			writer.Write(starBoxInfo.StarBoxInternalName);
			writer.Write(starBoxInfo.Received);
		}
		writer.Write(m_stagePlayInfos.Count);
		foreach (StagePlayInfo playInfo in m_stagePlayInfos.Values)
		{
			writer.Write(playInfo.StageName);
			writer.Write(playInfo.PlayCount);
		}
		writer.Write(m_portInfos.Count);
		foreach (PortInfo portInfo in m_portInfos.Values)
		{
			writer.Write(portInfo.PortName);
			writer.Write(portInfo.OpenTime);
			writer.Write(portInfo.Passed);
		}
		m_lastModifiedTime = DateTime.UtcNow.Ticks;
		writer.Write(m_lastModifiedTime);
	}

	/// <summary>
	/// Records are merged through the Add methods, so reading the same data twice into one object
	/// doubles play counts.
	/// </summary>
	public void ReadFrom(BinaryReader reader)
	{
		int count = reader.ReadInt32();
		for (int i = 0; i < count; i++)
		{
			string stageName = reader.ReadString();
			int score = reader.ReadInt32();
			int star = reader.ReadInt32();
			int playCount = reader.ReadInt32();
			AddStageClearInfo(stageName, score, star, playCount);
		}
		count = reader.ReadInt32();
		for (int j = 0; j < count; j++)
		{
			string starBoxName = reader.ReadString();
			bool received = reader.ReadBoolean();
			AddStarBoxInfo(starBoxName, received);
		}
		count = reader.ReadInt32();
		for (int k = 0; k < count; k++)
		{
			string stageName = reader.ReadString();
			int playCount = reader.ReadInt32();
			AddStagePlayInfo(stageName, playCount);
		}
		count = reader.ReadInt32();
		for (int l = 0; l < count; l++)
		{
			string portName = reader.ReadString();
			long openTime = reader.ReadInt64();
			bool passed = reader.ReadBoolean();
			AddPortInfo(portName, openTime, passed);
		}
		// The trailing timestamp is optional; without it m_lastModifiedTime keeps its previous
		// value.
		if (reader.BaseStream.Position < reader.BaseStream.Length)
		{
			m_lastModifiedTime = reader.ReadInt64();
		}
	}

	/// <summary>
	/// Emits four nested objects, each keyed by the record's name and repeating that name inside,
	/// plus last_modified_time.
	/// </summary>
	public string WriteToJson()
	{
		Hashtable hashtable = new Hashtable();
		Hashtable clearTable = new Hashtable();
		hashtable.Add("stage_clear_info", clearTable);
		foreach (StageClearInfo clearInfo in m_stageClearInfos.Values)
		{
			Hashtable clearEntry = new Hashtable();
			clearEntry.Add("stage_internal_name", clearInfo.StageInternalName);
			clearEntry.Add("star", clearInfo.Star);
			clearEntry.Add("score", clearInfo.Score);
			clearEntry.Add("play_count", clearInfo.PlayCount);
			clearTable.Add(clearInfo.StageInternalName, clearEntry);
		}
		Hashtable playTable = new Hashtable();
		hashtable.Add("stage_play_info", playTable);
		foreach (StagePlayInfo playInfo in m_stagePlayInfos.Values)
		{
			Hashtable playEntry = new Hashtable();
			playEntry.Add("stage_name", playInfo.StageName);
			playEntry.Add("play_count", playInfo.PlayCount);
			playTable.Add(playInfo.StageName, playEntry);
		}
		Hashtable starBoxTable = new Hashtable();
		hashtable.Add("star_box_info", starBoxTable);
		foreach (StarBoxInfo starBoxInfo in m_starBoxInfos.Values)
		{
			Hashtable starBoxEntry = new Hashtable();
			starBoxEntry.Add("star_box_internal_name", starBoxInfo.StarBoxInternalName);
			starBoxEntry.Add("received", starBoxInfo.Received);
			starBoxTable.Add(starBoxInfo.StarBoxInternalName, starBoxEntry);
		}
		Hashtable portTable = new Hashtable();
		hashtable.Add("port_info", portTable);
		foreach (PortInfo portInfo in m_portInfos.Values)
		{
			Hashtable portEntry = new Hashtable();
			portEntry.Add("port_name", portInfo.PortName);
			portEntry.Add("passed", portInfo.Passed);
			portEntry.Add("open_time", portInfo.OpenTime);
			portTable.Add(portInfo.PortName, portEntry);
		}
		m_lastModifiedTime = DateTime.UtcNow.Ticks;
		hashtable.Add("last_modified_time", m_lastModifiedTime);
		return MiniJSON.JsonEncode(hashtable);
	}

	/// <summary>
	/// Missing sections are skipped. Inner fields supply the names, and the outer keys are not
	/// read. A missing last_modified_time converts to 0.
	/// </summary>
	public void ReadFrom(Hashtable hashtable)
	{
		if (hashtable["stage_clear_info"] != null)
		{
			foreach (DictionaryEntry item in hashtable["stage_clear_info"] as Hashtable)
			{
				Hashtable entry = item.Value as Hashtable;
				AddStageClearInfo(Convert.ToString(entry["stage_internal_name"]), Convert.ToInt32(entry["score"]), Convert.ToInt32(entry["star"]), Convert.ToInt32(entry["play_count"]));
			}
		}
		if (hashtable["stage_play_info"] != null)
		{
			foreach (DictionaryEntry item in hashtable["stage_play_info"] as Hashtable)
			{
				Hashtable entry = item.Value as Hashtable;
				AddStagePlayInfo(Convert.ToString(entry["stage_name"]), Convert.ToInt32(entry["play_count"]));
			}
		}
		if (hashtable["star_box_info"] != null)
		{
			foreach (DictionaryEntry item in hashtable["star_box_info"] as Hashtable)
			{
				Hashtable entry = item.Value as Hashtable;
				AddStarBoxInfo(Convert.ToString(entry["star_box_internal_name"]), Convert.ToBoolean(entry["received"]));
			}
		}
		if (hashtable["port_info"] != null)
		{
			foreach (DictionaryEntry item in hashtable["port_info"] as Hashtable)
			{
				Hashtable entry = item.Value as Hashtable;
				AddPortInfo(Convert.ToString(entry["port_name"]), Convert.ToInt64(entry["open_time"]), Convert.ToBoolean(entry["passed"]));
			}
		}
		m_lastModifiedTime = Convert.ToInt64(hashtable["last_modified_time"]);
	}
}
