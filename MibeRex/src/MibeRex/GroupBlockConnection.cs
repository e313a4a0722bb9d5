/*
 * Ties several BlockControllers into one multi-cell block that shares a single image. The leader
 * is the member whose GroupIndex equals the block data's MultiBlockBottomIndex. When the leader
 * joins, its animation transform becomes the group image and its HP is copied. Damage, the
 * upper-block check and removal are applied to every member. Positions and droppability are worked
 * out as offsets from the leader's cell, so most operations need the leader to be added first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MibeRex
{
    public class GroupBlockConnection
    {
        private BlockData m_blockData;

        private Transform m_groupImageTransform;
        private BlockController m_groupBlockLeader;
        private List<BlockController> m_groupBlockControllers = new List<BlockController>();

        /// <summary>
        /// Copied from the leader's CurHP when the leader joins; it stays 0 until then.
        /// </summary>
        public int m_curHP;

        public GroupBlockConnection(BlockData blockData)
        {
            m_blockData = blockData;
        }

        public BlockController CurGroupBlockLeader
        {
            get
            {
                return m_groupBlockLeader;
            }
        }

        public bool IsGroupBlockLeader(BlockController block)
        {
            // Only the bottom-index member qualifies, so a group has one leader no matter the
            // order in which members are added.
            if (block.GroupIndex == m_blockData.MultiBlockBottomIndex)
            {
                return true;
            }

            return false;
        }

        public bool IsNoUpperBlock()
        {
            bool result = true;
            for (int i = 0; i < m_groupBlockControllers.Count; i++)
            {
                if (m_groupBlockControllers[i] == null)
                {
                    continue;
                }

                // True only if every non-null member reports no upper block; an empty group gives
                // true.
                result &= m_groupBlockControllers[i].IsNoUpperBlock(true);
            }
            return result;
        }

        public void AddToGroup(BlockController block)
        {
            // A block already in the group is ignored, so it is neither counted twice in the
            // average nor re-made leader.
            if (m_groupBlockControllers.Exists(x => x == block))
            {
                return;
            }

            m_groupBlockControllers.Add(block);

            if (IsGroupBlockLeader(block))
            {
                m_groupBlockLeader = block;
                m_groupImageTransform = m_groupBlockLeader.BlockAnimation.transform;
                m_groupImageTransform.gameObject.SetActive(true);
                m_curHP = block.CurHP;
            }

            // The image is centred only once a leader exists; members added earlier are averaged
            // in when a later call runs.
            if (m_groupImageTransform != null)
            {
                Vector3 result = Vector3.zero;
                for (int i = 0; i < m_groupBlockControllers.Count; i ++ )
                {
                    if (m_groupBlockControllers[i] == null)
                    {
                        continue;
                    }

                    result += m_groupBlockControllers[i].SelfTransform.position;
                }

                // Places the image at the mean member position, e.g. members at x=0 and x=2 put it
                // at x=1.
                result /= m_groupBlockControllers.Count;
                m_groupImageTransform.position = result;
            }
        }

        public bool DamageToBlock(DamageToBlockInfo damageToBlockInfo)
        {
            bool result = true;

            for (int i = 0; i < m_groupBlockControllers.Count; i++)
            {
                if (m_groupBlockControllers[i] == null)
                {
                    continue;
                }

                // The &= does not short-circuit, so every member takes damage even after one
                // returns false; the result is true only if all return true.
                result &= m_groupBlockControllers[i].DamageToBlock(damageToBlockInfo, true, false);
            }

            return result;
        }

        public void SetGroupBlockIndex(CellIndex2 bottomIdx)
        {
            for (int i = 0; i < m_groupBlockControllers.Count; i++)
            {
                if (m_groupBlockControllers[i] == null)
                {
                    continue;
                }
                CellIndex2 newCell = bottomIdx + (m_groupBlockControllers[i].GroupIndex - m_groupBlockLeader.GroupIndex);
            }
        }

        public void UpdateGroupBlockPosition()
        {
            // Without a leader there is no reference position, so nothing moves.
            if (m_groupBlockLeader == null)
            {
                return;
            }

            Vector3 curPos = m_groupBlockLeader.SelfTransform.position;
            for (int i = 0; i < m_groupBlockControllers.Count; i++)
            {
                if (m_groupBlockControllers[i] == null)
                {
                    continue;
                }

                // Each member keeps its cell offset from the leader, scaled by CellMargin. For
                // example, one cell to the right with CellMargin.x 0.5 puts it 0.5 right of the
                // leader.
                CellIndex2 diffCell = m_groupBlockControllers[i].CellIndex - m_groupBlockLeader.CellIndex;
                Vector3 diffPos = curPos;
                diffPos.x += diffCell.x * GameManager.instance.CellMargin.x;
                diffPos.y += diffCell.y * GameManager.instance.CellMargin.y;

                m_groupBlockControllers[i].SelfTransform.position = diffPos;
            }
        }

        public void RemoveAllBlocks(BlockController except = null)
        {
            // The except block stays in the scene, but it is still dropped from the list by the
            // Clear below.
            for (int i = 0; i < m_groupBlockControllers.Count; i++)
            {
                if (m_groupBlockControllers[i] == null)
                {
                    continue;
                }

                if (m_groupBlockControllers[i] == except)
                {
                    continue;
                }

                m_groupBlockControllers[i].RemoveBlock(false);
            }

            m_groupBlockControllers.Clear();
        }

        /// <summary>
        /// Tests whether the whole group can shift by the leader's downward neighbour offset;
        /// bottomIndex receives the leader's target cell.
        /// </summary>
        public bool CheckGroupBlockDroppable(ref CellIndex2 bottomIndex)
        {
            CellIndex2 diffIndex = new CellIndex2(0, 0);

            // Returns false with bottomIndex left unchanged when there is no leader or the
            // leader's cell info is missing.
            if (m_groupBlockLeader == null)
            {
                return false;
            }

            CellInfo leaderCellInfo = GameManager.instance.GetStageDataCellInfo(m_groupBlockLeader.XPos, m_groupBlockLeader.YPos);
            if (leaderCellInfo == null)
            {
                return false;
            }

            bottomIndex = m_groupBlockLeader.CellIndex + leaderCellInfo.nearCells[GameManager.instance.GetQuad8DirectionToCellInfoIndex(QUAD_8DIRECTION.DOWN)];
            // The diff is just the down-neighbour offset. If it were (0,1), a member at (3,4)
            // would be checked at (3,5).
            diffIndex = bottomIndex - m_groupBlockLeader.CellIndex;

            bool result = true;

            for (int i = 0; i < m_groupBlockControllers.Count; i++)
            {
                BlockController block = m_groupBlockControllers[i];

                if (block == null)
                {
                    continue;
                }

                CellIndex2 newBlockIndex = block.CellIndex + diffIndex;
                // Any member landing outside the valid tiles blocks the whole drop.
                if (!GameManager.instance.IsValidTileXY(newBlockIndex))
                {
                    result = false;
                    break;
                }

                bool isSelf = false;
                // A target cell held by another member of this group counts as free, since the
                // group moves together.
                BlockController nearBlock = GameManager.instance.GetBlockByXY(newBlockIndex.x, newBlockIndex.y, BLOCK_LAYER.MIDDLE);
                for (int j = 0; j < m_groupBlockControllers.Count; j++)
                {
                    if (nearBlock == m_groupBlockControllers[j])
                    {
                        isSelf = true;
                        break;
                    }
                }

                if (nearBlock != null && !isSelf)
                {
                    result = false;
                    break;
                }
            }

            return result;
        }
    }
}
