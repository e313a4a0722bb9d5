/*
 * Names each ad network that providers, results and mediation profiles refer to.
 */
namespace JALMENIA.Advertisement {
	public enum AdNetwork {
		FacebookNative,
		UnityAds,
		AmazonMobileAds,
		AdColony,
		Chartboost,
		TestAd,
		Vungle
	}
}
