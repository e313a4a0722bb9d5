using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using MibeRex;
using Xunit;

// A stage laid out by a test stage file, played through the Input stand-in at the cells' screen points.
public class GameplayBoard : IDisposable
{
	readonly HostFixture m_host = new HostFixture();

	public static GameManager Game { get { return XCSingleton<GameManager>.instance; } }

	// The game scene entered as the stage info panel enters it; stage1's table row, this stage file's
	// board; the intro tapped until the game reaches the phase.
	public void Load(string stageFile, int seed = 1, GAME_PHASE phase = GAME_PHASE.INPUTABLE)
	{
		m_host.Start();
		GameManager.gameStageData = DataManager.instance.GameStage.GetStageData("stage1");
		GameManager.stageName = stageFile;
		GameManager.readyBoosters = new BoosterData[0];
		UnityEngine.Random.InitState(seed);
		Engine.LoadScene("MibeRex");
		// The intro panel closes on a tap, made off the board.
		for (int i = 0; i < 1200 && Game.gamePhase != phase; i++)
		{
			Input.SetMouse(new Vector3(50f, 50f, 0f), i % 20 < 2);
			Engine.RunFrame();
		}
		Input.SetMouse(new Vector3(50f, 50f, 0f), false);
		Engine.RunFrame();
		Assert.Empty(Engine.Errors);
		Assert.Equal(phase, Game.gamePhase);
	}

	public void Dispose()
	{
		m_host.Dispose();
	}

	public static BlockController At(int x, int y) { return Game.GetBlockByXY(x, y); }

	// One row a line, top row first: a normal block's colour digit, a special's letter, # for others, . for none.
	public static string Board()
	{
		System.Text.StringBuilder b = new System.Text.StringBuilder();
		for (int y = GameManager.MaxHeight - 1; y >= 0; y--)
		{
			for (int x = 0; x < GameManager.MaxWidth; x++)
				b.Append(Token(At(x, y)));
			b.Append('\n');
		}
		return b.ToString();
	}

	public static char Token(BlockController block)
	{
		if (block == null) return '.';
		if (block.IsSpecial) return "WBRCMKX"[(int)block.SpecialBlockType];
		return block.IsNormalBlock ? (char)('1' + (int)block.BlockType) : '#';
	}

	public static Vector3 ScreenPoint(int x, int y, bool holding = false)
	{
		// A held group floats m_inputMargin above the finger, so the finger aims that much lower.
		Vector3 world = Game.GetBlockPosition(x, y);
		return Game.GameCamera.WorldToScreenPoint(holding ? world - TakeGroupBlockInput.m_inputMargin : world);
	}

	// Picks up the group at (x, y) and holds it with its picked block over (tx, ty).
	public static void Hold(int x, int y, int tx, int ty)
	{
		Input.SetMouse(ScreenPoint(x, y), true);
		Engine.RunFrame();
		Input.SetMouse(ScreenPoint(tx, ty, true), true);
		Engine.RunFrames(20);
	}

	public static void Release()
	{
		Input.SetMouse(Input.mousePosition, false);
		Engine.RunFrame();
		Assert.Empty(Engine.Errors);
	}

	public static void Drag(int x, int y, int tx, int ty)
	{
		Hold(x, y, tx, ty);
		Release();
	}

	public static void Tap(int x, int y)
	{
		Input.SetMouse(ScreenPoint(x, y), true);
		Engine.RunFrame();
		Input.SetMouse(ScreenPoint(x, y), false);
		Engine.RunFrame();
		Assert.Empty(Engine.Errors);
	}

	// Runs the move's resolution to the next input (or the game's end); returns the highest combo seen.
	public static int Settle(int maxFrames = 1800)
	{
		int combo = 0;
		for (int i = 0; i < maxFrames && (i < 2 || Game.gamePhase != GAME_PHASE.INPUTABLE || GameManager.s_isShuffling) && !Game.IsGameEnd; i++)
		{
			Engine.RunFrame();
			Assert.Empty(Engine.Errors);
			combo = Math.Max(combo, Private<int>("m_combo"));
		}
		Assert.True(Game.gamePhase == GAME_PHASE.INPUTABLE || Game.IsGameEnd, "move not settled: " + Game.gamePhase);
		return combo;
	}

	public static T Private<T>(string field)
	{
		return (T)typeof(GameManager).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Game);
	}

	public static List<BlockController> Dragging { get { return Game.CurInputDelegate.draggingBlocks; } }
}
