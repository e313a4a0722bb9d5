/*
 * Heals this block by RestoreHP every RestoreHPTurn turn starts. With RestoreHPTurn 3 it heals on
 * the third, sixth and later turns, and a value of 0 or 1 heals every turn.
 */
using UnityEngine;

namespace MibeRex
{
	public class RestoreHPFunction : BlockFunctionDelegate 
	{
		private int curTurn = 0;

		public RestoreHPFunction ()
		{
	
		}

		public override void OnStartPhase( GAME_PHASE phase )
		{
			if ( phase == GAME_PHASE.TURNSTART )
			{
				curTurn++;
				if ( curTurn >= blockController.GetBlockData().RestoreHPTurn)
				{
					curTurn = 0;
					DoRestoreHP();
				}
			}
		}
		
		public void DoRestoreHP()
		{
			blockController.RestoreHP( blockController.GetBlockData().RestoreHP );
		}
	}
}
