/*
 * Builds per-friend stage score records from server friend lists and answers which friends have a
 * score on a given stage. UserFriendData keys friends by username, and each FriendInfo keys its
 * stage records by stage id. FriendInfo also picks a current stage: the first stage found in local
 * data, replaced by any later normal stage with a higher ID.
 */
using System.Collections.Generic;

[System.Serializable]
public class FriendStageInfo
{
	public FriendStageInfo(int stageID, int score)
	{
		StageID = stageID;
		Score = score;
	}

	public int StageID { get; protected set; }
	public int Score { get; protected set; }
}

[System.Serializable]
public class FriendInfo
{
	public FriendInfo(s2c.FriendInfo info)
	{
		UserName = info.username;
		foreach(var si in info.stage)
		{
			// Dictionary.Add throws if one friend's list repeats a stage id.
			m_stageInfo.Add(si.stage_id, new FriendStageInfo(si.stage_id, si.score));

			GameStageData stageData = DataManager.instance.GameStage.GetStageData(si.stage_id);
			if (null != stageData)
			{
				// The first known stage is taken whatever its type. Later stages replace it only
				// if they are normal stages with a greater ID.
				if(null == CurStageData)
				{
					CurStageData = stageData;
				}
				else if(GameStageData.STAGE_TYPE.ST_NORMAL == stageData.Type && stageData.ID > CurStageData.ID)
				{
					CurStageData = stageData;
				}
			}
		}
	}

	public string UserName { get; protected set; }
	public Dictionary<int, FriendStageInfo> StageInfos { get { return m_stageInfo; } }
	public FriendStageInfo GetStageInfo(int stageId){
		FriendStageInfo retV = null;
		m_stageInfo.TryGetValue(stageId,out retV);
		return retV;
	}

	public GameStageData CurStageData { get; protected set; }

	private Dictionary<int, FriendStageInfo>	m_stageInfo = new Dictionary<int, FriendStageInfo>();
}

public class UserFriendData
{
	public UserFriendData()
	{
	}

	public Dictionary<string, FriendInfo> Friends {get { return m_friends; }}
	public void InitFriendData(List<s2c.FriendInfo> friends)
	{
		// Clearing first makes each call replace the whole friend set. A repeated username in the
		// list makes Add throw.
		m_friends.Clear();
		foreach(var fi in friends)
		{
			m_friends.Add(fi.username, new FriendInfo(fi));
		}
	}

	public List<FriendInfo> GetFriendsStageData(GameStageData stageData)
	{
		List<FriendInfo> friendInfos = new List<FriendInfo>();
		foreach(FriendInfo info in m_friends.Values)
		{
			// Friends with no record for the stage are left out, so the result is an empty list
			// when none have played it.
			if(null != info.GetStageInfo(stageData.ID))
			{
				friendInfos.Add(info);
			}
		}

		return friendInfos;
	}

	private Dictionary<string, FriendInfo> 		m_friends = new Dictionary<string, FriendInfo>();
}
