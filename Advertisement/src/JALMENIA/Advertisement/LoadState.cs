/*
 * Load progress of a video ad; VideoAd.IsReady checks it for Loaded.
 */
namespace JALMENIA.Advertisement {
	public enum LoadState {
		Undefined,
		InProgress,
		Loaded,
		Failed
	}
}
