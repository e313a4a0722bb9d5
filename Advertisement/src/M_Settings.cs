/// <summary>
/// The ad framework's settings: network ids, the app version and the video load timeout in seconds.
/// </summary>
public class M_Settings
{
	private static M_Settings s_instance;

	public static M_Settings Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new M_Settings();
			}
			return s_instance;
		}
	}

	public string AppVersion = "1.0";
	public string AdColony_Android_ID = "YOUR_ADCOLONY_ANDROID_APP_ID";
	public string AdColonyZone_Android = "YOUR_ADCOLONY_ANDROID_ZONE_ID";
	public string AdColony_IOS_ID = "YOUR_ADCOLONY_IOS_APP_ID";
	public string AdColonyZone_IOS = "YOUR_ADCOLONY_IOS_ZONE_ID";
	public string UnityAds_GameID = "YOUR_UNITY_ADS_GAME_ID";
	public bool IsEditorTestingEnabled = false;
	public float VideoLoadTimeOut = 30f;
}
