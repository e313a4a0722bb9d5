/*
 * Loads every treasure box and indexes it by internal-name hash and by ID, with the same duplicate
 * handling as the star box manager. It also runs box draws and openings. GetFreeTreasureBox picks
 * one box weighted by Ratio or by MileageRatio. OpenTreasureBox combines rolled gold, rolled cash
 * and the item rewards that TreasureRewardDataManager draws for the box within its Cost budget.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TreasureBoxDataManager
{
    private Dictionary<int, TreasureBoxData> m_data   = new Dictionary<int, TreasureBoxData>();
    private Dictionary<int, string>          m_idToInternalName = new Dictionary<int, string>();

    public TreasureBoxDataManager(Hashtable jsonHash)
	{
		ArrayList root = jsonHash["root"] as ArrayList;

		foreach(Hashtable hash in root)
		{
            TreasureBoxData data = new TreasureBoxData(hash);
        
            try
			{
                m_data.Add(data.InternalName.GetHashCode(), data);
                m_idToInternalName.Add(data.ID, data.InternalName);
			}
			catch (Exception e)
			{
                Debug.LogError("TreasureBox Error : " + data.InternalName + "\n" + e.ToString());
			}
		}
	}

    public string GetInternalName(int id)
    {
        string result;

        if (m_idToInternalName.TryGetValue(id, out result))
        {
            return result;
        }
        
        return string.Empty;
    }

    public TreasureBoxData GetTreasureBoxData(int id)
	{
        // An unknown ID falls through to a lookup of the empty string, which logs a warning and
        // returns null.
        return GetTreasureBoxData(GetInternalName(id));
	}

    public TreasureBoxData GetTreasureBoxData(string name)
	{
        TreasureBoxData result;

        if (m_data.TryGetValue(name.GetHashCode(), out result))
		{
			return result;
		}

        Debug.LogWarning("TreasureBoxData Missing : " + name);

		return null;
	}

    public Dictionary<int, TreasureBoxData>.ValueCollection GetTreasureBoxList()
    {
        // Returns the dictionary's live value view rather than a copy.
        return m_data.Values;
    }

    public TreasureBoxData GetFreeTreasureBox(bool isMileage = false)
    {
        // Weights and boxes go into parallel arrays in the same enumeration order, so the picked
        // index maps back to its box.
        float[] ratioTable            = new float[m_data.Count];
        TreasureBoxData[] boxDataTable = new TreasureBoxData[m_data.Count];
        int tableIndex                = 0;

        foreach (TreasureBoxData boxData in GetTreasureBoxList())
        {
            // isMileage switches which weight column drives the draw; the same boxes are
            // candidates either way.
            ratioTable[tableIndex] = isMileage ? boxData.MileageRatio : boxData.Ratio;
            boxDataTable[tableIndex] = boxData;
            tableIndex++;
        }

        int boxIndex = MathUtil.PickRandomByRatio(ratioTable);
        return boxDataTable[boxIndex];
    }
    
    public List<RewardData> OpenTreasureBox(TreasureBoxData boxData)
    {
        List<RewardData> rewards = new List<RewardData>();

        // Items are drawn first, with the box's Cost as the budget. The result lists gold, then
        // essence, then items.
        List<TreasureRewardData> treasureRewards = DataManager.instance.TreasureReward.GetTreasureRandomReward(boxData.InternalName, boxData.Cost);

        // for gold
        RewardData goldReward = boxData.GetRandomGoldReward();

        if (goldReward != null)
        {
            rewards.Add(goldReward);
        }

        // for essence
        RewardData essenceReward = boxData.GetRandomCashReward();

        if (essenceReward != null)
        {
            rewards.Add(essenceReward);
        }

        // for item boosters
        foreach (TreasureRewardData treasureReward in treasureRewards)
        {
            // Each drawn entry adds its RewardData as it is, and an entry with a positive cost can
            // appear more than once.
            rewards.Add(treasureReward.Reward);
        }

        return rewards;
    }
}
