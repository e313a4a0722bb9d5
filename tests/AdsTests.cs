using System.Collections.Generic;
using JALMENIA.Advertisement;
using UnityEngine;
using MibeRex;
using Xunit;

// Rewarded videos (continue after game over, a heart, a treasure box), each first with no
// video to show, then watched to the end; and the ad framework's rules.
public class AdsTests : HostFixture
{
	static UserData User { get { return XCSingleton<UserDataManager>.instance.UserData; } }

	// With no video, a load fails after the framework's timeout (a second here, not 30).
	void Lobby()
	{
		Start();
		M_Settings.Instance.VideoLoadTimeOut = 1f;
		Frames(300);
		ToLobby();
	}

	void NoAd(bool none) { StandInSettings.Current.AdAvailable = !none; }

	// The message shown while the button waited for the video, closed with its OK button.
	string FailureMessage()
	{
		Assert.NotNull(Find("Connecting"));
		RunUntil(() => Find("SystemPanel") != null && Find("Connecting") == null, 120);
		string text = Label("SystemDescription");
		Click("SystemOKButton");
		RunUntil(() => Find("SystemPanel") == null);
		return text;
	}

	const string NoVideo = "No video is available now. Try again later.";

	[Fact]
	public void ContinueByAd()
	{
		Lobby();
		EnterStage("stage2");
		PlayUntilEnd(5);
		RunUntil(() => Find("AdContinueButton") != null);

		NoAd(true);
		Click("AdContinueButton");
		Assert.Null(Find("m_continuePopup"));
		Assert.Equal(NoVideo, FailureMessage());
		Assert.NotNull(Find("AdContinueButton"));
		Assert.True(Game.IsGameEnd);

		NoAd(false);
		Click("AdContinueButton");
		Assert.Null(Find("AdMoviePanel"));
		RunUntil(() => Find("AdMoviePanel") != null, 10);
		Assert.True(Game.IsGameEnd);
		Assert.Equal("+5 turns", Label("AdMovieTurns"));
		Click("AdMovieOKButton");
		Assert.False(Game.IsGameEnd);
		Assert.Equal(10, Game.gameCondition.gameOverConditions[0].GetMaxCount());
		Assert.True(GUIGameOver.instance.IsAdAlreadyUsed);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void HeartByAdAndItsWaitTime()
	{
		Lobby();
		Click("HeartPlusButton");
		Assert.Null(Find("AdHeartButton"));
		Click("HeartPanelCloseButton");
		RunUntil(() => Find("HeartPanel") == null);
		User.UseHeart(2);
		Click("HeartPlusButton");
		Assert.StartsWith("00:29:", Label("HeartPanelTime"));

		NoAd(true);
		Click("AdHeartButton");
		Assert.Equal(NoVideo, FailureMessage());
		Assert.Equal(3, User.Heart);

		NoAd(false);
		Click("HeartPlusButton");
		Click("AdHeartButton");
		Assert.Equal(3, User.Heart);
		RunUntil(() => Label("HeartNumber") == "4", 10);
		Assert.StartsWith("29:", Label("HeartTime"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TreasureBoxByAd()
	{
		Lobby();
		Click("TreasureBoxButton");
		NoAd(true);
		Click("AdOpenButton");
		Assert.Equal(NoVideo, FailureMessage());
		Assert.Equal(0, User.Gold);

		NoAd(false);
		Click("TreasureBoxButton");
		Frames(2);
		Click("AdOpenButton");
		Assert.Null(Find("TreasureOpenPanel"));
		RunUntil(() => Find("GoldReward") != null, 60);
		Assert.InRange(User.Gold, 50, 100);
		for (int i = 0; i < 5 && Find("TreasureOpenPanel") != null; i++)
		{
			Frames(60);
			Click("SkipButton");
			Frames(30);
		}
		Click("TreasureBoxButton");
		Frames(2);
		Assert.False(Find("AdOpenButton").GetComponent<UIButton>().isEnabled);
		Assert.StartsWith("0:01:5", Label("AdTime"));
		Assert.Empty(Engine.Errors);
	}

	// The framework on the list AdsManager gives it (FacebookNative, UnityAds, AmazonMobileAds): only
	// UnityAds has a provider. With no video its load times out, across a scene load; a retry loads,
	// and after the video is shown the next one is preloaded.
	static readonly List<Result> s_results = new List<Result>();

	// Frames until the load answers; a scene load at frame 10 when asked.
	int LoadFrames(bool sceneChange = false)
	{
		int count = s_results.Count;
		VideoAd.Load(s_results.Add);
		int frames = 0;
		for (; s_results.Count == count && frames < 600; frames++)
		{
			if (sceneChange && frames == 10) Engine.LoadScene(StartScene.Name);
			Engine.RunFrame();
		}
		return frames;
	}

	[Fact]
	public void Framework_TimeoutRetryAndPreloadAcrossScenes()
	{
		Start();
		M_Settings.Instance.VideoLoadTimeOut = 1f;
		Assert.NotNull(XCSingleton<AdsManager>.instance);
		s_results.Clear();
		NoAd(true);
		Assert.InRange(LoadFrames(true), 60, 66);
		Assert.Equal(504, s_results[0].Error.Code);
		Assert.Equal(AdNetwork.UnityAds, s_results[0].Network);
		NoAd(false);
		Frames(5);
		Assert.False(VideoAd.IsReady);
		LoadFrames();
		Assert.True(s_results[1].IsSucceeded);

		Engine.LoadScene(StartScene.Name);
		VideoAd.Show(s_results.Add);
		RunUntil(() => s_results.Count == 3, 5);
		Assert.True(s_results[2].IsSucceeded);
		RunUntil(() => VideoAd.IsReady, 10);
	}
}
