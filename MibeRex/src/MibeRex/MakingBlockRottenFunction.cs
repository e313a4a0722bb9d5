/*
 * At each turn start, makes the middle-layer block on this block's cell rotten. It skips this when
 * the cell has no middle block or when that middle block is this block itself.
 */
using UnityEngine;

namespace MibeRex
{
	public class MakingBlockRottenFunction : BlockFunctionDelegate 
	{
		public MakingBlockRottenFunction ()
		{

		}

		public override void OnStartPhase( GAME_PHASE phase )
		{
			if ( phase == GAME_PHASE.TURNSTART )
			{
				BlockController middleBlock = XCSingleton<GameManager>.instance.GetBlockByXY( 
				                                                                     blockController.XPos, 
				                                                                     blockController.YPos, 
				                                                                     BLOCK_LAYER.MIDDLE);
				
				if( middleBlock != null && middleBlock != blockController )
					middleBlock.MakeBlockRotten();
			}
		}
	}
}
