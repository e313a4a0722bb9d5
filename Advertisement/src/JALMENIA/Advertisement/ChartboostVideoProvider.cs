using UnityEngine;

namespace JALMENIA.Advertisement {
	/// <summary>
	/// The Chartboost SDK is not part of this build: every load fails on a later frame, so the controller
	/// moves on to the next network.
	/// </summary>
	public class ChartboostVideoProvider : Provider, AdProvider {

		public static ChartboostVideoProvider Create() {
			GameObject go = new GameObject("Chartboost Video Provider");
			return go.AddComponent<ChartboostVideoProvider>();
		}

		public void Init() {
		}

		public void Load() {
			DispatchLater(() => DispatchLoadFailed(0, "Chartboost SDK not available"));
		}

		public void Show() {
			DispatchLater(() => DispatchShowFailed(0, "Chartboost SDK not available"));
		}

		public override AdNetwork Network {
			get {
				return AdNetwork.Chartboost;
			}
		}
	}
}
