/*
 * When a block drop plays and nothing sits above this block, it damages itself. If that kills it,
 * it is added to the damaged blocks and reported to observers as exited.
 */
using UnityEngine;

namespace MibeRex
{
	public class ExitWhenNoUpperFunction : BlockFunctionDelegate 
	{

		public ExitWhenNoUpperFunction ()
		{

		}

		public override void PlayingDropBlock()
		{
			ExitBlock ();
		}

		// 위에 블록이 없으면 소멸시킨다.
		private void ExitBlock()
		{
			if ( blockController.IsNoUpperBlock(false))
			{
				// 블록 소멸시키는 것
				if( blockController.DamageToBlockToDie() )
				{
					XCSingleton<GameManager>.instance.AddDamagedBlock( blockController );
					XCSingleton<ObserverManager>.instance.OnExitBlock( blockController );
				}
			}
		}
	}
}
