/*
 * Checks whether a drag would form a match, using the preview layer that holds blocks at their
 * would-be cells during a drag. Each check runs CheckBlockMatched on m_block_middle_preview and
 * then clears the marks so later searches start clean. ResetAllBlockPreviewIndex puts blocks
 * outside the drag back on their real cells.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MibeRex
{
    public partial class GameManager : XCSingleton<GameManager>
    {
        #region Input_Member
        private bool m_isFirstTurn = true;
        private BlockController m_draggingCenterBlock;

        /// <summary>
        /// Seconds without dragging in the input phase; -1 after a hint has been shown.
        /// </summary>
        private float m_boredTime;

        /// <summary>
        /// Essence added this turn; AddSkillEssence stops adding once it passes 20 and OnTurnStart
        /// resets it.
        /// </summary>
        private int m_skillEssenceInTurn = 0;

        /// <summary>
        /// Hint target when a movable special block exists; set by IsExistWillMatchedBlock.
        /// </summary>
        private BlockController m_hintSpecialBlock;
        #endregion
        #region Input_Func
        public int currentMatchedBlockInPreview;

        /// <summary>
        /// Rebuilds the preview layer and sums the sizes of all groups of at least MatchBlockNumber
        /// into currentMatchedBlockInPreview, then clears the preview blocks' marks. Each counted
        /// group already meets MatchBlockNumber, so the result is true whenever one group
        /// qualifies.
        /// </summary>
        public bool IsExistMatchedInPreviewCell()
        {
            RefreshAllBlockMiddlePreview();

            currentMatchedBlockInPreview = 0;
            for (int i = 0; i < m_block_middle_preview.Length; i++)
            {
                if (m_block_middle_preview[i] == null)
                {
                    continue;
                }

                int count = CheckBlockMatched(m_block_middle_preview[i].XPos, m_block_middle_preview[i].YPos, m_block_middle_preview[i].BlockType, null, m_block_middle_preview);
                if (count >= MatchBlockNumber)
                {
                    currentMatchedBlockInPreview += count;
                }
            }

            for (int i = 0; i < m_block_middle_preview.Length; i++)
            {
                if (m_block_middle_preview[i] == null)
                {
                    continue;
                }

                m_block_middle_preview[i].ClearCheckedToRemoveFlag();
            }

            if (currentMatchedBlockInPreview >= MatchBlockNumber)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when any dragged block, at its preview cell, is in a group of at least
        /// MatchBlockNumber in the preview layer; stops at the first hit. An empty list gives
        /// false.
        /// </summary>
        public bool IsCurrentDraggingMatched(System.Collections.Generic.List<BlockController> draggingBlock)
        {
            if (draggingBlock.Count == 0)
            {
                return false;
            }

            bool matchedBlockOk = false;
            for (int i = 0; i < draggingBlock.Count; i++)
            {
                // XPreview and YPreview are the block's cell in the drag preview, not its real
                // cell.
                int count = CheckBlockMatched(draggingBlock[i].XPreview, draggingBlock[i].YPreview, draggingBlock[i].BlockType, null, m_block_middle_preview);
                if (count >= MatchBlockNumber)
                {
                    matchedBlockOk = true;
                }

                for (int j = 0; j < m_block_middle.Length; j++)
                {
                    if (m_block_middle[j] == null)
                    {
                        continue;
                    }
                    m_block_middle[j].ClearCheckedToRemoveFlag();
                }

                if (matchedBlockOk)
                {
                    break;
                }
            }
            return matchedBlockOk;
        }

        /// <summary>
        /// Sets every middle block except those in except back to its real cell as its preview
        /// cell.
        /// </summary>
        public void ResetAllBlockPreviewIndex(System.Collections.Generic.List<BlockController> except)
        {
            for (int i = 0; i < m_block_middle.Length; i++)
            {
                if (m_block_middle[i] == null)
                {
                    continue;
                }

                bool isExcept = false;
                for (int j = 0; j < except.Count; j++)
                {
                    if (except[j] == null)
                        continue;

                    if (m_block_middle[i] == except[j])
                    {
                        isExcept = true;
                    }
                }
                if (isExcept)
                {
                    continue;
                }

                m_block_middle[i].SetPreviewBlockIndex(m_block_middle[i].XPos, m_block_middle[i].YPos);
            }
        }

        #endregion

    }
}
