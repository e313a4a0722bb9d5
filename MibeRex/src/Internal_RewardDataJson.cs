/*
 * Builds one reward entry from a parsed JSON table by converting its numeric Type, its #Reward
 * Name text and its integer Amount.
 */
using UnityEngine;
using System.Collections;

public class Internal_RewardDataJson
{
	public REWARD_TYPE Type;
	public string RewardName;
	public int Amount;

	public Internal_RewardDataJson(Hashtable hash)
	{
		Type = (REWARD_TYPE)(int.Parse(hash["Type"].ToString()));
		RewardName = hash["#Reward Name"].ToString();
		Amount = int.Parse(hash["Amount"].ToString());
	}
}
