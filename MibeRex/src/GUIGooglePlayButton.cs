/*
 * Toggle button for Google Play features. It blocks its own input every frame while the Google
 * Play connection is down, and tracks an open flag that OnOpen toggles and OnClose clears.
 */
using UnityEngine;

public class GUIGooglePlayButton : MonoBehaviour
{
	private UIToggle m_toggleBtn;

	public UISprite m_buttonIcon;
	public UISprite m_achievementIcon;

	private bool m_isOpened;

	// Use this for initialization
	void Start ()
	{
		m_buttonIcon.spriteName = "google_branding_icon";
		m_achievementIcon.spriteName = "achievements_icon";
		m_toggleBtn = GetComponent<UIToggle> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.IsConnected) {
			m_toggleBtn.SetIsInputBlocked(false);
		} else {
			m_toggleBtn.SetIsInputBlocked(true);
		}
	}

	public void OnOpen()
	{
		// When not connected, a press only starts a connection attempt and leaves the open state
		// unchanged.
		if (!SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.IsConnected) {
			SA.Common.Pattern.Singleton<GooglePlayConnection> .Instance.Connect ();
			return ;
		}

		// A second press while open closes it, so the flag alternates between presses.
		if (m_isOpened) {
			OnClose ();
		} else {
			m_isOpened = true;
		}
	}

	public void OnClose()
	{
		m_isOpened = false;
	}
}
