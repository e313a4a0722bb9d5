/*
 * Resolves two coloring blocks mixed together. Both swapped blocks are bombed, every normal block
 * on the board is recoloured to MixedBlockA's type, and then special block creation is disabled.
 * MixPlayGridEffect previews this by highlighting each normal block on the preview board.
 */
using UnityEngine;

namespace MibeRex
{
	public class MixColoringColoring : MixSpecialBlockFunction
	{
		public override void DoMixSpecialBlocksAction(SpecialBlockFunction specialBlockFunction)
		{
			base.DoMixSpecialBlocksAction(specialBlockFunction);

			// 교환 블럭을 없애야 한다. 
			XCSingleton<GameManager>.instance.BombingBlock(specialBlockFunction.MixedBlockA.GetBlockData(), 1, specialBlockFunction.MixedBlockA.CellIndex.Index);
			XCSingleton<GameManager>.instance.BombingBlock(specialBlockFunction.MixedBlockB.GetBlockData(), 1, specialBlockFunction.MixedBlockB.CellIndex.Index);

			// 다른 일반 블럭도 하나의 색상으로 바뀐다
			for (int i = 0; i < GameManager.MaxBlockNumber; ++i)
			{
				// Walks every linear block index, skipping empty cells; only normal blocks change
				// colour, and all of them take MixedBlockA's BlockType.
				BlockController block = XCSingleton<GameManager>.instance.GetBlockByIndex(i);
				if (block == null)
					continue;

				if (block.IsNormalBlock == true)
					block.ChangeDefaultBlockColor(specialBlockFunction.MixedBlockA.BlockType);
			}

			// 스페셜 블럭 교체
			XCSingleton<GameManager>.instance.DisableCreateSpecialBlock();
		}

		public override void MixPlayGridEffect(SpecialBlockFunction specialBlockFunction, BlockController blockA, BlockController blockB)
		{
			for (int i = 0; i < GameManager.MaxBlockNumber; ++i)
			{
				// Converts the linear index into x and y using the board width and height, because
				// the preview board is looked up by coordinates rather than by index.
				CellIndex2 cellIndex2 = new CellIndex2(i, GameManager.MaxWidth, GameManager.MaxHeight);
				BlockController block = XCSingleton<GameManager>.instance.GetBlockInPreviewByXY(cellIndex2.x, cellIndex2.y);
				if (block == null)
					continue;

				if (block.IsNormalBlock == true)
					block.PlayGridEffect(true, QUAD_8DIRECTION.CENTER);
			}
		}

	}
}
