/*
 * Moves a devourer block toward one of the blocks the player is dragging and, on contact, turns
 * that block into the block data named by the devourer's ChangedBlockName. The work runs only in
 * the INPUTABLE phase. OnUpdatePhae picks or drops a target, then UpdateMove either steps toward
 * that target or eases back to the devourer's preview cell. A static list shared by all devourers
 * reserves chosen targets so two devourers don't pick the same block.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MibeRex
{
    public class BlockDevourerFunction : BlockFunctionDelegate
    {
        private BlockController m_targetBlock;

        /// <summary>
        /// Set after a hit; cleared once the devourer is back home or when no block is being
        /// dragged.
        /// </summary>
        private bool            m_isAttacked;

        /// <summary>
        /// Speed toward the target, in world units per second, since it is scaled by
        /// Time.deltaTime.
        /// </summary>
        private float           m_velocity = 0.5f;

        /// <summary>
        /// The list is static, so reservations are shared by every devourer; it is emptied whenever
        /// any devourer takes the else branch in OnUpdatePhae.
        /// </summary>
        public static List<BlockController> devourersTargetBlocks = new List<BlockController>();

        public override void OnUpdatePhae(GAME_PHASE gamePhase)
        {
            if (gamePhase == GAME_PHASE.INPUTABLE)
            {
                // 드래그 중인가 && 이미 이전에 공격을 당한 상태인지 확인.
                List<BlockController> draggingBlocks = GameManager.instance.CurInputDelegate.draggingBlocks;
                if (draggingBlocks.Count > 0 && !m_isAttacked)
                {
                    // One target at a time: after a hit, m_isAttacked blocks another choice until
                    // the devourer is back home or dragging stops.
                    if (m_targetBlock == null)
                    {
                        List<BlockController> targetCandidateBlocks = new List<BlockController>();
                        for (int i = 0; i < draggingBlocks.Count; i++)
			            {
                            if (draggingBlocks[i] == null)
                                continue;

                            // 다른 타입이 이미 선택했는가.
                            if (devourersTargetBlocks.Exists(x => x == draggingBlocks[i]))
                                continue;

                            // 블럭타입 및 부패 조건 확인.
                            if ((draggingBlocks[i].BlockType == BLOCK_TYPE.BLOCK_NO_COLOR) || draggingBlocks[i].IsRotten)
                                continue;

                            targetCandidateBlocks.Add(draggingBlocks[i]); 
			            }

                        // 타겟블럭을 정한다.
                        if (targetCandidateBlocks.Count > 0)
                        {
                            // Random.Range with int bounds excludes the upper bound, so any index
                            // from 0 to Count-1 can be picked.
                            m_targetBlock = targetCandidateBlocks[UnityEngine.Random.Range(0, targetCandidateBlocks.Count)];
                            devourersTargetBlocks.Add(m_targetBlock);
                        }
                    }
                }
                // 목표 블럭을 제거하고, 원래 위치로 돌아가도록 한다.
                else
                {
                    // This branch runs when dragging has stopped or this devourer has already hit;
                    // dropping the target sends the devourer home on the next UpdateMove.
                    m_targetBlock = null;
                    if (draggingBlocks.Count == 0)
                        m_isAttacked = false;
                    devourersTargetBlocks.Clear();
                }
                UpdateMove();
            }
            
        }

        public void UpdateMove()
        {
            if (m_targetBlock == null)
            {
                CellIndex2 previewCellIndex = blockController.PreviewCellIndex;
				Vector3 home = GameManager.instance.GetBlockPosition(previewCellIndex.x, previewCellIndex.y, BLOCK_LAYER.MIDDLE);
				// Covers one eighth of the remaining gap per call, so the return eases out; a gap
				// of 0.8 shrinks to 0.7 and then to about 0.61.
				Vector3 position = blockController.SelfTransform.position + (home - blockController.SelfTransform.position) / 8;
				position.z = GameManager.DevourerMovingBlockLayerOrder;
                // This checks the new position's distance from the home cell in the plane.
                Vector3 homeGap = home - position;
                homeGap.z = 0;
                // Snaps home once within 0.01 units, which also frees the devourer to pick a new
                // target.
                if (homeGap.sqrMagnitude < 0.0001f)
				{
					position = home;
                    m_isAttacked = false;
				}
				blockController.SelfTransform.position = position;
            }
            else
            {
		        // The gap is measured before the step, so the contact test below uses the pre-move
		        // distance.
		        Vector3 dist = m_targetBlock.SelfTransform.position - blockController.SelfTransform.position;
		        dist.z = 0;
                blockController.SelfTransform.Translate(dist.normalized * Time.deltaTime * m_velocity);
                Vector3 transPos = blockController.SelfTransform.position;
                transPos.z = GameManager.DevourerMovingBlockLayerOrder;
                blockController.SelfTransform.position = transPos;

                // 0.36 is a squared distance, so contact happens within 0.6 units.
                if (dist.sqrMagnitude < 0.36f)
                {
                    AttackBlock();
                    m_isAttacked = true;
                    m_targetBlock = null;
                }
            }
        }

        /// <summary>
        /// Swaps the target's block data for the devourer's ChangedBlockName entry, then reports
        /// the change through OnBlockLosing.
        /// </summary>
        public void AttackBlock()
        {
            if (m_targetBlock == null)
                return;

            // damageBlock
            m_targetBlock.ChangeBlockData(XCSingleton<ResourceManager>.instance.GetBlockData(blockController.GetBlockData().ChangedBlockName));

            // onblockchaned
            XCSingleton<ObserverManager>.instance.OnBlockLosing(m_targetBlock);
        }
    }
}
