// Entry of the stand-ins for the outside SDKs and servers: installs them; runs their answers on a later frame.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class StandIns
{
	public const string FirebaseJavaClass = "com.eldetra.firebaseunitylibrary.FirebaseUnityManager";

	internal static int Generation;
	public static FirebaseStandIn.FirebaseUnityManager Firebase { get; private set; }
	static StandInsFrameHook s_hook;

	// Call after UnityEngine.Engine.Reset(...): clears the stand-ins' state and registers them.
	public static void Install(StandInSettings settings)
	{
		StandInSettings.Current = settings ?? new StandInSettings();
		Generation++;
		s_hook = null;
		Facebook.Unity.FB.ResetStandIn();
		GooglePlayConnection.ResetStandIn();
		GooglePlaySavedGamesManager.ResetStandIn();
		PermissionsManager.ResetStandIn();
		AndroidInAppPurchaseManager.ResetStandIn();
		AdColony.ResetStandIn();
		UnityEngine.Advertisements.Advertisement.ResetStandIn();
		Firebase = new FirebaseStandIn.FirebaseUnityManager();
		AndroidJavaClass.Register(FirebaseJavaClass, Firebase);
		WWW.RegisterServer(StandInSettings.Current.CouponServer, WebServerStandIns.CouponServer.Handle);
		WWW.RegisterServer(StandInSettings.Current.SupportServer, WebServerStandIns.SupportServer.Handle);
	}

	internal static string DataFile(string name)
	{
		return Path.Combine(Application.persistentDataPath, name);
	}

	// Runs the action on a later frame, never inside the caller.
	internal static void Later(Action action)
	{
		if (s_hook == null)
		{
			GameObject go = new GameObject("StandIns");
			UnityEngine.Object.DontDestroyOnLoad(go);
			s_hook = go.AddComponent<StandInsFrameHook>();
		}
		s_hook.Queue(action);
	}

	internal static void SendToObject(string objectName, string method, string text)
	{
		GameObject go = GameObject.Find(objectName);
		if (go != null)
			go.SendMessage(method, text);
	}
}

internal class StandInsFrameHook : MonoBehaviour
{
	readonly List<KeyValuePair<int, Action>> m_queue = new List<KeyValuePair<int, Action>>();

	public void Queue(Action action)
	{
		m_queue.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
	}

	void Update()
	{
		while (m_queue.Count > 0 && m_queue[0].Key < Time.frameCount)
		{
			Action action = m_queue[0].Value;
			m_queue.RemoveAt(0);
			action();
		}
	}
}
