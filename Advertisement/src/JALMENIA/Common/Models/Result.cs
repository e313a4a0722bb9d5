namespace JALMENIA.Common.Models {
	/// <summary>
	/// Succeeded when no error is given.
	/// </summary>
	public class Result {

		protected Error _Error = null;

		public Result() {
		}

		public Result(Error error) {
			_Error = error;
		}

		public bool IsSucceeded {
			get {
				return _Error == null;
			}
		}

		public Error Error {
			get {
				return _Error;
			}
		}
	}
}
