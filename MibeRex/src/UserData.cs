/*
 * Holds the player's currencies, heart stamina, treasure timer and card state. It can be filled
 * from a server UserInfo, a binary file or a JSON hashtable, and saved to binary or JSON. Times
 * are stored as DateTime ticks. Heart regeneration happens only when UpdateTimer is polled: each
 * call grants one heart per refresh period elapsed since the last update time, capped at the
 * maximum. Both writers stamp the current UTC time as the last-modified time. WriteTo and ReadFrom
 * must keep the same field order.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;

public class UserData : IFileData
{
    protected long m_gold;
    protected long m_essence;
    protected long m_heart;
    protected long m_lastHeartUpdateTime;
    protected long m_lastTreasureTime;
    protected int m_cardMileage;
    protected int m_equippedCard;
    protected string m_freeTreasureName = string.Empty;

    protected long m_lastModifiedTime;

    /// <summary>
    /// A new player starts with full hearts, a heart timer set to now, and a treasure time set to
    /// TimeManager's InitTime.
    /// </summary>
    public UserData()
    {
        m_heart = DataManager.instance.Common.MaxHeart;
        m_lastHeartUpdateTime = TimeManager.instance.CurTime.Ticks;

        m_lastTreasureTime = TimeManager.instance.InitTime.Ticks;
    }

    /// <summary>
    /// SetInfo does not touch m_freeTreasureName or m_lastModifiedTime, so both keep their previous
    /// values.
    /// </summary>
    public void SetInfo(s2c.UserInfo info)
    {
        m_gold = info.gold;
        m_essence = info.essence;
        m_lastTreasureTime = info.last_treasure_open_time;
        m_heart = info.heart;
        m_lastHeartUpdateTime = info.last_heart_update_time;
        m_cardMileage = info.card_mileage;
        m_equippedCard = info.equipped_card;
    }

    ////////////////////// Gold //////////////////////
    public long Gold
    {
        get { return m_gold;}
        set { m_gold = value;}
    }
    /// <summary>
    /// Subtracts without checking the balance, so callers must confirm the player can afford the
    /// amount first.
    /// </summary>
    public void UseGold(int amount)
    {
        m_gold -= amount;
    }
    public void AddGold(int amount)
    {
        m_gold += amount;
    }

    ////////////////////// Essence //////////////////////
    public long Essence
    {
        get { return m_essence;}
        set { m_essence = value;}
    }
    public void UseEssence(int amount)
    {
        m_essence -= amount;
    }
    public void AddEssence(int amount)
    {
        m_essence += amount;
    }
    ////////////////////// Heart //////////////////////
    public long Heart
    {
		get {return m_heart;}
    }
    public void UseHeart(int amount)
    {
        // At max hearts the regen timer is idle, so spending restarts the clock from now. Below
        // max, the running period continues.
        if (m_heart == DataManager.instance.Common.MaxHeart)
            m_lastHeartUpdateTime = TimeManager.instance.CurTime.Ticks;
        
        m_heart -= amount;
    }
    public void AddHeart(int amount)
    {
        m_heart += amount;
    }
    public void AddHeart(long amount)
    {
        m_heart += amount;
    }

    public long LastHeartUpdateTime
    {
        get { return m_lastHeartUpdateTime;}
    }
    public long HeartUpdateRemainTime
    {
        // The result is ticks until the next heart: last update plus HeartRefreshSeconds, minus
        // now. It goes negative once a heart is overdue.
        get { return new DateTime(LastHeartUpdateTime).AddSeconds(DataManager.instance.Common.HeartRefreshSeconds).Ticks - TimeManager.instance.CurTime.Ticks; }
    }
    public bool IsHeartFull
    {
        get { return m_heart >= DataManager.instance.Common.MaxHeart; }
    }
    public bool IsHeartEmpty
    {
        get { return m_heart <= 0; }
    }

	public bool UpdateTimer()
	{
        bool retValue = false;

        // Returns true only when hearts were actually added.
        if(UpdateHeartTime())
        {
            retValue = true;
        }

        return retValue;
	}

    private bool UpdateHeartTime()
    {
        // At full hearts nothing is granted and the timestamp is not advanced.
        if (IsHeartFull)
            return false;

        // Convert.ToInt64 rounds the fractional seconds to the nearest whole number rather than
        // truncating.
        long secondsRemain = Convert.ToInt64(new TimeSpan(HeartUpdateRemainTime).TotalSeconds);
        
        if (0 >= secondsRemain)
        {
            // Example with HeartRefreshSeconds 300 and secondsRemain -650: the division truncates
            // to 2, and the one period that ended at zero adds 1, so 3 hearts are owed. With
            // capacity 5 diff is 3; with capacity 2 diff is 2.
            long hbCount = (long)((double)(-secondsRemain) / (double)DataManager.instance.Common.HeartRefreshSeconds);
            long capacity = (DataManager.instance.Common.MaxHeart - m_heart);
            long diff = (capacity > hbCount + 1) ? (1 + hbCount) : capacity;
           
            AddHeart(diff);
            // The timestamp advances by exactly diff periods rather than jumping to now, so a
            // partial period carries over (50 s in the example above).
            m_lastHeartUpdateTime = new DateTime(LastHeartUpdateTime).AddSeconds(DataManager.instance.Common.HeartRefreshSeconds * diff).Ticks;
            return true;
        }

        return false;
    }

    ////////////////////// Treasure //////////////////////
    public long LastTreasureTime 
    {
        get { return m_lastTreasureTime; }
        set { m_lastTreasureTime = value; }
    }
    public long TreasureOpenRemainTime
    {
        // Same pattern as the heart timer: the value is negative once TreasureOpenSeconds have
        // passed since the last open.
        get { return new DateTime(m_lastTreasureTime).AddSeconds(DataManager.instance.Common.TreasureOpenSeconds).Ticks - TimeManager.instance.CurTime.Ticks; }
    }
    public string FreeTreasureName
    {
        get { return m_freeTreasureName; }
        set { m_freeTreasureName = value; }
    }

    ////////////////////// Card //////////////////////
    public int CardMileage
    {
        get { return m_cardMileage; }
        set { m_cardMileage = value; }
    }
    public bool IsMileageFull
    {
        get { return m_cardMileage >= DataManager.instance.Common.MileageMax; }
    }
    public int EquippedCard
    {
        get { return m_equippedCard; }
        set { m_equippedCard = value; }
    }

    // IFileData interface
    public long LastModifiedTime
    {
        get { return m_lastModifiedTime; }
    }
    public void WriteTo(BinaryWriter writer)
    {
        writer.Write(m_gold);
        writer.Write(m_essence);
        writer.Write(m_heart);
        writer.Write(m_lastHeartUpdateTime);
        writer.Write(m_lastTreasureTime);
        // BinaryWriter length-prefixes the string, which is what ReadString expects at the same
        // position in ReadFrom.
        writer.Write(m_freeTreasureName);
        writer.Write(m_cardMileage);
        writer.Write(m_equippedCard);

        // Saving updates LastModifiedTime as a side effect.
        m_lastModifiedTime = DateTime.UtcNow.Ticks;

        writer.Write(m_lastModifiedTime);
    }
    public void ReadFrom(BinaryReader reader)
    {
        m_gold = reader.ReadInt64();
        m_essence = reader.ReadInt64();
        m_heart = reader.ReadInt64();
        m_lastHeartUpdateTime = reader.ReadInt64();
        m_lastTreasureTime = reader.ReadInt64();
        m_freeTreasureName = reader.ReadString();
        m_cardMileage = reader.ReadInt32();
        m_equippedCard = reader.ReadInt32();
        
        // If the stream ends right after the equipped card, m_lastModifiedTime keeps its current
        // value.
        if (reader.BaseStream.Position < reader.BaseStream.Length)
            m_lastModifiedTime = reader.ReadInt64();
    }

    // JSON interface
    public string WriteToJson()
    {
        // The JSON form leaves out the free treasure name, unlike the binary form.
        Hashtable hashtable = new Hashtable();

        hashtable.Add("gold", m_gold);
        hashtable.Add("essence", m_essence);
        hashtable.Add("heart", m_heart);
        hashtable.Add("last_heart_update_time", m_lastHeartUpdateTime);
        hashtable.Add("last_treasure_time", m_lastTreasureTime);
        hashtable.Add("card_mileage", m_cardMileage);
        hashtable.Add("equipped_card", m_equippedCard);
        m_lastModifiedTime = DateTime.UtcNow.Ticks;
        hashtable.Add("last_modified_time", m_lastModifiedTime);

        return MiniJSON.JsonEncode(hashtable);
    }
    public void ReadFrom(Hashtable hashtable)
    {
        m_gold = Convert.ToInt64(hashtable["gold"]);
        m_essence = Convert.ToInt64(hashtable["essence"]);
        // The explicit unboxing requires a boxed double here, or an InvalidCastException is
        // thrown. The other fields use Convert, which accepts any numeric type.
        m_heart = Convert.ToInt64((double)hashtable["heart"]);
        m_lastHeartUpdateTime = Convert.ToInt64(hashtable["last_heart_update_time"]);
        m_lastTreasureTime = Convert.ToInt64(hashtable["last_treasure_time"]);
        m_cardMileage = Convert.ToInt32(hashtable["card_mileage"]);
        m_equippedCard = Convert.ToInt32(hashtable["equipped_card"]);
        // The timestamp key is optional; when it is absent, the current value is kept.
        if (hashtable["last_modified_time"] != null)
            m_lastModifiedTime = Convert.ToInt64(hashtable["last_modified_time"]);
    }
}
