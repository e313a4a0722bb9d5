/*
 * Each test boots the game, usually on to the lobby, and then drives it: it clicks objects found
 * by name, runs frames until a condition holds and presses the back key. It checks the outcome on
 * singletons, saved PlayerPrefsData values and visible labels. Some tests restart the game partway
 * through to show that a setting or answer was saved and read back. Every test ends by failing
 * with the first error the engine recorded, if there is one.
 */
using MibeRex;
using SA.Common.Pattern;
using UnityEngine;
using Xunit;

// Sound, language, terms, Google Play, the back key and quit, the review prompt, the test
// console, the yes/no, system and server popups, the permission refusal.
public class SettingsTests : HostFixture
{
	/// <summary>
	/// Waits until the title animator is in its Scene_Title state and has played it through once
	/// (normalizedTime at least 1), then two more frames, so the start tap made by ToLobby is
	/// taken.
	/// </summary>
	void ToLobbyFromStart(SystemLanguage language = SystemLanguage.English)
	{
		Start(language);
		Animator title = Find("Title").GetComponent<Animator>();
		RunUntil(() => title.GetCurrentAnimatorStateInfo(0).IsName("Scene_Title") && title.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f);
		Frames(2);
		ToLobby();
	}

	void OpenSettings()
	{
		Click("MenuButton");
		Click("SettingsButton");
	}

	void Back()
	{
		Input.SetKeyDown(KeyCode.Escape);
		Engine.RunFrame();
	}

	bool Toggle(string name) { return Find(name).GetComponent<UIToggle>().value; }

	void AssertNoErrors()
	{
		// The message reads the first error only when one exists, because indexing an empty list
		// would throw.
		Assert.True(Engine.Errors.Count == 0, Engine.Errors.Count == 0 ? "" : Engine.Errors[0].ToString());
	}

	[Fact]
	public void SoundOffStaysOffAfterRestart()
	{
		ToLobbyFromStart();
		OpenSettings();
		// The toggle reads true when music is off, so its value is the inverse of IsBGMOn, and the
		// restart below shows that this is kept.
		Assert.False(Toggle("BGMButton"));
		Click("BGMButton");
		Assert.False(XCSingleton<SoundManager>.instance.IsBGMOn);
		Assert.True(Toggle("BGMButton"));
		Assert.True(XCSingleton<SoundManager>.instance.IsVFXOn);

		ToLobbyFromStart();
		Assert.False(XCSingleton<SoundManager>.instance.IsBGMOn);
		OpenSettings();
		Assert.True(Toggle("BGMButton"));
		Assert.False(Toggle("SFXButton"));
		Click("BGMButton");
		Assert.True(XCSingleton<SoundManager>.instance.IsBGMOn);
		Assert.True(PlayerPrefsData.IsBGMOn);
		AssertNoErrors();
	}

	[Fact]
	public void LanguageSwitchChangesLabels()
	{
		ToLobbyFromStart();
		Assert.Equal("UIFont_en", XCSingleton<FontSelector>.instance.CurrentUIFont.name);
		Click("stage1");
		Assert.Equal("Stage 1", Label("StageName"));
		Click("CloseButton");
		OpenSettings();
		Click("LanguageButton");
		Assert.False(Find("Language_en").GetComponent<UIButton>().isEnabled);
		Click("Language_ko");
		Click("LanguageCloseButton");
		// The switch reloads the lobby through the loading scene; waiting for the loading root to
		// appear and then to go keeps the old lobby's stage1 from ending the wait early.
		RunUntil(() => Find("Loading UI Root") != null);
		RunUntil(() => Find("Loading UI Root") == null && Find("stage1") != null);
		Assert.Equal("ko", DataManager.instance.LanguageCode);
		Assert.Equal("ko", PlayerPrefsData.DeviceLanguage);
		Assert.Equal("UIFont_ko", XCSingleton<FontSelector>.instance.CurrentUIFont.name);
		Click("stage1");
		Assert.Equal("스테이지 1", Label("StageName"));
		AssertNoErrors();
	}

	[Fact]
	public void TermsGooglePlayAndAchievements()
	{
		ToLobbyFromStart();
		OpenSettings();
		Click("TermsButton");
		Click("Agreement1");
		// Two frames let the panel react: after the first agreement it stays open, and after the
		// second it closes and the completion is saved.
		Frames(2);
		Assert.NotNull(Find("TermsOfService"));
		Click("Agreement2");
		Frames(2);
		Assert.Null(Find("TermsOfService"));
		Assert.True(PlayerPrefsData.IsTermsOfServicesComplete);

		// Google Play is already connected before its button is pressed; the click sets the
		// toggle, and the achievements button asks for the achievements screen once.
		Assert.True(Singleton<GooglePlayConnection>.Instance.IsConnected);
		Click("GooglePlayButton");
		Assert.True(Toggle("GooglePlayButton"));
		Click("AchievementButton");
		Assert.Equal(1, Singleton<GooglePlayManager>.Instance.AchievementsUIShown);
		AssertNoErrors();
	}

	[Fact]
	public void BackKeyClosesTopWindowThenOffersQuit()
	{
		ToLobbyFromStart();
		OpenSettings();
		// The back key closes only the topmost window: settings first, then the menu. Only with
		// nothing open does it bring up the quit panel.
		Back();
		RunUntil(() => Find("SettingsPanel") == null, 60);
		Assert.NotNull(Find("MenuPanel"));
		Back();
		RunUntil(() => Find("MenuPanel") == null, 60);
		Assert.Null(Find("GameQuitPanel"));
		Back();
		Assert.NotNull(Find("GameQuitPanel"));
		Click("MoreGamesButton");
		Assert.StartsWith("https://play.google.com/store/apps/dev?id=", Application.lastOpenedURL);
		Click("NoButton");
		RunUntil(() => Find("GameQuitPanel") == null, 60);
		Back();
		Click("YesButton");
		Assert.True(Engine.QuitRequested);
		AssertNoErrors();
	}

	// A boss stage's row stands in for the stage just cleared; the test console replays the
	// map's opening, after which the prompt shows until it is answered.
	[Fact]
	public void ReviewPromptShowsUntilAnswered()
	{
		ToLobbyFromStart();
		Google2u.ClientStageData.Instance.GetRow("stage1")._BossID = "boss1";
		GameManager.gameStageData = DataManager.instance.GameStage.GetStageData("stage1");
		Assert.True(ReplayStageOpening());
		Click("ReviewLaterButton");
		RunUntil(() => Find("AppReviewPanel") == null, 60);
		// Later leaves the review unanswered, so the next replay shows the prompt again, while
		// Review saves the answer and the third replay returns false.
		Assert.False(PlayerPrefsData.IsAppReviewComplete);
		// After "Later" the map goes on: the queued next stage's info opens.
		RunUntil(() => Find("StageInfoPanel") != null, 60);
		Assert.Equal("Stage 3", Label("StageName"));

		ReloadLobby();
		Assert.True(ReplayStageOpening());
		Click("ReviewButton");
		Assert.True(PlayerPrefsData.IsAppReviewComplete);
		Assert.Null(Find("AppReviewPanel"));

		ReloadLobby();
		Assert.False(ReplayStageOpening());
		AssertNoErrors();
	}

	// The console's refresh plays stage1 -> stage3 open; true when the review prompt shows.
	bool ReplayStageOpening()
	{
		Click("TestConsoleButton");
		Click("RefreshButton");
		// The wait ends as soon as the prompt shows, or once the map has stopped playing with the
		// console closed; the ten extra frames still catch a prompt that opens just after the map
		// stops.
		RunUntil(() => Find("AppReviewPanel") != null || GUIStageMapCtrl.s_instance != null && GUIStageMapCtrl.s_instance.IsPlaying == false && Find("TestConsole") == null, 900);
		Frames(10);
		return Find("AppReviewPanel") != null;
	}

	void ReloadLobby()
	{
		GUILoadingCtrl.LoadLevel("LobbyScene");
		RunUntil(() => Find("Loading UI Root") != null);
		RunUntil(() => Find("Loading UI Root") == null && Find("TestConsoleButton") != null);
	}

	[Fact]
	public void TestConsoleButtons()
	{
		ToLobbyFromStart();
		Click("TestConsoleButton");
		Assert.NotNull(Find("TestConsole"));
		Assert.Equal(0f, Time.timeScale);
		Click("ConsoleCloseButton");
		RunUntil(() => Find("TestConsole") == null, 60);
		Assert.Equal(1f, Time.timeScale);

		Click("TestConsoleButton");
		Click("RefreshButton");
		// Refresh closes the console on its own and records stage2 as cleared but not stage3;
		// stage3's button becomes clickable only once the map's opening has played.
		RunUntil(() => Find("TestConsole") == null, 120);
		Assert.Equal(1f, Time.timeScale);
		StageClearData clear = XCSingleton<UserDataManager>.instance.StageClearData;
		Assert.NotNull(clear.GetStageClearInfo("stage2"));
		Assert.Null(clear.GetStageClearInfo("stage3"));
		RunUntil(() => Find("stage3") != null && Find("stage3").GetComponent<UIButton>().isEnabled, 900);
		AssertNoErrors();
	}

	[Fact]
	public void YesOrNoPopup()
	{
		ToLobbyFromStart();
		int answer = -1;
		GUIYesOrNoPanel panel = XCSingleton<LobbyGUIManager>.instance.OpenYesOrNoPanel("Title", "Buy it?", "No", "Yes");
		// The handler gets the panel and the index of the pressed button, with Yes as 1, and
		// closes the panel itself.
		panel.windowBtnEvent += (p, i) => { answer = i; p.ClosePanel(); };
		Assert.Equal("Buy it?", Label("PopupText"));
		Click("PopupYesButton");
		Assert.Equal(1, answer);
		Assert.Null(Find("YesOrNoPanel"));

		answer = -1;
		// This handler only records the answer, yet the back key still counts as No (0), and
		// afterwards pressing Yes reports nothing.
		XCSingleton<LobbyGUIManager>.instance.OpenYesOrNoPanel("Title", "Buy it?", "No", "Yes").windowBtnEvent += (p, i) => answer = i;
		Back();
		Assert.Equal(0, answer);
		answer = -1;
		Click("PopupYesButton");
		Assert.Equal(-1, answer);
		AssertNoErrors();
	}

	[Fact]
	public void ServerLoadingAndSystemPanels()
	{
		ToLobbyFromStart();
		GUIServerLoadingPanel server = GUIServerLoadingPanel.instance;
		server.OpenPanel(GUIServerLoadingPanel.ConnectState.Connecting);
		Assert.NotNull(Find("Connecting"));
		Assert.Null(Find("Fail"));
		server.OpenPanel(GUIServerLoadingPanel.ConnectState.Fail);
		Assert.Null(Find("Connecting"));
		Assert.NotNull(Find("Fail"));
		Assert.Null(Find("SessionExpired"));
		int ok = 0;
		server.okBtnEvent += () => ok++;
		Click("OKButton");
		RunUntil(() => Find("ServerLoadingPanel") == null, 60);
		Assert.Equal(1, ok);

		int closed = 0;
		// The first argument is a string key whose text becomes the description; the title comes
		// from the string table, and the callback runs once when OK closes the panel.
		GUISystemPanel.instance.Open("ui_heart_full", "", () => closed++);
		Assert.Equal(DataManager.instance.String.Get("ui_system_message_title"), Label("SystemTitle"));
		Assert.Equal("FULL", Label("SystemDescription"));
		Click("SystemOKButton");
		RunUntil(() => Find("SystemPanel") == null, 60);
		Assert.Equal(1, closed);
		AssertNoErrors();
	}

	[Fact]
	public void Permissions_RefusedQuits()
	{
		// Set before Start, so the game boots with permissions refused; it then asks to quit, and
		// the permission manager is no longer active.
		Settings.PermissionsGranted = false;
		Start();
		RunUntil(() => Engine.QuitRequested, 300);
		Assert.False(AndroidPermissionManager.instance.IsPermissionManagerActive);
		AssertNoErrors();
	}
}
