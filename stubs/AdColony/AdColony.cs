// Stand-in for the AdColony SDK: a video is available per the settings; a shown video reports, on a later frame, that it was watched.
using System;

public static class AdColony
{
	public static event Action<bool, string> OnAdAvailabilityChange;
	public static event Action OnVideoStarted;
	public static event Action<bool> OnVideoFinished;
	public static event Action<bool, string, int> OnV4VCResult;

	static bool s_configured;

	internal static void ResetStandIn()
	{
		s_configured = false;
		OnAdAvailabilityChange = null;
		OnVideoStarted = null;
		OnVideoFinished = null;
		OnV4VCResult = null;
	}

	public static void Configure(string appVersion, string appId, string[] zoneIds) { s_configured = true; }

	public static bool IsVideoAvailable(string zoneId) { return s_configured && StandInSettings.Current.AdAvailable; }

	public static void ShowV4VC(bool popupResult, string zoneId)
	{
		bool available = IsVideoAvailable(zoneId);
		StandIns.Later(() =>
		{
			if (available && OnVideoStarted != null)
				OnVideoStarted();
			if (OnVideoFinished != null)
				OnVideoFinished(available);
			if (OnV4VCResult != null)
				OnV4VCResult(available, "reward", available ? 1 : 0);
		});
	}
}

public class AdColonyAd
{
	public bool shown;
}
