// Stand-in for the Google Mobile Ads types the game's GoogleMobileAds/Common interfaces name (nothing loads an ad).
using System;

namespace GoogleMobileAds.Api
{
	public class AdRequest { }

	public class AdSize { }

	public class AdFailedToLoadEventArgs : EventArgs
	{
	}

	public class CustomNativeEventArgs : EventArgs { }
}
