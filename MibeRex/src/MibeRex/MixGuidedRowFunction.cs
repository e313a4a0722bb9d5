/*
 * Resolves a guided missile mixed with a row bomb. The missile block is used only to choose a
 * target. A row bomb function runs on that target and is registered on this block, then both
 * swapped blocks are bombed.
 */
using UnityEngine;

namespace MibeRex
{
	public class MixGuidedRowFunction : MixSpecialBlockFunction
	{
		public override void DoMixSpecialBlocksAction(SpecialBlockFunction specialBlockFunction)
		{
			base.DoMixSpecialBlocksAction(specialBlockFunction);

			// 유도폭탄에 기계적으로 로우폭탄
			BlockGuidedMissileFunction guidedMissileFunction = SpecialBlockFunction.CreateSpecialBlockFunction(SPECIAL_BLOCK_TYPE.BLOCK_GUIDED_MISSILE) as BlockGuidedMissileFunction;
			// MixedBlockB is taken as the missile whenever MixedBlockA is not one.
			if (specialBlockFunction.MixedBlockA.SpecialBlockType == SPECIAL_BLOCK_TYPE.BLOCK_GUIDED_MISSILE)
				guidedMissileFunction.Init(specialBlockFunction.MixedBlockA);
			else
				guidedMissileFunction.Init(specialBlockFunction.MixedBlockB);

			BlockController guidedTarget = guidedMissileFunction.GetGuidedTarget();
			// A null target skips the row bomb, but the swapped blocks are bombed regardless.
			if (null != guidedTarget)
			{
				SpecialBlockFunction specialBlockFunction2 = SpecialBlockFunction.CreateSpecialBlockFunction(SPECIAL_BLOCK_TYPE.BLOCK_ROW_BOMB);

				if (specialBlockFunction2 != null)
				{
					specialBlockFunction2.Init(guidedTarget);
					specialBlockFunction2.DoSpecialBlockAction(false, QUAD_8DIRECTION.CENTER);
					blockController.AddMixSpecialBlockFunction(specialBlockFunction2);
				}
			}

			// 교환으로 폭발한 블럭은 통과
			XCSingleton<GameManager>.instance.BombingBlock(specialBlockFunction.MixedBlockA.GetBlockData(), 1, specialBlockFunction.MixedBlockA.CellIndex.Index);
			XCSingleton<GameManager>.instance.BombingBlock(specialBlockFunction.MixedBlockB.GetBlockData(), 1, specialBlockFunction.MixedBlockB.CellIndex.Index);
		}
	}
}
