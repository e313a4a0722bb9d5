using JALMENIA.Common.Models;

namespace JALMENIA.Advertisement {
	/// <summary>
	/// An ad result that names the network it came from.
	/// </summary>
	public class Result : Common.Models.Result {

		public Result(AdNetwork network) : base() {
			Network = network;
		}

		public Result(AdNetwork network, Error error) : base(error) {
			Network = network;
		}

		public AdNetwork Network { get; private set; }
	}
}
