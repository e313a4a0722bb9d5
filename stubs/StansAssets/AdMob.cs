// Stand-in for Stan's Assets' AdMob controller and banner: banners do nothing.
using UnityEngine;

public enum GADBannerSize { BANNER }

public class AndroidAdMobController : SA.Common.Pattern.Singleton<AndroidAdMobController>
{
	int m_lastBannerId;

	public void Init(string adUnitId) { }

	public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
	{
		return new GoogleMobileAdBanner(++m_lastBannerId);
	}

	public void DestroyBanner(int id) { }
}

public class GoogleMobileAdBanner
{
	public readonly int id;
	public bool ShowOnLoad;

	public GoogleMobileAdBanner(int bannerId) { id = bannerId; }

	public void Show() { }
}
