using UnityEngine;

namespace JALMENIA.Advertisement {
	/// <summary>
	/// Test provider for the editor: every load and show succeeds on a later frame.
	/// </summary>
	public class EditorVideoProvider : Provider, AdProvider {

		public static EditorVideoProvider Create() {
			GameObject go = new GameObject("Editor Video Provider");
			return go.AddComponent<EditorVideoProvider>();
		}

		public void Init() {
		}

		public void Load() {
			DispatchLater(DispatchLoadSuccess);
		}

		public void Show() {
			Debug.Log("[EditorVideoProvider] Test video shown");
			DispatchLater(DispatchShowSuccess);
		}

		public override AdNetwork Network {
			get {
				return AdNetwork.TestAd;
			}
		}
	}
}
