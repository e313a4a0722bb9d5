using UnityEngine;

namespace JALMENIA.Advertisement {
	/// <summary>
	/// The Vungle SDK is not part of this build: every load fails on a later frame, so the controller
	/// moves on to the next network.
	/// </summary>
	public class VungleVideoProvider : Provider, AdProvider {

		public static VungleVideoProvider Create() {
			GameObject go = new GameObject("Vungle Video Provider");
			return go.AddComponent<VungleVideoProvider>();
		}

		public void Init() {
		}

		public void Load() {
			DispatchLater(() => DispatchLoadFailed(0, "Vungle SDK not available"));
		}

		public void Show() {
			DispatchLater(() => DispatchShowFailed(0, "Vungle SDK not available"));
		}

		public override AdNetwork Network {
			get {
				return AdNetwork.Vungle;
			}
		}
	}
}
