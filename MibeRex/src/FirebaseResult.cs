/*
 * Holds a handler's reply; Complete sets Result and marks it done.
 */
using UnityEngine;

public class FirebaseResult
{
	public bool IsComplete;
	public ProtoBuf.IExtensible Result;
	
	public FirebaseResult()
	{
	}
	
	public void Complete(ProtoBuf.IExtensible result)
	{
		this.IsComplete = true;
		this.Result = result;
	}
}
