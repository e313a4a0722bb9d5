/*
 * Resolves two guided missiles mixed together. Both swapped blocks are bombed first. Then three
 * guided missile functions are created, each initialised on MixedBlockA and run at once.
 */
using UnityEngine;

namespace MibeRex
{
	public class MixGuidedMissileFunction : MixSpecialBlockFunction
	{
		public override void DoMixSpecialBlocksAction(SpecialBlockFunction specialBlockFunction)
		{
			base.DoMixSpecialBlocksAction(specialBlockFunction);

			// 교환으로 폭발한 블럭은 통과
			XCSingleton<GameManager>.instance.BombingBlock(specialBlockFunction.MixedBlockA.GetBlockData(), 1, specialBlockFunction.MixedBlockA.CellIndex.Index);
			XCSingleton<GameManager>.instance.BombingBlock(specialBlockFunction.MixedBlockB.GetBlockData(), 1, specialBlockFunction.MixedBlockB.CellIndex.Index);

			// 유도미사일이 3개 발사된다
			for (int i = 0; i < 3; i++)
			{
				SpecialBlockFunction guidedMissileFunction = SpecialBlockFunction.CreateSpecialBlockFunction(SPECIAL_BLOCK_TYPE.BLOCK_GUIDED_MISSILE);
				if (guidedMissileFunction != null)
				{
					// Each missile starts from MixedBlockA. Unlike the other guided mixes, it is
					// not attached through AddMixSpecialBlockFunction.
					guidedMissileFunction.Init(specialBlockFunction.MixedBlockA);
					guidedMissileFunction.DoSpecialBlockAction(false, QUAD_8DIRECTION.CENTER);
				}
			}
		}
	}
}
