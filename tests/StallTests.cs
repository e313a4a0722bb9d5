using MibeRex;
using Xunit;
using static GameplayBoard;

// A move that makes a special block resolves in moments: the group's pieces fly into it in 0.5 s.
public class StallTests : System.IDisposable
{
	readonly GameplayBoard m_board = new GameplayBoard();

	public void Dispose() { m_board.Dispose(); }

	[Fact]
	public void MoveMakingASpecialSettlesQuickly()
	{
		m_board.Load("test_specials");
		Drag(0, 0, 1, 0);
		int frames = 0;
		for (; frames < 1800 && (frames < 2 || Game.gamePhase != GAME_PHASE.INPUTABLE); frames++)
			UnityEngine.Engine.RunFrame();
		Assert.True(At(1, 0).IsSpecial);
		Assert.True(frames < 240, "the move took " + frames + " frames");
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
}
