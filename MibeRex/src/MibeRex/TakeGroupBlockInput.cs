/*
 * Turns mouse and touch input into block moves on a match board. A press picks either one
 * touch-active block or a connected group of same-type blocks. Dragging previews where the group
 * would land, and release commits the move. Both input sources feed UpdateInput with a start,
 * playing or end status, and UpdateInput calls StartDraggingBlock, RefreshDraggingBlocksPosition
 * and FinishDraggingBlock in that order. The preview lists filled by RefreshDraggingBlocksPosition
 * (displaced, stacked and mixed blocks) are read by FinishDraggingBlock, so a refresh must come
 * before each finish; ClearPrevOverlappedBlocks and ClearDraggingBlocks empty them. After every
 * update the animation methods refresh effects and ask the game manager to draw the move or match
 * preview.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MibeRex
{
    public class TakeGroupBlockInput : InputDelegate
    {
        /// <summary>
        /// World-space offset added to the finger position while dragging, so the group is drawn
        /// 0.7 units above the finger instead of under it; the tap-then-tap drop passes
        /// Vector3.zero instead.
        /// </summary>
        public static Vector3 m_inputMargin = new Vector3(0, 0.7f, 0);
        public static Vector3 m_blockMoveMargin = new Vector3(0, 0.2f, 0);
        public static Vector3 m_inputStartMargin = new Vector3(0, 0.7f, 0);

        public static bool IsOnlyOneBlockMove = true;

        /// <summary>
        /// Chooses how ConvertInputPositionToWorldPosition maps screen points: true casts a physics
        /// ray, false (the default) projects through the main camera.
        /// </summary>
        private static bool IsRaycastHitInput = false;
        /// <summary>
        /// When false, dragged blocks follow the finger every refresh and the last accepted input
        /// is cached for the release fallback. When true, blocks are only repositioned here on a
        /// rejected move, and an accepted one sets m_isDraggingBlockMatched so the update methods
        /// show the matched preview.
        /// </summary>
        public static bool OnlyCanMoveMatched = true;
        /// <summary>
        /// Vertical world offset added to the press point before looking up which block was picked.
        /// </summary>
        public static float m_InputWorldPositionY = 0f;
        /// <summary>
        /// Seconds; a press held longer than this counts as a drag, while a shorter one that stays
        /// in the head block's cell switches to tap-then-tap mode.
        /// </summary>
        public static float m_minTouchModeTime = 0.15f;

        /// <summary>
        /// Reset at the start of every RefreshDraggingBlocksPosition call and set only when
        /// OnlyCanMoveMatched is on and the move is accepted; the mouse and touch updates read it
        /// to pick the preview kind.
        /// </summary>
        private bool m_isDraggingBlockMatched = false;
        /// <summary>
        /// Set when a touchable block has been given a one-cell preview move; ClearDraggingBlocks
        /// resets it.
        /// </summary>
        private bool isAlreadyTouchableBlockMoved = false;
        /// <summary>
        /// Blocks of the dragged type lying under the drop; they are previewed off the board and
        /// removed when the drop is committed.
        /// </summary>
        private List<BlockController> m_plusedBlocks = new List<BlockController>();
        /// <summary>
        /// Pairs of a dragged block and the block under it that swap cells and run a mix action on
        /// commit.
        /// </summary>
        private List<MixSpecialBlockInfo> m_mixSpecialBlocks = new List<MixSpecialBlockInfo>();
        /// <summary>
        /// Blocks found under each dragged block in the previous refresh, kept so blocks no longer
        /// covered can be moved back to their own cells.
        /// </summary>
        private List<BlockController> m_overlappedBlocks = new List<BlockController>();
        private Vector2 m_searchingRange = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// Last input position of an accepted drag; Vector3.zero means nothing is cached, which is
        /// what the release code tests for.
        /// </summary>
        private Vector3 m_cachedInputPosition = Vector3.zero;

        /// <summary>
        /// World units the finger must travel from the touchable block's centre before a neighbour
        /// cell is chosen.
        /// </summary>
        private float minTouchableBlockMoveDistance = 0.4f;

        /// <summary>
        /// Touchable block and its mix partner as of the last UpdateTouchBlockAnimation call, so
        /// effects are only restarted when the touchable block changes.
        /// </summary>
        BlockController prevTouchBlock = null;
        BlockController prevMixedBlock = null;
        /// <summary>
        /// Only existing, non-blank, pickable blocks can be landed on or swapped with.
        /// </summary>
        private bool IsAvailableToOverlap(BlockController targetBlock)
        {
            // The null test comes first so GetBlockData is never called on a missing block.
            if (targetBlock == null) {
                return false;
            } else if (targetBlock.GetBlockData().IsBlank) {
                return false;
            } else if (targetBlock.IsPickable == false) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// In raycast mode a miss returns Vector3.zero, not a point on the plane.
        /// </summary>
        public override Vector3 ConvertInputPositionToWorldPosition(Vector3 inputPosition, float customZOrder = 0f)
        {
            // I want to get the collision position to get the input position.
            if (IsRaycastHitInput) {
                RaycastHit hit;
                // The ray starts at the main camera and passes through the screen point; the hit
                // point lies on the first collider it meets.
                var ray = Camera.main.ScreenPointToRay(inputPosition);
                if (Physics.Raycast(ray, out hit)) {
                    Vector3 result = hit.point;
                    // The depth is replaced by customZOrder so callers get points on the layer
                    // they ask for, e.g. GameManager.TakeBlockLayerOrder while dragging.
                    result.z = customZOrder;
                    return result;
                }
            } else {
                // z is overwritten below just as in the raycast branch, so both branches return
                // points on the same layer.
                Vector3 v = Camera.main.ScreenToWorldPoint(inputPosition);
                v.z = customZOrder;
                return v;
            }

            return Vector3.zero;
        }
        /// <summary>
        /// Turns a world point back into screen coordinates for the tap-then-tap retry;
        /// customZOrder is not used.
        /// </summary>
        private Vector3 ConvertWorldPositionToInputPosition(Vector3 worldPosition, float customZOrder = 0f)
        {
            return Camera.main.WorldToScreenPoint(worldPosition);
        }

        /// <summary>
        /// Resets every preview to the block's own cell and drops the pending stack and mix lists,
        /// so this must run before each new preview pass.
        /// </summary>
        private void ClearPrevOverlappedBlocks()
        {
            // The game manager reset runs first, then each dragged block's preview is pointed back
            // at its own cell, so a rejected pass leaves no block previewed elsewhere.
            gameManager.ResetAllBlockPreviewIndex(draggingBlocks);

            for (int i = 0; i < draggingBlocks.Count; i++) {
                if (draggingBlocks[i] == null)
                    continue;
                draggingBlocks[i].SetPreviewBlockIndex(draggingBlocks[i].CellIndex);
            }


            // Displaced blocks from the last pass are restored before the list is cleared;
            // clearing first would leave them previewed at their shifted cells.
            for (int i = 0; i < m_prevOverlappedBlocks.Count; i++) {
                if (m_prevOverlappedBlocks[i] == null)
                    continue;

                m_prevOverlappedBlocks[i].SetPreviewBlockIndex(m_prevOverlappedBlocks[i].CellIndex);
            }


            m_prevOverlappedBlocks.Clear();
            // Stacked and mix lists are dropped as well, so FinishDraggingBlock cannot act on
            // pairs from an older preview.
            m_plusedBlocks.Clear();
            m_mixSpecialBlocks.Clear();
        }
        


        /// <summary>
        /// Moves a single touchable block one cell toward the finger, choosing the axis with the
        /// larger travel; nothing happens until the finger is at least
        /// minTouchableBlockMoveDistance from the block centre.
        /// </summary>
        private bool RefreshTouchableBlockPosition(Vector3 inputPosition)
        {
            if (touchableBlock == null)
                return false;

            // Uses the camera projection directly, so IsRaycastHitInput does not affect touchable
            // blocks.
            Vector3 worldPos = Camera.main.ScreenToWorldPoint(inputPosition);
            Vector3 checkPos = XCSingleton<GameManager>.instance.GetBlockPosition(touchableBlock.XPos, touchableBlock.YPos, BLOCK_LAYER.MIDDLE);

            Vector3 diff = worldPos - checkPos;
            // Depth is zeroed so only the on-screen distance is measured against
            // minTouchableBlockMoveDistance.
            diff.z = 0;

            if (diff.magnitude < minTouchableBlockMoveDistance)
                return false;
            
            bool result = false;

            CellIndex2 nearCellIdx = touchableBlock.CellIndex;

            // The larger axis wins and a tie goes vertical; e.g. diff (0.5, -0.3) gives x > y, so
            // the cell one column right is tried.
            if (Mathf.Abs(diff.x) > Mathf.Abs(diff.y))
            {
                if (diff.x > 0) {
                    nearCellIdx += new CellIndex2(1, 0);
                    result = IsAvailableToBlockMove(nearCellIdx);
                } else {
                    nearCellIdx += new CellIndex2(-1, 0);
                    result = IsAvailableToBlockMove(nearCellIdx);
                }
            } else {
                if (diff.y > 0) {
                    nearCellIdx += new CellIndex2(0, 1);
                    result = IsAvailableToBlockMove(nearCellIdx);
                } else {
                    nearCellIdx += new CellIndex2(0, -1);
                    result = IsAvailableToBlockMove(nearCellIdx);
                }
            }

            if (result) {
                if (touchableBlock != null) {
                    touchableBlock.SetPreviewBlockIndex(nearCellIdx);
                }

                // The block in the target cell is previewed swapping into the touchable block's
                // cell.
                BlockController additionalBlock = XCSingleton<GameManager>.instance.GetBlockByIndex(nearCellIdx.Index);
                if (additionalBlock != null) {
                    additionalBlock.SetPreviewBlockIndex(touchableBlock.CellIndex);
                    m_prevOverlappedBlocks.Add(additionalBlock);
                }

                // Only an allowed move updates the flag, so a later refused frame does not clear
                // it.
                isAlreadyTouchableBlockMoved = result;
            }


            return result;
        }

        private bool IsAvailableToBlockMove(CellIndex2 cellIdx)
        {
            // Cells off the board are refused before any block lookup, so GetBlockByIndex is only
            // asked for valid tiles.
            if (XCSingleton<GameManager>.instance.IsValidTileXY(cellIdx) == false)
                return false;

            BlockController nearBlock = XCSingleton<GameManager>.instance.GetBlockByIndex(cellIdx.Index);
            return IsAvailableToOverlap(nearBlock);
        }

        /// <summary>
        /// Places the dragged group for a finger at inputPosition, clamps it to the board, and
        /// finds the block under each dragged block. It then builds preview cells plus the
        /// displaced, stacked and mix lists, and returns whether the drop is allowed.
        /// moveImmediately skips the easing and the lowest-block shift so the group lands right
        /// under the tap.
        /// </summary>
        private bool RefreshDraggingBlocksPosition(Vector3 inputPosition, Vector3 inputMargin, bool canCheckAgain = true, bool moveImmediately = false)
        {
            // Cleared before any early return so a stale matched flag from an earlier frame never
            // survives a failed refresh.
            m_isDraggingBlockMatched = false;

            // An empty group returns here without clearing the previews.
            if (draggingBlocks.Count == 0)
                return false;

            bool result = true;

            // The previous pass's previews and lists must be dropped before this pass rebuilds
            // them.
            ClearPrevOverlappedBlocks();

            Vector3 currentPos = ConvertInputPositionToWorldPosition(inputPosition, GameManager.TakeBlockLayerOrder);
            Vector3 currentNewPos = currentPos + inputMargin;
            // The first block is the reference point; every block keeps its grid offset from it,
            // so the group's shape is preserved wherever the finger goes.
            Vector3 currentHeadPos = gameManager.GetBlockPosition(draggingBlocks[0].XPos, draggingBlocks[0].YPos, BLOCK_LAYER.MIDDLE);

            CellIndex2 displacement = new CellIndex2(0, 0);
            Dictionary<int, Vector3> newPosDicForNotMatched = new Dictionary<int, Vector3>();
            List<BlockController> matchedBlocks = new List<BlockController>();
            List<BlockController> overlappedBlocks = new List<BlockController>();


            bool hasLowestNewPos = false;
            Vector3 lowestNewPos = Vector3.zero;
            Vector3 headNewPos = Vector3.zero;
            // First pass only finds the first block's target and the lowest target in the group,
            // which the second pass uses for its vertical shift.
            for (int i = 0; i < draggingBlocks.Count; i++)
            {
                if (draggingBlocks[i] == null)
                    continue;

                Vector3 prevPos = gameManager.GetBlockPosition(draggingBlocks[i].XPos, draggingBlocks[i].YPos, BLOCK_LAYER.MIDDLE) - currentHeadPos;
                Vector3 newPos = currentNewPos + prevPos;
                newPos.z = GameManager.TakeBlockLayerOrder; 

                if (i == 0)
                    headNewPos = newPos;

                // The flag handles the first non-null block, since the list may start with null
                // entries.
                if (hasLowestNewPos == false) {
                    hasLowestNewPos = true;
                    lowestNewPos = newPos;
                } else {
                    if (newPos.y < lowestNewPos.y) {
                        lowestNewPos = newPos;
                    }
                }

            }

            // These record the furthest point past each board edge; they stay zero while every
            // block is inside.
            float addMaxY = 0;
            float addMinY = 0;
            float addMaxX = 0;
            float addMinX = 0;
            
            // Board rectangle anchored at the centre of cell (0, 0).
            Vector3 startPos = XCSingleton<GameManager>.instance.GetBlockPosition(0, 0, BLOCK_LAYER.MIDDLE);
            // The board rectangle spans centre to centre of the corner cells, hence MaxWidth - 1
            // and MaxHeight - 1 cell margins rather than the full width.
            Rect rect = new Rect(new Vector2(startPos.x, startPos.y),
                                 new Vector2(XCSingleton<GameManager>.instance.CellMargin.x * (GameManager.MaxWidth - 1), XCSingleton<GameManager>.instance.CellMargin.y * (GameManager.MaxHeight - 1)));

            // Second pass computes each block's final target and records any overshoot of the
            // board rectangle.
            for (int i = 0; i < draggingBlocks.Count; i++)
            {
                if (draggingBlocks[i] == null)
                    continue;

                Vector3 prevPos = gameManager.GetBlockPosition(draggingBlocks[i].XPos, draggingBlocks[i].YPos, BLOCK_LAYER.MIDDLE) - currentHeadPos;
                Vector3 newPos = currentNewPos + prevPos;

                if (moveImmediately == false) {
                    // Shifts the whole group by the gap between the first block's target and the
                    // lowest block's target, so a group whose first block is not its bottom block
                    // is not pulled below the finger.
                    newPos.y += (headNewPos.y - lowestNewPos.y);
                    // Eases the block a third of the way toward its target each call instead of
                    // snapping, so repeated drag frames glide the group; e.g. a block at y=0
                    // aiming at y=1.5 moves to y=1.0.
                    newPos = draggingBlocks[i].SelfTransform.position + (newPos - draggingBlocks[i].SelfTransform.position) / 1.5f;
                }

                // Depth is set after easing because easing from the transform position would
                // otherwise carry over the transform's own z.
                newPos.z = GameManager.TakeBlockLayerOrder; 

                // Keeps the furthest overshoot per side; e.g. with xMax 6 and blocks at 6.2 and
                // 6.5, addMaxX ends at 6.5.
                if (newPos.y > rect.yMax) {
                    if (newPos.y > addMaxY)
                        addMaxY = newPos.y;
                }

                if (newPos.y < rect.yMin) {
                    if (newPos.y < addMinY)
                        addMinY = newPos.y;
                }

                if (newPos.x > rect.xMax) {
                    if (newPos.x > addMaxX)
                        addMaxX = newPos.x;
                }

                if (newPos.x < rect.xMin) {
                    if (newPos.x < addMinX)
                        addMinX = newPos.x;
                }

                // Keyed by the block's list index; null entries are skipped, so their keys are
                // absent and later lookups by index must skip them too.
                newPosDicForNotMatched.Add(i, newPos);
                // Without OnlyCanMoveMatched the transform follows the finger at once, before any
                // clamping to the board.
                if(OnlyCanMoveMatched == false)
                    draggingBlocks[i].SelfTransform.position = newPos;
            }

            // The add values start at zero and only record overshoots, so a board edge lying
            // exactly at zero world units would hide an overshoot on that side.
            if (addMaxY != 0 || addMinY != 0 || addMaxX != 0 || addMinX != 0) {

                if (newPosDicForNotMatched.Count > 0) {

                    // The keys are copied first because writing through the indexer while
                    // enumerating the dictionary's own key collection would throw.
                    List<int> keys = new List<int>(newPosDicForNotMatched.Keys);
                    for (int i = 0; i < keys.Count; i++) {
                        Vector3 newPos = newPosDicForNotMatched[keys[i]];
                        
                        if (addMaxY != 0) {
                            // Pushes every block back by how far the furthest block overshot the
                            // board edge, so the group keeps its shape while staying inside the
                            // board rectangle; e.g. yMax 7, top block at 7.4 moves all blocks down
                            // by 0.4.
                            newPos.y -= addMaxY - rect.yMax;
                        }
                        if (addMinY != 0) {
                            // E.g. yMin -3 with the lowest block at -3.5 moves every block up by
                            // 0.5.
                            newPos.y -= addMinY - rect.yMin;
                        }
                        if (addMaxX != 0) {
                            newPos.x -= addMaxX - rect.xMax;
                        }
                        if (addMinX != 0) {
                            newPos.x -= addMinX - rect.xMin;
                        }

                        newPosDicForNotMatched[keys[i]] = newPos;
                    }
                }
            }

            for (int i = 0; i < draggingBlocks.Count; i++)
            {
                if (draggingBlocks[i] == null)
                    continue;
                    
                // Indexes by loop position, so this relies on every non-null dragging block having
                // been added to the dictionary above.
                Vector3 newPos = newPosDicForNotMatched[i];

                // The clamped target position decides which block lies under each dragged block.
                BlockController overlappedBlock = gameManager.GetBlockWithWorldPosition(newPos);
                // Null and unavailable results are recorded too, so this list lines up with the
                // non-null dragged blocks for the change check below.
                overlappedBlocks.Add(overlappedBlock);
                

                // One blocked overlap rejects the whole move, but the loop continues so the
                // remaining overlaps are still recorded.
                if (IsAvailableToOverlap(overlappedBlock) == false) {
                    result = false;
                    continue;
                }
                
                // A block still over its own cell needs no new preview and does not set the
                // displacement.
                if (overlappedBlock == draggingBlocks[i])
                    continue;

                // Dropping a normal block onto another block of its colour is allowed only when
                // that block is part of the dragged group; a special block may land on a same-type
                // block.
                if (overlappedBlock.BlockType == draggingBlocks[i].BlockType && draggingBlocks[i].IsSpecial == false) {

                    bool isContainedDraggingBlocks = false;
                    for (int j = 0; j < draggingBlocks.Count; j++) {
                        if (overlappedBlock == draggingBlocks[j]) {
                            isContainedDraggingBlocks = true;
                        }
                    }

                    if (isContainedDraggingBlocks == false) {
                        result = false;
                        continue;
                    }
                }

                // Offset from the target cell back to the block's own cell; the last value found
                // is reused below as the push direction for displaced blocks.
                displacement = draggingBlocks[i].CellIndex - overlappedBlock.CellIndex;

                // A zero offset means a block would land on its own cell without being the
                // overlapped block itself, so the whole move is refused.
                if (displacement.x == 0 && displacement.y == 0) {
                    result = false;
                    break;
                }

                // Each accepted dragged block is previewed in the cell under it.
                draggingBlocks[i].SetPreviewBlockIndex(overlappedBlock.CellIndex);

                bool isOverlappedBlockDragged = false;
                for (int j = 0; j < draggingBlocks.Count; j++) {
                    if (overlappedBlock == draggingBlocks[j]) {
                        isOverlappedBlockDragged = true;
                    }
                }

                // An overlap with another dragged block counts as matched; that block moves with
                // the group, so it is not displaced.
                if (isOverlappedBlockDragged == true) {
                    matchedBlocks.Add(overlappedBlock);
                    continue;
                }

                // Same-type blocks under the drop are previewed off the board (-1, -1) because
                // they are stacked and removed when the drop finishes.
                if (draggingBlocks[i].BlockType == overlappedBlock.BlockType && GameManager.IsStackable == true) {
                    m_plusedBlocks.Add(overlappedBlock);
                    overlappedBlock.SetPreviewBlockIndex(-1, -1);
                } else if (draggingBlocks[i].IsSpecial == true && overlappedBlock.IsSpecial == true) {
                    m_mixSpecialBlocks.Add(new MixSpecialBlockInfo(draggingBlocks[i], overlappedBlock));
                    overlappedBlock.SetPreviewBlockIndex(-1, -1);
                } else if (draggingBlocks[i].IsSpecial == true && draggingBlocks[i].SpecialBlockType == SPECIAL_BLOCK_TYPE.COIN) {
                    m_mixSpecialBlocks.Add(new MixSpecialBlockInfo(draggingBlocks[i], overlappedBlock));
                    overlappedBlock.SetPreviewBlockIndex(-1, -1);
                } else
                    m_prevOverlappedBlocks.Add(overlappedBlock);
                
            }

            bool isBlockChanged = false;

            // Compared by position in the list, so the same set of blocks in another order still
            // counts as a change and resets their positions.
            if (m_overlappedBlocks.Count != overlappedBlocks.Count) {
                isBlockChanged = true;
            } else {
                for (int i = 0; i < m_overlappedBlocks.Count; i++) {
                    if (m_overlappedBlocks[i] != overlappedBlocks[i]) {
                        isBlockChanged = true;
                        break;
                    }
                }
            }

            // On a change, blocks that were under the group last pass and are neither matched nor
            // dragged are returned to their own cell positions.
            if (isBlockChanged) {
                for (int i = 0; i < m_overlappedBlocks.Count; i++) {
                    if (m_overlappedBlocks[i] == null)
                        continue;

                    // List.Find returns the element or null, and the Unity object converts to
                    // bool, so a found block skips the reset.
                    if (matchedBlocks.Find(x => x == m_overlappedBlocks[i]) )
                        continue;
                    
                    if (draggingBlocks.Find(x => x == m_overlappedBlocks[i]))
                        continue;
                        
                    // The block's own layer is used here, not the middle layer, so it returns to
                    // its normal depth.
                    m_overlappedBlocks[i].SelfTransform.position = XCSingleton<GameManager>.instance.GetBlockPosition(m_overlappedBlocks[i].XPos, m_overlappedBlocks[i].YPos, m_overlappedBlocks[i].GetBlockData().BlockLayer);
                    m_overlappedBlocks[i].DeactiveLineRenderer();
                }
            }

            // Snapshot kept for the next call's change check.
            m_overlappedBlocks.Clear();
            for (int i = 0; i < overlappedBlocks.Count; i++) {
                m_overlappedBlocks.Add(overlappedBlocks[i]);
            }

            if (OnlyCanMoveMatched) {
                // With OnlyCanMoveMatched, a drop that makes no match is still accepted if it
                // mixes special blocks, but any blocked overlap rejects it; either way the blocks
                // are placed at their computed positions when rejected.
                if (XCSingleton<GameManager>.instance.IsCurrentDraggingMatched(draggingBlocks) == false || result == false) {
                    if (result == false || m_mixSpecialBlocks.Count <= 0) {
                        result = false;
                        for (int i = 0; i < draggingBlocks.Count; i++)
                        {
                            if (draggingBlocks[i] == null)
                                continue;

                            Vector3 newPos = new Vector3();
                            // TryGetValue is used because null dragged entries have no key.
                            if (newPosDicForNotMatched.TryGetValue(i, out newPos)) {
                                draggingBlocks[i].SelfTransform.position = newPos;
                            }
                        }
                    }
                } 
                
                if(result == true) {
                    // This is the only place the matched flag is set.
                    m_isDraggingBlockMatched = true;
                }
            }



            // Direction of travel reduced to one cell per axis, e.g. an offset of (3, 0) becomes
            // (1, 0).
            CellIndex2 stepDirection = new CellIndex2(Mathf.Clamp(displacement.x, -1, 1), Mathf.Clamp(displacement.y, -1, 1));
            if (result == true) {

                // E.g. blocks at (1,3) and (2,3) dragged one cell right: the head overlaps the
                // dragged (2,3) (matched), and the second overlaps X at (3,3), so displacement is
                // (-1,0). From X, (2,3) is dragged and matched, giving 1; (1,3) is dragged but not
                // matched; (0,3) stops the walk. X is then previewed at (3,3) + (-1,0) + (-1,0) =
                // (1,3), the vacated cell.
                for (int i = 0; i < m_prevOverlappedBlocks.Count; i++) {
                    if (m_prevOverlappedBlocks[i] == null)
                        continue;

                    int numMatched = 0;
                    // Walks from each displaced block along the travel direction across dragged or
                    // displaced cells, counting matched ones, so the displaced block is previewed
                    // past the matched run plus the drag offset.
                    for (int j = 1; j < System.Math.Max(GameManager.MaxWidth, GameManager.MaxHeight); j++) {
                        CellIndex2 addIndex = j * stepDirection;
                        CellIndex2 targetCell = m_prevOverlappedBlocks[i].CellIndex + addIndex;

                        if (gameManager.IsValidTileXY(targetCell) == false)
                            break;

                        if (draggingBlocks.Exists(x => x.CellIndex == targetCell) == false
                            && m_prevOverlappedBlocks.Exists(x => x.CellIndex == targetCell) == false)
                            break;

                        if (matchedBlocks.Exists(x => x.CellIndex == targetCell))
                            numMatched++;
                    }

                    CellIndex2 resultIndex = m_prevOverlappedBlocks[i].CellIndex + (numMatched * stepDirection) + displacement;
                    m_prevOverlappedBlocks[i].SetPreviewBlockIndex(resultIndex);
                }
                
            } else {
                // A rejected pass may already have set previews in the loop above, so they are
                // cleared again.
                ClearPrevOverlappedBlocks();
            }

            // Remembers the last accepted input so a release just beside it can retry with this
            // position.
            if (OnlyCanMoveMatched == false && result == true) {
                m_cachedInputPosition = inputPosition;

                // Dragged previews are redrawn only when the current layout matches.
                if (XCSingleton<GameManager>.instance.IsCurrentDraggingMatched(draggingBlocks) == true) {
                    for (int i = 0; i < draggingBlocks.Count; i++)
                    {
                        if (draggingBlocks[i] == null)
                            continue;

                        draggingBlocks[i].RefreshPreviewBlockPosition();
                    }
                } 
            }

            return result;
        }


        /// <summary>
        /// Commits the previewed drop: a touchable block breaks (with its near mixed block if any);
        /// otherwise a drop needs a preview match or a special mix and a movable layout.
        /// </summary>
        private bool FinishDraggingBlock()
        {
            // Nothing to commit without a group or a touchable block.
            if (draggingBlocks.Count == 0 && touchableBlock == null)
                return false;

            bool isMixSpecialBlockExist = false;

            // A touchable block commits at once: it and any neighbour it mixes with are queued to
            // break, and no match or movability check runs.
            if (touchableBlock != null) {

                BlockController mixedBlock = XCSingleton<GameManager>.instance.GetNearMixedBlock(touchableBlock); 
                if (mixedBlock == null) {
                    XCSingleton<GameManager>.instance.AddForcedToBreakBlock(touchableBlock);
                }
                else {

                    // The mix action runs before both blocks are queued for breaking.
                    touchableBlock.DoMixSpecialBlocksAction(touchableBlock, mixedBlock);
                    XCSingleton<GameManager>.instance.AddForcedToBreakBlock(touchableBlock);
                    XCSingleton<GameManager>.instance.AddForcedToBreakBlock(mixedBlock);
                }

                return true;
            }
            else {
                if (m_mixSpecialBlocks.Count > 0)
                    isMixSpecialBlockExist = true;
            }

            // The match test reads the previews set by the last RefreshDraggingBlocksPosition, so
            // that refresh must come before this call for the same input.
            if (gameManager.IsExistMatchedInPreviewCell() == false && isMixSpecialBlockExist == false) {
                ClearPrevOverlappedBlocks();
                return false;
            }
                
            // A layout that fails CheckMovableBlock is abandoned with all previews cleared, and no
            // block changes cell.
            if (CheckMovableBlock() == false) {
                ClearPrevOverlappedBlocks();
                return false;
            }

            // Commits each dragged block to its preview cell.
            for (int i = 0; i < draggingBlocks.Count; i++) {
                if (draggingBlocks[i] == null)
                    continue;

                bool isContains = false;
                for (int j = 0; j < m_mixSpecialBlocks.Count; j++) {
                    if (m_mixSpecialBlocks[j].BlockA == draggingBlocks[i] || m_mixSpecialBlocks[j].BlockB == draggingBlocks[i]) {
                        isContains = true;
                        break;
                    }
                }

                // Blocks in a mix pair keep their cell here because the mix loop below swaps them
                // itself.
                if (isContains == false) {
                    draggingBlocks[i].SetBlockIndex(draggingBlocks[i].PreviewCellIndex.x, draggingBlocks[i].PreviewCellIndex.y);
                }

                // The forming check uses the newly committed cell, so it must follow
                // SetBlockIndex.
                if (XCSingleton<GameManager>.instance.IsFormingCell(draggingBlocks[i].CellIndex.Index)) {
                    draggingBlocks[i].MakeBlockForming();
                }
            }

            // Displaced blocks commit to their shifted preview cells in the same way.
            for (int i = 0; i < m_prevOverlappedBlocks.Count; i++) {
                if (m_prevOverlappedBlocks[i] == null)
                    continue;

                bool isContains = false;
                for (int j = 0; j < m_mixSpecialBlocks.Count; j++) {
                    if (m_mixSpecialBlocks[j].BlockA == m_prevOverlappedBlocks[i] || m_mixSpecialBlocks[j].BlockB == m_prevOverlappedBlocks[i]) {
                        isContains = true;
                        break;
                    }
                }

                if (isContains == false) {
                    m_prevOverlappedBlocks[i].SetBlockIndex(m_prevOverlappedBlocks[i].PreviewCellIndex.x, m_prevOverlappedBlocks[i].PreviewCellIndex.y);
                }

                if (XCSingleton<GameManager>.instance.IsFormingCell(m_prevOverlappedBlocks[i].CellIndex.Index)) {
                    m_prevOverlappedBlocks[i].MakeBlockForming();
                }
            }



            for (int i = 0; i < m_plusedBlocks.Count; i++)
            {
                if (m_plusedBlocks[i] == null)
                    continue;

                // Stacked blocks are removed only after the moved blocks have taken their new
                // cells.
                m_plusedBlocks[i].RemoveBlock(false);
            }

            // Cleared after removal so the next drag starts with no pending stacks.
            m_plusedBlocks.Clear();

            // BlockA is the dragged block and BlockB the block under it, as the pairs were built
            // during the refresh.
            for(int i=0; i< m_mixSpecialBlocks.Count; i++) {
                CellIndex2 currentIndex = m_mixSpecialBlocks[i].BlockA.CellIndex;
                CellIndex2 newIndex = m_mixSpecialBlocks[i].BlockB.CellIndex;

                // Swaps the two mixed blocks' cells before running the mix action.
                m_mixSpecialBlocks[i].BlockA.SetBlockIndex(newIndex.x, newIndex.y);
                m_mixSpecialBlocks[i].BlockB.SetBlockIndex(currentIndex.x, currentIndex.y);

                m_mixSpecialBlocks[i].BlockA.DoMixSpecialBlocksAction(m_mixSpecialBlocks[i].BlockA, m_mixSpecialBlocks[i].BlockB);
            }
            m_mixSpecialBlocks.Clear();

            // The fever gauge grows by the count of blocks matched in the committed preview.
            gameManager.AddFeverGauge(ADD_FEVER_GAUGE_TYPE.MATCH_BLOCK, gameManager.currentMatchedBlockInPreview);
            XCSingleton<SoundManager>.instance.PlaySoundClip("match_drop_block");
            return true;
        }

        /// <summary>
        /// Resets the selection only; the displaced, stacked and mix lists stay, which is why the
        /// input-end paths also call ClearPrevOverlappedBlocks.
        /// </summary>
        public void ClearDraggingBlocks()
        {
            isAlreadyTouchableBlockMoved = false;
            touchableBlock = null;
            draggingBlocks.Clear();
            XCSingleton<GameManager>.instance.RefreshAllBlockMiddlePreview(false);
            m_cachedInputPosition = Vector3.zero;
        }

        /// <summary>
        /// Forces UpdateBlockAnimation to rebuild effects on the next frame even if no block moved.
        /// </summary>
        public override void StartInputPhase()
        {
            m_justStartTurn = true;
        }

        /// <summary>
        /// Restarts the touchable-block effects only when the touchable block changed since the
        /// last call.
        /// </summary>
        void UpdateTouchBlockAnimation()
        {
            if (prevTouchBlock == touchableBlock) {
                return;
            }

            // The mix bubble is hidden first, so it reappears only if the new touchable block has
            // a mix partner.
            XCSingleton<GameManager>.instance.CurGUISpecialBlockGuidePlus.DeactiveGuideBubble();

            if (prevTouchBlock != null) {
                prevTouchBlock.StopDraggingBlockEffect();

                // Clears explosion marks on every cell, since the previous touch block's marks can
                // cover more than its own cell.
                for (int i = 0; i < GameManager.MaxBlockNumber; i++)
                {
                    XCSingleton<GameManager>.instance.OffExplosionMark(i);
                }
            }

            if (prevMixedBlock != null) {
                prevMixedBlock.StopDraggingBlockEffect();
                // prevMixedBlock is set again below only when a touchable block exists.
                prevMixedBlock = null;
            }

            if (touchableBlock != null) {

                BlockController mixedBlock = XCSingleton<GameManager>.instance.GetNearMixedBlock(touchableBlock);

                touchableBlock.PlayDraggingBlockEffectSingle();
                if (mixedBlock == null) {
                    touchableBlock.PlayGridEffect(false, QUAD_8DIRECTION.CENTER);
                } else {
                    mixedBlock.PlayDraggingBlockEffectSingle();

                    touchableBlock.MixPlayGridEffect(touchableBlock, mixedBlock);
                    // The bubble sits half a cell right and one cell up from the block, with z -10
                    // to draw in front of it.
                    XCSingleton<GameManager>.instance.CurGUISpecialBlockGuidePlus.ActiveGuideBubble(touchableBlock, mixedBlock, XCSingleton<GameManager>.instance.GetBlockPosition(touchableBlock.XPreview, touchableBlock.YPreview, BLOCK_LAYER.MIDDLE) + new Vector3(0.5f, 1.0f, -10.0f));
                }

                prevMixedBlock = mixedBlock;
            }

            prevTouchBlock = touchableBlock;
        }

        /// <summary>
        /// Preview cells of the dragged blocks as of the last refresh, stored up to the first null
        /// entry.
        /// </summary>
        List<CellIndex2> prevDraggingBlocks = new List<CellIndex2>();
        /// <summary>
        /// Starts true so the first frame always builds effects.
        /// </summary>
        bool m_justStartTurn = true;
        /// <summary>
        /// Rebuilds explosion marks, block faces, grid effects and guide bubbles, but only when the
        /// dragged preview cells changed or a turn just started.
        /// </summary>
        void UpdateBlockAnimation()
        {
            // Evaluated before the early return so the match state reflects this frame's previews.
            bool matchedBlock = XCSingleton<GameManager>.instance.IsCurrentDraggingMatched(draggingBlocks);

            bool isMovedBlock = false;

            // Skips the per-cell refresh unless some dragged block's preview cell changed since
            // last frame or a turn just began.
            if (draggingBlocks.Count == prevDraggingBlocks.Count) {
                for (int i = 0; i < draggingBlocks.Count; i++) {
                    // A null entry ends the comparison, matching how prevDraggingBlocks is filled
                    // below.
                    if (draggingBlocks[i] == null)
                        break;

                    if (draggingBlocks[i].PreviewCellIndex != prevDraggingBlocks[i])
                        isMovedBlock = true;
                }
            } else {
                isMovedBlock = true;
            }

            bool justStartTurn = m_justStartTurn;

            if (m_justStartTurn) {
                m_justStartTurn = false;
                isMovedBlock = true;
            }

            if (isMovedBlock == false) {
                return;
            }

            prevDraggingBlocks.Clear();
            for (int i = 0; i < draggingBlocks.Count; i++) {
                if (draggingBlocks[i] == null)
                    break;

                prevDraggingBlocks.Add(draggingBlocks[i].PreviewCellIndex);
            }


            // Every mark and dragging effect on the board is turned off before this frame's
            // effects are replayed.
            for (int i = 0; i < GameManager.MaxBlockNumber; i++) {
                XCSingleton<GameManager>.instance.OffExplosionMark(i);

                BlockController block = XCSingleton<GameManager>.instance.GetBlockByIndex(i);
                if (block == null)
                    continue;

                if (block.GetBlockData().IsBlank)
                    continue;

                block.StopDraggingBlockEffect();
            }


            if (draggingBlocks.Count > 0 && matchedBlock)
            {
                // The sound name carries the block type number, so each colour needs its own clip.
                XCSingleton<SoundManager>.instance.PlaySoundClip("match_block_" + ((int)draggingBlocks[0].BlockType).ToString());
                // The dragging effect plays only on the first block of a matching group.
                draggingBlocks[0].PlayDraggingBlockEffect();
            }

            NewSpecialBlockInfo newSpecialBlockInfo = NewSpecialBlockInfo.Null;

            // The flat index is converted to x and y, and each cell is checked in the preview
            // layout rather than the committed one.
            for (int i = 0; i < GameManager.MaxBlockNumber; i++) {
                CellIndex2 cellIndex = new CellIndex2(i, GameManager.MaxWidth, GameManager.MaxHeight);
                BlockController block = XCSingleton<GameManager>.instance.GetBlockInPreviewByXY(cellIndex.x, cellIndex.y);
                if (block == null)
                    continue;

                List<BlockController> matchedBlocks = new List<BlockController>();
                // numMatched counts the connected same-type blocks around this cell in the
                // preview; matchedBlocks receives them.
                int numMatched = XCSingleton<GameManager>.instance.GetMatchedBlockInPreview(block.XPreview, block.YPreview, block.BlockType, matchedBlocks);
                
                bool isContainDraggingBlocks = false;
                if (draggingBlocks.Exists(x => x == block)) {
                    isContainDraggingBlocks = true;
                }

                List<CellIndex2> matchedBlockIndexes = new List<CellIndex2>();
                for (int j = 0; j < matchedBlocks.Count; j++) {
                    if (matchedBlocks[j] == null)
                        continue;

                    matchedBlockIndexes.Add(matchedBlocks[j].CellIndex);
                }

                // Blocks in groups too small to pick up show their face-off look.
                if (numMatched < GameManager.MinBlockPickUp) {
                    block.BlockAnimation.IsFaceSideOff();
                }
                else {
                    block.BlockAnimation.IsFaceSideOn();

                }

                // A special-block reward is only computed for groups containing a dragged block;
                // if several qualify, the last one found is shown.
                if (draggingBlocks.Count > 0 && isContainDraggingBlocks == true) {
                    NewSpecialBlockInfo specialBlockInfo = XCSingleton<GameManager>.instance.CreateSpecialBlock(numMatched, draggingBlocks[0], matchedBlockIndexes);
                    if (specialBlockInfo != NewSpecialBlockInfo.Null) {
                        newSpecialBlockInfo = specialBlockInfo;
                    }
                }

                // Grid effects play when the cell's group is big enough to match, or whenever a
                // mix is pending.
                if (numMatched >= GameManager.MatchBlockNumber || m_mixSpecialBlocks.Count > 0) {


                    if (m_mixSpecialBlocks.Count > 0) {


                        // Only the first mix pair is shown, and only on its first block.
                        if (block == m_mixSpecialBlocks[0].BlockA) {
                            block.MixPlayGridEffect(m_mixSpecialBlocks[0].BlockA, m_mixSpecialBlocks[0].BlockB);
                        }
                    } else if (block.IsSpecial) {
                        
                        block.PlayGridEffect(false, QUAD_8DIRECTION.CENTER);
                    }
                }

            }

            // Get New SpecialBlock
            if (newSpecialBlockInfo != NewSpecialBlockInfo.Null) {
                // The reward bubble is placed beside the first dragged block's preview cell.
                XCSingleton<GameManager>.instance.CurGUISpecialBlockGuide.ActiveGuideBubble(newSpecialBlockInfo, XCSingleton<GameManager>.instance.GetBlockPosition(draggingBlocks[0].PreviewCellIndex.x, draggingBlocks[0].PreviewCellIndex.y, BLOCK_LAYER.MIDDLE) + new Vector3(0.5f, 1.0f, -10.0f));

                XCSingleton<SoundManager>.instance.PlaySoundClip("match_item_block");
            } else {
                XCSingleton<GameManager>.instance.CurGUISpecialBlockGuide.DeactiveGuideBubble();
            }

            // Mix SpecialBlock
            if (m_mixSpecialBlocks.Count > 0) {
                XCSingleton<GameManager>.instance.CurGUISpecialBlockGuidePlus.ActiveGuideBubble(m_mixSpecialBlocks[0].BlockA, m_mixSpecialBlocks[0].BlockB, XCSingleton<GameManager>.instance.GetBlockPosition(m_mixSpecialBlocks[0].BlockA.XPreview, m_mixSpecialBlocks[0].BlockA.YPreview, BLOCK_LAYER.MIDDLE) + new Vector3(0.5f, 1.0f, -10.0f));
                XCSingleton<SoundManager>.instance.PlaySoundClip("match_item");
            } else {
                XCSingleton<GameManager>.instance.CurGUISpecialBlockGuidePlus.DeactiveGuideBubble();
            }
            
        }

        /// <summary>
        /// Applies the same face rule as UpdateBlockFace's counterpart in UpdateBlockAnimation,
        /// without touching effects or bubbles.
        /// </summary>
        public override void UpdateBlockFace()
        {
            for (int i = 0; i < GameManager.MaxBlockNumber; i++) {
                CellIndex2 cellIndex = new CellIndex2(i, GameManager.MaxWidth, GameManager.MaxHeight);
                BlockController block = XCSingleton<GameManager>.instance.GetBlockInPreviewByXY(cellIndex.x, cellIndex.y);
                if (block == null)
                    continue;

                List<BlockController> matchedBlocks = new List<BlockController>();
                int numMatched = XCSingleton<GameManager>.instance.GetMatchedBlockInPreview(block.XPreview, block.YPreview, block.BlockType, matchedBlocks);

                if (numMatched < GameManager.MinBlockPickUp) {
                    block.BlockAnimation.IsFaceSideOff();
                }
                else {
                    block.BlockAnimation.IsFaceSideOn();

                }
            }
        }

        /// <summary>
        /// Shakes each block by up to 0.1 units on x and y for half a second; every entry must be
        /// non-null because it is indexed directly.
        /// </summary>
        public void PlayUndraggableEffect(List<BlockController> blocks)
        {
            for (int i = 0; i < blocks.Count; i++)
            {
                iTween.ShakePosition(blocks[i].gameObject, iTween.Hash("amount", new Vector3(0.1f, 0.1f, 0.0f), "time", 0.5f));
            }
        }
        
        /// <summary>
        /// A touch-active pickable block becomes the single touchable block; otherwise the matched
        /// group around the picked block is gathered, and a coin is always dragged alone.
        /// </summary>
        public bool StartDraggingBlock(Vector3 inputPosition, bool checkAgain = true)
        {
            // The tutorial is notified before any pick is attempted, even if the press picks
            // nothing.
            XCSingleton<GameTutorial.TutorialManager>.instance.InputStartDrag();

            // Any earlier selection is dropped first, so a failed pick leaves nothing selected.
            ClearDraggingBlocks();

            List<BlockController> affectedBlocks = new List<BlockController>();

            Vector3 inputWorldPosition = ConvertInputPositionToWorldPosition(inputPosition);
            inputWorldPosition.y += m_InputWorldPositionY;
            BlockController pickedBlock = gameManager.GetBlockWithWorldPosition(inputWorldPosition);

            if (pickedBlock != null) {
                // A touch-active block is never grouped; it becomes the touchable block only if it
                // is pickable and CheckDraggableBlock accepts it.
                if (pickedBlock.IsTouchActive) {

                    if (pickedBlock.IsPickable) {
                        touchableBlock = pickedBlock;
                        if (CheckDraggableBlock() == false)
                            touchableBlock = null;
                    }

                }  else {
                    int numMatched = gameManager.GetMatchedBlock(pickedBlock, draggingBlocks, true);
                    // A copy is kept because draggingBlocks may be cleared below, and the shake
                    // effect still needs those blocks.
                    affectedBlocks.AddRange(draggingBlocks);


                    if (pickedBlock.SpecialBlockType == SPECIAL_BLOCK_TYPE.COIN) {
                        // A coin replaces the gathered group with just itself.
                        draggingBlocks.Clear();
                        draggingBlocks.Add(pickedBlock);
                    }

                    // Too small a group is rejected, but a coin passes even alone.
                    if ((numMatched < GameManager.MinBlockPickUp) && pickedBlock.SpecialBlockType != SPECIAL_BLOCK_TYPE.COIN)
                    {
                        // checkAgain only suppresses the shake for an undersized group; the other
                        // rejections always shake.
                        if (checkAgain == true) {
                            PlayUndraggableEffect(affectedBlocks);
                        }
                        ClearDraggingBlocks();
                    }

                    bool isAllUnpickable = true;
                    for (int i = 0; i < draggingBlocks.Count; i++)
                    {
                        if (draggingBlocks[i] == null)
                            continue;

                        // A single unpickable block rejects the whole group.
                        if (draggingBlocks[i].IsPickable == false)
                        {
                            PlayUndraggableEffect(affectedBlocks);
                            ClearDraggingBlocks();
                            isAllUnpickable = false;
                            break;
                        }

                        // isAllUnpickable stays true only if every block is flagged unpickable
                        // with same blocks, in which case the group is refused.
                        if (draggingBlocks[i].GetBlockData().IsUnpickableWithSameBlock == false)
                            isAllUnpickable = false;
                    }

                    if (isAllUnpickable) {
                        PlayUndraggableEffect(affectedBlocks);
                        ClearDraggingBlocks();
                    }

                    // The final check runs on whatever group survived the earlier steps.
                    if (CheckDraggableBlock() == false) {
                        PlayUndraggableEffect(affectedBlocks);
                        ClearDraggingBlocks();
                    }
                }
            } 
            

            // The head block's type is passed on for colour checks.
            if (draggingBlocks.Count > 0) {
                XCSingleton<GameManager>.instance.CheckBlockTypeWithColor(draggingBlocks[0].BlockType);
            }

            bool isSucceeded = (draggingBlocks.Count > 0 || touchableBlock != null);

            if (isSucceeded) {
                XCSingleton<SoundManager>.instance.PlaySoundClip("select_block");
            } else {
                XCSingleton<SoundManager>.instance.PlaySoundClip("negative_select_block");
            }

            return isSucceeded;
        }

        /// <summary>
        /// Routes one input event. A long press or a finger leaving the head cell drags the group.
        /// A quick tap that stays in place arms tap-then-tap mode, where the next release drops the
        /// group. A touchable block commits only when released on its own cell.
        /// </summary>
        public void UpdateInput(INPUT_STATUS inputStatus,  Vector3 inputPosition)
        {
            // Tap-then-tap mode: a quick first tap only selected the group, and this second tap
            // drops it where released.
            if(m_isTouchAndTouchMove)
            {
                if (inputStatus == INPUT_STATUS.INPUT_START)
                {
                    // Only the time is recorded; the selection from the first tap is kept.
                    m_touchStartTime = Time.time;
                }
                else if (inputStatus == INPUT_STATUS.INPUT_PLAYING)
                {

                }
                else if (inputStatus == INPUT_STATUS.INPUT_END)
                {
                    // Zero margin and immediate placement put the head block exactly under the
                    // tap.
                    if (RefreshDraggingBlocksPosition(inputPosition, Vector3.zero, true, true))
                    {

                        if (FinishDraggingBlock())
                        {
                            SetEndInput();
                        }
                    }
                    else if (draggingBlocks.Count > 0)
                    {
                        BlockController headBlock = draggingBlocks[0];
                        // If the head block cannot land where tapped, tries each other block of
                        // the group as the one under the finger, shifting the input by its cell
                        // offset from the head.
                        for (int i = 1; i < draggingBlocks.Count; i++)
                        {
                            if (draggingBlocks[i] == null)
                                continue;

                            // The world position is recomputed on each pass, so the shifts from
                            // earlier blocks do not add up.
                            Vector3 worldPosition = ConvertInputPositionToWorldPosition(inputPosition);
                            CellIndex2 currentCellIdx = gameManager.GetCellIndexWithWorldPosition(worldPosition);
                            
                            CellIndex2 subCellIdx = draggingBlocks[i].CellIndex - draggingBlocks[0].CellIndex;
                            // E.g. a block one column right of the head gives offset (1,0), so the
                            // tap moves one cell left and the head lands there, putting this block
                            // under the finger.
                            worldPosition.x -= subCellIdx.x * gameManager.CellMargin.x;
                            worldPosition.y -= subCellIdx.y * gameManager.CellMargin.y;
                            Vector3 newInputPosition = ConvertWorldPositionToInputPosition(worldPosition);

                            if (RefreshDraggingBlocksPosition(newInputPosition, Vector3.zero, true, true))
                            {
                                if (FinishDraggingBlock())
                                {
                                    SetEndInput();
                                }

                                // The first accepted placement ends the search even if the commit
                                // then fails.
                                break;
                            }
                        }
                    }

  
                    // The second tap always ends tap-then-tap mode and clears the selection,
                    // whether or not a drop happened.
                    ClearDraggingBlocks();
                    ClearPrevOverlappedBlocks();
                    XCSingleton<GameManager>.instance.ClearAllCheckBlockType();
                    m_isTouchAndTouchMove = false;
                }
            }
            else
            {
                if (inputStatus == INPUT_STATUS.INPUT_START)
                {
                    // The pick result is not checked; the start time is recorded either way.
                    StartDraggingBlock(inputPosition);
                    m_touchStartTime = Time.time;
                }
                else if (inputStatus == INPUT_STATUS.INPUT_PLAYING)
                {
                    bool checkValid = false;

                    // A touchable block never gets a drag preview here; it only reacts on release.
                    if (touchableBlock == null)
                    {
                        // Dragging starts once the press lasts past m_minTouchModeTime or the
                        // finger leaves the head block's cell.
                        if (Time.time - m_touchStartTime > m_minTouchModeTime)
                        {
                            checkValid = true;
                        }
                        else if (draggingBlocks.Count > 0)
                        {
                            Vector3 worldPosition = ConvertInputPositionToWorldPosition(inputPosition, GameManager.TakeBlockLayerOrder);
                            CellIndex2 currentCellIdx = gameManager.GetCellIndexWithWorldPosition(worldPosition);
                            if (draggingBlocks[0].CellIndex != currentCellIdx)
                            {
                                checkValid = true;
                            }
                        }
                    }

                    if (checkValid)
                    {
                        // Drag frames use the finger margin and easing.
                        RefreshDraggingBlocksPosition(inputPosition, m_inputMargin, true, false);
                    }
                }
                else if (inputStatus == INPUT_STATUS.INPUT_END)
                {
                    if (touchableBlock == null)
                    {
                        bool checkValid = false;
                        if (Time.time - m_touchStartTime > m_minTouchModeTime)
                        {
                            checkValid = true;
                        }
                        else if (draggingBlocks.Count > 0)
                        {
                            Vector3 worldPosition = ConvertInputPositionToWorldPosition(inputPosition, GameManager.TakeBlockLayerOrder);
                            CellIndex2 currentCellIdx = gameManager.GetCellIndexWithWorldPosition(worldPosition);
                            if (draggingBlocks[0].CellIndex != currentCellIdx)
                            {
                                checkValid = true;
                            }
                        }

                        // The time test repeats the one inside checkValid, so either condition
                        // alone leads to a drop attempt.
                        if (Time.time - m_touchStartTime > m_minTouchModeTime || checkValid)
                        {
                            if (RefreshDraggingBlocksPosition(inputPosition, m_inputMargin, true, false))
                            {
                                if (FinishDraggingBlock())
                                {
                                    SetEndInput();
                                }
                            }
                            else if (m_cachedInputPosition != Vector3.zero) {
                                // A failed release within 0.66 world units of the last valid
                                // position falls back to that position.
                                if ((ConvertInputPositionToWorldPosition(inputPosition) - ConvertInputPositionToWorldPosition(m_cachedInputPosition)).magnitude < 0.66f) {

                                    // The retry uses the default arguments, so easing applies
                                    // again from the blocks' current positions.
                                    if (RefreshDraggingBlocksPosition(m_cachedInputPosition, m_inputMargin)) {
                                        if (FinishDraggingBlock()) {
                                            SetEndInput();
                                        }
                                    }
                                }
                            }
  

                            // The drag attempt always ends with the selection and previews
                            // cleared, whether it succeeded or not.
                            ClearDraggingBlocks();
                            ClearPrevOverlappedBlocks();
                            XCSingleton<GameManager>.instance.ClearAllCheckBlockType();
                        }
                        else
                        {
                            // A quick release without leaving the cell keeps the selection for
                            // tap-then-tap mode.
                            m_isTouchAndTouchMove = true;
                        }
                    }
                    else
                    {
                        // Cell under the release point, compared with the touchable block's own
                        // cell.
                        Vector3 worldPosition = ConvertInputPositionToWorldPosition(inputPosition, GameManager.TakeBlockLayerOrder);
                        CellIndex2 currentCellIdx = gameManager.GetCellIndexWithWorldPosition(worldPosition);

                        // A touchable block only triggers when released on its own cell.
                        if (touchableBlock.CellIndex == currentCellIdx) {
                            if (FinishDraggingBlock()) {
                                SetEndInput();
                            }
                        }
 

                        // Cleared whether or not the touchable block triggered.
                        ClearDraggingBlocks();
                        ClearPrevOverlappedBlocks();
                        XCSingleton<GameManager>.instance.ClearAllCheckBlockType();
                    }
                }
            }
        }

        /// <summary>
        /// Maps the left button's down, held and up states to start, playing and end; the effect
        /// and preview refresh below runs every frame, even with no input.
        /// </summary>
        public override void UpdateMouseInput()
        {
            if (Input.GetMouseButtonDown(0))
            {
                UpdateInput(INPUT_STATUS.INPUT_START, Input.mousePosition);
            }
            else if (Input.GetMouseButton(0))
            {
                UpdateInput(INPUT_STATUS.INPUT_PLAYING, Input.mousePosition);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                UpdateInput(INPUT_STATUS.INPUT_END, Input.mousePosition);
            }

            UpdateBlockAnimation();
            UpdateTouchBlockAnimation();
    
            // A matched drag clears the move preview and shows the matched one instead.
            if (m_isDraggingBlockMatched == true && OnlyCanMoveMatched == true)
            {
                gameManager.PreviewMoveBlocks(null);
                gameManager.PreviewMatchedBlocks(draggingBlocks);
            } else {
                gameManager.PreviewMoveBlocks(draggingBlocks);
            }

            gameManager.SelectDraggingGrids(draggingBlocks);
        }



        /// <summary>
        /// Copy of the touch that began the gesture; only its fingerId is compared later.
        /// </summary>
        private Touch? m_currentTouch = null;
        private float m_touchStartTime = 0f;
        /// <summary>
        /// Set by a quick release without a move and cleared after the second tap is handled.
        /// </summary>
        private bool m_isTouchAndTouchMove = false;

        /// <summary>
        /// At most one touch is handled per frame because each handled case breaks out of the loop.
        /// </summary>
        public override void UpdateTouchInput()
        {
            // Follows only the finger that started the gesture; other touches are ignored until it
            // ends or is cancelled.
            for (int i = 0; i < Input.touchCount; ++i)
            {
                Touch touch = Input.GetTouch(i);
                if (touch.phase == TouchPhase.Began)
                {
                    // A new finger is ignored while another gesture is being tracked.
                    if (m_currentTouch == null)
                    {
                        m_currentTouch = touch;
                        UpdateInput(INPUT_STATUS.INPUT_START, touch.position);
                        break;
                    }
                }
                else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
                {
                    if (m_currentTouch != null && m_currentTouch.Value.fingerId == touch.fingerId)
                    {
                        UpdateInput(INPUT_STATUS.INPUT_PLAYING, touch.position);
                        break;
                    }
                }
                else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    if (m_currentTouch != null && m_currentTouch.Value.fingerId == touch.fingerId)
                    {
                        UpdateInput(INPUT_STATUS.INPUT_END, touch.position);
                        // Cleared only after the end event is handled, so the next Began can start
                        // a new gesture.
                        m_currentTouch = null;
                        break;
                    }
                }
            }


            
            // Effects and previews refresh every frame, matching the mouse path.
            UpdateBlockAnimation();
            UpdateTouchBlockAnimation();
    
            if (m_isDraggingBlockMatched == true && OnlyCanMoveMatched == true)
            {
                gameManager.PreviewMoveBlocks(null);
                gameManager.PreviewMatchedBlocks(draggingBlocks);
            } else {
                gameManager.PreviewMoveBlocks(draggingBlocks);
            }

            gameManager.SelectDraggingGrids(draggingBlocks);
        }
    }
}
