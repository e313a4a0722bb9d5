/*
 * Resolves two rainbow-type blocks mixed together by bombing every occupied cell with damage 1,
 * the swapped blocks included, using the loop index as the cell index.
 */
using UnityEngine;

namespace MibeRex
{
	public class MixColoringRainbow : MixSpecialBlockFunction
	{
		public override void DoMixSpecialBlocksAction(SpecialBlockFunction specialBlockFunction)
		{
			base.DoMixSpecialBlocksAction(specialBlockFunction);

			// 레인보우밤 & 레인보우밤
			for (int i = 0; i < GameManager.MaxBlockNumber; ++i)
			{
				BlockController block = XCSingleton<GameManager>.instance.GetBlockByIndex(i);
				if (block == null)
					continue;

				XCSingleton<GameManager>.instance.BombingBlock(block.GetBlockData(), 1, i);
			}
		}
	}
}
