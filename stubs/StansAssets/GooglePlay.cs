// Stand-in for Stan's Assets' Google Play services: connection (answers on a later frame), achievements, saved games.
using System;
using System.Collections.Generic;

public enum GPConnectionState { Disconnected, Connecting, Connected }

public class GooglePlayConnectionResult
{
	public bool IsSuccess;
	public string code;
}

public class GooglePlayConnection : SA.Common.Pattern.Singleton<GooglePlayConnection>
{
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;
	public static event Action<GPConnectionState> ActionConnectionStateChanged;

	GPConnectionState m_state = GPConnectionState.Disconnected;

	public bool IsConnected { get { return m_state == GPConnectionState.Connected; } }

	internal static void ResetStandIn()
	{
		ActionConnectionResultReceived = null;
		ActionConnectionStateChanged = null;
	}

	public void Connect()
	{
		if (m_state != GPConnectionState.Disconnected)
			return;
		m_state = GPConnectionState.Connecting;
		StandIns.Later(() =>
		{
			GooglePlayConnectionResult result = new GooglePlayConnectionResult();
			result.IsSuccess = StandInSettings.Current.GooglePlayConnects;
			result.code = result.IsSuccess ? "SUCCESS" : "SIGN_IN_FAILED";
			m_state = result.IsSuccess ? GPConnectionState.Connected : GPConnectionState.Disconnected;
			if (ActionConnectionStateChanged != null)
				ActionConnectionStateChanged(m_state);
			if (ActionConnectionResultReceived != null)
				ActionConnectionResultReceived(result);
		});
	}
}

public class GooglePlayManager : SA.Common.Pattern.Singleton<GooglePlayManager>
{
	// Test hooks: what the game asked for.
	public readonly List<string> UnlockedAchievements = new List<string>();
	public int AchievementsUIShown;

	public void UnlockAchievementById(string achievementId) { UnlockedAchievements.Add(achievementId); }

	public void ShowAchievementsUI() { AchievementsUIShown++; }
}

public class GooglePlaySavedGamesManager : SA.Common.Pattern.Singleton<GooglePlaySavedGamesManager>
{
	public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded;

	internal static void ResetStandIn() { ActionGameSaveLoaded = null; }

	// No snapshot is saved in the cloud: each load fails, on a later frame.
	public void LoadSpanshotByName(string name)
	{
		StandIns.Later(() =>
		{
			GP_SpanshotLoadResult result = new GP_SpanshotLoadResult();
			result.Snapshot.meta.Title = name;
			if (ActionGameSaveLoaded != null)
				ActionGameSaveLoaded(result);
		});
	}
}

public class GP_SpanshotLoadResult
{
	public bool IsSucceeded;
	public GP_Snapshot Snapshot = new GP_Snapshot();
}

public class GP_Snapshot
{
	public GP_SnapshotMeta meta = new GP_SnapshotMeta();
	public byte[] bytes = new byte[0];
}

public class GP_SnapshotMeta
{
	public string Title;
}
