/*
 * Drives the app from the lobby map into stages and back, using the HostFixture helpers (Lobby,
 * StartStage, EnterStage, Click, RunUntil), and checks the UI, the saved user data and the packets
 * the game sends. A test that checks packets boots with a Facebook login, then calls RecordPackets
 * once play has begun, so the list holds only packets sent from then on. Fails flattens that list
 * into stage-fail reports. ToGameOver is shared setup that ends stage2 by running out of turns.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MibeRex;
using Xunit;

// The flow around the board: the stage map into a stage, the clear and its return, game
// over and continue, pause, retry, quit and the back key.
public class FlowTests : HostFixture
{
	static UserDataManager User { get { return XCSingleton<UserDataManager>.instance; } }

	/// <summary>
	/// Stage2 is entered directly because its map button is disabled for a new user. At most 5
	/// hinted moves are played, and PlayUntilEnd fails if the stage has not ended by then. The
	/// method then waits for the continue popup.
	/// </summary>
	void ToGameOver()
	{
		Lobby();
		EnterStage("stage2");
		PlayUntilEnd(5);
		RunUntil(() => GUIGameOver.instance.m_continuePopup.activeInHierarchy);
	}

	/// <summary>
	/// One StageFail packet can carry several infos, so they are flattened. A test's Single() then
	/// fails if there are zero reports or more than one.
	/// </summary>
	static List<c2s.StageFail.StageFailInfo> Fails(List<ProtoBuf.IExtensible> sent)
	{
		return sent.OfType<c2s.StageFail>().SelectMany(p => p.infos).ToList();
	}

	[Fact]
	public void StageMapIntoAStage()
	{
		Lobby();
		GUIStageMapCtrl map = XCSingleton<LobbyGUIManager>.instance.CurrentStageMapCtrl;
		// A new lobby's map starts unscrolled.
		Assert.Equal(Vector2.zero, map.GetComponent<UIPanel>().clipOffset);
		// Back from a stage higher up the map, the map is scrolled to it.
		GameManager.gameStageData = DataManager.instance.GameStage.GetStageData("stage2");
		// Setting stage2 as the current stage and reloading the lobby acts like returning from
		// that stage.
		GUILoadingCtrl.LoadLevel("LobbyScene");
		GUIStageMapCtrl before = map;
		// Comparing against the old controller makes sure the map checked next belongs to the
		// reloaded scene.
		RunUntil(() => Find("Loading UI Root") == null && Application.loadedLevelName == "LobbyScene" && GUIStageMapCtrl.instance != before && GUIStageMapCtrl.instance != null);
		map = GUIStageMapCtrl.instance;
		Assert.True(map.GetComponent<UIPanel>().clipOffset.y > 100f, "clip offset " + map.GetComponent<UIPanel>().clipOffset);
		Assert.True(Find("stage1").GetComponent<UIButton>().isEnabled);
		Assert.False(Find("stage2").GetComponent<UIButton>().isEnabled);
		// Click returns false when the tap does not reach the object, which is the case for the
		// disabled button.
		Assert.False(UICamera.Click(Find("stage2")));
		Click("stage1");
		Assert.Equal("Stage 1", Label("StageName"));
		Assert.Equal("1000", Label("Count"));
		Click("GameStartButton");
		// Starting a stage costs one heart: a new user's 5 become 4.
		Assert.Equal(4, User.UserData.Heart);
		RunUntil(() => Application.loadedLevelName == "MibeRex" && Game != null);
		Assert.Equal("stage1", GameManager.gameStageData.InternalName);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ClearSavedAndNextStageRevealed()
	{
		Lobby(true);
		StartStage("stage1");
		// Recording starts after the stage has loaded, so packets sent in the lobby are not
		// counted.
		List<ProtoBuf.IExtensible> sent = RecordPackets();
		PlayUntilEnd(20);
		RunUntil(() => Find("GUIGetBoosterInfo") != null, 3000);
		Click("CloseButton");
		RunUntil(() => Find("GUIGameClear") != null);
		Assert.True(Game.Score >= 1000);
		// The score is shown with thousands separators, for example 1234 as "1,234".
		Assert.Equal(Game.Score.ToString("n0"), Label("m_stageScore"));
		Assert.NotNull(Find("Star1"));
		Assert.True(GUIStageMapCtrl.PlayOpen);
		// These frames let the clear packet go out before Single() requires exactly one.
		Frames(5);
		c2s.StageClear.StageClearInfo clear = sent.OfType<c2s.StageClear>().Single().infos[0];
		Assert.Equal(1, clear.stage_id);
		Assert.Contains("\"stage1\"", StandIns.Firebase.GetFirebaseUnityDatabase().Read("user_" + XCSingleton<FirebaseManager>.instance.FirebaseUserUID + "/stage"));

		Click("NextButton");
		RunUntil(() => Application.loadedLevelName == "LobbyScene" && Find("Loading UI Root") == null);
		Assert.Equal(clear.star, User.StageClearData.GetStageClearInfo("stage1").Star);
		Assert.Equal(3, clear.star);
		Assert.Equal(250, User.UserData.Gold);
		Assert.True(Find("stage2").GetComponent<UIButton>().isEnabled);
		// The character jumps from stage1 to stage2, then stage2's info opens.
		GUIStageMapCtrl map = XCSingleton<LobbyGUIManager>.instance.CurrentStageMapCtrl;
		// The map is still playing the character's jump when the lobby appears. It stops before
		// the info panel opens.
		Assert.True(map.IsPlaying);
		RunUntil(() => Find("StageInfoPanel") != null, 600);
		Assert.False(map.IsPlaying);
		Assert.Equal("Stage 2", Label("StageName"));
		Assert.Equal(Find("stage2").transform.position, map.m_userCharacterTransform.position);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void GameOverContinueByGold()
	{
		ToGameOver();
		Assert.Equal(5, Game.gameCondition.CurrentTurn);
		// Continuing costs 9 gold. Adding 20 gold to a new user's 0 leaves 11 after paying.
		Assert.Equal("9", GUIGameOver.instance.m_priceLabel.text);
		User.UserData.AddGold(20);
		Click("ContinueButton");
		Assert.Equal(11, User.UserData.Gold);
		Assert.False(Game.IsGameEnd);
		// The turn limit is raised to 10 while the current turn stays at 5, so the continue grants
		// 5 more turns.
		Assert.Equal(10, Game.gameCondition.gameOverConditions[0].GetMaxCount());
		RunUntil(() => Game.gamePhase == GAME_PHASE.INPUTABLE);
		PlayHintedMove();
		Assert.Equal(6, Game.gameCondition.CurrentTurn);
	}

	[Fact]
	public void NotEnoughGoldOpensTheGoldShop()
	{
		ToGameOver();
		// With 0 gold the price of 9 cannot be paid, so the continue popup is swapped for a
		// question about the gold shop.
		Click("ContinueButton");
		Assert.Null(Find("m_continuePopup"));
		Click("PopupYesButton");
		Assert.True(GUIGoldShopPanel.instance.isActiveAndEnabled);
		Click("GoldShopCloseButton");
		RunUntil(() => Find("m_continuePopup") != null);
		Assert.True(Game.IsGameEnd);
		// Once the stage has ended, the back key asks to quit the app instead of pausing.
		Frames(40);
		Program.Run("back");
		Assert.NotNull(Find("GameQuitPanel"));
		Assert.Null(Find("GUIPause"));
	}

	[Fact]
	public void FiveTurnsWarning()
	{
		Lobby();
		StartStage("stage1");
		Assert.False(XCSingleton<GameGUIManager>.instance.m_turnWarningPanel.activeSelf);
		// Stage2, which has 5 turns, replaces stage1's game scene and shows the warning, while
		// stage1 did not.
		EnterStage("stage2");
		Assert.True(XCSingleton<GameGUIManager>.instance.m_turnWarningPanel.activeSelf);
	}

	[Fact]
	public void PauseRetry()
	{
		Lobby(true);
		StartStage("stage1");
		List<ProtoBuf.IExtensible> sent = RecordPackets();
		Click("PauseButton");
		Assert.True(GameManager.guiBlockGameLoop);
		Click("RetryButton");
		// Retry asks for confirmation, reports the stage as failed for PAUSE and reopens the same
		// stage's info panel in the lobby.
		Click("OKButton");
		RunUntil(() => Application.loadedLevelName == "LobbyScene" && Find("StageInfoPanel") != null);
		Assert.Equal((int)PlayFailType.PAUSE, Fails(sent).Single().reason);
		Assert.Equal("Stage 1", Label("StageName"));
	}

	[Fact]
	public void PauseQuit()
	{
		Lobby(true);
		StartStage("stage1");
		List<ProtoBuf.IExtensible> sent = RecordPackets();
		Assert.Equal(8, GameManager.MaxWidth);
		PlayHintedMove();
		Assert.True(Game.Score > 0);
		Click("PauseButton");
		Click("ExitButton");
		// Cancelling the exit closes the pause menu altogether, so it must be opened again before
		// the confirmed exit.
		Click("CancelButton");
		Assert.Null(Find("GUIPause"));
		Click("PauseButton");
		Click("ExitButton");
		Click("OKButton");
		RunUntil(() => Application.loadedLevelName == "LobbyScene" && Find("Loading UI Root") == null);
		c2s.StageFail.StageFailInfo fail = Fails(sent).Single();
		Assert.Equal((int)PlayFailType.GIVE_UP, fail.reason);
		// The fail report carries the single turn used by the hinted move.
		Assert.Equal(1, fail.turn);
		Assert.Null(Find("StageInfoPanel"));
	}

	[Fact]
	public void BackKeyPausesTheGame()
	{
		Lobby();
		StartStage("stage1");
		Program.Run("back");
		Assert.NotNull(Find("GUIPause"));
		Click("ResumeButton");
		Assert.Null(Find("GUIPause"));
		Assert.False(GameManager.guiBlockGameLoop);
	}
}
