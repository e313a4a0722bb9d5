/*
 * Answers per-cell questions across all layers and applies damage. The Is...Cell checks scan a
 * cell's layers from UPPER_UPPER down and report whether any block there has the named data flag.
 * DamageToBlock walks the same layers top-down for one cell, deciding per block from layer order,
 * breaking conditions and bomb rules, then repeats on each neighbour with near-damage rules.
 * BombingBlock wraps it with timings from the special block effect table and either queues the
 * bombing or adds damaged blocks, by phase.
 */
using UnityEngine;

namespace MibeRex
{
    public partial class GameManager : XCSingleton<GameManager>
    {
        #region onBlock
        /// <summary>
        /// Stops at the first block with IsMakingFormBlock; empty slots are skipped. The three
        /// checks below follow the same pattern with other data flags.
        /// </summary>
        public bool IsFormingCell(int index)
        {
            for (int i = (int)BLOCK_LAYER.UPPER_UPPER; i >= 0; i--)
            {
                BlockController[] blockControllers = GetBlockControllerArray((BLOCK_LAYER)i);
                if (blockControllers[index] == null)
                {
                    continue;
                }
                if (blockControllers[index].GetBlockData().IsMakingFormBlock)
                {
                    return true;
                }
            }
            return false;
        }
        public bool IsDisableBlockConnection(int index)
        {
            for (int i = (int)BLOCK_LAYER.UPPER_UPPER; i >= 0; i--)
            {
                BlockController[] blockControllers = GetBlockControllerArray((BLOCK_LAYER)i);
                if (blockControllers[index] == null)
                {
                    continue;
                }
                if (blockControllers[index].GetBlockData().IsDisableBlockConnection)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsGrabBlockCell(int index)
        {
            for (int i = (int)BLOCK_LAYER.UPPER_UPPER; i >= 0; i--)
            {
                BlockController[] blockControllers = GetBlockControllerArray((BLOCK_LAYER)i);
                if (blockControllers[index] == null)
                {
                    continue;
                }
                if (blockControllers[index].GetBlockData().IsGrabBlock)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsBlockBombCell(int index)
        {
            for (int i = (int)BLOCK_LAYER.UPPER_UPPER; i >= 0; i--)
            {
                BlockController[] blockControllers = GetBlockControllerArray((BLOCK_LAYER)i);
                if (blockControllers[index] == null)
                {
                    continue;
                }
                if (blockControllers[index].GetBlockData().IsBlockBomb)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Hit Func

        /// <summary>
        /// Hits the stack of blocks in one cell from the top layer down. breakOk records that a
        /// block here was hit, and blockLayerSkip that the block just above was the one hit; after
        /// a hit only a block with BREAKING_CONDITION.UPPER directly under it can still take
        /// damage. Without checkNearCondition the hit then spreads to every on-board neighbour with
        /// checkNearCondition true.
        /// </summary>
        public void DamageToBlock(BLOCK_LAYER blockLayer, int index, DamageToBlockInfo damageToBlockInfo, bool checkNearCondition = false, System.Collections.Generic.List<BlockController> damagedBlock = null, BlockController forcedToBreakBlock = null)
        {
            bool breakOk = false;
            bool blockLayerSkip = false;
            for (int i = (int)BLOCK_LAYER.UPPER_UPPER; i >= 0; i--)
            {
                BlockController[] blockControllers = GetBlockControllerArray((BLOCK_LAYER)i);
                if (blockControllers[index] == null)
                {
                    blockLayerSkip = false;
                    continue;
                }

                if (checkNearCondition)
                {
                    if (!damageToBlockInfo.IsBomb)
                    {
                        CellIndex2 nearBlockDamageDirection = m_nearByCell[(int)damageToBlockInfo.NearDamageDirection];
                        blockControllers[index].AddRollingVector(nearBlockDamageDirection);
                    }
                }

                // A forced-break target dies outright and counts as a hit for the layers below it.
                if (forcedToBreakBlock != null &&
                    blockControllers[index] == forcedToBreakBlock)
                {
                    breakOk = true;
                    blockLayerSkip = true;
                    forcedToBreakBlock.DamageToBlockToDie();
                    continue;
                }

                // A block already decided for removal ends the walk, leaving lower layers unhit,
                // and still counts as broken.
                if (blockControllers[index].IsDecidedToRemove)
                {
                    breakOk = true;
                    break;
                }

                // Unbreakable and respawning blocks are passed over; clearing blockLayerSkip means
                // the block below is no longer directly under a hit.
                if (blockControllers[index].IsUnbreakable)
                {
                    blockLayerSkip = false;
                    continue;
                }

                if (blockControllers[index].IsRespawnTime)
                {
                    blockLayerSkip = false;
                    continue;
                }

                if (breakOk)
                {
                    if (!blockLayerSkip || blockControllers[index].GetBlockData().BreakingCondition != BREAKING_CONDITION.UPPER)
                    {
                        blockLayerSkip = false;
                        continue;
                    }
                }

                // An UPPER-condition block is also spared when the block just above it is
                // colourless and not special.
                if (blockLayerSkip)
                {
                    if (blockControllers[index].GetBlockData().BreakingCondition == BREAKING_CONDITION.UPPER)
                    {
                        BlockController[] array = GetBlockControllerArray((BLOCK_LAYER)i + 1);
                        if (array != null)
                        {
                            BlockController blockController = array[index];
                            if (blockController != null && blockController.BlockType == BLOCK_TYPE.BLOCK_NO_COLOR && !blockController.IsSpecial)
                            {
                                blockLayerSkip = false;
                                continue;
                            }
                        }
                    }
                }

                // For near hits a block is damaged only if its breaking condition accepts the
                // source: NEAR_ONLY_DEFAULT from non-bombs, NEAR_BOMB_AVAILABLE from anything,
                // NEAR_ONLY_COLOR when the source type is in its list, NEAR_ONLY_SAME_COLOR when
                // types match. Any other block ends the walk for this cell.
                if (checkNearCondition == true)
                {
                    if (blockControllers[index].GetBlockData().BreakingCondition == BREAKING_CONDITION.NEAR_ONLY_DEFAULT && !damageToBlockInfo.IsBomb) {}
                    else if (blockControllers[index].GetBlockData().BreakingCondition == BREAKING_CONDITION.NEAR_BOMB_AVAILABLE) {}
                    else if (blockControllers[index].GetBlockData().BreakingCondition == BREAKING_CONDITION.NEAR_ONLY_COLOR &&
                        damageToBlockInfo.BlockData != null && blockControllers[index].GetBlockData().NearOnlyColor.Contains(damageToBlockInfo.BlockData.BlockType)) {}
                    else if (blockControllers[index].GetBlockData().BreakingCondition == BREAKING_CONDITION.NEAR_ONLY_SAME_COLOR &&
                        damageToBlockInfo.BlockData != null && blockControllers[index].BlockType == damageToBlockInfo.BlockData.BlockType) {}
                    else
                    {
                        blockLayerSkip = false;
                        break;
                    }
                }

                // Bomb-only blocks ignore non-bomb hits; direction-only blocks also need the
                // bomb's direction to equal their configured one.
                if (blockControllers[index].GetBlockData().BreakingConditionSpecial == BREAKING_CONDITION_SPECIAL.BOMB_ONLY && !damageToBlockInfo.IsBomb)
                {
                    blockLayerSkip = false;
                    continue;
                }

                if (blockControllers[index].GetBlockData().BreakingConditionSpecial == BREAKING_CONDITION_SPECIAL.BOMB_DIRECTION_ONLY && !damageToBlockInfo.IsBomb)
                {
                    blockLayerSkip = false;
                    continue;
                }

                if (blockControllers[index].GetBlockData().BreakingConditionSpecial == BREAKING_CONDITION_SPECIAL.BOMB_DIRECTION_ONLY && damageToBlockInfo.IsBomb && blockControllers[index].GetBlockData().BreakingConditionSpeicialDirection != damageToBlockInfo.BombDirection)
                {
                    blockLayerSkip = false;
                    continue;
                }

                // After game end only normal blocks take damage.
                if (IsGameEnd && blockControllers[index].IsNormalBlock == false)
                {
                    blockLayerSkip = false;
                    continue;
                }

                // A block goes into damagedBlock only when its own DamageToBlock returns true and
                // a list was passed.
                if (blockControllers[index].DamageToBlock(damageToBlockInfo) && damagedBlock != null)
                {
                    damagedBlock.Add(blockControllers[index]);
                }

                breakOk = true;
                blockLayerSkip = true;
            }

            // Near hits stop here, so spreading is one cell deep.
            if (checkNearCondition)
            {
                return;
            }

            CellIndex2 centerIndex = new CellIndex2(index, MaxWidth, MaxHeight);

            CellIndex2[] nearByCell = GetNearCellArray(centerIndex);
            for (int i = 0; i < nearByCell.Length; i++)
            {
                CellIndex2 targetIndex = nearByCell[i] + centerIndex;
                if (IsValidTileXY(targetIndex) == false)
                {
                    continue;
                }
                // The neighbour's index in the near table is set as NearDamageDirection before
                // each call.
                damageToBlockInfo.NearDamageDirection = (QUAD_DIRECTION)i;
                DamageToBlock(blockLayer, targetIndex.Index, damageToBlockInfo, true, damagedBlock);
            }
        }

        /// <summary>
        /// Hits one cell with a bomb effect unless it is empty, already being removed or a
        /// block-bomb cell. Timings come from the effect row named by specialBlockEffectID, else by
        /// the bomb's special type name, else BLOCK_NORMAL. Each damaged special block adds a
        /// combo. In the input phase the first damaged block queues the bombing once through
        /// AddBombingBlock for the next decision; in other phases each damaged block goes to
        /// AddDamagedBlock.
        /// </summary>
        public void BombingBlock(BlockData blockData, int damage, int index, QUAD_8DIRECTION direction = QUAD_8DIRECTION.CENTER, int deletingTag = 0, int deletingOrder = 0, string specialBlockEffectID = "")
        {
            BlockController blockController = GetBlockByIndex(index);
            if (blockController == null)
            {
                return;
            }
            if (blockController != null && blockController.IsDecidedToRemove)
            {
                return;
            }
            if (IsBlockBombCell(index))
            {
                return;
            }
            
            Google2u.SpecialBlockEffectDataRow row = null;
            if (string.IsNullOrEmpty(specialBlockEffectID))
            {
                if (blockData != null)
                {
                    row = Google2u.SpecialBlockEffectData.Instance.GetRow(blockData.SpecialBlockType.ToString());
                }
            }
            else
            {
                row = Google2u.SpecialBlockEffectData.Instance.GetRow(specialBlockEffectID);
            }

            if (row == null)
            {
                row = Google2u.SpecialBlockEffectData.Instance.GetRow(Google2u.SpecialBlockEffectData.rowIds.BLOCK_NORMAL);
            }
            DamageToBlockInfo damageToBlockInfo = new DamageToBlockInfo(blockData, new CellIndex2(index, MaxWidth, MaxHeight), damage, true, direction, row._WaitDeletingDuration_To, row._AfterDeletingDuration_To, row._AfterExplosionDuration_To);

            System.Collections.Generic.List<BlockController> damagedBlock = new System.Collections.Generic.List<BlockController>();

            DamageToBlock(BLOCK_LAYER.MIDDLE, index, damageToBlockInfo, false, damagedBlock);
            bool bombingQueued = false;

            for (int i = 0; i < damagedBlock.Count; i++)
            {
                if (damagedBlock[i] == null)
                    continue;

                if (damagedBlock[i].IsSpecial)
                {
                    AddCombo();
                }

                if (m_gamePhase == GAME_PHASE.INPUTABLE)
                {
                    if (!bombingQueued)
                    {
                        AddBombingBlock(damageToBlockInfo);
                        bombingQueued = true;
                    }
                }
                else
                {
                    AddDamagedBlock(damagedBlock[i]);
                }
            }
        }
        #endregion
    }
}
