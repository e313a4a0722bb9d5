/*
 * When this block itself is destroyed, registers a respawn reservation for its block data with the
 * game manager.
 */
using UnityEngine;

namespace MibeRex
{
	public class RespawnReserveFunction : BlockFunctionDelegate 
	{
		public RespawnReserveFunction ()
		{
	
		}
	
		public override void OnDestroyBlock( BlockController block )
		{
			if ( block != blockController ) 
				return;
			
			XCSingleton<GameManager>.instance.AddBlockRespawnReservation( new BlockRespawnReservation( blockController.GetBlockData()) );
		}
	}
}
