/*
 * Declares a seamless singleton with sync, load, save and delete entry points; Awake only runs the
 * base-class setup.
 */
using UnityEngine;
using ProtoBuf;

public class ServerSyncManager : XCSingletonSeamless<ServerSyncManager>
{

	override protected void Awake() {
        base.Awake();
    }

	public void Clear()
	{
	}

	public void PacketErrorOccured(IExtensible message)
	{

	}

	public void SyncClient()
	{

	}

	public void SyncServer()
	{

	}

	public void LoadAll()
	{
        
	}

	public void SaveAll()
	{
        
	}

	public static void DeleteAll()
	{
        
	}
}
