/*
 * Wraps the Unity Ads rewarded placement as a provider. Init starts the SDK with the game id from
 * M_Settings. Load only sets a flag, and Update polls each frame until the placement is ready,
 * then raises AdLoaded once. Show hands the SDK a callback that turns its result into AdFinished.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

namespace JALMENIA.Advertisement {
	/// <summary>
	/// Unity Ads rewarded video. The SDK preloads by itself: a load request waits until the
	/// placement is ready, and the controller's timeout settles it otherwise.
	/// </summary>
	public class UnityAdsVideoProvider : Provider, AdProvider {

		private const string PLACEMENT_ID = "rewardedVideo";

		private bool _IsLoading = false;

		public static UnityAdsVideoProvider Create() {
			GameObject go = new GameObject("UnityAds Video Provider");
			return go.AddComponent<UnityAdsVideoProvider>();
		}

		public void Init() {
			UnityEngine.Advertisements.Advertisement.Initialize(M_Settings.Instance.UnityAds_GameID);
		}

		public void Load() {
			_IsLoading = true;
		}

		/// <summary>
		/// If the placement never becomes ready, nothing is raised here and the flag stays set.
		/// </summary>
		private void Update() {
			if(_IsLoading && UnityEngine.Advertisements.Advertisement.IsReady(PLACEMENT_ID)) {
				_IsLoading = false;
				DispatchLoadSuccess();
			}
		}

		public void Show() {
			ShowOptions options = new ShowOptions();
			options.resultCallback = HandleShowResult;
			UnityEngine.Advertisements.Advertisement.Show(PLACEMENT_ID, options);
		}

		private void HandleShowResult(ShowResult result) {
			// A skip reports code 1 and any other non-finished result reports code 0, so callers
			// can tell the two apart.
			switch(result) {
				case ShowResult.Finished:
					DispatchShowSuccess();
					break;
				case ShowResult.Skipped:
					DispatchShowFailed(1, "Video skipped");
					break;
				default:
					DispatchShowFailed(0, "Video failed");
					break;
			}
		}

		public override AdNetwork Network {
			get {
				return AdNetwork.UnityAds;
			}
		}
	}
}
