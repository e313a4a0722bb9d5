/*
 * Resolves a rainbow block mixed with a cross bomb: every plain, normal block of the target colour
 * runs a cross bomb and is then bombed itself. The colour comes from MixedBlockA's BlockSubType,
 * or from MixedBlockB's when A's is BLOCK_NO_COLOR. MixPlayGridEffect reuses the same filter, so
 * the two scans must change together.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MibeRex
{
	public class MixRainbowCrossFunction : MixSpecialBlockFunction
	{
		public override void DoMixSpecialBlocksAction(SpecialBlockFunction specialBlockFunction)
		{
			base.DoMixSpecialBlocksAction(specialBlockFunction);

			// #1 대상을 찾는다
			BLOCK_TYPE targetSubBlockType = specialBlockFunction.MixedBlockA.GetBlockData().BlockSubType;
			if (targetSubBlockType == BLOCK_TYPE.BLOCK_NO_COLOR)
				targetSubBlockType = specialBlockFunction.MixedBlockB.GetBlockData().BlockSubType;

			// Collecting first keeps the selection fixed to the board as it was before any cross
			// bomb or BombingBlock call below alters it.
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
				SpecialBlockFunction specialBlockFunction2 = SpecialBlockFunction.CreateSpecialBlockFunction(SPECIAL_BLOCK_TYPE.BLOCK_CROSS_BOMB);
				specialBlockFunction2.Init(b);
				specialBlockFunction2.DoSpecialBlockAction(false, QUAD_8DIRECTION.CENTER);
				// The cross bomb's action runs before its host block is bombed.
				XCSingleton<GameManager>.instance.BombingBlock(b.GetBlockData(), 1, b.CellIndex.Index);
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

				// A cross bomb function is built for each target only to draw its preview with
				// PlayGridEffect(false); it is never run or stored.
				SpecialBlockFunction specialBlockFunction2 = SpecialBlockFunction.CreateSpecialBlockFunction(SPECIAL_BLOCK_TYPE.BLOCK_CROSS_BOMB);
				specialBlockFunction2.Init(block);
				specialBlockFunction2.PlayGridEffect(false);
			}
		}
	}
}
