/*
 * Guided missile block: when triggered, it picks a random other block on the board and bombs that
 * block's cell with damage 1 under this block's deleting tag. If no block qualifies, nothing is
 * bombed.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

namespace MibeRex
{
    public class BlockGuidedMissileFunction : SpecialBlockFunction
    {
        public override void DoSpecialBlockAction(bool isBomb, QUAD_8DIRECTION direction)
        {
            BlockController target = GetGuidedTarget();
            if (null != target )
            {
                XCSingleton<GameManager>.instance.BombingBlock(blockController.GetBlockData(), 1, target.CellIndex.Index, QUAD_8DIRECTION.CENTER, blockController.DeletingTag);
            }
        }

        
        /// <summary>
        /// ターゲットを取得
        /// </summary>
        /// <returns></returns>
        public BlockController GetGuidedTarget()
        {
            // ターゲットリスト
            List<BlockController> blocks = new System.Collections.Generic.List<BlockController>();
            // Scans every board index, and the list is rebuilt on each call, so the choice
            // reflects the current board.
            for (int i = 0; i < GameManager.MaxBlockNumber; i++)
            {
                BlockController target = XCSingleton<GameManager>.instance.GetBlockByIndex(i);
                if (target == null)
                {
                    // ブロックが置かれていないセルはスキップ
                    continue;
                }
                if (target == blockController)
                {
                    // 自分は除外
                    continue;
                }
                if (target.IsDecidedToRemove == true)
                {
                    // 除去がすでに確定されているタイルは除外
                    continue;
                }
                blocks.Add(target);
            }

            if (blocks.Count > 0)
            {
                // Random.Range with int arguments excludes the maximum, so the index lies in 0 to
                // Count-1. With three candidates it is 0, 1 or 2.
                return blocks[UnityEngine.Random.Range(0, blocks.Count)];
            }
            else
            {
                return null;
            }
        }
    }
}
