/*
 * Describes one possible item reward of a treasure box, parsed from a JSON table. It holds the box
 * it belongs to by BoxName, its draw weight, its cost against that box's budget and the reward it
 * grants.
 */
using UnityEngine;
using System.Collections;

public class TreasureRewardData
{
    public TreasureRewardData(Hashtable rewardTable)
    {
        ID = ParseUtil.ConvertInt(rewardTable["ID"], 0);
        BoxName = rewardTable["BoxName"] as string;
        InternalName = rewardTable["InternalName"] as string;
        Ratio = ParseUtil.ConvertFloat(rewardTable["Ratio"], 0f);
        Cost = ParseUtil.ConvertInt(rewardTable["Cost"], 0);
        // The nested Reward table is parsed by the RewardData table constructor.
        Reward = new RewardData(rewardTable["Reward"] as Hashtable);
    }

    public int ID { get; private set; }
    public string BoxName { get; private set; }
    public string InternalName { get; private set; }
    public float Ratio { get; private set; }
    public int Cost { get; private set; }
    public RewardData Reward { get; private set; }
}
