using System;
using System.Collections.Generic;
using UnityEngine;
using MibeRex;
using Xunit;
using Xunit.Abstractions;
using static GameplayBoard;

// The board's rules, each on a board laid out by a test stage file
// (tests/Resources/MibeRex/StageData/test_*.json), played by drags and taps at cells' screen points.
public class GameplayTests : IDisposable
{
	readonly ITestOutputHelper m_output;
	readonly GameplayBoard m_board = new GameplayBoard();

	public GameplayTests(ITestOutputHelper output) { m_output = output; }

	public void Dispose() { m_board.Dispose(); }

	void Print(string what) { m_output.WriteLine("{0}: score {1}, turn {2}\n{3}", what, Game.Score, Game.gameCondition.CurrentTurn, Board()); }

	static int Count(Func<BlockController, bool> which)
	{
		int n = 0;
		for (int i = 0; i < GameManager.MaxBlockNumber; i++)
		{
			BlockController b = Game.GetBlockByIndex(i);
			if (b != null && which(b)) n++;
		}
		return n;
	}

	static int Specials(SPECIAL_BLOCK_TYPE type) { return Count(b => b.IsSpecial && b.SpecialBlockType == type); }

	// An opening board holding a match, or offering no move, is reshuffled before play; with no
	// stage data the board opens full of random blocks (and, with no goals, clears at once).
	[Fact]
	public void OpeningBoardIsReshuffledWhenItMatchesOrHasNoMove()
	{
		m_board.Load("test_setup_match");
		Print("opened with a row of four");
		Assert.False(Game.IsExistsMatchedBlock());
		Assert.NotEqual("1111", Board().Substring(Board().Length - 7, 4));
		Assert.Equal(0, Game.Score);
		Assert.NotEmpty(Private<List<BlockController>>("m_hintFromBlocks"));
		m_board.Dispose();

		m_board.Load("test_setup_nomove");
		Print("opened without a move");
		Assert.NotEqual("123451\n", Board().Substring(Board().Length - 7));
		Assert.False(Game.IsExistsMatchedBlock());
		Assert.NotEmpty(Private<List<BlockController>>("m_hintFromBlocks"));
		m_board.Dispose();

		m_board.Load("test_no_such_board", 1, GAME_PHASE.GAMEEND);
		Print("opened without stage data, and with no goals cleared");
		Assert.Equal(GameManager.MaxBlockNumber, Count(b => b.IsNormalBlock));
		Assert.False(Game.IsExistsMatchedBlock());
	}

	// The group at a touched block is lifted, pushes aside what it is held over
	// (live preview); dropped into a row of four it matches: 4 blocks at 10 points, combo 1, a turn used.
	[Fact]
	public void DraggedGroupPreviewsPushesAndMatches()
	{
		m_board.Load("test_move");
		Print("start");
		BlockController pushed = At(2, 0), above = At(1, 1);
		Hold(0, 0, 1, 0);
		Assert.Equal(2, Dragging.Count);
		Assert.Equal(new CellIndex2(0, 0), new CellIndex2(pushed.XPreview, pushed.YPreview));
		Release();
		int combo = Settle();
		Print("after");
		Assert.Equal(40, Game.Score);
		Assert.Equal(1, combo);
		Assert.Equal(1, Game.gameCondition.CurrentTurn);
		Assert.Same(pushed, At(0, 0));
		Assert.Same(above, At(1, 0));
		Assert.Equal(0, Count(b => b.IsSpecial));
	}

	// A drop that makes no group of four snaps back and costs no turn; a quick tap selects a
	// group and a second tap drops it (tap-then-tap mode).
	[Fact]
	public void DropWithoutMatchIsRefusedAndTapThenTapDrops()
	{
		m_board.Load("test_move");
		string before = Board();
		Drag(0, 0, 0, 1);
		Settle();
		Assert.Equal(before, Board());
		Assert.Equal(0, Game.gameCondition.CurrentTurn);
		Assert.Equal(GAME_PHASE.INPUTABLE, Game.gamePhase);

		Tap(0, 0);
		Assert.Equal(2, Dragging.Count);
		Tap(1, 0);
		Settle();
		Print("after tap-then-tap");
		Assert.Equal(1, Game.gameCondition.CurrentTurn);
		Assert.Equal(40, Game.Score);
	}

	// The group's size and shape pick the special left on the dragged block.
	[Theory]
	[InlineData("test_specials", 0, 0, SPECIAL_BLOCK_TYPE.BLOCK_ROW_BOMB)]
	[InlineData("test_specials", 7, 1, SPECIAL_BLOCK_TYPE.BLOCK_COLUMN_BOMB)]
	[InlineData("test_specials", 0, 4, SPECIAL_BLOCK_TYPE.BLOCK_BOMB)]
	[InlineData("test_rainbow", 0, 3, SPECIAL_BLOCK_TYPE.BLOCK_RAINBOW)]
	public void GroupSizeMakesSpecial(string stage, int x, int y, SPECIAL_BLOCK_TYPE expected)
	{
		m_board.Load(stage);
		int vertical = x == GameManager.MaxWidth - 1 ? 1 : 0;
		Drag(x, y, x + 1 - vertical, y + vertical);
		// The group's pieces fly into the special in 0.5 s: the move resolves in moments.
		Settle(240);
		Print("after");
		BlockController special = At(x + 1 - vertical, y + vertical);
		Assert.True(special.IsSpecial);
		Assert.Equal(expected, special.SpecialBlockType);
	}

	// A tapped row bomb breaks its row, damages the stone in it and fires the column bomb it hits.
	[Fact]
	public void TappedSpecialFiresAndSetsOffOthers()
	{
		m_board.Load("test_fire");
		Print("start");
		BlockController[] row = new BlockController[6], column = new BlockController[6];
		for (int i = 0; i < 6; i++) { row[i] = At(i, 1); column[i] = At(4, i); }
		BlockController stone = At(2, 1), untouched = At(0, 0);
		Tap(0, 1);
		Settle();
		Print("after");
		for (int i = 0; i < 6; i++)
		{
			if (i != 2) Assert.NotSame(row[i], At(i, 1));
			Assert.NotSame(column[i], At(4, i));
		}
		Assert.Same(stone, At(2, 1));
		Assert.Equal(stone.StartHP - 1, stone.CurHP);
		Assert.Same(untouched, At(0, 0));
		Assert.Equal(1, Specials(SPECIAL_BLOCK_TYPE.BLOCK_COLUMN_BOMB));
		Assert.Equal(1, Specials(SPECIAL_BLOCK_TYPE.BLOCK_ROW_BOMB));
	}

	// A special tapped beside another mixes with it: row and column bomb fire together.
	[Fact]
	public void TappedSpecialMixesWithItsNeighbour()
	{
		m_board.Load("test_fire");
		BlockController rowBomb = At(1, 4), columnBomb = At(2, 4);
		BlockController[] row = new BlockController[6];
		for (int i = 0; i < 6; i++) row[i] = At(i, 4);
		Tap(1, 4);
		Settle();
		Print("after");
		for (int i = 0; i < 6; i++) Assert.NotSame(row[i], At(i, 4));
		Assert.Equal(1, Specials(SPECIAL_BLOCK_TYPE.BLOCK_ROW_BOMB));
		Assert.Equal(1, Specials(SPECIAL_BLOCK_TYPE.BLOCK_COLUMN_BOMB));
		Assert.NotSame(columnBomb, At(2, 4));
		Assert.NotSame(rowBomb, At(1, 4));
	}

	// A tapped rainbow sends its fish (eff_rainbow_fish) to every block of its colour; beside a special it
	// mixes with it (eff_rainbow_fish_bomb). Either way the move resolves and the rainbow is gone.
	[Theory]
	[InlineData("test_rainbow", 1, 3)]
	[InlineData("test_rainbow_mix", 1, 4)]
	public void TappedRainbowFiresAndSettles(string stage, int x, int y)
	{
		m_board.Load(stage);
		if (stage == "test_rainbow")
		{
			Drag(0, 3, 1, 3);
			Settle();
		}
		BlockController rainbow = At(x, y);
		Assert.True(rainbow.IsSpecial && rainbow.SpecialBlockType == SPECIAL_BLOCK_TYPE.BLOCK_RAINBOW);
		Tap(x, y);
		Settle();
		Assert.NotSame(rainbow, At(x, y));
		Assert.Equal(GAME_PHASE.INPUTABLE, Game.gamePhase);
	}

	// Blocks fall into the cleared cells, a cell under a stone fills diagonally, and the
	// respawn points give the blocks their conditions name (turn condition unmet, then list order).
	[Fact]
	public void BlocksFallAndRespawnPointsRefill()
	{
		m_board.Load("test_move");
		BlockController[] column = new BlockController[5];
		for (int y = 1; y < 6; y++) column[y - 1] = At(1, y);
		Drag(0, 0, 1, 0);
		Settle();
		Print("after");
		for (int y = 0; y < 5; y++) Assert.Same(column[y], At(1, y));
		Assert.DoesNotContain(".", Board());
		Assert.Equal(BLOCK_TYPE.BLOCK_2, At(1, 5).BlockType);
		Assert.Equal(BLOCK_TYPE.BLOCK_3, At(2, 5).BlockType);
	}

	// The move and its fixed refills leave no pair on the board, so it is shuffled (held
	// while the blocks move) into one with a move and no match.
	[Fact]
	public void BoardWithoutMoveIsShuffled()
	{
		m_board.Load("test_shuffle");
		Drag(0, 0, 1, 0);
		bool shuffled = false;
		for (int i = 0; i < 1800 && !(shuffled && Game.gamePhase == GAME_PHASE.INPUTABLE && !GameManager.s_isShuffling); i++)
		{
			Engine.RunFrame();
			Assert.Empty(Engine.Errors);
			shuffled |= GameManager.s_isShuffling;
		}
		Print("after");
		Assert.True(shuffled);
		Assert.Equal(40, Game.Score);
		Assert.False(Game.IsExistsMatchedBlock());
		Assert.NotEmpty(Private<List<BlockController>>("m_hintFromBlocks"));
	}

	// A match beside a box and a stone damages both (near damage; the stone also takes
	// bombs), and the box's RestoreHPFunction heals it at its second turn start.
	[Fact]
	public void ObstaclesTakeDamageAndHeal()
	{
		m_board.Load("test_obstacles");
		BlockController box = At(2, 1), stone = At(3, 1);
		Assert.Equal(2, box.CurHP);
		Drag(0, 0, 1, 0);
		int lowest = box.CurHP;
		for (int i = 0; i < 1800 && (i < 2 || Game.gamePhase != GAME_PHASE.INPUTABLE); i++)
		{
			Engine.RunFrame();
			Assert.Empty(Engine.Errors);
			lowest = Math.Min(lowest, box.CurHP);
		}
		Print("after");
		Assert.Equal(1, lowest);
		Assert.Equal(2, box.CurHP);
		Assert.Equal(2, stone.CurHP);
		Assert.Equal(120, Game.Score);
	}

	// After 5 s without a drag the hinted cells glow and the hinted blocks bob.
	[Fact]
	public void HintShowsAfterIdle()
	{
		m_board.Load("test_move");
		GridController[] grid = Private<GridController[]>("m_grid");
		List<CellIndex2> to = Private<List<CellIndex2>>("m_hintToCells");
		Assert.NotEmpty(to);
		Engine.RunFrames(240);
		Assert.False(grid[to[0].Index].m_hintGridSprite.enabled);
		Engine.RunFrames(90);
		Assert.True(grid[to[0].Index].m_hintGridSprite.enabled);
		List<BlockController> from = Private<List<BlockController>>("m_hintFromBlocks");
		Assert.True(grid[from[0].CellIndex.Index].m_hintMoveSprite.enabled);
		Assert.NotEqual(Game.GetBlockPosition(from[0].XPos, from[0].YPos), from[0].SelfTransform.position);
	}

	// Reaching the score goal clears the stage; the turns left become specials that fire.
	[Fact]
	public void ClearTurnsLeftoverTurnsIntoSpecials()
	{
		m_board.Load("test_clear");
		Drag(0, 0, 1, 0);
		int most = 0, score = 0;
		for (int i = 0; i < 3000 && Game.gamePhase != GAME_PHASE.GAMEEND; i++)
		{
			Engine.RunFrame();
			Assert.Empty(Engine.Errors);
			most = Math.Max(most, Count(b => b.IsSpecial));
			if (Game.IsGameEnd && score == 0) score = Game.Score;
		}
		Print("after");
		Assert.True(Game.IsGameEnd);
		Assert.Equal(GAME_PHASE.GAMEEND, Game.gamePhase);
		Assert.Equal(1, Game.gameCondition.CurrentTurn);
		Assert.True(most > 0, "no leftover turn became a special");
		Assert.True(Game.Score > score);
		Assert.Equal(0, Count(b => b.IsSpecial));
	}
}
