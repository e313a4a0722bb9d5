/*
 * A static front for rewarded video. Init must run first: it builds the one controller from the
 * profile's networks. IsReady, Load and Show all use that controller, so calling them before Init
 * throws on the null field.
 */
using System;

namespace JALMENIA.Advertisement {
	/// <summary>
	/// Rewarded video entry point over one VideoAdController.
	/// </summary>
	public static class VideoAd {

		private static VideoAdController _Controller;

		public static void Init(MediationProfile profile) {
			_Controller = new VideoAdController();
			_Controller.InitWithProviders(profile.Networks);
		}

		public static bool IsReady {
			get {
				return _Controller.AdLoadState == LoadState.Loaded;
			}
		}

		public static void Load(Action<Result> callback) {
			_Controller.Load(callback);
		}

		public static void Show(Action<Result> callback) {
			_Controller.Show(callback);
		}
	}
}
