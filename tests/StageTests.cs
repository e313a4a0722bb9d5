using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using MibeRex;
using Xunit;

public class StageTests : IDisposable
{
	readonly Xunit.Abstractions.ITestOutputHelper m_output;
	readonly HostFixture m_host = new HostFixture();

	public StageTests(Xunit.Abstractions.ITestOutputHelper output)
	{
		m_output = output;
	}

	// One row a line, top row first: the colour digit of each middle block, S for a special, # for others.
	static string Board()
	{
		System.Text.StringBuilder b = new System.Text.StringBuilder();
		for (int y = GameManager.MaxHeight - 1; y >= 0; y--)
		{
			for (int x = 0; x < GameManager.MaxWidth; x++)
			{
				BlockController block = Game.GetBlockByXY(x, y);
				b.Append(block == null ? '.' : block.IsSpecial ? 'S' : block.IsNormalBlock ? (char)('1' + (int)block.BlockType) : '#');
			}
			b.Append('\n');
		}
		return b.ToString();
	}
	static GameManager Game { get { return XCSingleton<GameManager>.instance; } }

	// A fresh app start (HostFixture), then the game scene entered as the stage info panel enters it.
	void LoadStage(string stage)
	{
		m_host.Start();
		GameManager.gameStageData = DataManager.instance.GameStage.GetStageData(stage);
		GameManager.stageName = GameManager.gameStageData.StageDataName;
		GameManager.readyBoosters = new BoosterData[0];
		Engine.LoadScene("MibeRex");
		// G0: load, intro panel, a tap closes it, then the opening board resolves to input.
		RunUntil(() => Game.gamePhase == GAME_PHASE.INPUTABLE, 1200, true);
	}

	public void Dispose()
	{
		m_host.Dispose();
	}

	static void RunUntil(Func<bool> done, int maxFrames, bool tap = false)
	{
		for (int i = 0; i < maxFrames && !done(); i++)
		{
			if (tap)
				Input.SetMouse(Vector3.zero, i % 20 < 2);
			Engine.RunFrame();
			Assert.Empty(Engine.Errors);
		}
		Input.SetMouse(Vector3.zero, false);
		Engine.RunFrame();
		Assert.True(done(), "condition not reached");
	}

	static Vector3 ScreenPoint(CellIndex2 cell, bool holding = false)
	{
		// A held group floats m_inputMargin above the finger, so the finger aims that much lower.
		Vector3 world = Game.GetBlockPosition(cell.x, cell.y);
		return Game.GameCamera.WorldToScreenPoint(holding ? world - TakeGroupBlockInput.m_inputMargin : world);
	}

	static T Private<T>(string field)
	{
		return (T)typeof(GameManager).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Game);
	}

	// Plays the game's own hint: drags the hinted group onto its target cells, or taps the hinted special.
	static int PlayHintedMove()
	{
		List<BlockController> from = Private<List<BlockController>>("m_hintFromBlocks");
		List<CellIndex2> to = Private<List<CellIndex2>>("m_hintToCells");
		BlockController special = Private<BlockController>("m_hintSpecialBlock");
		Assert.True(from.Count > 0 || special != null, "no move hinted");
		Vector3 start = ScreenPoint(from.Count > 0 ? from[0].CellIndex : special.CellIndex);
		Vector3 end = from.Count > 0 ? ScreenPoint(to[0], true) : start;
		int groupSize = from.Count;
		Input.SetMouse(start, true);
		Engine.RunFrame();
		Input.SetMouse(end, true);
		Engine.RunFrames(20);
		Input.SetMouse(end, false);
		Engine.RunFrame();
		Assert.Empty(Engine.Errors);
		return groupSize;
	}

	void PlayUntilGameEnd(int maxMoves)
	{
		for (int move = 0; move < maxMoves && !Game.IsGameEnd; move++)
		{
			int group = PlayHintedMove();
			RunUntil(() => Game.gamePhase == GAME_PHASE.INPUTABLE || Game.IsGameEnd, 1800);
			m_output.WriteLine("move {0}: group {1}, turn {2}, score {3}, phase {4}", move + 1, group, Game.gameCondition.CurrentTurn, Game.Score, Game.gamePhase);
		}
		Assert.True(Game.IsGameEnd);
	}

	[Fact]
	public void StageLoadsAndADroppedGroupMatches()
	{
		LoadStage("stage1");
		Assert.Equal(8, GameManager.MaxWidth);
		Assert.Equal(0, Game.gameCondition.CurrentTurn);
		int score = Game.Score;
		m_output.WriteLine(Board());

		int group = PlayHintedMove();
		Assert.NotEqual(GAME_PHASE.INPUTABLE, Game.gamePhase);
		RunUntil(() => Game.gamePhase == GAME_PHASE.INPUTABLE, 1200);

		m_output.WriteLine("group {0}, score {1} -> {2}, turn {3}\n{4}", group, score, Game.Score, Game.gameCondition.CurrentTurn, Board());
		Assert.True(Game.Score > score);
		Assert.Equal(1, Game.gameCondition.CurrentTurn);
	}

	[Fact]
	public void ScoreGoalClearsTheStage()
	{
		LoadStage("stage1");
		PlayUntilGameEnd(20);
		// The clear sequence turns leftover turns into specials and fires them, then shows the
		// booster this first clear unlocks; its close button lets the clear panel open.
		GUIGetBoosterInfo getBooster = XCSingleton<GameGUIManager>.instance.m_guiGetBoosterInfo;
		RunUntil(() => getBooster.isActiveAndEnabled, 3000);
		UICamera.Click(getBooster.GetComponentInChildren<UIButton>().gameObject);
		RunUntil(() => Game.m_gameClearPanel.activeInHierarchy, 600);
		m_output.WriteLine("cleared at turn {0} with score {1}", Game.gameCondition.CurrentTurn, Game.Score);
		Assert.True(Game.Score >= 1000);
		Assert.True(Game.gameCondition.CurrentTurn < 20);
	}

	[Fact]
	public void RunningOutOfTurnsIsGameOver()
	{
		LoadStage("stage2");
		PlayUntilGameEnd(5);
		RunUntil(() => GUIGameOver.instance.m_continuePopup.activeInHierarchy, 600);
		m_output.WriteLine("game over at turn {0} with score {1}", Game.gameCondition.CurrentTurn, Game.Score);
		Assert.Equal(5, Game.gameCondition.CurrentTurn);
	}
}
