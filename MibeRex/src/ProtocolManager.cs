/*
 * Gives each request (c2s) and response (s2c) message type a numeric ID derived from its full type
 * name, with lookup tables in both directions. NetworkManager uses the IDs to key response
 * handlers. PacketSave serializes and deserializes through the shared Protocol instance. Types not
 * registered in the constructor cannot be looked up, and both lookups log and rethrow.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using ProtoBuf;

[System.Serializable]
public class ProtocolManager
{
    /// <summary>
    /// AddMessage fills both tables together, and they must stay in step: ID to type for decoding
    /// by ID, type to ID for handler keys.
    /// </summary>
    private Dictionary<uint, Type> ID_MSG_TABLE = new Dictionary<uint, Type>();
    private Dictionary<Type, uint> MSG_ID_TABLE = new Dictionary<Type, uint>();

    private Protocol m_protocol = new Protocol();

    public ProtocolManager()
    {
        AddMessage(typeof(c2s.VersionInfo));
        AddMessage(typeof(c2s.Login));
        AddMessage(typeof(c2s.RegisterPushId));
        AddMessage(typeof(c2s.RegisterCountryCode));
        AddMessage(typeof(c2s.SocialLogin));
        AddMessage(typeof(c2s.Load));
        AddMessage(typeof(c2s.LoadFriends));

        AddMessage(typeof(c2s.StageLog));
        AddMessage(typeof(c2s.StageStart));
        AddMessage(typeof(c2s.StageClear));
        AddMessage(typeof(c2s.StageFail));
        AddMessage(typeof(c2s.StageAllReset));

        AddMessage(typeof(c2s.BoosterBuy));
        AddMessage(typeof(c2s.BoosterUse));

        AddMessage(typeof(c2s.StarBoxReceive));
        AddMessage(typeof(c2s.TreasureOpen));

        AddMessage(typeof(c2s.CashBuy));
        AddMessage(typeof(c2s.GoldBuy));

        AddMessage(typeof(c2s.PortOpen));

        AddMessage(typeof(c2s.CharacterEquip));
        AddMessage(typeof(c2s.CharacterLevelUp));
        AddMessage(typeof(c2s.CharacterConvert));

        AddMessage(typeof(s2c.VersionInfo));
        AddMessage(typeof(s2c.Login));
        AddMessage(typeof(s2c.RegisterPushId));
        AddMessage(typeof(s2c.RegisterCountryCode));
        AddMessage(typeof(s2c.SocialLogin));
        AddMessage(typeof(s2c.Load));
        AddMessage(typeof(s2c.LoadFriends));

        AddMessage(typeof(s2c.StageStart));
        AddMessage(typeof(s2c.StageClear));
        AddMessage(typeof(s2c.StageFail));
        AddMessage(typeof(s2c.StageAllReset));

        AddMessage(typeof(s2c.BoosterBuy));
        AddMessage(typeof(s2c.BoosterUse));

        AddMessage(typeof(s2c.StarBoxReceive));
        AddMessage(typeof(s2c.TreasureOpen));

        AddMessage(typeof(s2c.CashBuy));
        AddMessage(typeof(s2c.GoldBuy));

        AddMessage(typeof(s2c.PortOpen));

        AddMessage(typeof(s2c.CharacterEquip));
        AddMessage(typeof(s2c.CharacterLevelUp));
        AddMessage(typeof(s2c.CharacterConvert));
    }

    public void Serialize(Stream stream, object packet)
    {
        m_protocol.Serialize(stream, packet);
    }

    /// <summary>
    /// Sums each character code multiplied by 2 raised to its position plus one, in unsigned
    /// arithmetic that wraps. Example: "ab" gives 97*2 + 98*4 = 586. Different names can produce
    /// the same ID.
    /// </summary>
    public static uint GenerateID(string msgName)
    {
        UInt32 id = 0;
        for (int i = 0; i < msgName.Length; i++)
        {
            id += msgName[i] * (uint)Mathf.Pow(2, i + 1);
        }
        return id;
    }

    /// <summary>
    /// On an ID collision the first Add throws, so neither table changes. The earlier type keeps
    /// the ID, both types are logged, and the later type gets no ID, so GetMessageID throws for it.
    /// Registering the same type twice fails the same way.
    /// </summary>
    void AddMessage(Type type)
    {
        uint id = GenerateID(type.ToString());

        try
        {
            ID_MSG_TABLE.Add(id, type);
            MSG_ID_TABLE.Add(type, id);
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
            Debug.LogError(type.ToString() + " - " + ID_MSG_TABLE[id].ToString());
        }
    }

    public uint GetMessageID(Type type)
    {
        try
        {
            return MSG_ID_TABLE[type];
        }
        catch (Exception e)
        {
            Debug.LogError(type.ToString() + " : " + e.ToString());
            throw e;
        }
    }

    public Type GetMessageType(uint id)
    {
        try
        {
            return ID_MSG_TABLE[id];
        }
        catch (System.Exception e)
        {
            Debug.LogError(id.ToString() + " : " + e.ToString());
            throw e;
        }
    }

    /// <summary>
    /// Decodes a message whose type is known only by ID. An unknown ID throws from GetMessageType
    /// before any decoding.
    /// </summary>
    public ProtoBuf.IExtensible GetMessage(uint id, Stream stream)
    {
        ProtoReader reader = new ProtoReader(stream, m_protocol, null);
        return m_protocol.Deserialize(reader, null, GetMessageType(id)) as ProtoBuf.IExtensible;
    }

    public delegate object MessageHandler(Stream stream, object value, Type type);
    /// <summary>
    /// Decodes the stream as the given type; the as cast yields null if the result does not
    /// implement IExtensible.
    /// </summary>
    public ProtoBuf.IExtensible Deserialize(Stream stream, Type type)
    {
        return m_protocol.Deserialize(stream, null, type) as ProtoBuf.IExtensible;
    }
}
