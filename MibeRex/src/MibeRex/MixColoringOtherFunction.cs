/*
 * Resolves a coloring block mixed with another special block. Both swapped blocks are bombed
 * first. Then every plain block whose type matches either swapped block's colour gets a new
 * function of the partner's special type. That function is run, the block is bombed, and the
 * function is attached to the block.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MibeRex
{
	public class MixColoringOtherFunction : MixSpecialBlockFunction
	{
		public override void DoMixSpecialBlocksAction(SpecialBlockFunction specialBlockFunction)
		{
			base.DoMixSpecialBlocksAction(specialBlockFunction);

			// 교환 블럭을 없애야 한다. 
			XCSingleton<GameManager>.instance.BombingBlock(specialBlockFunction.MixedBlockA.GetBlockData(), 1, specialBlockFunction.MixedBlockA.CellIndex.Index);
			XCSingleton<GameManager>.instance.BombingBlock(specialBlockFunction.MixedBlockB.GetBlockData(), 1, specialBlockFunction.MixedBlockB.CellIndex.Index);


			// #1 다른 일반 블럭은 터!!

			// #2 대상을 찾는다
			BLOCK_TYPE targetBlockSubType = BLOCK_TYPE.BLOCK_NO_COLOR;
			BLOCK_TYPE targetBlockType = BLOCK_TYPE.BLOCK_NO_COLOR;
			SPECIAL_BLOCK_TYPE spawnSpecialBlockType = SPECIAL_BLOCK_TYPE.BLOCK_NORMAL;

			// Whichever block is the coloring one supplies the first colour. The other block
			// supplies the second colour and the special type to spawn. If neither block is
			// BLOCK_COLORING, both colours stay BLOCK_NO_COLOR and the spawn type stays
			// BLOCK_NORMAL.
			if (specialBlockFunction.MixedBlockA.SpecialBlockType == SPECIAL_BLOCK_TYPE.BLOCK_COLORING)
			{
				targetBlockSubType = specialBlockFunction.MixedBlockA.BlockType;
				targetBlockType = specialBlockFunction.MixedBlockB.BlockType;
				spawnSpecialBlockType = specialBlockFunction.MixedBlockB.SpecialBlockType;
			}
			else if (specialBlockFunction.MixedBlockB.SpecialBlockType == SPECIAL_BLOCK_TYPE.BLOCK_COLORING)
			{
				targetBlockSubType = specialBlockFunction.MixedBlockB.BlockType;
				targetBlockType = specialBlockFunction.MixedBlockA.BlockType;
				spawnSpecialBlockType = specialBlockFunction.MixedBlockA.SpecialBlockType;
			}

			// Targets are gathered first, so the scan sees the board as it was before any spawned
			// action or bombing below changes it.
			List<BlockController> list = new List<BlockController>();
			for (int i = 0; i < GameManager.MaxBlockNumber; ++i)
			{
				BlockController block = XCSingleton<GameManager>.instance.GetBlockByIndex(i);
				if (block == null)
					continue;

				if (block.SpecialBlockType != SPECIAL_BLOCK_TYPE.BLOCK_NORMAL)
					continue;

				if (block.BlockType != targetBlockSubType && block.BlockType != targetBlockType)
					continue;

				list.Add(block);
			}

			foreach (BlockController b in list)
			{
				// 스페셜 블럭 생성
				SpecialBlockFunction specialBlockFunction2 = SpecialBlockFunction.CreateSpecialBlockFunction(spawnSpecialBlockType);
				specialBlockFunction2.Init(b);
				specialBlockFunction2.DoSpecialBlockAction(false, QUAD_8DIRECTION.CENTER);
				XCSingleton<GameManager>.instance.BombingBlock(b.GetBlockData(), 1, b.CellIndex.Index);
				b.AddMixSpecialBlockFunction(specialBlockFunction2);
			}
		}

	}
}
