/*
 * Block function that, at each turn start, recolours the normal block on the middle layer of its
 * own cell. The new type is picked at random from its data's pool, preferring a type different
 * from the current one.
 */
using UnityEngine;
using Google2u;

namespace MibeRex
{
    public class ChangeNormalBlockInCellFunction : BlockFunctionDelegate
    {
        public override void OnStartPhase(GAME_PHASE phase)
        {
            if (phase == GAME_PHASE.TURNSTART) {
                BlockController block = GameManager.instance.GetBlockByXY(blockController.XPos, blockController.YPos, BLOCK_LAYER.MIDDLE);

                // If no block sits on the middle layer of this cell, there is nothing to recolour.
                if (block == null || block.IsNormalBlock == false) {
                    return;
                }

                if (blockController.GetBlockData().ChangeNormalBlockPool.Count == 0) {
                    return;
                }

                int index = Random.Range(0, blockController.GetBlockData().ChangeNormalBlockPool.Count);

                // When the first pick matches the current type, it redraws up to 7 times. If every
                // draw still matches, as with a one-entry pool holding the current type, the block
                // gets its own type again.
                if (blockController.GetBlockData().ChangeNormalBlockPool[index] == block.BlockType) {
                    for (int i = 0; i < 7; ++i) {
                        index = Random.Range(0, blockController.GetBlockData().ChangeNormalBlockPool.Count);

                        if (blockController.GetBlockData().ChangeNormalBlockPool[index] != block.BlockType) {
                            break;
                        }
                    }
                }

                block.ChangeBlockData(XCSingleton<ResourceManager>.instance.GetDefaultBlockData(blockController.GetBlockData().ChangeNormalBlockPool[index]));
            }
        }
    }
}
