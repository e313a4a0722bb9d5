/*
 * Tracks which board cells a block covers, both at its current cell and at its preview cell, and
 * answers movement questions from that footprint. Init stores the block and its data and builds
 * both lists. The Refresh methods must run again after the block's cell or preview cell changes,
 * because every other method reads the stored lists. The first list entry is always the block's
 * own anchor cell, and CheckBlockDroppable relies on that for its result index. The Set, Enable
 * and Disable methods push the footprint into the GameManager's per-layer block arrays and its
 * blocked-to-move cells.
 */
using System.Collections.Generic;
using MibeRex;
using UnityEngine;

/// <summary>
/// 블럭이 차지하는 셀 목록을 관리.
/// </summary>
public class CellIndexGroup
{
    private BlockController     m_blockController;
    private BlockData           m_blockData;

    private List<CellIndex2>    m_cellIndexList = new List<CellIndex2>();
    private List<CellIndex2>    m_cellPreviewIndexList = new List<CellIndex2>();

    /// <summary>
    /// Directions are tried in this order; index 0, straight down, is preferred and skips the
    /// diagonal test in CheckBlockDroppable.
    /// </summary>
    private QUAD_8DIRECTION[]   m_droppableDirection = new QUAD_8DIRECTION[] { QUAD_8DIRECTION.DOWN, QUAD_8DIRECTION.DOWN_LEFT, QUAD_8DIRECTION.DOWN_RIGHT };

    public void Init(BlockController block)
    {
        m_blockController = block;
        m_blockData = block.GetBlockData();
        RefreshCellIndexList();
        RefreshCellPreviewIndexList();
    }

    /// <summary>
    /// True unless some covered cell has a block on the layer above; blocks whose data sets
    /// IgnoreExitCheck don't count.
    /// </summary>
    public bool IsNoUpperBlock()
    {
        for (int i = 0; i < m_cellIndexList.Count; i++)
        {
            BlockController upperBlock = XCSingleton<GameManager>.instance.GetBlockByXY(m_cellIndexList[i].x, m_cellIndexList[i].y, m_blockData.BlockLayer + 1);
            if (upperBlock != null)
            {
                if (upperBlock.GetBlockData().IgnoreExitCheck)
                    continue;
                return false;
            }
        }
        return true;
    }

    public void RefreshCellIndexList()
    {
        m_cellIndexList.Clear();
        // The anchor cell goes in first even for single-cell blocks, so the list is never empty
        // after this call.
        m_cellIndexList.Add(m_blockController.CellIndex);
        if (m_blockData.IsMultiBlockOccupy)
        {
            for (int x = 0; x < m_blockData.MultiBlockWidth; x++)
            {
                for (int y = 0; y < m_blockData.MultiBlockHeight; y++)
                {
                    CellIndex2 localIndex = new CellIndex2(x, y);
                    if (localIndex == m_blockData.MultiBlockBottomIndex)
                        continue;
                    // Offsets are measured from the footprint's bottom index; a 2x2 block with
                    // bottom index (1,0) at cell (5,3) adds (4,3), (4,4) and (5,4) after (5,3).
                    CellIndex2 cellIndex = m_blockController.CellIndex + (localIndex - m_blockData.MultiBlockBottomIndex);
                    // Cells that fall off the board are left out, so the list can be shorter than
                    // width times height.
                    if (!XCSingleton<GameManager>.instance.IsValidTileXY(cellIndex))
                        continue;
                    m_cellIndexList.Add(cellIndex);
                }
            }
        }
    }

    /// <summary>
    /// Works like RefreshCellIndexList, but anchored at PreviewCellIndex.
    /// </summary>
    public void RefreshCellPreviewIndexList()
    {
        m_cellPreviewIndexList.Clear();
        m_cellPreviewIndexList.Add(m_blockController.PreviewCellIndex);
        if (m_blockData.IsMultiBlockOccupy)
        {
            for (int x = 0; x < m_blockData.MultiBlockWidth; x++)
            {
                for (int y = 0; y < m_blockData.MultiBlockHeight; y++)
                {
                    CellIndex2 localIndex = new CellIndex2(x, y);
                    if (localIndex == m_blockData.MultiBlockBottomIndex)
                        continue;
                    CellIndex2 cellIndex = m_blockController.PreviewCellIndex + (localIndex - m_blockData.MultiBlockBottomIndex);
                    if (!XCSingleton<GameManager>.instance.IsValidTileXY(cellIndex))
                        continue;
                    m_cellPreviewIndexList.Add(cellIndex);
                }
            }
        }
    }

    /// <summary>
    /// True only if the block is movable and every covered cell has somewhere to fall; the first
    /// cell with no drop target ends the scan with false.
    /// </summary>
    public bool CheckBlockDroppable(ref CellIndex2 resultIndex)
    {
        if (!m_blockController.IsMovable)
            return false;

        bool isDroppable = true;
        for (int i = 0; i < m_cellIndexList.Count; i++)
        {
            int x = m_cellIndexList[i].x;
            int y = m_cellIndexList[i].y;
            CellInfo cellInfo = XCSingleton<GameManager>.instance.GetStageDataCellInfo(x, y);
            bool hasDropCell = false;
            for (int dir = 0; dir < m_droppableDirection.Length; dir++)
            {
                // The step comes from the cell's own nearCells table, looked up by direction, so
                // "down" follows the stage's cell links rather than a fixed y offset.
                CellIndex2 nextIndex = new CellIndex2(x, y) + cellInfo.nearCells[XCSingleton<GameManager>.instance.GetQuad8DirectionToCellInfoIndex(m_droppableDirection[dir])];
                // resultIndex is overwritten for each direction tried on the anchor cell; because
                // a found drop cell breaks the loop, a true result leaves it at the anchor's
                // chosen target.
                if (i == 0)
                    resultIndex = nextIndex;

                if (!XCSingleton<GameManager>.instance.IsValidTileXY(nextIndex))
                    continue;

                BlockController nextBlock = XCSingleton<GameManager>.instance.GetBlockByXY(nextIndex.x, nextIndex.y, BLOCK_LAYER.MIDDLE);
                if (nextBlock != null)
                    continue;

                // 대각선은 위에서 떨어질 블럭이 없을 때만 가능.
                if (dir != 0)
                {
                    // Walks up from the diagonal target through UP links. Reaching the top edge
                    // without a respawn point, or meeting an immovable block, means nothing will
                    // fall in, so the diagonal slide is allowed. A respawn point or a movable
                    // block above means the cell will be filled from above, so that direction is
                    // skipped.
                    bool isBlockedAbove = false;
                    CellInfo upperCell = XCSingleton<GameManager>.instance.GetStageDataCellInfo(nextIndex.x, nextIndex.y);
                    while (true)
                    {
                        CellIndex2 upperIndex = new CellIndex2(upperCell.X, upperCell.Y) + upperCell.nearCells[XCSingleton<GameManager>.instance.GetQuad8DirectionToCellInfoIndex(QUAD_8DIRECTION.UP)];
                        if (!XCSingleton<GameManager>.instance.IsValidTileXY(upperIndex))
                        {
                            isBlockedAbove = !upperCell.isRespawnPoint;
                            break;
                        }
                        // On the first pass this respawn check applies to the diagonal target cell
                        // itself.
                        if (upperCell.isRespawnPoint)
                        {
                            isBlockedAbove = false;
                            break;
                        }
                        upperCell = XCSingleton<GameManager>.instance.GetStageDataCellInfo(upperIndex.x, upperIndex.y);
                        BlockController upperBlock = XCSingleton<GameManager>.instance.GetBlockByXY(upperIndex.x, upperIndex.y, BLOCK_LAYER.MIDDLE);
                        if (upperBlock != null)
                        {
                            isBlockedAbove = !upperBlock.IsMovable;
                            break;
                        }
                    }
                    if (!isBlockedAbove)
                        continue;
                }

                hasDropCell = true;
                break;
            }

            if (!hasDropCell)
            {
                isDroppable = false;
                break;
            }
        }
        return isDroppable;
    }

    /// <summary>
    /// The cell at bottomIndex on this block's layer can take part in a swap only if it is on the
    /// board and is either empty or holds a movable, non-blank, single-cell block.
    /// </summary>
    public bool CheckBlockSwapable(CellIndex2 bottomIndex)
    {
        bool isSwapable = true;
        for (int i = 0; i < m_cellIndexList.Count; i++)
        {
            if (!XCSingleton<GameManager>.instance.IsValidTileXY(bottomIndex))
            {
                isSwapable = false;
                break;
            }
            BlockController block = XCSingleton<GameManager>.instance.GetBlockByXY(bottomIndex.x, bottomIndex.y, m_blockData.BlockLayer);
            if (block == null)
                continue;
            if (block.GetBlockData().IsMultiBlockOccupy)
            {
                isSwapable = false;
                break;
            }
            if (block.GetBlockData().IsBlank)
            {
                isSwapable = false;
                break;
            }
            if (!block.IsMovable)
            {
                isSwapable = false;
                break;
            }
        }
        return isSwapable;
    }

    /// <summary>
    /// Writes this controller into every covered cell of its layer's array, using each cell's flat
    /// Index; RemoveFromCell is called before the writes, so the new entries are the last ones set.
    /// </summary>
    public void SetBlockIndexArray()
    {
        BlockController[] blocks = XCSingleton<GameManager>.instance.GetBlockControllerArray(m_blockData.BlockLayer);
        XCSingleton<GameManager>.instance.RemoveFromCell(m_blockController);
        for (int i = 0; i < m_cellIndexList.Count; i++)
        {
            blocks[m_cellIndexList[i].Index] = m_blockController;
        }
    }

    /// <summary>
    /// The preview footprint always goes into the middle-layer preview array, whatever the block's
    /// own layer.
    /// </summary>
    public void SetBlockPreviewIndexArray()
    {
        BlockController[] previewBlocks = XCSingleton<GameManager>.instance.BlockMiddlePreview;
        XCSingleton<GameManager>.instance.RemoveFromPreviewCell(m_blockController);
        for (int i = 0; i < m_cellPreviewIndexList.Count; i++)
        {
            previewBlocks[m_cellPreviewIndexList[i].Index] = m_blockController;
        }
    }

    /// <summary>
    /// Pairs with DisableBlockingCell; both walk the current list, so a refresh between the two
    /// calls changes which cells are released.
    /// </summary>
    public void EnableBlockingCell()
    {
        for (int i = 0; i < m_cellIndexList.Count; i++)
        {
            XCSingleton<GameManager>.instance.AddBlockedToMoveCell(m_cellIndexList[i]);
        }
    }

    public void DisableBlockingCell()
    {
        for (int i = 0; i < m_cellIndexList.Count; i++)
        {
            XCSingleton<GameManager>.instance.RemoveBlockedToMoveCell(m_cellIndexList[i]);
        }
    }

    /// <summary>
    /// Returns the offset from the anchor cell to the footprint's center, which is zero for
    /// single-cell blocks; a 2x3 block with bottom index (1,0) and CellMargin (1,1) gives center
    /// (0.5,1.0) minus (1,0), which is (-0.5,1,0).
    /// </summary>
    public Vector3 GetBlockAnimationPosition()
    {
        if (!m_blockData.IsMultiBlockOccupy)
            return Vector3.zero;

        float centerX = XCSingleton<GameManager>.instance.CellMargin.x * (m_blockData.MultiBlockWidth - 1f) / 2f;
        float centerY = XCSingleton<GameManager>.instance.CellMargin.y * (m_blockData.MultiBlockHeight - 1f) / 2f;
        float bottomX = XCSingleton<GameManager>.instance.CellMargin.x * m_blockData.MultiBlockBottomIndex.x;
        float bottomY = XCSingleton<GameManager>.instance.CellMargin.y * m_blockData.MultiBlockBottomIndex.y;
        return new Vector3(centerX - bottomX, centerY - bottomY, 0f);
    }
}
