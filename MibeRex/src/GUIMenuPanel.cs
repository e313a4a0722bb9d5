/*
 * Drives the lobby menu drawer's show and hide and its social button. When Facebook is already
 * connected, the button invites friends; otherwise it runs a connect flow. That flow shows
 * GUISocialConnectPanel in the Connecting state and calls NetworkManager.ConnectSocial. Depending
 * on the reported state, it then either reloads all server data and offers a lobby reload, or
 * loads only the friends, and ends on the Success panel. A failed connect shows the Fail panel.
 */
using UnityEngine;

/// <summary>
/// The lobby's menu drawer (field navigation and settings). Its social button connects Facebook,
/// as the friend ranking's does.
/// </summary>
public class GUIMenuPanel : MonoBehaviour
{
	public static GUIMenuPanel s_instance;

	public static GUIMenuPanel instance
	{
		get
		{
			// Falls back to a search when Awake has not run yet. GetComponentInChildren with true
			// also finds the drawer while its object is inactive.
			if (s_instance == null)
			{
				UIRoot manager = GameObject.FindObjectOfType<UIRoot>();
				s_instance = manager.GetComponentInChildren<GUIMenuPanel>(true);
			}
			return s_instance;
		}
	}

	void Awake()
	{
		s_instance = this;
	}

	void OnDestroy()
	{
		// Clearing the reference lets the next access search the scene again instead of returning
		// a destroyed component.
		s_instance = null;
	}

	public void OpenPanel()
	{
		gameObject.SetActive(true);
		// The animation handlers are optional, and DontRequireReceiver keeps the call silent when
		// no component handles them.
		SendMessage("OpenAnimation", SendMessageOptions.DontRequireReceiver);
	}

	public void ClosePanel()
	{
		SendMessage("CloseAnimation", SendMessageOptions.DontRequireReceiver);
	}

	public void SocialBtnClicked()
	{
		if (XCSingleton<SocialManager>.instance.IsFacebookLoggedIn)
		{
			XCSingleton<SocialManager>.instance.InviteFriends();
		}
		else
		{
			GUISocialConnectPanel.instance.SetSocialState(GUISocialConnectPanel.SocialState.Facebook);
			GUISocialConnectPanel.instance.OpenPanel(GUISocialConnectPanel.ConnectState.Connecting);
			XCSingleton<NetworkManager>.instance.ConnectSocial(ConnectSocialFinished);
		}
	}

	/// <summary>
	/// State 2 (an account found on the server) reloads everything and then the lobby; otherwise
	/// only the friends are loaded.
	/// </summary>
	void ConnectSocialFinished(bool success, int state, string error)
	{
		if (success)
		{
			if (state == 2)
			{
				XCSingleton<NetworkManager>.instance.loadAllFinishedEvent += LoadAllFinishedEvent;
				XCSingleton<NetworkManager>.instance.LoadAllFromServer();
			}
			else
			{
				XCSingleton<NetworkManager>.instance.loadAllFinishedEvent += LoadSocialFriendsFinishedEvent;
				XCSingleton<NetworkManager>.instance.LoadSocialFriends();
			}
		}
		else
		{
			GUISocialConnectPanel.instance.SetSocialState(GUISocialConnectPanel.SocialState.Facebook);
			GUISocialConnectPanel.instance.OpenPanel(GUISocialConnectPanel.ConnectState.Fail);
		}
	}

	void LoadAllFinishedEvent(bool success)
	{
		// The scene reload waits until the player confirms the Success panel.
		GUISocialConnectPanel.instance.okBtnEvent += ReloadScene;
		GUISocialConnectPanel.instance.SetSocialState(GUISocialConnectPanel.SocialState.Facebook);
		GUISocialConnectPanel.instance.OpenPanel(GUISocialConnectPanel.ConnectState.Success);
	}

	void ReloadScene()
	{
		GUILoadingCtrl.LoadLevel("LobbyScene");
	}

	void LoadSocialFriendsFinishedEvent(bool success)
	{
		GUISocialConnectPanel.instance.SetSocialState(GUISocialConnectPanel.SocialState.Facebook);
		GUISocialConnectPanel.instance.OpenPanel(GUISocialConnectPanel.ConnectState.Success);
	}
}
