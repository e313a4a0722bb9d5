using UnityEngine;
using Xunit;

// The title, the terms, the start into the lobby, the social logins, sounds, session expiry, restart.
public class HostTests : HostFixture
{
	/// <summary>
	/// The Title object is looked up again on each use, so the property follows the object in the
	/// current scene.
	/// </summary>
	Animator Title { get { return Find("Title").GetComponent<Animator>(); } }

	// The title animation has run through, so its event has opened (or skipped) the terms.
	void ToTitleEnd()
	{
		// A normalizedTime of 1 or more means the title state has played through once.
		RunUntil(() => Title.GetCurrentAnimatorStateInfo(0).IsName("Scene_Title") && Title.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f);
		Frames(2);
	}

	[Fact]
	public void BootSplashAndTitle()
	{
		Start();
		Assert.Equal("Ver " + Application.version, Label("VersionLabel"));
		Frames(1);
		Assert.True(Title.enabled);
		Assert.False(Find("FirstLoadingLabel").GetComponent<UILabel>().enabled);
		// The animator goes from the logo through the splash to the title.
		Assert.True(Title.GetCurrentAnimatorStateInfo(0).IsName("Scene_Logo"));
		RunUntil(() => Title.GetCurrentAnimatorStateInfo(0).IsName("Google_Splash"));
		RunUntil(() => Title.GetCurrentAnimatorStateInfo(0).IsName("Scene_Title"));
		Assert.NotNull(Find("StartButton"));
		Assert.Equal("Facebook Login", Label("Label"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TermsOfServiceInKorean()
	{
		Start(SystemLanguage.Korean);
		ToTitleEnd();
		Assert.NotNull(Find("TermsOfService"));
		Assert.Null(Find("StartButton"));
		Click("Agreement1");
		// One agreement alone leaves the panel open. Both are needed to close it and mark the
		// terms complete.
		Frames(2);
		Assert.NotNull(Find("TermsOfService"));
		Click("Agreement2");
		Frames(2);
		Assert.Null(Find("TermsOfService"));
		Assert.True(PlayerPrefsData.IsTermsOfServicesComplete);
		Assert.Equal("페이스북 로그인", Label("Label"));
		ToLobby();
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void NoTermsInEnglish()
	{
		Start();
		ToTitleEnd();
		Assert.Null(Find("TermsOfService"));
		// English skips the terms without marking them complete.
		Assert.False(PlayerPrefsData.IsTermsOfServicesComplete);
	}

	[Fact]
	public void StartIntoLobby()
	{
		Start();
		ToTitleEnd();
		Click("StartButton");
		RunUntil(() => Application.loadedLevelName == "LobbyScene");
		Assert.NotNull(Find("Loading UI Root"));
		int tips = 0;
		foreach (string tip in new[] { "Tip1", "Tip2", "Tip3" }) if (Find(tip) != null) tips++;
		// Exactly one of the three loading tips is shown.
		Assert.Equal(1, tips);
		RunUntil(() => Find("Loading UI Root") == null, 240);
		Assert.Equal("5", Label("HeartNumber"));
		Assert.Equal("0", Label("GoldNumber"));
		Assert.NotNull(Find("StageMap_theme1(Clone)"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void FacebookLoginAndLogout()
	{
		Start();
		ToTitleEnd();
		Click("FacebookButton");
		RunUntil(() => Find("FacebookButton") == null && Find("StartButton") != null);
		// The account is keyed by "fb_" plus the Facebook id, and the database maps that key to
		// the user id.
		string fb = "fb_" + Settings.FacebookId;
		Assert.Equal(fb, XCSingleton<SessionManager>.instance.AccountName);
		Assert.Contains(Settings.UserId, StandIns.Firebase.GetFirebaseUnityDatabase().Read(fb));
		Assert.NotNull(StandIns.Firebase.GetFirebaseUnityDatabase().Read("user_" + Settings.UserId + "/info"));
		ToLobby();
		Assert.Equal("5", Label("HeartNumber"));
		Click("MenuButton");
		Click("FacebookLogoutButton");
		Assert.False(XCSingleton<SocialManager>.instance.IsFacebookLoggedIn);
		Assert.False(XCSingleton<FirebaseManager>.instance.IsLoggedIn);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void GoogleLogin()
	{
		Start();
		ToTitleEnd();
		Click("GoogleButton");
		RunUntil(() => XCSingleton<SocialManager>.instance.IsGoogleLoggedIn && Find("StartButton") != null);
		Assert.True(XCSingleton<FirebaseManager>.instance.IsLoggedIn);
		Assert.NotNull(StandIns.Firebase.GetFirebaseUnityDatabase().Read("user_" + Settings.UserId + "/info"));
		ToLobby();
		Assert.Equal("5", Label("HeartNumber"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SoundRefresh()
	{
		Start();
		ToTitleEnd();
		Click("SoundRefreshButton");
		Assert.NotNull(Find("StartButton"));
		Assert.Null(Find("LoadingText"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SessionExpiredPopup()
	{
		Start();
		ToTitleEnd();
		Click("FacebookButton");
		RunUntil(() => Find("FacebookButton") == null && Find("StartButton") != null);
		// Another device signs in to the same account and takes the session over.
		StandIns.Firebase.GetFirebaseUnityDatabase().UpdateChildrenToMainDatabase("{\"session_key\":\"other-device\"}", "session_" + Settings.UserId);
		Click("StartButton");
		RunUntil(() => Find("SessionExpired") != null);
		Click("OKButton");
		Assert.True(Engine.QuitRequested);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Restart_LoadsTheSameData()
	{
		Start();
		ToTitleEnd();
		Click("FacebookButton");
		RunUntil(() => Find("FacebookButton") == null && Find("StartButton") != null);
		ToLobby();
		XCSingleton<UserDataManager>.instance.UserData.AddGold(120);
		XCSingleton<UserDataManager>.instance.SaveUserData();
		// A frame passes after the save. The second Start reuses the same DataPath and Settings,
		// so the Facebook account and the 120 gold return without another login.
		Frames(1);

		Start();
		ToTitleEnd();
		ToLobby();
		Assert.Equal("120", Label("GoldNumber"));
		Assert.Equal("fb_" + Settings.FacebookId, XCSingleton<SessionManager>.instance.AccountName);
		Assert.Empty(Engine.Errors);
	}
}
