/*
 * At turn start, swaps this block's cell with the cell given by its data info's Connection. It
 * does nothing when the middle-layer block at its own position is this block itself, or when it
 * has no data info.
 */
namespace MibeRex
{
	using UnityEngine;

	public class WarpFunction : BlockFunctionDelegate
	{
		public override void OnStartPhase (GAME_PHASE phase)
		{
			if (phase == GAME_PHASE.TURNSTART) {
				SwapTwoBlocks();
			}
		}
		
		public void SwapTwoBlocks()
		{
			BlockController bc = XCSingleton<GameManager>.instance.GetBlockByXY(blockController.XPos, blockController.YPos, BLOCK_LAYER.MIDDLE);

			if (bc == this.blockController)
				return;
			
			if (blockController.GetBlockDataInfo() == null)
				return;
			
			XCSingleton<GameManager>.instance.SwapBlock(blockController.CellIndex, blockController.GetBlockDataInfo().Connection);
		}
	}
}
