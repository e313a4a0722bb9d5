/*
 * Reshuffles the normal blocks when the board holds a ready match or has no move, and finds the
 * hint move. RearrangeAllNormalBlocks swaps blocks at random and calls itself again until no match
 * exists and, when asked, a move does, stopping after 25 retries. IsExistWillMatchedBlock tries
 * group moves on a copy of the middle layer built by SwapBlocks and stores the first that matches
 * for Update to show. ShufflingEffect animates the blocks while s_isShuffling holds the phase
 * loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MibeRex
{
    public partial class GameManager : XCSingleton<GameManager>
    {
        #region Shuffle_Member
        /// <summary>
        /// Blocks of the hinted group, paired by index with m_hintToCells, the cells they would
        /// move onto.
        /// </summary>
        private System.Collections.Generic.List<BlockController> m_hintFromBlocks = new System.Collections.Generic.List<BlockController>();
        private System.Collections.Generic.List<CellIndex2> m_hintToCells = new System.Collections.Generic.List<CellIndex2>();
        #endregion
        #region Shuffle_Func
        /// <summary>
        /// Coroutine that steps every middle block's shuffle move once per frame until all report
        /// done, then hides the shuffle GUI and clears s_isShuffling.
        /// </summary>
        private IEnumerator ShufflingEffect()
        {
            XCSingleton<SoundManager>.instance.PlaySoundClip("shuffle_block", string.Empty, false);
            s_isShuffling = true;
            XCSingleton<GameGUIManager>.instance.ShowShufflingObject();
            while (true)
            {
                bool isComplete = true;
                for (int i = 0; i < m_block_middle.Length; i++)
                {
                    if (m_block_middle[i] == null)
                    {
                        continue;
                    }

                    if (m_block_middle[i].SufflingMoveBlock() == false)
                    {
                        isComplete = false;
                    }
                }

                if (isComplete)
                {
                    break;
                }
                yield return null;
            }

            XCSingleton<GameGUIManager>.instance.HideShufflingObject();
            s_isShuffling = false;
        }

        /// <summary>
        /// count is the retry depth. Each call swaps every normal middle block with a random one,
        /// then calls itself with count + 1 while a match exists or, with checkWillMatchedBlock,
        /// while no move exists. At depth 26 it stops and keeps the arrangement it has.
        /// </summary>
        public void RearrangeAllNormalBlocks(int count = 0, bool checkWillMatchedBlock = false, bool isRefreshBlockPosition = true)
        {
            if (count > 25)
            {
                Debug.Log("RearrangeAllNormalBlocks : " + count);
                if (isRefreshBlockPosition)
                {
                    RefreshBlockPosition();
                }
                return;
            }

            // First call only: unless some colour has MatchBlockNumber normal, non-blank blocks,
            // no shuffle can make a match, so the first colour the dictionary enumerates is topped
            // up to MatchBlockNumber by recolouring, each time, the first block of another colour.
            // Example: counts of 2 and 3 with the 2 first change 2 more blocks to it.
            if (count == 0)
            {
                Debug.Log("RearrangeAllNormalBlocks Start");

                Dictionary<BLOCK_TYPE, int> colorCheckDict = new Dictionary<BLOCK_TYPE, int>();

                bool shuffleOk = false;
                for (int i = 0; i < m_block_middle.Length; i++)
                {
                    if (m_block_middle[i] == null)
                        continue;

                    if (!m_block_middle[i].IsNormalBlock)
                        continue;

                    if (m_block_middle[i].GetBlockData().IsBlank)
                        continue;

                    if (!colorCheckDict.ContainsKey(m_block_middle[i].BlockType))
                        colorCheckDict.Add(m_block_middle[i].BlockType, 0);

                    colorCheckDict[m_block_middle[i].BlockType]++;

                    if (colorCheckDict[m_block_middle[i].BlockType] >= MatchBlockNumber)
                    {
                        shuffleOk = true;
                        break;
                    }
                }

                if (!shuffleOk)
                {
                    foreach (var item in colorCheckDict)
                    {
                        for (int i = item.Value; i < MatchBlockNumber; i++)
                        {
                            for (int j = 0; j < m_block_middle.Length; j++)
                            {
                                if (m_block_middle[j] == null)
                                    continue;

                                if (!m_block_middle[j].IsNormalBlock)
                                    continue;

                                if (m_block_middle[j].GetBlockData().IsBlank)
                                    continue;

                                if (item.Key != m_block_middle[j].BlockType)
                                {
                                    m_block_middle[j].ChangeBlockData(XCSingleton<ResourceManager>.instance.GetDefaultBlockData(item.Key));
                                    break;
                                }
                            }
                        }
                        break;
                    }
                }
            }

            // The shuffle set is every normal middle block.
            List<BlockController> blockControllerList = new List<BlockController>();
            for (int i = 0; i < m_block_middle.Length; i++)
            {
                if (m_block_middle[i] == null)
                {
                    continue;
                }

                if (!m_block_middle[i].IsNormalBlock)
                    continue;

                blockControllerList.Add(m_block_middle[i]);
            }

            // No normal blocks means nothing to shuffle, and positions are not refreshed.
            if (blockControllerList.Count == 0)
            {
                return;
            }
            int failCount = 0;
            // Each block swaps cells with a random one, possibly itself. After 15 retries, a swap
            // that leaves a match is followed by another swap for the same block, up to 25 in a
            // row; then the counter resets and the current state is kept.
            for (int i = 0; i < blockControllerList.Count; i++)
            {
                SwapBlock(blockControllerList[i].CellIndex, blockControllerList[Random.Range(0, blockControllerList.Count)].CellIndex);
                if (count > 15)
                {
                    if (IsExistsMatchedBlock())
                    {
                        failCount++;
                        if (failCount > 25)
                        {
                            failCount = 0;
                        }
                        else
                        {
                            i--;
                        }
                    }
                }
            }

            // A board with a match always reshuffles; otherwise, with checkWillMatchedBlock, a
            // board without a move reshuffles too. Positions are snapped at the end only when
            // isRefreshBlockPosition is set.
            if (IsExistsMatchedBlock() == true)
            {
                RearrangeAllNormalBlocks(count + 1, checkWillMatchedBlock, isRefreshBlockPosition);
                return;
            }
            else
            {
                if (checkWillMatchedBlock)
                {
                    if (!IsExistWillMatchedBlock())
                    {
                        RearrangeAllNormalBlocks(count + 1, checkWillMatchedBlock, isRefreshBlockPosition);
                        return;
                    }

                    if (isRefreshBlockPosition)
                    {
                        RefreshBlockPosition();
                    }
                }
                else
                {
                    if (isRefreshBlockPosition)
                    {
                        RefreshBlockPosition();
                    }
                }
            }
        }

        /// <summary>
        /// True when any block of the given array, the middle layer by default, seeds a group of at
        /// least MatchBlockNumber. Marks are cleared after each seed, so groups are recounted from
        /// every seed; blocks decided for removal are not used as seeds.
        /// </summary>
        public bool IsExistsMatchedBlock(BlockController[] blockList = null)
        {
            if (blockList == null)
            {
                blockList = m_block_middle;
            }
            for (int i = 0; i < blockList.Length; i++)
            {
                if (blockList[i] == null)
                {
                    continue;
                }

                if (blockList[i].IsDecidedToRemove == true)
                {
                    continue;
                }

                System.Collections.Generic.List<CellIndex2> matchedCell = new System.Collections.Generic.List<CellIndex2>();
                CellIndex2 cellIndex = new CellIndex2(i, MaxWidth, MaxHeight);
                int matchedCount = CheckBlockMatched(cellIndex.x, cellIndex.y, blockList[i].BlockType, matchedCell, blockList);
                ClearAllCheckedToRemoveFlag();
                if (matchedCount >= MatchBlockNumber)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same test for one cell, clearing the marks afterwards.
        /// </summary>
        private bool IsThisBlockMatched(CellIndex2 target, BLOCK_TYPE type, BlockController[] blockList = null)
        {
            if (blockList == null)
            {
                blockList = m_block_middle;
            }

            int matchedCount = CheckBlockMatched(target.x, target.y, type, null, blockList);
            ClearAllCheckedToRemoveFlag();
            if (matchedCount >= MatchBlockNumber)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clears the previous hint markers and lists, then searches for a move. A movable special
        /// block with nothing above it counts at once. Otherwise each pickable block's same-type
        /// group from GetMatchedBlock, of at least MinBlockPickUp blocks that are all pickable, is
        /// tried at every offset that moves the seed onto another block's cell; the first offset
        /// that gives a match becomes the hint.
        /// </summary>
        public bool IsExistWillMatchedBlock()
        {
            int i;
            for (i = 0; i < m_hintToCells.Count; i++)
            {
                m_grid[m_hintToCells[i].Index].HintGridOff();
            }

            for (i = 0; i < m_hintFromBlocks.Count; i++)
            {
                iTween.Stop(m_hintFromBlocks[i].SelfGameObject);
                m_grid[m_hintFromBlocks[i].CellIndex.Index].HintMoveOff();
            }

            if (m_hintSpecialBlock != null)
            {
                m_grid[m_hintSpecialBlock.CellIndex.Index].HintMoveOff();
            }

            m_hintToCells.Clear();
            m_hintFromBlocks.Clear();
            m_hintSpecialBlock = null;

            for (i = 0; i < m_block_middle.Length; i++)
            {
                if (m_block_middle[i] == null)
                {
                    continue;
                }

                if (m_block_middle[i].IsSpecial && m_block_middle[i].IsMovable && m_block_middle[i].IsNoUpperBlock(false))
                {
                    m_hintSpecialBlock = m_block_middle[i];
                    return true;
                }

                if (m_block_middle[i].IsPickable == false)
                    continue;

                List<BlockController> findList = new List<BlockController>();
                int findCount = GetMatchedBlock(m_block_middle[i], findList);
                if (findCount < MinBlockPickUp)
                {
                    continue;
                }

                bool canMoveAll = true;

                for (int j = 0; j < findList.Count; j++)
                {
                    if (findList[j].IsPickable == false)
                    {
                        canMoveAll = false;
                        break;
                    }
                }

                if (!canMoveAll)
                {
                    continue;
                }

                for (int j = 0; j < m_block_middle.Length; j++)
                {
                    if (null == m_block_middle[j])
                        continue;

                    if (i == j)
                        continue;

                    List<BlockController> overlappedBlock = new List<BlockController>();
                    bool isAdjestable = true;

                    // Example: seed at (2,2) and block j at (5,2) give offset (3,0). Every group
                    // block must land on a pickable block, and landing on a same-type block
                    // outside the group rejects the offset.
                    CellIndex2 movableOffset = m_block_middle[j].CellIndex - m_block_middle[i].CellIndex;

                    for (int k = 0; k < findList.Count; k++)
                    {
                        CellIndex2 targetIdx = findList[k].CellIndex + movableOffset;
                        BlockController overlappedBlockController = GetBlockByXY(targetIdx.x, targetIdx.y);
                        if (overlappedBlockController == null || overlappedBlockController.IsPickable == false)
                        {
                            isAdjestable = false;
                            break;
                        }

                        if (findList.Exists(x => x == overlappedBlockController) == false)
                        {
                            if (overlappedBlockController.BlockType == findList[k].BlockType)
                            {
                                isAdjestable = false;
                                break;
                            }
                        }
                        overlappedBlock.Add(overlappedBlockController);
                    }
                    if (isAdjestable == false)
                    {
                        continue;
                    }

                    // The move is tried on a copy of the middle layer, so the board is left as it
                    // was; the match test runs at cell j with the group's type.
                    var swappedList = new System.Collections.Generic.List<BlockController>(m_block_middle);
                    SwapBlocks(findList, overlappedBlock, swappedList);

                    if (IsThisBlockMatched(new CellIndex2(j, MaxWidth, MaxHeight), findList[0].BlockType, swappedList.ToArray()))
                    {
                        m_hintFromBlocks.AddRange(findList);
                        for (int k = 0; k < overlappedBlock.Count; k++)
                        {
                            m_hintToCells.Add(overlappedBlock[k].CellIndex);
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Applies a group move to blockList: each dragged block takes the cell of its paired
        /// overlapped block, and each displaced block is sent the opposite way by the group's
        /// offset. Both lists must be non-empty, equally long and paired by index.
        /// </summary>
        private void SwapBlocks(System.Collections.Generic.List<BlockController> draggingBlocks, System.Collections.Generic.List<BlockController> overlappedBlocks, System.Collections.Generic.List<BlockController> blockList)
        {
            if (draggingBlocks.Count == 0 || overlappedBlocks.Count == 0)
            {
                return;
            }

            if (draggingBlocks.Count != overlappedBlocks.Count)
            {
                return;
            }

            for (int i = 0; i < draggingBlocks.Count; i++)
            {
                if (draggingBlocks[i] == null)
                    continue;

                blockList[overlappedBlocks[i].CellIndex.Index] = draggingBlocks[i];
            }

            // positionOffset points from target back to source, and shiftDir is its sign per axis,
            // so (-3,0) gives (-1,0).
            CellIndex2 positionOffset = draggingBlocks[0].CellIndex - overlappedBlocks[0].CellIndex;
            CellIndex2 shiftDir = new CellIndex2(Mathf.Clamp(positionOffset.x, -1, 1), Mathf.Clamp(positionOffset.y, -1, 1));

            for (int i = 0; i < overlappedBlocks.Count; i++)
            {
                if (overlappedBlocks[i] == null)
                    continue;

                int count = 0;
                // count is how many group blocks that are also targets lie further along that
                // step, in an unbroken chain of group or displaced cells. Example: one block
                // dragged from (0,0) to (2,0) gives an offset of (-2,0). The block at (2,0) finds
                // nothing at (1,0), so count stays 0 and it lands at (0,0).
                for (int j = 1; j < Mathf.Max(MaxWidth, MaxHeight); j++)
                {
                    CellIndex2 offset = j * shiftDir;

                    CellIndex2 targetCell = overlappedBlocks[i].CellIndex + offset;

                    if (!IsValidTileXY(targetCell))
                        break;

                    if (!draggingBlocks.Exists(x => x.CellIndex == targetCell) &&
                        !overlappedBlocks.Exists(x => x.CellIndex == targetCell)) break;

                    if (overlappedBlocks.Exists(x => x.CellIndex == targetCell) &&
                        draggingBlocks.Exists(x => x.CellIndex == targetCell))
                    {
                        count++;
                    }
                }
                // Each counted chain step pushes the displaced block one shiftDir further along.
                CellIndex2 nextTarget = overlappedBlocks[i].CellIndex + count * shiftDir + positionOffset;
                blockList[nextTarget.Index] = overlappedBlocks[i];
            }
        }
        #endregion
    }
}
