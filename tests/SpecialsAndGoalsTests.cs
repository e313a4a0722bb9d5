using System;
using System.Collections.Generic;
using System.Linq;
using MibeRex;
using UnityEngine;
using Xunit;
using static GameplayBoard;

// Stage7 as the game loads it, with its placed guided missiles and colourings (alone and
// mixed), its switch, switch bomb, crate maker (range effect) and form cell, and its four goals.
public class SpecialsAndGoalsTests : HostFixture
{
	static int Goal(GAME_CLEAR_CONDITION type) { return Game.gameCondition.gameClearConditions.First(c => c.Type == type).GetCurCount(); }

	// Taps the special at (x, y) on stage7 in a fresh start and runs its first decision pass, before the
	// board falls and refills; returns the damage that pass dealt.
	int Fire(int x, int y, SPECIAL_BLOCK_TYPE type, Action before = null)
	{
		Lobby();
		EnterStage("stage7");
		Assert.Equal(type, At(x, y).SpecialBlockType);
		if (before != null) before();
		GameplayBoard.Tap(x, y);
		RunUntil(() => Game.gamePhase == GAME_PHASE.DELETEBLOCKS);
		return Private<Dictionary<string, int>>(Game.gameCondition, "m_breakedBlockCounter").Values.Sum();
	}

	// A missile breaks one other block, three from two mixed missiles; a colouring turns its colour
	// into the next; two colourings turn every normal block into the first one's colour (and
	// those left fall into the cells freed below them); a colouring
	// with a missile fires a missile from, and breaks, every normal block of either colour (or a
	// colouring hit on the way replaces it).
	[Fact]
	public void PlacedMissilesAndColouringsFireAndMix()
	{
		Assert.Equal(2, Fire(0, 6, SPECIAL_BLOCK_TYPE.BLOCK_GUIDED_MISSILE));
		Assert.True(Fire(0, 0, SPECIAL_BLOCK_TYPE.BLOCK_GUIDED_MISSILE) >= 5);

		Fire(7, 6, SPECIAL_BLOCK_TYPE.BLOCK_COLORING);
		Assert.DoesNotContain(Blocks, b => b.IsNormalBlock && !b.IsDecidedToRemove && b.BlockType == BLOCK_TYPE.BLOCK_4);

		Fire(5, 3, SPECIAL_BLOCK_TYPE.BLOCK_COLORING);
		Assert.All(Blocks.Where(b => b.IsNormalBlock), b => Assert.Equal(BLOCK_TYPE.BLOCK_3, b.BlockType));
		GameplayBoard.Settle();
		Assert.DoesNotContain(".", GameplayBoard.Board());

		List<BlockController> colours = null;
		Fire(7, 3, SPECIAL_BLOCK_TYPE.BLOCK_COLORING, () => colours = Blocks.Where(b => b.IsNormalBlock && (b.BlockType == BLOCK_TYPE.BLOCK_5 || b.BlockType == BLOCK_TYPE.BLOCK_1)).ToList());
		Assert.All(colours, b => Assert.True(b.IsDecidedToRemove || !b.gameObject.activeSelf));
		Assert.Empty(Engine.Errors);
	}

	// Fires the mix at (x, y) on a fresh stage7; returns the cell indexes of the blocks standing before
	// the tap that were hit (broken, or their HP lowered) until the board refills, and the colours they had.
	HashSet<int> Swept(int x, int y, SPECIAL_BLOCK_TYPE type, out Dictionary<int, BLOCK_TYPE> colours)
	{
		Dictionary<BlockController, int> cells = null;
		Dictionary<int, BLOCK_TYPE> before = null;
		Fire(x, y, type, () =>
		{
			cells = Blocks.ToDictionary(b => b, b => b.CellIndex.Index);
			before = Blocks.Where(b => b.IsNormalBlock).ToDictionary(b => b.CellIndex.Index, b => b.BlockType);
		});
		colours = before;
		HashSet<int> hit = new HashSet<int>();
		RunUntil(() =>
		{
			foreach (KeyValuePair<BlockController, int> c in cells)
				if (c.Key.IsDecidedToRemove || !c.Key.gameObject.activeSelf || c.Key.CurHP < c.Key.StartHP) hit.Add(c.Value);
			return Game.gamePhase != GAME_PHASE.DELETEBLOCKS;
		}, 1800);
		return hit;
	}

	static bool Line(HashSet<int> hit, int start, int step) { return Enumerable.Range(0, 8).All(i => hit.Contains(start + i * step)); }

	// A missile mixed with a column, row or bomb fires that blast at its target: a whole column, a
	// whole row, the square around it; a colouring mixed with a column turns every normal block of
	// the two colours into a column blast, so each such block's column is hit whole; a colouring
	// mixed with a rainbow bombs the whole board, so every row and column is hit.
	[Fact]
	public void MissileAndColouringMixesSweep()
	{
		Dictionary<int, BLOCK_TYPE> colours;
		HashSet<int> hit = Swept(2, 0, SPECIAL_BLOCK_TYPE.BLOCK_GUIDED_MISSILE, out colours);
		Assert.Contains(Enumerable.Range(0, 8), c => Line(hit, c, 8));
		hit = Swept(4, 0, SPECIAL_BLOCK_TYPE.BLOCK_GUIDED_MISSILE, out colours);
		Assert.Contains(Enumerable.Range(0, 8), r => Line(hit, r * 8, 1));
		hit = Swept(6, 0, SPECIAL_BLOCK_TYPE.BLOCK_GUIDED_MISSILE, out colours);
		Assert.Contains(Enumerable.Range(0, 64), c => c % 8 > 0 && c % 8 < 7 && c > 8 && c < 55 && new[] { -9, -8, -7, -1, 1, 7, 8, 9 }.All(d => hit.Contains(c + d)));
		hit = Swept(1, 3, SPECIAL_BLOCK_TYPE.BLOCK_COLORING, out colours);
		HashSet<int> columns = new HashSet<int>(colours.Where(c => c.Value == BLOCK_TYPE.BLOCK_1 || c.Value == BLOCK_TYPE.BLOCK_2).Select(c => c.Key % 8));
		Assert.All(colours.Keys.Where(c => columns.Contains(c % 8)), c => Assert.Contains(c, hit));
		hit = Swept(3, 3, SPECIAL_BLOCK_TYPE.BLOCK_COLORING, out colours);
		Assert.All(Enumerable.Range(0, 8), i => Assert.True(hit.Any(c => c / 8 == i) && hit.Any(c => c % 8 == i)));
		Assert.Empty(Engine.Errors);
	}

	// The missile's break hits the switch beside it, which turns on and sets off the switch bomb at
	// its connection: its blast breaks the three crates (the tag goal); the missile's break also
	// breaks the bomb (the destroy goal). The crate maker puts a crate above itself every second
	// turn; the form cell adds one to the form goal each turn start, and at 5 the stage clears.
	[Fact]
	public void SwitchBombCrateMakerAndFormReachTheGoals()
	{
		Lobby();
		EnterStage("stage7");
		Assert.Equal(new[] { 0, 1, 0, 0 }, new[] { Goal(GAME_CLEAR_CONDITION.ONOFF_REQUIRED), Goal(GAME_CLEAR_CONDITION.FORM_REQUIRED), Goal(GAME_CLEAR_CONDITION.DESTROY_REQUIRED), Goal(GAME_CLEAR_CONDITION.TAG_REQUIRED) });
		Assert.True(At(6, 7).IsNormalBlock);
		Program.Run("touch c3,6");
		Assert.Equal(new[] { 1, 2, 1, 3 }, new[] { Goal(GAME_CLEAR_CONDITION.ONOFF_REQUIRED), Goal(GAME_CLEAR_CONDITION.FORM_REQUIRED), Goal(GAME_CLEAR_CONDITION.DESTROY_REQUIRED), Goal(GAME_CLEAR_CONDITION.TAG_REQUIRED) });
		Assert.True(At(2, 6).CurHP < At(2, 6).StartHP);
		Assert.Equal("Crate", At(6, 7).GetBlockData().BlockDataName);
		PlayUntilEnd(10);
		Assert.Equal(GAME_PHASE.WAITFOREND, Game.gamePhase);
		Assert.Equal(Game.gameCondition.CurrentTurn + 1, Goal(GAME_CLEAR_CONDITION.FORM_REQUIRED));
	}
}
