/*
 * On a connection action, bombs each board cell offset from this block by an entry of
 * GameManager.Quad8Direction. Each bomb has damage 1 and passes that entry's index, cast to
 * QUAD_8DIRECTION, as the direction. Offsets that fall off the board are skipped.
 */
namespace MibeRex
{
	using UnityEngine;

	public class SwitchBombFunction : BlockFunctionDelegate
	{
		public override void DoConnectionAction ()
		{
			StartBomb();
		}
		
		public void StartBomb ()
		{
			for (int i = 0; i < GameManager.Quad8Direction.Length; ++i) {
				CellIndex2 cur = blockController.CellIndex + GameManager.Quad8Direction[i];
				
				if (!XCSingleton<GameManager>.instance.IsValidTileXY(cur))
					continue;
				
				XCSingleton<GameManager>.instance.BombingBlock(blockController.GetBlockData(), 1, cur.Index, (QUAD_8DIRECTION)i, 0, 0, string.Empty);
			}
		}
	}
}
