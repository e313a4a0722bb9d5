/*
 * Per-player progress records that each pair a name key with progress values and resolve the
 * matching catalog object on demand. Each lookup goes through DataManager.instance, which must be
 * ready by the first time the property is read.
 */
using UnityEngine;

[System.Serializable]
public class StageClearInfo
{
	public string StageInternalName = null;
	GameStageData m_gameStageData = null;
	public int Score = 0;
	public int Star = 0;
	public int PlayCount = 0;

	public StageClearInfo(string stageName, int score, int star, int playCount)
	{
		this.StageInternalName = stageName;
		this.Score = score;
		this.Star = star;
		this.PlayCount = playCount;
	}

	public GameStageData GameStageData
	{
		get
		{
			// Caches only a non-null result, so a failed lookup is tried again on the next access.
			if (this.m_gameStageData == null)
			{
				this.m_gameStageData = DataManager.instance.GameStage.GetStageData(this.StageInternalName);
			}
			return this.m_gameStageData;
		}
	}
}

[System.Serializable]
public class StagePlayInfo
{
	public string StageName = null;
	GameStageData m_gameStageData = null;
	public int Score = 0;
	public int Star = 0;
	public int PlayCount = 0;

	public StagePlayInfo(string stageName, int playCount)
	{
		this.StageName = stageName;
		this.PlayCount = playCount;
	}

	public GameStageData GameStageData
	{
		get
		{
			if (this.m_gameStageData == null)
			{
				this.m_gameStageData = DataManager.instance.GameStage.GetStageData(this.StageName);
			}
			return this.m_gameStageData;
		}
	}
}
[System.Serializable]
public class StarBoxInfo
{
	public string StarBoxInternalName = null;
	StarBoxData m_starBoxData = null;
	public bool Received = false;

	public StarBoxInfo(string starBoxName, bool received)
	{
		this.StarBoxInternalName = starBoxName;
		this.Received = received;
	}

	public StarBoxData StarBoxData
	{
		get
		{
			if (this.m_starBoxData == null)
			{
				this.m_starBoxData = DataManager.instance.StarBox.GetStarBoxData(this.StarBoxInternalName);
			}
			return this.m_starBoxData;
		}
	}
}
