/*
 * Bridges Google sign-in calls to an Android auth object and turns the replies into C# events and
 * a cached login state. Login, AutoLogin and Logout pass this GameObject's name to the Java side.
 * The replies arrive through the public OnGoogle… methods, which update IsLoggedIn and AccessToken
 * and then fire and clear the matching listeners. Callers therefore subscribe again before each
 * request.
 */
using UnityEngine;

/// <summary>
/// Google sign-in through the Firebase plugin's auth object. The plugin answers by message to this
/// object; each answer fires the listeners once and then clears them.
/// </summary>
public class GoogleSignInManager : MonoBehaviour
{
	public delegate void GoogleSignInResultSuccess(string token);
	public delegate void GoogleSignInResultFailed(string error);
	public delegate void GoogleSignoutResult(string error);

	public event GoogleSignInResultSuccess googleSignInResultSuccess;
	public event GoogleSignInResultFailed googleSignInResultFailed;
	public event GoogleSignoutResult googleSignOutResult;

	private static GoogleSignInManager s_instance;

	public static GoogleSignInManager instance
	{
		get
		{
			if (s_instance == null)
			{
				// Created on first access and kept across scene loads; OnDestroy clears the
				// static, so the next access builds a new object.
				GameObject go = new GameObject("GoogleSignInManager");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<GoogleSignInManager>();
			}
			return s_instance;
		}
	}

	public bool IsLoggedIn { get; private set; }
	public string AccessToken { get; private set; }

	void OnDestroy()
	{
		if (s_instance == this)
			s_instance = null;
	}

	// Signs in without a dialog when the device already has a signed-in account.
	public void AutoLogin(AndroidJavaObject firebaseAuth, string webClientId)
	{
		firebaseAuth.Call("googleSilentSignIn", webClientId, gameObject.name);
	}

	public void Login(AndroidJavaObject firebaseAuth, string webClientId)
	{
		firebaseAuth.Call("googleSignIn", webClientId, gameObject.name);
	}

	public void Logout(AndroidJavaObject firebaseAuth)
	{
		firebaseAuth.Call("googleSignOut", gameObject.name);
	}

	public void OnGoogleSignInSucceeded(string token)
	{
		IsLoggedIn = true;
		AccessToken = token;

		// The listener is copied and both sign-in events are cleared before invoking. A handler
		// that subscribes for a retry is then kept for the next reply instead of being wiped.
		GoogleSignInResultSuccess callback = googleSignInResultSuccess;
		ClearSignInEvents();
		if (callback != null)
			callback(token);
	}

	public void OnGoogleSignInFailed(string error)
	{
		IsLoggedIn = false;
		AccessToken = string.Empty;

		GoogleSignInResultFailed callback = googleSignInResultFailed;
		ClearSignInEvents();
		if (callback != null)
			callback(error);
	}

	public void OnGoogleSignOutFinished(string error)
	{
		// A sign-out that reports an error keeps the current login state and token.
		if (string.IsNullOrEmpty(error))
		{
			IsLoggedIn = false;
			AccessToken = string.Empty;
		}

		GoogleSignoutResult callback = googleSignOutResult;
		googleSignOutResult = null;
		if (callback != null)
			callback(error);
	}

	void ClearSignInEvents()
	{
		googleSignInResultSuccess = null;
		googleSignInResultFailed = null;
	}
}
