using System.Collections.Generic;

namespace JALMENIA.Advertisement {
	/// <summary>
	/// The networks to use, in fallback order.
	/// </summary>
	public class MediationProfile {

		private List<AdNetwork> _Networks = new List<AdNetwork>();

		public void Add(AdNetwork network) {
			_Networks.Add(network);
		}

		public List<AdNetwork> Networks {
			get {
				return _Networks;
			}
		}
	}
}
