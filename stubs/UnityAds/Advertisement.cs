// Stand-in for the Unity Ads SDK: ready per the settings' "ad available"; Show reports on a later frame (Finished, or Failed when none).
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		static bool s_initialized;

		internal static void ResetStandIn() { s_initialized = false; }

		public static void Initialize(string gameId, bool testMode = false) { s_initialized = true; }

		public static bool IsReady(string placementId) { return s_initialized && StandInSettings.Current.AdAvailable; }

		public static void Show(string placementId, ShowOptions options)
		{
			ShowResult result = IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed;
			StandIns.Later(() =>
			{
				if (options != null && options.resultCallback != null)
					options.resultCallback(result);
			});
		}
	}
}
