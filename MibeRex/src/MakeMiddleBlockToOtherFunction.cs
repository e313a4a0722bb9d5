/*
 * At each turn start, finds the middle-layer block on this block's own cell. If that block's data
 * name equals this block's From_MiddleBlockDataName, it replaces that block's data with the data
 * the resource manager returns for To_OtherBlockDataName.
 */
using UnityEngine;
using MibeRex;

public class MakeMiddleBlockToOtherFunction : BlockFunctionDelegate
{

	public MakeMiddleBlockToOtherFunction ()
	{
	}

	public override void OnStartPhase( GAME_PHASE phase )
	{
		if ( phase == GAME_PHASE.TURNSTART )
		{
			MakeMiddleBlockToOther();
		}
	}
	
	public void MakeMiddleBlockToOther()
	{
		BlockController middleBlock = XCSingleton<GameManager>.instance.GetBlockByXY( 
		                                                                             blockController.XPos, 
		                                                                             blockController.YPos, 
		                                                                             BLOCK_LAYER.MIDDLE);
		
		// An empty middle cell leaves nothing to convert.
		if( middleBlock == null )
			return;
		
		if( middleBlock.GetBlockData().BlockDataName == blockController.GetBlockData().From_MiddleBlockDataName )
		{
			middleBlock.ChangeBlockData( XCSingleton<ResourceManager>.instance.GetBlockData(blockController.GetBlockData().To_OtherBlockDataName));
		}
		
		
	}
}
