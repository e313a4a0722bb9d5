/*
 * Keeps a list of protobuf packets of one type and persists it to a single file. The file holds an
 * Int32 count, then for each packet an Int32 byte length and its serialized bytes. Serialization
 * goes through NetworkManager's ProtocolManager, so that singleton must exist before Load or Save.
 * NeedSync is true only while the list is non-empty and StartSync has not been called since the
 * last StopSync.
 */
using System;
using System.Collections.Generic;
using System.IO;

[System.Serializable]
public class PacketSave<T> where T : ProtoBuf.IExtensible
{
    private string m_rootPath;
    private string m_fileName;

    private List<T> m_list = new List<T>();
    public List<T> List { get { return m_list; } }

    private bool m_inSync = false;
    public bool NeedSync { get { return m_list.Count > 0 && m_inSync == false; } }

    public PacketSave(string rootPath, string fileName)
    {
        m_rootPath = rootPath;
        m_fileName = fileName;
    }

    public void StartSync()
    {
        m_inSync = true;
    }

    public void StopSync()
    {
        m_inSync = false;
    }

    public void Add(IEnumerable<T> list)
    {
        m_list.AddRange(list);
    }

    public void Clear()
    {
        m_list.Clear();
    }

    public void Load()
    {
        Clear();
        // rootPath is concatenated directly with fileName, so it must end in a separator. A
        // missing file leaves the list empty.
        if (!File.Exists(m_rootPath + m_fileName))
            return;
        FileStream fs = File.OpenRead(m_rootPath + m_fileName);
        BinaryReader br = new BinaryReader(fs);

        int listCount = br.ReadInt32();
        for (int i = 0; i < listCount; ++i)
        {
            // The length prefix is consumed before parsing, so a packet that fails with
            // IOException is skipped without misaligning the next record.
            int packetLen = br.ReadInt32();
            byte[] buffer = br.ReadBytes(packetLen);
            MemoryStream ms = new MemoryStream(buffer);
            try
            {
                T packet = (T)NetworkManager.instance.ProtocolManager.Deserialize(ms, typeof(T));
                m_list.Add(packet);
            }
            catch (System.IO.IOException)
            {
            }
            ms.Close();
        }

        br.Close();
        fs.Close();
    }

    public void Save()
    {
        if (!Directory.Exists(m_rootPath))
            Directory.CreateDirectory(m_rootPath);
        FileStream fs = File.OpenWrite(m_rootPath + m_fileName);
        BinaryWriter bw = new BinaryWriter(fs);

        // Load reads exactly this many records, so any bytes after the last record are ignored.
        bw.Write(m_list.Count);
        foreach (var packet in m_list)
        {
            MemoryStream ms = new MemoryStream();
            NetworkManager.instance.ProtocolManager.Serialize(ms, packet);
            byte[] packetData = ms.ToArray();
            bw.Write(packetData.Length);
            bw.Write(packetData);
        }

        bw.Close();
        fs.Close();
    }
}
