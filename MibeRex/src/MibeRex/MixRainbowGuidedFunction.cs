/*
 * Handles a rainbow block mixed with a guided missile. It collects every plain normal block of the
 * matched colour first. Then, for each one, it runs a fresh guided-missile function from that
 * block and bombs the block itself. Because the list is complete before any action runs, bombing
 * inside the loop cannot change which blocks are picked.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MibeRex
{
	public class MixRainbowGuidedFunction : MixSpecialBlockFunction 
	{
		public override void DoMixSpecialBlocksAction (SpecialBlockFunction specialBlockFunction)
		{
			base.DoMixSpecialBlocksAction (specialBlockFunction);
			
			// The colour is A's subtype, or B's subtype if A's is BLOCK_NO_COLOR. There is no
			// third fallback.
			BLOCK_TYPE match = specialBlockFunction.MixedBlockA.GetBlockData().BlockSubType;
			if (match == BLOCK_TYPE.BLOCK_NO_COLOR) {
				match = specialBlockFunction.MixedBlockB.GetBlockData().BlockSubType;
			}
			
			List<BlockController> findedBlocks = new List<BlockController>();
			
			for (int i = 0; i < GameManager.MaxBlockNumber; ++i) {
				BlockController bc = XCSingleton<GameManager>.instance.GetBlockByIndex(i);
				if (bc == null)
					continue;
				if (bc.SpecialBlockType != SPECIAL_BLOCK_TYPE.BLOCK_NORMAL)
					continue;
				if (!bc.IsNormalBlock)
					continue;
				if (bc.BlockType == match) {
					findedBlocks.Add(bc);
				}
			}			
			
			foreach (BlockController bc in findedBlocks) {
				// The factory returns a BlockGuidedMissileFunction for this type, and it is
				// initialised on the found block before acting.
				SpecialBlockFunction specialBlockF = SpecialBlockFunction.CreateSpecialBlockFunction(SPECIAL_BLOCK_TYPE.BLOCK_GUIDED_MISSILE);
				specialBlockF.Init(bc);
				specialBlockF.DoSpecialBlockAction(false, QUAD_8DIRECTION.CENTER);
				// After its missile action, each found block is also bombed once with damage 1 in
				// the CENTER direction.
				XCSingleton<GameManager>.instance.BombingBlock(bc.GetBlockData(), 1, bc.CellIndex.Index, QUAD_8DIRECTION.CENTER, 0, 0, string.Empty);
			}
		}
	}
}
