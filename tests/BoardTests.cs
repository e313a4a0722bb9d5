using System.Linq;
using MibeRex;
using Xunit;

// Stage6, the boss stage: the layers over and under the middle blocks and their breaking
// rules, the cell behaviours, the time bomb and the balance limit.
public class BoardTests : HostFixture
{
	static string Name(int x, int y, BLOCK_LAYER layer = BLOCK_LAYER.MIDDLE)
	{
		BlockController b = Game.GetBlockByXY(x, y, layer);
		return b == null ? null : b.GetBlockData().BlockDataName;
	}

	static int HP(int x, int y, BLOCK_LAYER layer)
	{
		BlockController b = Game.GetBlockByXY(x, y, layer);
		return b == null ? 0 : b.CurHP;
	}

	// A hit takes the topmost block of a cell (the Cloud, then the Chain under it); a Chain holds its
	// block; Ice breaks from above under a coloured block, but a near hit stops at the Chest over it;
	// the Sand under the colourless Ice, and the unbreakable Nest, are never hit. The balance, which
	// nothing in the game moves, ends the stage once its range leaves 0.
	[Fact]
	public void LayersBreakFromTheTopDown()
	{
		Lobby();
		UnityEngine.Random.InitState(5);
		EnterStage("stage6");
		Assert.Equal(new[] { "Nest", "Cloud", "Chain" }, new[] { Name(0, 2, BLOCK_LAYER.DEEP_BOTTOM), Name(3, 3, BLOCK_LAYER.UPPER_UPPER), Name(3, 3, BLOCK_LAYER.UPPER) });
		Assert.False(Game.GetBlockByXY(3, 3).IsPickable);
		bool topFirst = false, iceHit = false, iceSpared = false;
		for (int i = 0; i < 8 && !(topFirst && iceHit && iceSpared); i++)
		{
			PlayHintedMove();
			topFirst |= Enumerable.Range(3, 2).Any(x => Name(x, 3, BLOCK_LAYER.UPPER_UPPER) == null && Name(x, 3, BLOCK_LAYER.UPPER) == "Chain");
			iceHit |= Enumerable.Range(1, 2).Any(x => HP(x, 1, BLOCK_LAYER.BOTTOM) < 2);
			iceSpared |= Name(5, 0) != "Chest" && HP(5, 0, BLOCK_LAYER.BOTTOM) == 2;
		}
		Assert.True(topFirst && iceHit && iceSpared, "top first " + topFirst + ", ice hit " + iceHit + ", ice spared " + iceSpared);
		Assert.Equal(new[] { "Sand", "Sand", "Nest" }, new[] { Name(1, 1, BLOCK_LAYER.DEEP_BOTTOM), Name(2, 1, BLOCK_LAYER.DEEP_BOTTOM), Name(0, 2, BLOCK_LAYER.DEEP_BOTTOM) });

		GameOverCondition balance = Game.gameCondition.gameOverConditions.Single(c => c.Type == GAME_OVER_CONDITION.BALANCE_LIMIT);
		Assert.Equal(0, balance.GetCurCount());
		balance.BalanceMinNumber = 1;
		PlayHintedMove();
		RunUntil(() => GUIGameOver.instance.m_continuePopup.activeInHierarchy);
		Assert.False(Game.bossController.IsDead);
	}

	// Vine pieces break together (companions); the Chest leaves the block hidden in it; Paint
	// recolours the block on its cell each turn; the Nest turns a red block on it into a red bomb; the
	// Egg hatches into a rainbow; the TimeBomb counts the turns down and ends the stage at 0.
	[Fact]
	public void CellBehavioursAndTheTimeBomb()
	{
		Lobby();
		UnityEngine.Random.InitState(5);
		EnterStage("stage6");
		BlockController bomb = Game.GetBlockByXY(0, 0);
		int start = int.Parse(bomb.m_textMesh.text);
		Assert.Equal("BLOCK_BOMB_2", Name(0, 2));
		bool revealed = false, hatched = false;
		int recoloured = 0;
		int turn = 1;
		for (; turn < 20 && !(revealed && hatched && recoloured > 2); turn++)
		{
			BlockController painted = Game.GetBlockByXY(6, 4);
			BLOCK_TYPE colour = painted.BlockType;
			PlayHintedMove();
			int vines = Game.GetBlockControllerArray(BLOCK_LAYER.UPPER).Count(b => b != null && b.GetBlockData().BlockDataName == "Vine");
			Assert.True(vines == 0 || vines == 3, vines + " vines");
			revealed |= Name(5, 0) == "BLOCK_BOMB_3";
			hatched |= Name(7, 1) == "BLOCK_RAINBOW_3";
			if (Game.GetBlockByXY(6, 4) == painted && painted.BlockType != colour) recoloured++;
			Assert.NotEqual("BLOCK_2", Name(0, 2));
			Assert.Equal((start - turn).ToString(), bomb.m_textMesh.text);
		}
		Assert.True(revealed && hatched && recoloured > 2, "revealed " + revealed + ", hatched " + hatched + ", recoloured " + recoloured);
		// The count brought to its last turn, as the boss would otherwise race it: the next turn
		// start sets the bomb off.
		GameOverBombFunction countdown = Private<System.Collections.Generic.List<BlockFunctionDelegate>>(bomb, "m_blockFunctionDelegate").OfType<GameOverBombFunction>().Single();
		countdown.GetType().GetField("curTurn", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(countdown, start - 1);
		PlayHintedMove();
		RunUntil(() => GUIGameOver.instance.m_continuePopup.activeInHierarchy);
		Assert.Equal(turn, Game.gameCondition.CurrentTurn);
		Assert.False(Game.bossController.IsDead);
	}
}
