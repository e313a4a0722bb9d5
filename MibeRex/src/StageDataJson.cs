/*
 * Parses one stage definition from a JSON table into scalar fields, an open condition, a list of
 * score thresholds and a list of rewards. Scalars are read with int.Parse or ToString on the table
 * value, so each key must be present. A missing key yields null from the Hashtable and then
 * throws.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StageDataJson
{
	public int ID;
	public int Theme;
    public int Step;
	public string InternalName;
	public string StageName;
	public string StageData;

	public STAGE_OPEN_CONDITION StageOpenConditionType;
	public string StageOpenConditionParamString;
	public int StageOpenConditionParamInt;

	private List<int> ScoreLimits = new List<int>();
	private List<Internal_RewardDataJson> RewardDatas = new List<Internal_RewardDataJson>();

	public StageDataJson(Hashtable hash)
	{
		ID = int.Parse(hash["ID"].ToString());
		Theme = int.Parse(hash["Theme"].ToString());
        Step = int.Parse(hash["Step"].ToString());
		InternalName = hash["Internal Name"].ToString();
		StageName = hash["#Stage Name"].ToString();
		StageData = hash["Stage Data"].ToString();

		// The open condition is a nested table with its own Type, Param String and Param Int keys.
		Hashtable openConditionHash = hash["Stage Open Condition"] as Hashtable;
		StageOpenConditionType = (STAGE_OPEN_CONDITION)(int.Parse(openConditionHash["Type"].ToString()));
		StageOpenConditionParamString = openConditionHash["Param String"].ToString();
		StageOpenConditionParamInt = int.Parse(openConditionHash["Param Int"].ToString());

		ScoreLimits.Clear();
		// Each Score Limit entry is a table whose Score Value becomes one threshold, and
		// thresholds keep the order of the file.
		ArrayList scoreList = hash["Score Limit"] as ArrayList;
		for(int i = 0; i < scoreList.Count; i++)
		{
			Hashtable tmpScoreHash = scoreList[i] as Hashtable;
			ScoreLimits.Add(int.Parse(tmpScoreHash["Score Value"].ToString()));
		}

		RewardDatas.Clear();
		ArrayList jsonRewardDatas = hash["Reward"] as ArrayList;
		for(int i = 0; i < jsonRewardDatas.Count; i++)
		{
			// Each reward entry goes through Internal_RewardDataJson, so it needs Type, #Reward
			// Name and Amount keys.
			RewardDatas.Add(new Internal_RewardDataJson(jsonRewardDatas[i] as Hashtable));
		}
	}
}
