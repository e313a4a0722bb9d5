/*
 * When a block drop plays, compares the middle-layer block on this block's cell against this
 * block's ExitBlockName list and damages it on the first matching name. Only when that damage
 * kills it is it added to the damaged blocks and reported to observers as exited.
 */
using UnityEngine;

namespace MibeRex
{
	public class ExitFunction : BlockFunctionDelegate 
	{
	
	
		public ExitFunction ()
		{
	
		}
	
	
		public override void PlayingDropBlock()
		{
			ExitBlock ();
		}
	
		
		// 이 블록 위에 밀려야 하는 조건의 블록이 있다면, 소멸시킨다.
		private void ExitBlock()
		{
			BlockController blockCont = XCSingleton<GameManager>.instance.GetBlockByXY( 
				blockController.XPos, 
				blockController.YPos, 
				BLOCK_LAYER.MIDDLE);
			
			if( blockCont == null )
				return;
			
			for( int i = 0 ; i < blockController.GetBlockData().ExitBlockName.Count ; i++ )
			{
				if(blockController.GetBlockData().ExitBlockName[i] == blockCont.GetBlockData().BlockDataName )
				{
					if( blockCont.DamageToBlockToDie() )
					{
						XCSingleton<GameManager>.instance.AddDamagedBlock( blockCont );
						XCSingleton<ObserverManager>.instance.OnExitBlock( blockCont );
					}
					break;
				}
			}
		}
	}
}
