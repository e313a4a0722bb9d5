/*
 * Resolves a rainbow block mixed with a plain bomb: every plain, normal block of the target colour
 * becomes a bomb that fires and is then bombed itself. The target colour is read from the swapped
 * blocks' BlockSubType. MixPlayGridEffect repeats the same selection to preview each bomb, so both
 * filters must stay identical.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MibeRex
{
	public class MixRainbowBombFunction : MixSpecialBlockFunction
	{
		public override void DoMixSpecialBlocksAction(SpecialBlockFunction specialBlockFunction)
		{
			base.DoMixSpecialBlocksAction(specialBlockFunction);

			// #1 대상을 찾는다
			BLOCK_TYPE targetSubBlockType = specialBlockFunction.MixedBlockA.GetBlockData().BlockSubType;
			if (targetSubBlockType == BLOCK_TYPE.BLOCK_NO_COLOR)
				targetSubBlockType = specialBlockFunction.MixedBlockB.GetBlockData().BlockSubType;

			// Targets are collected before any bomb fires, so the scan reflects the board before
			// the actions below change it.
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
				SpecialBlockFunction specialBlockFunction2 = SpecialBlockFunction.CreateSpecialBlockFunction(SPECIAL_BLOCK_TYPE.BLOCK_BOMB);
				specialBlockFunction2.Init(b);
				specialBlockFunction2.DoSpecialBlockAction(false, QUAD_8DIRECTION.CENTER);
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

				// A bomb function is initialised only to draw its preview; it is not run or kept.
				SpecialBlockFunction specialBlockFunction2 = SpecialBlockFunction.CreateSpecialBlockFunction(SPECIAL_BLOCK_TYPE.BLOCK_BOMB);
				specialBlockFunction2.Init(block);
				specialBlockFunction2.PlayGridEffect(true);
			}
		}
	}
}
