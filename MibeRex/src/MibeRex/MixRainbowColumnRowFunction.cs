/*
 * Resolves a rainbow block mixed with a row or column bomb: each plain, normal block of the target
 * colour runs either a row bomb or a column bomb, chosen for that block alone. The colour comes
 * from MixedBlockA's BlockSubType, or from MixedBlockB's when A's is BLOCK_NO_COLOR.
 * MixPlayGridEffect highlights the same targets.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MibeRex
{
	public class MixRainbowColumnRowFunction : MixSpecialBlockFunction
	{
		public override void DoMixSpecialBlocksAction(SpecialBlockFunction specialBlockFunction)
		{
			base.DoMixSpecialBlocksAction(specialBlockFunction);

			// #1 대상을 찾는다
			BLOCK_TYPE targetSubBlockType = specialBlockFunction.MixedBlockA.GetBlockData().BlockSubType;
			if (targetSubBlockType == BLOCK_TYPE.BLOCK_NO_COLOR)
				targetSubBlockType = specialBlockFunction.MixedBlockB.GetBlockData().BlockSubType;

			List<BlockController> list = new List<BlockController>();
			for (int i = 0; i < GameManager.MaxBlockNumber; ++i)
			{
				BlockController block = XCSingleton<GameManager>.instance.GetBlockByIndex(i);
				if (block == null)
					continue;

				if (block.SpecialBlockType != SPECIAL_BLOCK_TYPE.BLOCK_NORMAL)
					continue;

				if (block.IsNormalBlock == false)
					continue;

				if (block.BlockType != targetSubBlockType)
					continue;

				list.Add(block);
			}

			foreach (BlockController b in list)
			{
				// Random.Range with int bounds excludes the upper bound, so it returns 0 or 1. A 0
				// gives a row bomb and a 1 gives a column bomb, decided for each block.
				SpecialBlockFunction specialBlockFunction2 = SpecialBlockFunction.CreateSpecialBlockFunction((UnityEngine.Random.Range(0, 2) == 0) ? SPECIAL_BLOCK_TYPE.BLOCK_ROW_BOMB : SPECIAL_BLOCK_TYPE.BLOCK_COLUMN_BOMB);
				specialBlockFunction2.Init(b);
				specialBlockFunction2.DoSpecialBlockAction(false, QUAD_8DIRECTION.CENTER);
			}
		}

		public override void MixPlayGridEffect(SpecialBlockFunction specialBlockFunction, BlockController blockA, BlockController blockB)
		{
			BLOCK_TYPE targetSubBlockType = blockA.GetBlockData().BlockSubType;
			if (targetSubBlockType == BLOCK_TYPE.BLOCK_NO_COLOR)
				targetSubBlockType = blockB.GetBlockData().BlockSubType;

			for (int i = 0; i < GameManager.MaxBlockNumber; ++i)
			{
				BlockController block = XCSingleton<GameManager>.instance.GetBlockByIndex(i);
				if (block == null)
					continue;

				if (block.SpecialBlockType != SPECIAL_BLOCK_TYPE.BLOCK_NORMAL)
					continue;

				if (block.IsNormalBlock == false)
					continue;

				if (block.BlockType != targetSubBlockType)
					continue;

				// The row-or-column choice is made only when the action runs, so the preview marks
				// just the target blocks themselves.
				block.PlayGridEffect(true, QUAD_8DIRECTION.CENTER);
			}
		}
	}
}
