/*
 * Owns the per-layer block arrays and the routines that create blocks in them, search them, and
 * pick blocks at random for boosters, reservations and hidden-block refills. Board code reaches a
 * layer through GetBlockControllerArray, which indexes m_block_all, so that list must already be
 * filled by InitGame. Matched cell lists from the flood fill are measured here for rows, columns,
 * diagonals and squares. AddDamagedBlock scores blocks and sorts them into m_removedBlocks or
 * m_damagedBlocks, which OnDeleteBlock drains. The exited, forced-break and bombing queues are
 * filled from outside and emptied by the next OnDeleteDecision. Any routine that runs
 * CheckBlockMatched must clear the visit flags afterwards with ClearAllCheckedToRemoveFlag or its
 * preview variant.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MibeRex
{
    public partial class GameManager : XCSingleton<GameManager>
    {
        #region block member

        //땅속
        private BlockController[] m_block_deep_bottom = new BlockController[MaxWidth * MaxHeight];
        //땅
        private BlockController[] m_block_bottom = new BlockController[MaxWidth * MaxHeight];
        //지상
        private BlockController[] m_block_middle = new BlockController[MaxWidth * MaxHeight];
        /// <summary>
        /// Layers above the middle one. FindAllNormalBlocks treats a block as free only when both
        /// are empty.
        /// </summary>
        private BlockController[] m_block_upper = new BlockController[MaxWidth * MaxHeight];
        /// <summary>
        /// Top of the five layers and the last entry InitGame adds to m_block_all, so
        /// DamageToBlock, GetMatchedBlock and the cell-flag checks read it first when they walk
        /// from UPPER_UPPER down to 0.
        /// </summary>
        private BlockController[] m_block_upper_upper = new BlockController[MaxWidth * MaxHeight];
        //검사용 지상
        private BlockController[] m_block_middle_preview = new BlockController[MaxWidth * MaxHeight];

        /// <summary>
        /// One grid tile per cell, carrying the hint, selection and explosion marks.
        /// </summary>
        private GridController[] m_grid = new GridController[MaxWidth * MaxHeight];
        #endregion
        #region BlockManagerFunc
        #region block_controller
        /// <summary>
        /// Until every guaranteed hidden block has appeared startRespawnNumber times, one of them
        /// is picked evenly. After that the pick is weighted by prob.
        /// </summary>
        public HiddenBlockInfo GetCurrentHiddenBlock()
        {
            // The property is read again on every call, so the guaranteed phase ends as soon as
            // the last entry has been picked startRespawnNumber times.
            if (IsCompleteRespawnAllHiddenBlock == false)
            {
                // The pick is uniform over the entries still short of their count. The list cannot
                // be empty here, because the property has just reported Count other than 0.
                RespawnHiddenBlock respawnHiddenBlock = respawnHiddenBlocks[Random.Range(0, respawnHiddenBlocks.Count)];
                // This counter is what later lets IsCompleteRespawnAllHiddenBlock drop the entry
                // from the list.
                respawnHiddenBlock.currentBlockNumber++;
                return respawnHiddenBlock.hiddenBlockInfo;
            }
            else
            {
                // Weighted pick: roll in [0, HiddenBlockMaxProb) and return the first entry whose
                // running total passes the roll. Example: with probs 30 and 70 and a max of 100,
                // rolls 0 to 29 give the first entry and 30 to 99 the second.
                int prob = Random.Range(0, CurrentStageData.HiddenBlockMaxProb);
                int curProb = 0;
                foreach (HiddenBlockInfo info in CurrentStageData.HiddenBlockInfoes)
                {
                    curProb += info.prob;
                    // The comparison is strict, so an entry with prob 0 never raises the running
                    // total past a roll and can never be returned.
                    if (curProb > prob)
                    {
                        return info;
                    }
                }
            }
            // Reached when the roll is not below the sum of all probs. That happens when
            // HiddenBlockMaxProb is larger than the sum, or when there are no entries at all.
            return null;
        }

        /// <summary>
        /// Reading this property drops entries that have reached their count, so it changes the
        /// list.
        /// </summary>
        public bool IsCompleteRespawnAllHiddenBlock
        {
            get
            {
                // The respawnHiddenBlocks getter rebuilds only when the field is null, so once
                // this list is empty it stays empty and the weighted branch is used from then on.
                respawnHiddenBlocks.RemoveAll(x => x.currentBlockNumber >= x.hiddenBlockInfo.startRespawnNumber);
                return (respawnHiddenBlocks.Count == 0);
            }
        }

        /// <summary>
        /// Built on first use from entries whose startRespawnNumber is above 0.
        /// </summary>
        public List<RespawnHiddenBlock> respawnHiddenBlocks
        {
            get
            {
                // The first read needs CurrentStageData to be set. After that the same list object
                // is shared with IsCompleteRespawnAllHiddenBlock, which shrinks it in place.
                if (m_respawnHiddenBlocks == null)
                {
                    m_respawnHiddenBlocks = new List<RespawnHiddenBlock>();
                    for (int i = 0; i < CurrentStageData.HiddenBlockInfoes.Count; ++i)
                    {
                        // Entries with startRespawnNumber of 0 or less get no guaranteed
                        // appearances. They take part only in the weighted pick.
                        if (CurrentStageData.HiddenBlockInfoes[i].startRespawnNumber > 0)
                        {
                            // Each tracker starts at 0 picks. GetCurrentHiddenBlock raises the
                            // count, and the entry is pruned once the count reaches
                            // startRespawnNumber.
                            m_respawnHiddenBlocks.Add(new RespawnHiddenBlock(CurrentStageData.HiddenBlockInfoes[i], 0));
                        }
                    }
                }
                return m_respawnHiddenBlocks;
            }
        }
        #endregion

        /// <summary>
        /// Throws for any layer before InitGame has filled m_block_all, because the list index is
        /// the enum value and the list starts empty.
        /// </summary>
        public BlockController[] GetBlockControllerArray(BLOCK_LAYER blockLayer)
        {
            return m_block_all[(int)blockLayer];
        }

        public BlockController[] BlockMiddlePreview
        {
            // Returns the array itself, not a copy, so writes through it change what
            // GetBlockInPreviewByXY and GetMatchedBlockInPreview read.
            get { return m_block_middle_preview; }
        }

        public void AddBlockRespawnReservation(BlockRespawnReservation respawn)
        {
            // The reservation is ticked from OnTurnStart through
            // OnAddTurnToBlockRespawnReservation. Nothing here checks for duplicates.
            m_blockRespawnReservation.Add(respawn);
        }

        /// <summary>
        /// Called at every turn start. A reservation fires once CurTurn exceeds Turn, replacing a
        /// random normal block with its block data.
        /// </summary>
        private void OnAddTurnToBlockRespawnReservation()
        {
            for (int i = 0; i < m_blockRespawnReservation.Count; ++i)
            {
                // The tick comes before the test, so the turn start that raises CurTurn past Turn
                // is the same one that fires the reservation.
                m_blockRespawnReservation[i].AddCurrentTurn();
                if (m_blockRespawnReservation[i].CurTurn > m_blockRespawnReservation[i].Turn)
                {
                    // One random candidate from GetNormalBlockList, which keeps only blocks that
                    // are normal, pickable, movable, uncovered and not selected this turn.
                    BlockController normalBlock = GetRandomNormalBlocks();
                    if (normalBlock == null)
                    {
                        // With no normal block available, the reservation is still removed below,
                        // so it is dropped.
                        continue;
                    }

                    // The cell is read before removal so that the reserved block lands in the slot
                    // the normal block leaves.
                    CellIndex2 normalBlockCellIndex = normalBlock.CellIndex;
                    normalBlock.RemoveBlockWithExplosion(false);
                    // A fresh BlockDataInfo is built from the cell, the reserved data's name and
                    // its HP. CreateBlock then also adds that data's CreateScore to the score.
                    CreateBlock(m_blockRespawnReservation[i].BlockData, normalBlockCellIndex, BlockDataInfo.CreateBlockDataInfo(normalBlockCellIndex.x,normalBlockCellIndex.y ,m_blockRespawnReservation[i].BlockData.BlockDataName, m_blockRespawnReservation[i].BlockData.HP));

                }
            }

            // Fired entries are removed after the loop, so indices stay stable while the loop
            // runs. The removal uses the same CurTurn > Turn test that fired them.
            m_blockRespawnReservation.RemoveAll(x => x.CurTurn > x.Turn);
        }
        #endregion
        #region block_function

        #region block_Init
        /// <summary>
        /// Creates the pooled block object and places it, without registering it in a layer array.
        /// </summary>
        public BlockController CreateBlockObject(BlockData blockData, CellIndex2 cellIndex, BlockDataInfo blockDataInfo)
        {
            // An off-board cell yields null before any object is taken from the pool.
            if (IsValidTileXY(cellIndex) == false)
            {
                return null;
            }

            string blockPrefabName = "block";
            // Every kind of block comes from the same pooled prefab. The block data handed to Init
            // is what tells one kind from another.
            GameObject blockObj = XCSingleton<XCObjectPool>.instance.CreateObject(blockPrefabName);
            // Parented to the tile root, which is also the origin GetBlockPosition offsets from.
            blockObj.transform.parent = m_tileRoot;
            BlockController blockController = blockObj.GetComponent<BlockController>();

            blockController.Init(blockData, cellIndex.x, cellIndex.y, blockDataInfo);
            // Snaps the object to its cell right after Init has set its indices.
            blockController.RefreshBlockPosition();
            return blockController;
        }

        /// <summary>
        /// Registers the new block in its layer. A multi-cell block already in that slot blocks
        /// creation; any other block there is only overwritten in the array. Every creation adds
        /// the data's CreateScore to the score.
        /// </summary>
        public BlockController CreateBlock(BlockData blockData, CellIndex2 cellIndex, BlockDataInfo blockDataInfo)
        {
            if (IsValidTileXY(cellIndex) == false)
            {
                return null;
            }

            if (blockData == null)
            {
                return null;
            }

            // Only the layer the new data belongs to is checked, so blocks at this cell on other
            // layers are left alone.
            var oldBlockController = GetBlockByXY(cellIndex.x, cellIndex.y, blockData.BlockLayer);
            // A single-cell block already in the slot does not stop creation, but its object is
            // not removed here. OnAddTurnToBlockRespawnReservation and AddSpecialBlockByBooster
            // therefore remove the old block before calling this.
            if (oldBlockController != null && oldBlockController.GetBlockData().IsMultiBlockOccupy)
            {
                Debug.LogWarning("[Create Block] Not in null : " + cellIndex.x + "," + cellIndex.y);
                return null;
            }

            // The bounds test inside CreateBlockObject has already passed at this point.
            BlockController blockController = CreateBlockObject(blockData, cellIndex, blockDataInfo);

            int index = GetBlockIndex(cellIndex.x, cellIndex.y);
            // Only the slot at cellIndex is written, even for data that occupies several cells.
            GetBlockControllerArray(blockData.BlockLayer)[index] = blockController;

            // Added on every creation. That includes random refills, reservation swaps, booster
            // specials and the special blocks placed by CreateSpecialBlockObject.
            m_score += blockData.CreateScore;

            return blockController;
        }

        private BlockController CreateRandomDefaultBlock(CellIndex2 cellIndex)
        {
            // ResourceManager is initialised with the stage data in InitGame before any refill is
            // drawn.
            BlockData blockData = XCSingleton<ResourceManager>.instance.GetRandomDefaultBlockData();
            return CreateBlock(blockData, cellIndex, null);
        }
        #endregion

        #region FinFunc

        /// <summary>
        /// Normal middle blocks with nothing above them.
        /// </summary>
        public System.Collections.Generic.List<BlockController> FindAllNormalBlocks()
        {
            System.Collections.Generic.List<BlockController> normalBlocks = new List<BlockController>();
            for (int i = 0; i < m_block_middle.Length; i++)
            {
                if (m_block_middle[i] == null)
                    continue;

                // Both layers above must be empty. The two layers below the middle are not
                // checked.
                if (m_block_middle[i].IsNormalBlock && m_block_upper[i] == null && m_block_upper_upper[i] == null)
                {
                    normalBlocks.Add(m_block_middle[i]);
                }
            }
            // Returns an empty list when nothing qualifies, unlike GetNormalBlockList, which
            // returns null in that case.
            return normalBlocks;
        }

        public System.Collections.Generic.List<BlockController> FindAllBlocksByBlockDataName(string blockName)
        {
            List<BlockController> blocks = new List<BlockController>();
            // All five layers are walked, so a name used on several layers returns blocks from
            // each of them.
            for (int i = 0; i < m_block_all.Count; i++)
            {
                for (int j = 0; j < m_block_all[i].Length; j++)
                {
                    if (m_block_all[i][j] == null)
                        continue;
                    
                    if (m_block_all[i][j].GetBlockData().BlockDataName == blockName)
                    {
                        blocks.Add(m_block_all[i][j]);
                    }
                }
            }

            return blocks;
        }

        /// <summary>
        /// Switch blocks are collected from every layer in layer order, deep bottom first.
        /// </summary>
        public System.Collections.Generic.List<BlockController> FindAllSwitches()
        {
            List<BlockController> switches = new List<BlockController>();
            for (int i = 0; i < m_block_all.Count; i++)
            {
                for (int j = 0; j < m_block_all[i].Length; j++)
                {
                    if (m_block_all[i][j] == null)
                        continue;

                    if (m_block_all[i][j].GetBlockData().IsSwitchBlock)
                    {
                        switches.Add(m_block_all[i][j]);
                    }
                }
            }

            return switches;
        }


        /// <summary>
        /// Middle layer only; returns null for out-of-range indices.
        /// </summary>
        public BlockController GetBlockByIndex(int index)
        {
            // Indices below 0 or past the middle array give null instead of throwing.
            if (index >= 0 && index < m_block_middle.Length)
                return m_block_middle[index];

            return null;
        }

        public BlockController GetBlockWithWorldPosition(Vector3 worldPosition)
        {
            return GetBlockWithWorldPosition(worldPosition, CellMargin);
        }

        /// <summary>
        /// Linear scan. Edges are inclusive, so a point on a shared edge returns the lower-index
        /// cell.
        /// </summary>
        public BlockController GetBlockWithWorldPosition(Vector3 worldPosition, Vector2 cellMargin)
        {
            // Each call scans the whole board, so the cost grows with width times height.
            for (int i = 0; i < MaxWidth * MaxHeight; i++)
            {
                CellIndex2 blockXY = GetBlockXY(i);
                if (CheckPositionInBlock(blockXY.x, blockXY.y, cellMargin, worldPosition))
                {
                    // Returns the middle slot of the first cell that contains the point. That slot
                    // can be null when the cell is empty, and later cells are not tried.
                    return m_block_middle[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns (-1, -1) when the point lies on no cell.
        /// </summary>
        public CellIndex2 GetCellIndexWithWorldPosition(Vector3 worldPosition)
        {
            for (int i = 0; i < MaxWidth * MaxHeight; i++)
            {
                CellIndex2 blockXY = GetBlockXY(i);
                // Always tests with CellMargin, while GetBlockWithWorldPosition lets the caller
                // pass another margin.
                if (CheckPositionInBlock(blockXY.x, blockXY.y, CellMargin, worldPosition))
                {
                    return blockXY;
                }
            }
            return new CellIndex2(-1, -1);
        }

        /// <summary>
        /// Uses the middle-layer position and ignores z.
        /// </summary>
        public bool CheckPositionInBlock(int cellXPos, int cellYPos, Vector2 cellMargin, Vector3 worldPosition)
        {
            // The cell centre on the middle layer, including the tile-root offset and, on hex
            // boards, the column-parity shift.
            Vector3 blockPosition = GetBlockPosition(cellXPos, cellYPos);
            // A half-margin box around the centre. Example with margin 0.66: a centre at x -2.64
            // accepts x from -2.97 to -2.31.
            if (blockPosition.x - cellMargin.x / 2 <= worldPosition.x &&
                blockPosition.x + cellMargin.x / 2 >= worldPosition.x &&
                blockPosition.y - cellMargin.y / 2 <= worldPosition.y &&
                blockPosition.y + cellMargin.y / 2 >= worldPosition.y)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Offsets from a cell to the other three corners of a 2 by 2 square.
        /// </summary>
        CellIndex2[] m_checkRectArray = new[]
        {
            new CellIndex2(0, 1),
            new CellIndex2(1, 0),
            new CellIndex2(1, 1)
        };

        /// <summary>
        /// Hex variants of the square, chosen by column parity and by whether the shape leans left
        /// or right.
        /// </summary>
        CellIndex2[] m_checkRectArrayEvenLeft = new[]
        {
            new CellIndex2(0, 1),
            new CellIndex2(1, 0),
            new CellIndex2(1, 1)
        };

        /// <summary>
        /// Picked by CheckRectBlock on hex boards for odd columns in the first, left-leaning pass.
        /// </summary>
        CellIndex2[] m_checkRectArrayOddLeft = new[]
        {
            new CellIndex2(0, 1),
            new CellIndex2(1, 1),
            new CellIndex2(1, 2)
        };

        /// <summary>
        /// Picked by CheckRectBlock on hex boards for even columns in the second, right-leaning
        /// pass.
        /// </summary>
        CellIndex2[] m_checkRectArrayEvenRight = new[]
        {
            new CellIndex2(0, 1),
            new CellIndex2(1, -1),
            new CellIndex2(1, 0)
        };

        /// <summary>
        /// Picked by CheckRectBlock on hex boards for odd columns in the second, right-leaning
        /// pass.
        /// </summary>
        CellIndex2[] m_checkRectArrayOddRight = new[]
        {
            new CellIndex2(0, 1),
            new CellIndex2(1, 0),
            new CellIndex2(1, 1)
        };
        /// <summary>
        /// Straight down first, then down-left, then down-right.
        /// </summary>
        CellIndex2[] m_checkDropIdxQuad = new[]
        {
            Quad8Direction[1],
            Quad8Direction[7],
            Quad8Direction[6]
        };

        /// <summary>
        /// Index 0 must stay DOWN, because CheckBlockDroppable skips the blocked-above check only
        /// for the first direction.
        /// </summary>
        QUAD_8DIRECTION[] m_droppableDirection = new[]
        {
            QUAD_8DIRECTION.DOWN,
            QUAD_8DIRECTION.DOWN_LEFT,
            QUAD_8DIRECTION.DOWN_RIGHT
        };
        #endregion


        /// <summary>
        /// True when, starting from some cell in the list, following the direction chain step by
        /// step stays on the board and inside the list. The list needs at least one more cell than
        /// the chain has steps.
        /// </summary>
        private bool CheckSameShape(System.Collections.Generic.List<CellIndex2> cellList, HEXA_DIRECTION[] checkRectArray)
        {
            // Example: a chain of three steps needs at least four cells.
            if (checkRectArray.Length + 1 > cellList.Count)
            {
                return false;
            }

            for (int i = 0; i < cellList.Count; i++)
            {
                CellIndex2 idx = cellList[i];
                bool allRectFindSuccess = true;

                CellIndex2 checkIdx = idx;
                for (int j = 0; j < checkRectArray.Length; j++)
                {
                    // The neighbour table is looked up at each step's current cell, so on hex
                    // boards every step uses the parity of the column it leaves from.
                    CellIndex2[] nearCells = GetNearCellArray(checkIdx);
                    // HEXA_DIRECTION values are used as indices into that table. On square boards
                    // the table has four entries, so only indices 0 to 3 are in range there.
                    checkIdx += nearCells[(int)checkRectArray[j]];
                    // Stepping off the board fails only this start cell. The outer loop goes on to
                    // the next one.
                    if (IsValidTileXY(checkIdx) == false)
                    {
                        allRectFindSuccess = false;
                        break;
                    }

                    bool findOk = false;
                    for (int k = 0; k < cellList.Count; k++)
                    {
                        if (checkIdx == cellList[k])
                        {
                            findOk = true;
                            break;
                        }
                    }
                    // A step onto a cell that is not in the list also fails this start cell.
                    if (findOk == false)
                    {
                        allRectFindSuccess = false;
                        break;
                    }
                }
                if (allRectFindSuccess)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the list holds a full 2 by 2 square. Hex boards try both a left-leaning and a
        /// right-leaning shape.
        /// </summary>
        private bool CheckRectBlock(System.Collections.Generic.List<CellIndex2> cellList)
        {
            for (int i = 0; i < cellList.Count; i++)
            {
                CellIndex2 idx = cellList[i];
                bool allRectFindSuccess = true;

                // Square boards keep this one offset set, and the inner loop runs once.
                CellIndex2[] checkRectArray = m_checkRectArray;

                // max starts at 1 and is raised to 2 inside the loop on hex boards. The condition
                // reads the new bound, so a second, right-leaning pass runs.
                for (int j = 0, max = 1; j < max; j++)
                {
                    // Reset on each pass, so the right-leaning pass starts fresh after the left
                    // one fails.
                    allRectFindSuccess = true;
                    if (IsHexagon)
                    {
                        max = 2;
                        if (j % 2 == 0)
                        {
                            if (idx.x % 2 == 0)
                            {
                                checkRectArray = m_checkRectArrayEvenLeft;
                            }
                            else
                            {
                                checkRectArray = m_checkRectArrayOddLeft;
                            }
                        }
                        else
                        {
                            if (idx.x % 2 == 0)
                            {
                                checkRectArray = m_checkRectArrayEvenRight;
                            }
                            else
                            {
                                checkRectArray = m_checkRectArrayOddRight;
                            }
                        }
                    }

                    for (int k = 0; k < checkRectArray.Length; k++)
                    {
                        // Offsets are added straight to the start cell, not chained step by step
                        // as in CheckSameShape.
                        CellIndex2 checkIdx = idx + checkRectArray[k];
                        if (IsValidTileXY(checkIdx) == false)
                        {
                            allRectFindSuccess = false;
                            break;
                        }

                        bool findOk = false;
                        for (int l = 0; l < cellList.Count; l++)
                        {
                            if (checkIdx == cellList[l])
                            {
                                findOk = true;
                                break;
                            }
                        }
                        if (findOk == false)
                        {
                            allRectFindSuccess = false;
                            break;
                        }
                    }
                    // A successful left pass skips the right one.
                    if (allRectFindSuccess)
                    {
                        break;
                    }
                }

                if (allRectFindSuccess)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Longest run in the list going upper-left from a starting cell, capped at MaxWidth steps.
        /// </summary>
        private int CheckMaxDiagonalLeft(System.Collections.Generic.List<CellIndex2> cellList)
        {
            int maxCount = 0;
            for (int i = 0; i < cellList.Count; i++)
            {
                int count = 0;
                CellIndex2 idx = cellList[i];
                CellIndex2 checkIdx = idx;

                // At most MaxWidth cells are counted from each start.
                for (int j = 0; j < MaxWidth; j++)
                {
                    // Counting stops at the first cell that is off the board or not in the list.
                    if (IsValidTileXY(checkIdx))
                    {
                        bool findOk = false;
                        for (int k = 0; k < cellList.Count; k++)
                        {
                            if (checkIdx == cellList[k])
                            {
                                findOk = true;
                                break;
                            }
                        }
                        if (findOk)
                        {
                            count++;
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }

                    // The table follows the current cell's column, so on hex boards the step
                    // switches between the even and odd UPPER_LEFT offsets as it crosses columns.
                    CellIndex2[] nearCells = GetNearCellArray(checkIdx);
                    checkIdx = checkIdx + nearCells[(int)HEXA_DIRECTION.UPPER_LEFT];
                }
                if (count > maxCount)
                {
                    maxCount = count;
                }
            }
            return maxCount;
        }

        /// <summary>
        /// Same as CheckMaxDiagonalLeft, going upper-right.
        /// </summary>
        private int CheckMaxDiagonalRight(System.Collections.Generic.List<CellIndex2> cellList)
        {
            int maxCount = 0;
            for (int i = 0; i < cellList.Count; i++)
            {
                int count = 0;
                CellIndex2 idx = cellList[i];
                CellIndex2 checkIdx = idx;

                for (int j = 0; j < MaxWidth; j++)
                {
                    if (IsValidTileXY(checkIdx))
                    {
                        bool findOk = false;
                        for (int k = 0; k < cellList.Count; k++)
                        {
                            if (checkIdx == cellList[k])
                            {
                                findOk = true;
                                break;
                            }
                        }
                        if (findOk)
                        {
                            count++;
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }

                    // The same parity-dependent lookup as the left diagonal, using the UPPER_RIGHT
                    // slot.
                    CellIndex2[] nearCells = GetNearCellArray(checkIdx);
                    checkIdx = checkIdx + nearCells[(int)HEXA_DIRECTION.UPPER_RIGHT];
                }
                if (count > maxCount)
                {
                    maxCount = count;
                }
            }
            return maxCount;
        }

        /// <summary>
        /// Longest vertical run, counted upward from each cell. Example: (2,0), (2,1), (2,2) and
        /// (3,0) give 3.
        /// </summary>
        private int CheckMaxColumn(System.Collections.Generic.List<CellIndex2> cellList)
        {
            int maxCount = 0;
            for (int i = 0; i < cellList.Count; i++)
            {
                int count = 0;
                CellIndex2 idx = cellList[i];
                // Starts at the cell's own row, so every cell counts itself and a list of one cell
                // gives 1.
                for (int j = idx.y; j < MaxHeight; j++)
                {
                    CellIndex2 checkIdx = new CellIndex2(idx.x, j);
                    if (IsValidTileXY(checkIdx))
                    {
                        bool findOk = false;
                        // Each membership test is a linear search of the whole list.
                        for (int k = 0; k < cellList.Count; k++)
                        {
                            if (checkIdx == cellList[k])
                            {
                                findOk = true;
                                break;
                            }
                        }
                        if (findOk)
                        {
                            count++;
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                if (count > maxCount)
                {
                    maxCount = count;
                }
            }
            return maxCount;
        }

        /// <summary>
        /// Longest horizontal run, counted rightward from each cell.
        /// </summary>
        private int CheckMaxRow(System.Collections.Generic.List<CellIndex2> cellList)
        {
            int maxCount = 0;
            for (int i = 0; i < cellList.Count; i++)
            {
                int count = 0;
                CellIndex2 idx = cellList[i];
                // Counts rightward from the cell's own column, so a run is measured in full only
                // from its leftmost cell. Taking the maximum over all starts covers that. Example:
                // (0,4), (1,4), (2,4) and (5,4) give 3.
                for (int j = idx.x; j < MaxWidth; j++)
                {
                    CellIndex2 checkIdx = new CellIndex2(j, idx.y);
                    if (IsValidTileXY(checkIdx))
                    {
                        bool findOk = false;
                        for (int k = 0; k < cellList.Count; k++)
                        {
                            if (checkIdx == cellList[k])
                            {
                                findOk = true;
                                break;
                            }
                        }
                        if (findOk)
                        {
                            count++;
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                if (count > maxCount)
                {
                    maxCount = count;
                }
            }
            return maxCount;
        }
        #endregion

        #region block_Setting
        /// <summary>
        /// Collects the middle blocks connected to blockController. If any layer at its cell holds
        /// a pickup-limited block, the topmost such layer is scanned instead, and blocks match by
        /// that data name. Flags are cleared before returning.
        /// </summary>
        public int GetMatchedBlock(BlockController blockController, List<BlockController> matchedBlock, bool isCheckConnected = false)
        {
            if (isCheckConnected)
            {
                // When connection matters, a start block that is not connectable gives 0 and adds
                // nothing to matchedBlock.
                if (!blockController.IsConnectable)
                    return 0;
            }
            
            var blockLayer = BLOCK_LAYER.MIDDLE;
            string findBlockName = string.Empty;

            // Walks from the top layer down, so a pickup-limited block on a higher layer wins over
            // one lower down.
            for (int i = (int)BLOCK_LAYER.UPPER_UPPER; i >= 0; i--)
            {
                var layerBlocks = GetBlockControllerArray((BLOCK_LAYER)i);
                // Every layer is read at the start block's own cell index.
                if (layerBlocks[blockController.CellIndex.Index] == null)
                    continue;

                if (layerBlocks[blockController.CellIndex.Index].GetBlockData().IsLimitPickup)
                {
                    blockLayer = (BLOCK_LAYER)i;
                    findBlockName = layerBlocks[blockController.CellIndex.Index].GetBlockData().BlockDataName;
                    break;
                }
            }

            System.Collections.Generic.List<CellIndex2> matchedCell = new System.Collections.Generic.List<CellIndex2>();
            // Passes the chosen layer's array, so the fill walks that layer while still comparing
            // colour with the start block's BlockType. Blocks with the same data name as the
            // pickup-limited block match too.
            int count = CheckBlockMatched(blockController.XPos, blockController.YPos, blockController.BlockType, isCheckConnected, matchedCell, GetBlockControllerArray(blockLayer), findBlockName);
            for (int i = 0; i < matchedCell.Count; i++)
            {
                // Cells are mapped back to middle blocks, so a cell found on an upper layer
                // contributes the middle block beneath it, or nothing when that middle slot is
                // empty.
                BlockController blockController2 = GetBlockByXY(matchedCell[i].x, matchedCell[i].y);
                if (blockController2 != null)
                {
                    matchedBlock.Add(blockController2);
                }
            }
            // All five layers are cleared, which also covers a fill that ran on an upper layer.
            ClearAllCheckedToRemoveFlag();
            // count is the StackCount sum, which can differ from the number of blocks added when
            // blocks stack or a middle slot is empty.
            return count;
        }

        /// <summary>
        /// Same as GetMatchedBlock over the preview array. Found cells are still mapped to live
        /// middle blocks.
        /// </summary>
        public int GetMatchedBlockInPreview(int xPos, int yPos, BLOCK_TYPE blockType, System.Collections.Generic.List<BlockController> matchedBlock)
        {
            System.Collections.Generic.List<CellIndex2> matchedCell = new System.Collections.Generic.List<CellIndex2>();
            // Uses the overload without isCheckConnected, so connectability is not tested on the
            // preview.
            int count = CheckBlockMatched(xPos, yPos, blockType, matchedCell, m_block_middle_preview);
            for (int i = 0; i < matchedCell.Count; i++)
            {
                BlockController blockController = GetBlockByXY(matchedCell[i].x, matchedCell[i].y);
                if (blockController != null)
                {
                    matchedBlock.Add(blockController);
                }
            }
            ClearAllCheckedToRemoveFlagInPreview();
            return count;
        }

        public void AddNewSpecialBlockInfo(NewSpecialBlockInfo newSpecialBlockInfo)
        {
            // A queued entry waits until CreateSpecialBlockObject is called for its cell while
            // OnDeleteBlock finishes a block there.
            m_newSpecialBlockInfo.Add(newSpecialBlockInfo);
        }

        /// <summary>
        /// The fever gauge receives the combo after the increment.
        /// </summary>
        private void AddCombo()
        {
            m_combo++;
            // Example: the third cascade passes 3, and s_completeCombo[3] adds 3 to the gauge.
            AddFeverGauge(ADD_FEVER_GAUGE_TYPE.COMPLETE_COMBO, m_combo);
        }
        #endregion

        #region Booster_Effect
        #region effect_public_fun

        /// <summary>
        /// Ready boosters registered through RegisterBoosterDelegate and removed through
        /// ClearBoosterDelegate.
        /// </summary>
        private System.Collections.Generic.List<BoosterDelegate> m_readyBoosterDelegate =
       new System.Collections.Generic.List<BoosterDelegate>();

        /// <summary>
        /// The drag input, created in InitGame as TakeGroupBlockInput. Update uses it whenever no
        /// in-game booster is held.
        /// </summary>
        private InputDelegate m_inputDelegate;
        /// <summary>
        /// While this is set, Update feeds input to it instead of the drag input.
        /// </summary>
        private BoosterDelegate m_inGameBoosterDelegate;

        public InputDelegate CurInputDelegate
        {
            get { return m_inputDelegate; }
        }

        public BoosterDelegate InGameBoosterDelegate
        {
            get { return m_inGameBoosterDelegate; }
        }

        public bool IsUsingInGameBooster
        {
            get { return (m_inGameBoosterDelegate != null); }
        }

        /// <summary>
        /// Only one in-game booster is held at a time, and registering another replaces it. Ready
        /// boosters accumulate.
        /// </summary>
        public void RegisterBoosterDelegate(BoosterDelegate boosterDelegate)
        {
            if (boosterDelegate == null)
                return;

            if (boosterDelegate.IsInGameBooster)
            {
                // The previous in-game delegate is dropped without any call on it.
                m_inGameBoosterDelegate = boosterDelegate;
            }
            else
            {
                m_readyBoosterDelegate.Add(boosterDelegate);
            }
        }

        public void ClearBoosterDelegate(BoosterDelegate boosterDelegate)
        {
            if (boosterDelegate == null)
                return;

            if (boosterDelegate.IsInGameBooster)
            {
                // Clearing goes by kind: any in-game delegate passed here nulls the held one, even
                // when a different one is held.
                m_inGameBoosterDelegate = null;
            }
            else
            {
                // List.Remove drops the first equal entry and does nothing when the delegate is
                // absent.
                m_readyBoosterDelegate.Remove(boosterDelegate);
            }
        }
        #endregion
        #region effect_booster_funcs
        /// <summary>
        /// Replaces a random non-blank, non-special middle block with a special of a random respawn
        /// colour. Repeated entries in RespawnBlockTypes weight the colour pick. Does nothing when
        /// there is no candidate.
        /// </summary>
        public void AddSpecialBlockByBooster(SPECIAL_BLOCK_TYPE specialBlock)
        {
            // When RespawnBlockTypes is empty, any of the seven colours 0 to 6 may come up. The
            // colour and the special data are chosen before the search for candidates.
            BLOCK_TYPE blockType = (BLOCK_TYPE)(m_currentStageData.RespawnBlockTypes.Count == 0 ? Random.Range(0, (int)BLOCK_TYPE.BLOCK_TYPE_MAX) : (int)m_currentStageData.RespawnBlockTypes[Random.Range(0, m_currentStageData.RespawnBlockTypes.Count)]);
            BlockData blockData = XCSingleton<ResourceManager>.instance.GetSpecialBlockData(blockType, specialBlock);
            List<BlockController> normalBlocks = new List<BlockController>();
            for (int i = 0; i < m_block_middle.Length; i++)
            {
                if (m_block_middle[i] == null)
                    continue;

                if (m_block_middle[i].GetBlockData().IsBlank)
                    continue;

                // Specials are excluded, but any other non-blank middle block may be chosen,
                // normal or not, covered or not.
                if (m_block_middle[i].IsSpecial)
                    continue;

                normalBlocks.Add(m_block_middle[i]);
            }

            if (normalBlocks.Count == 0)
                return;

            int changeIdx = Random.Range(0, normalBlocks.Count);
            CellIndex2 cellIndex = normalBlocks[changeIdx].CellIndex;
            // The old block is removed first, because CreateBlock would otherwise only overwrite
            // its array slot.
            normalBlocks[changeIdx].RemoveBlock(false);
            CreateBlock(blockData, cellIndex, null);
        }


        /// <summary>
        /// Hits up to number distinct blocks with that data name, once each. Destroyed blocks are
        /// replaced by a random default block. Stops early when candidates run out.
        /// </summary>
        public void RemoveBlockByBooster(string blockDataName, int number)
        {
            List<BlockController> blocks = new List<BlockController>();
            for (int i = 0; i < m_block_middle.Length; i++)
            {
                if (m_block_middle[i] == null)
                    continue;

                if (m_block_middle[i].GetBlockData().IsBlank)
                    continue;

                // Only middle-layer blocks are searched, and names are compared exactly.
                if (m_block_middle[i].GetBlockData().BlockDataName == blockDataName)
                {
                    blocks.Add(m_block_middle[i]);
                }
            }

            if (blocks.Count == 0)
                return;

            for (int i = 0; i < number; i++)
            {
                if (blocks.Count == 0)
                {
                    break;
                }

                // Example: with 3 candidates and number 5, all three are hit and the loop then
                // stops.
                BlockController block = blocks[Random.Range(0, blocks.Count)];
                CellIndex2 cellIndex = block.CellIndex;
                // Each pick takes one point of damage.
                block.DamageToBlock(new DamageToBlockInfo(null, block.CellIndex, 1), false, true);
                // A block that will break is removed and refilled at once, without passing through
                // the delete-phase queues.
                if (block.WillBlockRemove())
                {
                    block.RemoveBlock(false);
                    block.CreateGameConditionGUIEffect(true, true);
                    CreateRandomDefaultBlock(cellIndex);
                }
                else
                {
                    // A block that survives only plays its damage animation and stays in place.
                    block.BlockAnimation.PlayDamage();
                    block.CreateGameConditionGUIEffect(true, false);
                }
                blocks.Remove(block);
            }
        }

        /// <summary>
        /// Adds another copy of the type, so pickers that draw from RespawnBlockTypes choose it
        /// more often. With seven types plus one extra copy, it gets 2 chances in 8.
        /// </summary>
        public void AddDefaultBlockProbDouble(string blockDataName)
        {
            var blockData = XCSingleton<ResourceManager>.instance.GetBlockData(blockDataName);
            // Each call adds one more copy. With seven base types, two calls give this type 3
            // chances in 9 wherever the list is drawn from, as in AddSpecialBlockByBooster and
            // CreateRandomSpecialBlock.
            m_currentStageData.RespawnBlockTypes.Add(blockData.BlockType);
        }
        #endregion
        #region effect_Check
        /// <summary>
        /// Returns null when there is no candidate.
        /// </summary>
        public BlockController GetRandomNormalBlocks()
        {
            System.Collections.Generic.List<BlockController> normalBlocks = GetNormalBlockList();
            // Null from GetNormalBlockList means there is no candidate, so Random.Range is never
            // called with an empty pool here.
            if (normalBlocks == null)
                return null;

            return normalBlocks[UnityEngine.Random.Range(0, normalBlocks.Count)];
        }

        /// <summary>
        /// num must not exceed the number of candidates. Each pick is removed from the pool, so
        /// picks are distinct.
        /// </summary>
        public System.Collections.Generic.List<BlockController> GetRandomNormalBlocks(int num)
        {
            System.Collections.Generic.List<BlockController> normalBlocks = GetNormalBlockList();
            if (normalBlocks == null)
                return null;

            System.Collections.Generic.List<BlockController> retList = new System.Collections.Generic.List<BlockController>();
            for (int i = 0; i < num; i++)
            {
                BlockController block = normalBlocks[UnityEngine.Random.Range(0, normalBlocks.Count)];
                retList.Add(block);
                normalBlocks.Remove(block);
            }

            return retList;
        }

        /// <summary>
        /// Candidates are normal, pickable, movable, uncovered and not selected. Returns null
        /// rather than an empty list.
        /// </summary>
        public System.Collections.Generic.List<BlockController> GetNormalBlockList()
        {
            System.Collections.Generic.List<BlockController> normalBlocks =
                new System.Collections.Generic.List<BlockController>();

            // MaxBlockNumber is width times height, and GetBlockByIndex reads the middle layer
            // only.
            for (int i = 0; i < MaxBlockNumber; i++)
            {
                BlockController blockController = GetBlockByIndex(i);
                if (blockController == null)
                    continue;

                if (blockController.IsNormalBlock == false)
                    continue;

                if (blockController.IsPickable == false)
                    continue;

                if (blockController.IsMovable == false)
                    continue;

                if (blockController.IsNoUpperBlock(false) == false)
                    continue;

                // Blocks already selected this turn are left out. Update clears m_selectedBlock in
                // DELETEDECISION.
                if (m_selectedBlock.Contains(blockController))
                    continue;

                normalBlocks.Add(blockController);
            }

            // Callers must test for null, not for an empty list.
            if (normalBlocks.Count == 0)
                return null;

            return normalBlocks;
        }

        /// <summary>
        /// Picks a random booster-breakable block from any layer that is not already damaged. A
        /// block that breaks only from above also needs a middle block in the same cell.
        /// </summary>
        public BlockController GetRandomDisturbBlock()
        {
            System.Collections.Generic.List<BlockController> destroyableList =
                new System.Collections.Generic.List<BlockController>();
            for (int i = 0; i < m_block_all.Count; i++)
            {
                for (int j = 0; j < m_block_all[i].Length; j++)
                {
                    if (m_block_all[i][j] == null)
                        continue;

                    if (m_block_all[i][j].IsDamagedBlock())
                        continue;

                    if (m_block_all[i][j].GetBlockData().IsBreakableByBooster)
                    {
                        if (m_block_all[i][j].GetBlockData().BreakingCondition == BREAKING_CONDITION.UPPER)
                        {
                            // j is a cell index on every layer, so m_block_middle[j] is the middle
                            // block in the same cell as the candidate.
                            if (m_block_middle[j] == null)
                            {
                                continue;
                            }
                        }
                        destroyableList.Add(m_block_all[i][j]);
                    }
                }
            }

            if (destroyableList.Count == 0)
                return null;

            return destroyableList[UnityEngine.Random.Range(0, destroyableList.Count)];
        }

        /// <summary>
        /// These queues are filled from outside and drained by the next OnDeleteDecision.
        /// </summary>
        private System.Collections.Generic.List<BlockController> m_exitedBlock =
    new System.Collections.Generic.List<BlockController>();

        public void AddExitedBlock(BlockController blockController)
        {
            // Duplicates are allowed. OnDeleteDecision calls CheckBlockToExit on each entry and
            // then clears the list.
            m_exitedBlock.Add(blockController);
        }

        private System.Collections.Generic.List<BlockController> m_forcedToBreakBlock =
    new System.Collections.Generic.List<BlockController>();

        public void AddForcedToBreakBlock(BlockController block)
        {
            // Each entry is later killed through the forced path of DamageToBlock, which skips the
            // usual breaking checks for that block's layer.
            m_forcedToBreakBlock.Add(block);
        }

        /// <summary>
        /// The list may hold duplicates; each Remove call drops one copy.
        /// </summary>
        private System.Collections.Generic.List<CellIndex2> m_blockedToMoveCell =
    new System.Collections.Generic.List<CellIndex2>();

        public void AddBlockedToMoveCell(CellIndex2 target)
        {
            // Example: two adds of the same cell need two removes before IsBlockedToMoveCell
            // reports it free.
            m_blockedToMoveCell.Add(target);
        }

        public void RemoveBlockedToMoveCell(CellIndex2 target)
        {
            m_blockedToMoveCell.Remove(target);
        }

        public bool IsBlockedToMoveCell(CellIndex2 target)
        {
            // == compares CellIndex2 values, so any entry with the same coordinates matches.
            return m_blockedToMoveCell.Exists(x => x == target);
        }

        /// <summary>
        /// Bomb hits taken while input is open. OnDeleteDecision applies them on its next pass.
        /// </summary>
        private System.Collections.Generic.List<DamageToBlockInfo> m_bombingIndexes =
new System.Collections.Generic.List<DamageToBlockInfo>();

        public void AddBombingBlock(DamageToBlockInfo info)
        {
            // Stored as given. OnDeleteDecision later applies it at its TargetIndex cell and runs
            // the in-game booster effect on any block there that is set for removal.
            m_bombingIndexes.Add(info);
        }

        #endregion
        #endregion
        #region Preview
        #region Rebas Block Func
        /// <summary>
        /// Blocks that will leave the board. OnDeleteBlock nulls entries as they finish and clears
        /// the list once all are done.
        /// </summary>
        private System.Collections.Generic.List<BlockController> m_removedBlocks =
new System.Collections.Generic.List<BlockController>();

        /// <summary>
        /// Blocks that survive their damage. When their animation ends, OnDeleteBlock resets their
        /// turn flags and leaves them on the board.
        /// </summary>
        private System.Collections.Generic.List<BlockController> m_damagedBlocks =
            new System.Collections.Generic.List<BlockController>();

        /// <summary>
        /// Cleared by DisableCreateSpecialBlock and set back by OnDeleteDecision after the next
        /// matched group.
        /// </summary>
        private bool m_isAvailableToCreateSpecialBlock = true;

        /// <summary>
        /// Queues a block once for removal or once as damaged, then adds score = base Score *
        /// max(1, combo) * max(1, DamageCount). Example: base score 10 at combo 3 with 2 damage
        /// gives 60.
        /// </summary>
        public void AddDamagedBlock(BlockController blockController)
        {
            bool damageScored = false;
            // A block marked to exit goes to the removal list even when it has taken no damage.
            if (blockController.WillBlockRemove() ||
                blockController.IsCheckedToExit)
            {
                // The Exists check stops a block from being queued or scored twice when several
                // passes reach it.
                if (!m_removedBlocks.Exists(x => x == blockController))
                {
                    m_removedBlocks.Add(blockController);
                    damageScored = true;
                }
            }
            else
            if (blockController.IsDamagedBlock() &&
                !m_damagedBlocks.Exists(x => x == blockController))
            {
                m_damagedBlocks.Add(blockController);
                damageScored = true;
            }

            if (damageScored)
            {
                // A DamageCount or combo of 0 counts as 1, so the base score is never multiplied
                // down to zero.
                int damageScore = blockController.GetBlockData().Score * Mathf.Max(1, m_combo) * Mathf.Max(1, blockController.DamageCount);
                m_score += damageScore;
                // SetScore receives this block's share, not the running total.
                blockController.SetScore(damageScore);
            }
        }

        public void ClearAllCheckedToRemoveFlag()
        {
            // All layers are covered because GetMatchedBlock can flag blocks on an upper layer.
            for (int i = 0; i < m_block_all.Count; i++)
            {
                for (int j = 0; j < m_block_all[i].Length; j++)
                {
                    if (m_block_all[i][j] == null)
                        continue;

                    m_block_all[i][j].ClearCheckedToRemoveFlag();
                }
            }
        }

        public void ClearAllCheckedToRemoveFlagInPreview()
        {
            for (int i = 0; i < m_block_middle_preview.Length; i++)
            {
                if (m_block_middle_preview[i] == null)
                    continue;

                m_block_middle_preview[i].ClearCheckedToRemoveFlag();
            }
        }

        public int GetCurrentBlockCount(string blockName)
        {
            int count = 0;
            // The same controller held in several slots is counted once for each slot.
            for (int i = 0; i < m_block_all.Count; i++)
            {
                for (int j = 0; j < m_block_all[i].Length; j++)
                {
                    if (m_block_all[i][j] == null)
                        continue;

                    if (m_block_all[i][j].GetBlockData().BlockDataName == blockName)
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Each entry is used once, in list order. Returns null after all have been used.
        /// </summary>
        public RespawnConditionInfo GetRespawnBlockDataInOrder(System.Collections.Generic.List<RespawnConditionInfo> respawnConditionInfo)
        {
            for (int i = 0; i < respawnConditionInfo.Count; i++)
            {
                if (respawnConditionInfo[i] == null)
                    continue;

                // A CurrentRespawnCount of 1 or more marks the entry as used, and nothing here
                // resets it.
                if (respawnConditionInfo[i].CurrentRespawnCount >= 1)
                    continue;

                // The count is set to 1 rather than increased. That is the used mark the check
                // above reads.
                respawnConditionInfo[i].CurrentRespawnCount = 1;
                return respawnConditionInfo[i];
            }

            return null;
        }

        /// <summary>
        /// Keeps the entries whose condition holds, rolls in [0, total), and returns the first
        /// entry whose running total exceeds the roll. Example: with weights 20 and 80, rolls 0 to
        /// 19 give the first entry. With nothing eligible the total is 0 and null comes back.
        /// </summary>
        public RespawnConditionInfo GetRespawnBlockData(System.Collections.Generic.List<RespawnConditionInfo> respawnConditionInfo)
        {
            System.Collections.Generic.List<RespawnConditionInfo> finalRespawnConditionInfo = new System.Collections.Generic.List<RespawnConditionInfo>();
            int totalProbability = 0;
            for (int i = 0; i < respawnConditionInfo.Count; i++)
            {
                if (respawnConditionInfo[i] == null)
                    continue;

                // Entries that IsValidRespawnCount rejects are skipped before their condition is
                // even tested.
                if (respawnConditionInfo[i].IsValidRespawnCount == false)
                    continue;

                bool addList = false;
                if (respawnConditionInfo[i].Type == RESPAWN_CONDITION.CURRENT_BLOCK_NUMBER)
                {
                    // Block-count conditions need an exact count; the other conditions need at
                    // least IntParam.
                    if (GetCurrentBlockCount(respawnConditionInfo[i].BlockDataInfo.BlockDataName) == respawnConditionInfo[i].IntParam)
                    {
                        addList = true;
                    }
                }
                else if (respawnConditionInfo[i].Type == RESPAWN_CONDITION.CURRENT_TURN_NUMBER)
                {
                    if (m_gameCondition.CurrentTurn >= respawnConditionInfo[i].IntParam)
                    {
                        addList = true;
                    }
                }
                else if (respawnConditionInfo[i].Type == RESPAWN_CONDITION.DAMAGED_BLOCK_NUMBER)
                {
                    if (m_gameCondition.GetBreakedBlockCount(respawnConditionInfo[i].BlockDataInfo.BlockDataName) >= respawnConditionInfo[i].IntParam)
                    {
                        addList = true;
                    }
                }
                else if (respawnConditionInfo[i].Type == RESPAWN_CONDITION.DESTROYED_BLOCK_NUMBER)
                {
                    if (m_gameCondition.GetDestroyedBlockCount(respawnConditionInfo[i].BlockDataInfo.BlockDataName) >= respawnConditionInfo[i].IntParam)
                    {
                        addList = true;
                    }
                }
                else if (respawnConditionInfo[i].Type == RESPAWN_CONDITION.EXITED_BLOCK_NUMBER)
                {
                    if (m_gameCondition.GetExitedBlockCount(respawnConditionInfo[i].BlockDataInfo.BlockDataName) >= respawnConditionInfo[i].IntParam)
                    {
                        addList = true;
                    }
                }
                else if (respawnConditionInfo[i].Type == RESPAWN_CONDITION.NORMAL_CONDITION)
                {
                    // NORMAL_CONDITION always qualifies. A condition type not listed here never
                    // does.
                    addList = true;
                }

                if (addList)
                {
                    totalProbability += respawnConditionInfo[i].RespawnProbability;
                    finalRespawnConditionInfo.Add(respawnConditionInfo[i]);
                }
            }

            // Eligible entries whose weights are all 0 also give a total of 0, and the loop below
            // then returns null.
            int prob = Random.Range(0, totalProbability);
            int curProb = 0;
            for (int i = 0; i < finalRespawnConditionInfo.Count; i++)
            {
                if (finalRespawnConditionInfo[i] == null)
                    continue;

                curProb += finalRespawnConditionInfo[i].RespawnProbability;
                if (curProb > prob)
                {
                    // The pick raises CurrentRespawnCount, the same counter
                    // GetRespawnBlockDataInOrder uses as its used mark.
                    finalRespawnConditionInfo[i].CurrentRespawnCount++;
                    return finalRespawnConditionInfo[i];
                }
            }
            return null;
        }

        public void ActiveAllBlockLine()
        {
            for (int i = 0; i < m_block_middle.Length; i++)
            {
                if (m_block_middle[i] == null)
                    continue;

                // Lines are turned on by LateUpdate, DELETEDECISION and OnDropBlock, and turned
                // off by OnDeleteBlock each frame.
                m_block_middle[i].ActiveLineRenderer();
            }
        }

        public void DeactiveAllBlockLine()
        {
            for (int i = 0; i < m_block_middle.Length; i++)
            {
                if (m_block_middle[i] == null)
                    continue;

                m_block_middle[i].DeactiveLineRenderer();
            }
        }

        /// <summary>
        /// Clears the preview array, then drops single-cell middle blocks whose own index no longer
        /// matches their slot. Each remaining block gets its preview index reset.
        /// </summary>
        public void RefreshAllBlockMiddlePreview(bool refeshBlockPosition = true)
        {
            for (int i = 0; i < m_block_middle_preview.Length; i++)
            {
                m_block_middle_preview[i] = null;
            }

            for (int i = 0; i < m_block_middle.Length; i++)
            {
                if (m_block_middle[i] == null)
                    continue;

                // Blocks that occupy several cells are kept in every slot they fill, without the
                // index check.
                if (!m_block_middle[i].GetBlockData().IsMultiBlockOccupy)
                {
                    // A single-cell block is kept only in the slot that matches its own CellIndex.
                    // A mismatched slot is emptied, but the block object is not destroyed.
                    if(m_block_middle[i].CellIndex.Index != i)
                    {
                        m_block_middle[i] = null;
                        continue;
                    }
                }
                // The loop above emptied the preview array, and each kept block now gets its own
                // PreviewCellIndex passed back in.
                m_block_middle[i].SetPreviewBlockIndex(m_block_middle[i].PreviewCellIndex);
                // InitGame and OnInputable use the default true. Passing false leaves the objects
                // where they are.
                if(refeshBlockPosition)
                    m_block_middle[i].RefreshBlockPosition();
            }
        }

        public void RefreshAllBlockAnimations()
        {
            for (int i = 0; i < m_block_all.Count; i++)
            {
                for (int j = 0; j < m_block_all[i].Length; j++)
                {
                    if (m_block_all[i][j] == null)
                        continue;

                    // OnInputable calls this before the previews are rebuilt.
                    m_block_all[i][j].RefreshAnimationStatus();
                }
            }
        }

        /// <summary>
        /// Scans from the highest index, which is the top row, and detonates at most
        /// s_maxExplodeSpecialBlock specials that are not yet damaged. Returns true once one is
        /// found, even if it did not die.
        /// </summary>
        private bool RemoveAllSpecialBlocks()
        {
            int removeCount = 0;
            bool isRemoved = false;
            // The highest index is the rightmost cell of the top row, since an index is y *
            // MaxWidth + x.
            for (int i = m_block_middle.Length - 1; i >= 0; i--)
            {
                if (m_block_middle[i] == null)
                    continue;

                // IsDamaged keeps a special that was already hit from being chosen again on a
                // later call.
                if (m_block_middle[i].IsSpecial && !m_block_middle[i].IsDamaged)
                {
                    // Only a special that dies is queued and adds a combo. One that does not die
                    // still counts against the per-call limit.
                    if (m_block_middle[i].DamageToBlockToDie())
                    {
                        AddDamagedBlock(m_block_middle[i]);
                        // The combo keeps rising across the clear sequence, because Update resets
                        // it only during INPUTABLE.
                        AddCombo();

                        if (!isBossStage)
                        {
                            XCSingleton<GameGUIManager>.instance.PlayCharacterAnimation(CHARACTER_ANIM_NAME.COMBO, m_combo);
                        }
                    }
                    isRemoved = true;
                    removeCount++;
                    if (removeCount >= s_maxExplodeSpecialBlock)
                    {
                        break;
                    }
                }
            }
            return isRemoved;
        }

        /// <summary>
        /// Any special on the middle layer counts, even one that is covered or immovable.
        /// </summary>
        private bool IsExistAnySpecialBlock()
        {
            for (int i = 0; i < m_block_middle.Length; i++)
            {
                if (m_block_middle[i] == null)
                    continue;

                // While this holds at game end, DELETEDECISION keeps sending the loop back to
                // DELETEBLOCKS.
                if (m_block_middle[i].IsSpecial)
                {
                    return true;
                }
            }
            return false;
        }

        public void DisableCreateSpecialBlock()
        {
            m_isAvailableToCreateSpecialBlock = false;
        }

        public GUISpecialBlockGuide CurGUISpecialBlockGuide
        {
            // Update calls DeactiveGuideBubble on this when input ends, so the field must be
            // assigned in the scene.
            get { return m_guiSpecialBlockGuide; }
        }

        public GUISpecialBlockGuidePlus CurGUISpecialBlockGuidePlus
        {
            get { return m_guiSpecialBlockGuidePlus; }
        }

        /// <summary>
        /// Cascade depth and total blocks cleared during the current move. Update resets both while
        /// input is open.
        /// </summary>
        private int m_combo;
        /// <summary>
        /// When a cascade ends with no further match, OnDeleteDecision passes this total to
        /// ShowMatchSpecialEffect.
        /// </summary>
        private int m_blockNumber;
        #endregion
        #endregion
    }
}
