/*
 * Bombs the block's own cell once the DELETEDECISION phase starts, passing damage 1 and the
 * block's deleting tag to the game manager.
 */
using UnityEngine;

using System;


namespace MibeRex
{
    public class BlockEndDropBomb : SpecialBlockFunction
    {

        public override void OnStartPhase(GAME_PHASE phase)
        {
            if (phase == GAME_PHASE.DELETEDECISION)
            {
                DoSpecialBlockAction(false, QUAD_8DIRECTION.CENTER);
            }
        }
        public override void DoSpecialBlockAction(bool isBomb, QUAD_8DIRECTION direction)
        {
            XCSingleton<GameManager>.instance.BombingBlock(blockController.GetBlockData(), 1, blockController.CellIndex.Index, QUAD_8DIRECTION.CENTER, blockController.DeletingTag);
        }
    }
}
