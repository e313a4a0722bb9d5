/*
 * Groups treasure item rewards by the hash of their box name and draws a random set for a box
 * within a cost budget. GetTreasureRandomReward calls PickTreasureReward again and again. That
 * call prunes entries costlier than the remaining budget and picks one by weight. Each pick's cost
 * is subtracted until the budget or the candidates run out.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TreasureRewardDataManager
{
    private Dictionary<int, List<TreasureRewardData>> m_data   = new Dictionary<int, List<TreasureRewardData>>();

    public TreasureRewardDataManager(Hashtable jsonHash)
    {
        ArrayList root = jsonHash["root"] as ArrayList;

        foreach (Hashtable hash in root)
        {
            TreasureRewardData rewardData = new TreasureRewardData(hash);

            try
            {
                // Rows are grouped by BoxName hash, and the file order is kept within each group.
                if (!m_data.ContainsKey(rewardData.BoxName.GetHashCode()))
                {
                    m_data.Add(rewardData.BoxName.GetHashCode(), new List<TreasureRewardData>());
                }

                m_data[rewardData.BoxName.GetHashCode()].Add(rewardData);
            }
            catch (Exception e)
            {
                Debug.LogError("TreasureRewardData Error : " + rewardData.InternalName + "\n" + e.ToString());
            }
        }
    }

    public List<TreasureRewardData> GetTreasureRandomReward(string boxName, int cost)
    {
        // An unknown box name, or a budget of zero or less, gives an empty list.
        if (!m_data.ContainsKey(boxName.GetHashCode()))
        {
            return new List<TreasureRewardData>();
        }

        // The group is copied because PickTreasureReward removes entries from the list it is
        // given, and the stored group must stay intact.
        List<TreasureRewardData> source = new List<TreasureRewardData>(m_data[boxName.GetHashCode()]);
        List<TreasureRewardData> rewards = new List<TreasureRewardData>();

        // Example with a budget of 5 and entries costing 2 and 3: drawing the 3 leaves 2, which
        // prunes the 3, and then drawing the 2 ends the loop at 0.
        while (cost > 0)
        {
            TreasureRewardData treasureReward = PickTreasureReward(source, cost);

            if (treasureReward == null)
            {
                break;
            }

            cost -= treasureReward.Cost;

            rewards.Add(treasureReward);

            // An item that costs nothing is given once, since drawing it never lowers the budget.
            if (treasureReward.Cost <= 0)
            {
                source.Remove(treasureReward);
            }
        }

        return rewards;
    }

    private TreasureRewardData PickTreasureReward(List<TreasureRewardData> source, int cost)
    {
        for (int i = 0; i < source.Count; i++)
        {
            if(source[i].Cost > cost)
            {
                // Decrementing i after the removal stops the loop skipping the element that shifts
                // into this slot.
                source.RemoveAt(i--);
            }
        }
        
        if (source.Count == 0)
        {
            // An empty candidate list returns null, which ends the caller's draw loop.
            return null;
        }
        
        float[] ratioTable = new float[source.Count];

        for (int i = 0; i < source.Count; i++)
        {
            ratioTable[i] = source[i].Ratio;
        }

        int resultIndex = MathUtil.PickRandomByRatio(ratioTable);
        return source[resultIndex];
    }
}
