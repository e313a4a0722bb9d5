/*
 * Loads coupon rows from a "root" array into two maps: one from the hash of InternalName to the
 * coupon, and one from numeric ID to InternalName. An ID lookup goes through the name map and then
 * the hash map. Each coupon carries a list of typed rewards with two string parameters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CouponDataManager
{
    /// <summary>
    /// Keyed by InternalName.GetHashCode() rather than the name itself, so two names with equal
    /// hashes land on the same key.
    /// </summary>
    private Dictionary<int, CouponData> m_data = new Dictionary<int, CouponData>();

    // ID to InternalName
    private Dictionary<int, string> m_idToInternalName = new Dictionary<int, string>();

    public CouponDataManager(Hashtable jsonHash)
    {
        ArrayList list = jsonHash["root"] as ArrayList;
        foreach (Hashtable t in list)
        {
            CouponData data = new CouponData(t);
            try
            {
                // A duplicate key makes Add throw; the error is logged and the row is skipped. If
                // the first Add succeeds but the ID is a duplicate, the coupon stays reachable by
                // name while the ID keeps pointing at the earlier name.
                m_data.Add(data.InternalName.GetHashCode(), data);
                m_idToInternalName.Add(data.ID, data.InternalName);
            }
            catch (System.Exception e)
            {
                Debug.LogError("CouponData Error : " + data.InternalName + "\n" + e.ToString());
            }
        }
    }

    /// <summary>
    /// Returns string.Empty for an unknown ID so that the string overload can still call
    /// GetHashCode on it without a null reference.
    /// </summary>
    public string GetInternalName(int id)
    {
        string value;
        if (m_idToInternalName.TryGetValue(id, out value))
            return value;
        else
            return string.Empty;
    }

    public CouponData GetCouponData(int couponId)
    {
        return GetCouponData(GetInternalName(couponId));
    }

    /// <summary>
    /// A null internalName throws on GetHashCode. A name that is not found logs a warning and
    /// returns null.
    /// </summary>
    public CouponData GetCouponData(string internalName)
    {
        CouponData couponData;
        if (m_data.TryGetValue(internalName.GetHashCode(), out couponData))
        {
            return couponData;
        }

        Debug.LogWarning("CouponData Missing : " + internalName);
        return null;
    }
}

[System.Serializable]
public class CouponData
{
    protected int m_id;
    protected string m_internalName;
    
    protected Reward[] m_rewards;

    public CouponData(Hashtable table)
    {
        m_id = ParseUtil.ConvertInt(table["ID"]);
        m_internalName = table["InternalName"] as string;

        // A missing or non-list Reward entry yields an empty array, so Rewards is never null after
        // construction.
        if (table["Reward"] is ArrayList)
        {
            ArrayList rewards = table["Reward"] as ArrayList;
            m_rewards = new Reward[rewards.Count];
            for (int rewardIndex = 0; rewardIndex < rewards.Count; ++rewardIndex)
            {
                m_rewards[rewardIndex] = new Reward(rewards[rewardIndex] as Hashtable);
            }
        }
        else
        {
            m_rewards = new Reward[0];
        }
    }

    public int ID { get { return m_id; } }
    public string InternalName { get { return m_internalName; } }
    public Reward[] Rewards { get { return m_rewards; } }

    public class Reward
    {
        protected REWARD_TYPE m_type;
        protected string m_param1;
        protected string m_param2;

        public Reward(Hashtable table)
        {
            // The integer is cast to REWARD_TYPE without checking that it names a defined member.
            m_type = (REWARD_TYPE)ParseUtil.ConvertInt(table["Type"]);
            m_param1 = table["Param1"] as string;
            m_param2 = table["Param2"] as string;
        }

        public REWARD_TYPE Type { get { return m_type; } }
        public string Param1 { get { return m_param1; } }
        public string Param2 { get { return m_param2; } }
    }
}
