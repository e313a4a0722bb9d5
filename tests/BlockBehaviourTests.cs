using System.Linq;
using MibeRex;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using static GameplayBoard;

// The block behaviours of stages 4 and 5: stage4 spreads (infect, rotten and unrotten tiles, the
// devourer) into its limits; stage5 moves (warp, exit, exit when uncovered, random move, respawn,
// respawn reserve, restore HP) until its HP goal clears it.
public class BlockBehaviourTests : HostFixture
{
	readonly ITestOutputHelper m_output;

	public BlockBehaviourTests(ITestOutputHelper output) { m_output = output; }

	static int Count(string name) { return Game.FindAllBlocksByBlockDataName(name).Count(b => b != null); }

	string Play(string move)
	{
		string result = Program.Run(move);
		m_output.WriteLine("{0}: {1}\n{2}", move, result, BoardView.Print());
		Assert.Empty(Engine.Errors);
		return result;
	}

	// Stage4: each turn start the slime spreads to a neighbour and the rotten tile rots the block on
	// it, which the clean tile below heals once it falls there; the two blocks held near the
	// devourer turn to stone one at a time, as it goes back to its cell after each (the drop is
	// undone, no turn used). At the second turn start three slimes at full HP, the stones lost and
	// one broken by a match beside it reach the HP, lose and block limits together: the game is over.
	[Fact]
	public void SpreadingBlocksReachTheirLimits()
	{
		Lobby();
		EnterStage("stage4");
		BlockController rotten = At(3, 1);
		Assert.True(rotten.IsRotten);
		Assert.Equal(1, Count("Slime"));

		Play("drag c0,0 c1,0");
		Assert.Equal(2, Count("Slime"));
		Assert.Same(rotten, At(3, 0));
		Assert.False(rotten.IsRotten);
		Assert.True(At(3, 1).IsRotten);

		Play("drag c7,7 c7,7 600");
		Assert.Equal(1, Game.gameCondition.CurrentTurn);
		Assert.Equal(2, Count("Stone"));
		Assert.Equal(2, Game.gameCondition.GetLosingBlockCount("Stone"));

		Play("drag c6,2 c6,3");
		Assert.Equal(GAME_PHASE.GAMEEND, Game.gamePhase);
		Assert.Equal(new[] { GAME_OVER_CONDITION.HP_LIMIT, GAME_OVER_CONDITION.LOSE_LIMIT, GAME_OVER_CONDITION.BLOCK_LIMIT }, Game.gameCondition.gameOverConditions.Skip(1).Select(c => c.Type).ToArray());
		Assert.All(Game.gameCondition.gameOverConditions.Skip(1), c => Assert.True(c.GetCurCount() >= c.GetMaxCount(), c.Type + " " + c.GetCurCount()));
	}

	// Stage4's pouch hides a block drawn from its own list (not the stage's); the match beside it
	// breaks the pouch, and that block stands in its cell.
	[Fact]
	public void PouchLeavesABlockFromItsOwnList()
	{
		Lobby();
		EnterStage("stage4");
		Assert.Equal("Pouch", At(4, 4).GetBlockData().BlockDataName);
		Play("drag c6,5 c4,5");
		Assert.Contains(At(4, 4).GetBlockData().BlockDataName, new[] { "BLOCK_RAINBOW_1", "BLOCK_COLUMN_BOMB_2" });
	}

	// Stage5: the first match lets the acorn fall onto the exit and uncovers the treasure (both
	// leave), breaks the totem (it waits at 0 HP) and the seed (a new one replaces a block at the
	// turn start) and hits the shell, which heals; the warp swaps its two cells each turn start. The
	// second match brings the other shell to 1 HP: the goal clears the stage, and at that turn start
	// the mole and the totem, back to full HP, move to random cells.
	[Fact]
	public void MovingBlocksUntilTheHPGoal()
	{
		Lobby();
		EnterStage("stage5");
		BlockController warpFrom = At(0, 2), warpTo = At(7, 2), mole = At(0, 6), totem = At(5, 0), shell = At(2, 1);
		Assert.Equal("Warp", Game.GetBlockByXY(0, 2, BLOCK_LAYER.BOTTOM).GetBlockData().BlockDataName);

		Play("drag c0,0 c1,0");
		Assert.Same(warpFrom, At(7, 2));
		Assert.Same(warpTo, At(0, 2));
		Assert.Equal(1, Game.gameCondition.GetExitedBlockCount("Acorn"));
		Assert.Equal(0, Count("Acorn"));
		Assert.Equal(1, Game.gameCondition.GetExitedBlockCount("Treasure"));
		Assert.Null(Game.GetBlockByXY(1, 0, BLOCK_LAYER.BOTTOM));
		Assert.Same(totem, At(5, 0));
		Assert.Equal(0, totem.CurHP);
		Assert.Equal(1, Game.gameCondition.GetDestroyedBlockCount("Seed"));
		Assert.Equal(1, Count("Seed"));
		Assert.Equal(1, Game.gameCondition.GetBreakedBlockCount("Shell"));
		Assert.Equal(3, shell.CurHP);
		Assert.Same(mole, At(0, 6));

		Play("drag c6,3 c6,4");
		Assert.Equal(GAME_PHASE.WAITFOREND, Game.gamePhase);
		Assert.Equal(1, Game.gameCondition.gameClearConditions[0].GetCurCount());
		Assert.NotSame(mole, At(0, 6));
		Assert.Equal(1, totem.CurHP);
		Assert.NotSame(totem, At(5, 0));
	}

	// Stage5's stone thrower: at the fourth turn start (turn 3) two stones jump from it to random
	// cells, and each replaces the normal block that stood there.
	[Fact]
	public void StoneThrowerThrowsStonesAtTheFourthTurnStart()
	{
		Lobby();
		EnterStage("stage5");
		Play("drag c0,0 c1,0");
		Play("drag c0,3 c0,2");
		Assert.Equal(3, Count("Stone"));

		Play("drag c0,0 c6,0");
		Assert.Equal(3, Game.gameCondition.CurrentTurn);
		Assert.Equal(5, Count("Stone"));
	}

	// Stage3: the 2x2 BigStone is one block on its four cells (its bottom-left cell placed); a match
	// beside it hits it once (1 HP on all four), the next breaks it as one, and blocks fall into the
	// four cells it frees.
	[Fact]
	public void BigStoneCoversFourCellsAndBreaksAsOne()
	{
		Lobby();
		UnityEngine.Random.InitState(1);
		EnterStage("stage3");
		BlockController stone = At(3, 2);
		Assert.Equal("BigStone", stone.GetBlockData().BlockDataName);
		Assert.All(new[] { At(4, 2), At(3, 3), At(4, 3) }, b => Assert.Same(stone, b));
		Assert.Equal(4, Count("BigStone"));

		Play("drag c7,5 c5,3");
		Assert.Equal(1, stone.CurHP);
		Assert.Equal(4, Count("BigStone"));

		Play("drag c6,5 c6,4");
		Assert.Equal(0, Count("BigStone"));
		Assert.Equal(1, Game.gameCondition.GetDestroyedBlockCount("BigStone"));
		BlockController[] freed = { At(3, 2), At(4, 2), At(3, 3), At(4, 3) };
		Assert.All(freed, b => Assert.NotNull(b));
		Assert.Equal(4, freed.Distinct().Count());
	}
}
