using UnityEngine;
using MibeRex;
using MibeRex.GameTutorial;
using MibeRex.GUITutorial;
using Xunit;

// Stage1's in-game tutorial and the lobby's, as a player meets them.
public class TutorialTests : HostFixture
{
	static TutorialManager InGame { get { return XCSingleton<TutorialManager>.instance; } }
	static GUITutorialManager InLobby { get { return XCSingleton<GUITutorialManager>.instance; } }

	// Stage1 from the lobby, with its tutorial; the board takes input and the first step shows.
	void Stage1()
	{
		Tutorials = true;
		Start();
		Frames(300);
		ToLobby();
		StartStage("stage1");
		Frames(2);
		Assert.True(InGame.IsPlaying);
		Assert.NotNull(Find("Tutorial_Intro"));
	}

	[Fact]
	public void FirstStagePlaysItsTutorialToTheEnd()
	{
		Stage1();
		Click("Button");
		Assert.NotNull(Find("Tutorial_Drag"));
		Assert.Contains("turn 1", Program.Run("drag c1,3 c2,3"));
		RunUntil(() => Find("Tutorial_Goal") != null);
		Assert.True(InGame.IsPlaying);
		Program.Run("touch 100 100");
		Assert.False(InGame.IsPlaying);
		Assert.Empty(InGame.m_tutorialSequences);
		Assert.Null(Find("GameTutorial"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ADragTheTutorialRefusesDoesNothing()
	{
		Stage1();
		Click("Button");
		string board = GameplayBoard.Board();
		// The right pair would match beside the left one; the left pair beside it on the other side.
		Assert.Contains("turn 0, score 0, phase INPUTABLE", Program.Run("drag c3,3 c2,3"));
		Assert.Contains("turn 0, score 0, phase INPUTABLE", Program.Run("drag c1,3 c4,3"));
		Assert.Equal(board, GameplayBoard.Board());
		Assert.True(InGame.IsPlaying);
		Assert.Contains("turn 1", Program.Run("drag c1,3 c2,3"));
	}

	[Fact]
	public void PauseButtonHiddenWhileItPlays()
	{
		Stage1();
		Assert.Null(Find("PauseButton"));
		Program.Run("back");
		Assert.Null(Find("GUIPause"));
		Assert.NotNull(Find("Tutorial_Drag"));
		Program.Run("drag c1,3 c2,3");
		RunUntil(() => Find("Tutorial_Goal") != null);
		Program.Run("touch 100 100");
		Assert.NotNull(Find("PauseButton"));
	}

	[Fact]
	public void LobbySequenceRunsOnceOnStageOpen()
	{
		Tutorials = true;
		Start();
		Frames(300);
		ToLobby();
		Frames(10);
		Assert.False(InLobby.IsPlayingSequence);
		// Stage1 cleared: stage2 open and not cleared starts the sequence on the next lobby visit.
		c2s.StageClear.StageClearInfo clear = new c2s.StageClear.StageClearInfo();
		clear.stage_id = DataManager.instance.GameStage.GetStageData("stage1").ID;
		clear.score = 1500;
		clear.star = 1;
		XCSingleton<UserDataManager>.instance.OnStageClear(clear);
		GUILoadingCtrl.LoadLevel("LobbyScene");
		RunUntil(() => Application.loadedLevelName == "LobbyScene" && Find("Loading UI Root") == null && Find("TutorialNewStage") != null);
		Assert.True(InLobby.IsPlayingSequence);
		Assert.False(UICamera.Click(Find("MenuButton")));
		Assert.False(UICamera.Click(Find("stage1")));
		Click("stage2");
		Assert.NotNull(Find("TutorialStageInfo"));
		Assert.False(UICamera.Click(Find("CloseButton")));
		Click("GameStartButton");
		Assert.False(InLobby.IsPlayingSequence);
		Assert.Equal(1, PlayerPrefs.GetInt("t_0", 0));
		RunUntil(() => Application.loadedLevelName == "MibeRex" && Game != null);

		// A restart with the same save: the cleared sequence does not start again.
		Start();
		Frames(300);
		ToLobby();
		Frames(10);
		Assert.False(InLobby.IsPlayingSequence);
		Assert.Null(Find("TutorialNewStage"));
		Assert.True(UICamera.Click(Find("MenuButton")));
		Assert.Empty(Engine.Errors);
	}
}
