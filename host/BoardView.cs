using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;
using MibeRex;

// The board for a player who cannot see it: one row a line (top row first), each cell's blocks;
// turns, score and the conditions' progress; cells named "cX,Y" turned into screen points.
public static class BoardView
{
	static GameManager Game
	{
		get { return Application.loadedLevelName == "MibeRex" ? UnityEngine.Object.FindObjectOfType<GameManager>() : null; }
	}

	public static bool Active { get { return Game != null && Game.gameCondition != null; } }

	// Normal: colour digit; special: letter + colour (R rainbow, B bomb, H row, V column,
	// M missile, K colouring, X cross), a lone normal block (face-off look) with ' after it, a rotten
	// one with ~, one formed on a form cell with ^; others: name:HP. Blocks of other layers follow
	// after '+', deepest first.
	public static string Print()
	{
		GameManager game = Game;
		StringBuilder sb = new StringBuilder();
		sb.AppendFormat("board: turn {0}, score {1}, phase {2}{3}\n", game.gameCondition.CurrentTurn, game.Score, game.gamePhase, game.IsGameEnd ? ", ended" : "");
		foreach (GameClearCondition c in game.gameCondition.gameClearConditions)
			if (c != null) sb.AppendFormat("  clear {0}{1}: {2}/{3}\n", c.Type, string.IsNullOrEmpty(c.BlockName) ? "" : " " + c.BlockName, c.GetCurCount(), c.GetMaxCount());
		foreach (GameOverCondition c in game.gameCondition.gameOverConditions)
			if (c != null) sb.AppendFormat("  over {0}: {1}/{2} ({3} left)\n", c.Type, c.GetCurCount(), c.GetMaxCount(), c.GetMaxCount() - c.GetCurCount());
		// Fever, the card's essence and the boss's HP, which the game shows as gauges.
		sb.AppendFormat("  fever {0}\n", game.feverPhase == FEVER_PHASE.FEVER_PLAYING ? "playing, turn " + game.feverModeTurn + " of " + GameManager.s_feverModeTurn : game.feverGauge + "/" + game.feverGaugeMax);
		if (game.characterController != null)
			sb.AppendFormat("  card {0} essence {1}/{2}\n", game.characterController.name, game.characterController.CurrentEssense, game.characterController.MaxEssense);
		if (game.bossController != null)
			sb.AppendFormat("  boss {0} hp {1}/{2}{3}\n", game.bossController.name, game.bossController.hp, game.bossController.maxHp, game.bossController.isRageMode ? ", rage" : "");
		// The hint glows after 5 s idle: the group to move and where, or a special to tap.
		List<BlockController> from = Private<List<BlockController>>(game, "m_hintFromBlocks");
		List<CellIndex2> to = Private<List<CellIndex2>>(game, "m_hintToCells");
		BlockController special = Private<BlockController>(game, "m_hintSpecialBlock");
		if (Private<float>(game, "m_boredTime") == -1f && from.Count > 0 && to.Count > 0)
			sb.AppendFormat("  hint: drag c{0},{1} c{2},{3}\n", from[0].CellIndex.x, from[0].CellIndex.y, to[0].x, to[0].y);
		else if (Private<float>(game, "m_boredTime") == -1f && special != null)
			sb.AppendFormat("  hint: touch c{0},{1}\n", special.CellIndex.x, special.CellIndex.y);
		string[,] cells = new string[GameManager.MaxWidth, GameManager.MaxHeight];
		int width = 3;
		for (int y = 0; y < GameManager.MaxHeight; y++)
			for (int x = 0; x < GameManager.MaxWidth; x++)
			{
				string cell = Block(game.GetBlockByXY(x, y));
				for (BLOCK_LAYER l = BLOCK_LAYER.DEEP_BOTTOM; l < BLOCK_LAYER.MAX; l++)
					if (l != BLOCK_LAYER.MIDDLE && game.GetBlockByXY(x, y, l) != null) cell += "+" + Block(game.GetBlockByXY(x, y, l));
				cells[x, y] = cell;
				width = Math.Max(width, cell.Length + 1);
			}
		sb.Append("    ");
		for (int x = 0; x < GameManager.MaxWidth; x++) sb.Append(("x" + x).PadRight(width));
		for (int y = GameManager.MaxHeight - 1; y >= 0; y--)
		{
			sb.Append('\n').Append(("y" + y).PadRight(4));
			for (int x = 0; x < GameManager.MaxWidth; x++) sb.Append(cells[x, y].PadRight(width));
		}
		return sb.Append('\n').ToString();
	}

	static T Private<T>(object owner, string field)
	{
		return (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
	}

	// A block hit to break (until it is gone) ends with *.
	static string Block(BlockController b)
	{
		return b == null ? "." : Kind(b) + (b.IsDecidedToRemove ? "*" : "");
	}

	static string Kind(BlockController b)
	{
		if (b.IsSpecial && b.SpecialBlockType >= 0 && b.SpecialBlockType < SPECIAL_BLOCK_TYPE.SPECIAL_BLOCK_TYPE_MAX)
			return "RBHVMKX"[(int)b.SpecialBlockType] + ((int)b.BlockType + 1).ToString();
		if (b.IsNormalBlock) return ((int)b.BlockType + 1) + (b.BlockAnimation.m_isFaceSide ? "" : "'") + (b.IsRotten ? "~" : "") + (b.IsForming ? "^" : "");
		// Text on the block (a countdown) in (), a block hidden inside it in [].
		BlockFunctionDelegate hidden = Private<List<BlockFunctionDelegate>>(b, "m_blockFunctionDelegate").Find(f => f is HiddenBlockFunction);
		BlockController inside = hidden == null ? null : Private<BlockController>(hidden, "m_hiddenBlock");
		return b.GetBlockData().BlockDataName + ":" + b.CurHP + (b.m_textRoot.activeSelf ? "(" + b.m_textMesh.text + ")" : "") + (inside != null ? "[" + Block(inside) + "]" : "");
	}

	// "c3,4" (x 3, y 4) -> the screen point of that cell; a held group floats m_inputMargin above
	// the finger, so a drop aims that far below the cell.
	public static bool TryCell(string text, bool holding, out Vector3 point)
	{
		point = Vector3.zero;
		string[] xy = text.StartsWith("c") ? text.Substring(1).Split(',') : new string[0];
		int x, y;
		if (!Active || xy.Length != 2 || !int.TryParse(xy[0], out x) || !int.TryParse(xy[1], out y)) return false;
		Vector3 world = Game.GetBlockPosition(x, y);
		point = Game.GameCamera.WorldToScreenPoint(holding ? world - TakeGroupBlockInput.m_inputMargin : world);
		return true;
	}

	// After a move: frames until the board takes input again or the stage ends.
	public static string Settle(int maxFrames)
	{
		GameManager game = Game;
		for (int i = 0; i < maxFrames && game != null && game.gamePhase != GAME_PHASE.INPUTABLE && !game.IsGameEnd; i++)
			Engine.RunFrame();
		return Active ? string.Format("turn {0}, score {1}, phase {2}", Game.gameCondition.CurrentTurn, Game.Score, Game.gamePhase) : Application.loadedLevelName;
	}
}
