/*
 * Implements drag-and-drop of a group of matching blocks with the mouse. On button down,
 * StartDraggingBlock picks the block under the pointer, gathers its matching blocks into
 * draggingBlocks, and creates one pooled cursor per block. While the button is held,
 * RefreshDraggingBlocksPosition moves the cursors with the pointer and sorts the blocks under them
 * into lists for merging, special mixing or pushing aside. On release, one final refresh runs,
 * then FinishDraggingBlock commits removals, forming and special actions before all drag state is
 * cleared. UpdateBlockAnimation and the game manager's preview calls run after every mouse update,
 * so effects and previews follow whatever state that update left behind.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MibeRex
{
    //INTRO 식의 입력방식
    public class MakeCursorBlock : InputDelegate
    {
        /// <summary>
        /// Target offset that m_currentInputMargin eases toward while dragging; it lifts the
        /// cursors 0.6 world units above the pointer.
        /// </summary>
        public static Vector3 m_inputMargin = new Vector3(0.0f, 0.6f, 0.0f);
        /// <summary>
        /// Nothing in this class changes this private flag from false, so conversion always takes
        /// the ScreenToWorldPoint branch.
        /// </summary>
        private static bool IsRaycastHitInput = false; //BlockController의 collider가 비활성화 되어 있기 때문에 BoxCollider2D로 입력을 받게 처리함
        /// <summary>
        /// Eased by one twelfth of the remaining gap on each refresh: y goes 0 → 0.05 → about 0.096
        /// and approaches 0.6. It is reset to zero when a drag is cleared, so each drag starts with
        /// no lift.
        /// </summary>
        public Vector3 m_currentInputMargin = new Vector3(0.0f, 0.0f, 0.0f); //확장되고 있는 입력의 offset
        /// <summary>
        /// One cursor is added per non-null dragging block, in the same order; the refresh loop
        /// reads it with the same index i as draggingBlocks.
        /// </summary>
        private List<BlockCursorController> m_blockCursorControllers = new List<BlockCursorController>(); //선택된 블록들에 대한 입력 커서

        /// <summary>
        /// When true, cursors look up targets with a 0.33 by 0.33 size and a move needs a match or
        /// a special mix. When false, previews are refreshed and cursors hidden whatever the
        /// result.
        /// </summary>
        public static bool OnlyCanMoveMatched = true; //시각화 되고 있는 블록이 합칠 수 있는 상황일 경우에만 입력 이동이 되도록 할 것인가
        /// <summary>
        /// Targets of the same BlockType as the dragged block, collected only when
        /// GameManager.IsStackable; FinishDraggingBlock removes them.
        /// </summary>
        private List<BlockController> m_plusedBlocks = new List<BlockController>(); //합쳐지기 될 블록들
        /// <summary>
        /// Pairs of dragged block (A) and target (B) whose special action fires on drop; only
        /// element 0 drives the guide bubble and grid effect.
        /// </summary>
        private List<MixSpecialBlockInfo> m_mixSpecialBlocks = new List<MixSpecialBlockInfo>(); //특수블록을 합쳐 하나의 특수한 액션을 발동될 블록 정보 Table (BlockController, BlockController)

        /// <summary>
        /// Preview cells of the dragging blocks from the last effect rebuild; comparing against
        /// them lets UpdateBlockAnimation skip unchanged frames.
        /// </summary>
        private List<CellIndex2> prevDraggingBlocks = new List<CellIndex2>(); //이전 드래깅블록들의 위치

        /// <summary>
        /// Touch input goes through the same mouse path, so both share one drag flow.
        /// </summary>
        public override void UpdateTouchInput()
        {
            UpdateMouseInput();
        }
        /// <summary>
        /// A block can be overlapped only if it exists, is not blank and is pickable; otherwise the
        /// cursor over it fails the move.
        /// </summary>
        private bool IsAvailableToOverlap(BlockController targetBlock)
        {
            if (targetBlock == null)
            {
                return false;
            }

            if (targetBlock.GetBlockData().IsBlank || false == targetBlock.IsPickable)
            {
                return false;
            }
            return true;
        }
        //입력위치를 월드좌표로 치환한다.
        public override Vector3 ConvertInputPositionToWorldPosition(Vector3 inputPosition, float customZOrder = 0.0f)
        {
            //Ray를 사용하여 입력하는게 어떤가?
            if (IsRaycastHitInput == true)
            {
                // The margin is added in screen space before the ray is cast; a hit returns its
                // point with z replaced, and a miss falls through to Vector3.zero.
                Ray ray = Camera.main.ScreenPointToRay(inputPosition + m_currentInputMargin);
                RaycastHit hitInfo;

                if (Physics.Raycast(ray, out hitInfo))
                {
                    Vector3 targetHitPos = hitInfo.point;
                    targetHitPos.z = customZOrder;

                    return targetHitPos;
                }
            }
            else
            {
                // The margin's z is overwritten with the camera's z on every call, so this value
                // is the depth ScreenToWorldPoint receives, because Input.mousePosition has z of
                // zero.
                m_currentInputMargin.z = Camera.main.transform.position.z;
                //마우스 World Point치환
                Vector3 targetHitPos = Camera.main.ScreenToWorldPoint(inputPosition + m_currentInputMargin);
                // The z is replaced so that the returned point sits on the layer the caller asked
                // for, not at the camera's depth.
                targetHitPos.z = customZOrder;

                return targetHitPos;
            }

            // Reached only when the raycast branch finds no collider.
            return Vector3.zero;
        }
        /// <summary>
        /// Resets the preview indices of the dragging blocks and empties the overlapped, merge and
        /// mix lists, so each refresh rebuilds its sorting from scratch.
        /// </summary>
        private void ClearPrevOverlappedBlocks()
        {
            gameManager.ResetAllBlockPreviewIndex(draggingBlocks);
            for (int i = 0; i < draggingBlocks.Count; i++)
            {
                if (draggingBlocks[i] == null)
                {
                    continue;
                }
            }
            for (int i = 0; i < m_prevOverlappedBlocks.Count; i++)
            {
                if (m_prevOverlappedBlocks[i] == null)
                {
                    continue;
                }
            }
            m_prevOverlappedBlocks.Clear();
            m_plusedBlocks.Clear();
            m_mixSpecialBlocks.Clear();
        }
        /// <summary>
        /// True only for a cell inside the board whose block passes IsAvailableToOverlap.
        /// </summary>
        private bool IsAvailableToBlockMove(CellIndex2 cellIdx)
        {
            if (false == XCSingleton<GameManager>.instance.IsValidTileXY(cellIdx))
            {
                return false;
            }

            BlockController targetBlock = XCSingleton<GameManager>.instance.GetBlockByIndex(cellIdx.Index);

            return IsAvailableToOverlap(targetBlock);
        }

        //DraggingBlock들이 갈 수 있는 위치를 찾아본다.
        private bool RefreshDraggingBlocksPosition()
        {
            // With nothing being dragged there is nothing to place, and the caller treats the
            // result as a failed move.
            if (draggingBlocks.Count == 0)
            {
                return false;
            }

            // Stays true unless some cursor lands on an unusable block, a zero displacement is
            // found, or matched-only mode finds no match or mix.
            bool resultMoving = true;

            // Last frame's sorting is cleared first; the lists then hold only what the current
            // pointer position produces.
            ClearPrevOverlappedBlocks();

            //m_currentInputMargin을 m_inputMargin가 되도록한다.
            m_currentInputMargin = m_currentInputMargin + (m_inputMargin - m_currentInputMargin) / 12.0f;

            // The pointer is converted at the take-block layer depth; the eased margin is then
            // added in world space as well, so the cursors float above the pointer.
            Vector3 worldMousePos = ConvertInputPositionToWorldPosition(Input.mousePosition, GameManager.TakeBlockLayerOrder);
            Vector3 worldMousePosWithMargin = worldMousePos + m_currentInputMargin;

            //우선 처음의 블록 위치를 기준으로 이동해야 하는 위치를 구한다.
            Vector3 firstDraggingBlockPos = gameManager.GetBlockPosition(draggingBlocks[0].XPos, draggingBlocks[0].YPos, BLOCK_LAYER.MIDDLE);

            // Overwritten by each cursor that lands on a foreign block, so the last such cursor
            // decides the direction; it stays (0,0) if every cursor sits on its own block.
            CellIndex2 displacement = new CellIndex2(0, 0);

            // Collects targets that are themselves dragged blocks; the push-aside walk below
            // counts these cells.
            List<BlockController> targetBlocks = new List<BlockController>();
            for (int i = 0; i < draggingBlocks.Count; i++)
            {
                if (draggingBlocks[i] == null)
                {
                    continue;
                }
                //블록의 X,Y위치에 대한 오프셋을 구한다.
                Vector3 blockOffsetPos = gameManager.GetBlockPosition(draggingBlocks[i].XPos, draggingBlocks[i].YPos, BLOCK_LAYER.MIDDLE) - firstDraggingBlockPos;

                //월드 마우스 위치에 블록들의 오프셋을 적용한다.
                Vector3 mouseOffsetedWorldPos = worldMousePosWithMargin + blockOffsetPos;
                mouseOffsetedWorldPos.z = GameManager.TakeBlockLayerOrder;

                // Each cursor keeps its block's offset from the first dragged block. For example,
                // a block one cell right of the first gets a cursor one cell right of the pointer.
                m_blockCursorControllers[i].SelfTransform.position = mouseOffsetedWorldPos;

                //각 블록들에 대한 커서 액션 포지션이 몇번째 블록에 걸치나 부터 조사
                //해당 인덱스에 도달하면 검색은 종료한다.
                BlockController targetBlock = null;
                if (OnlyCanMoveMatched)
                {
                    // Matched-only mode passes an explicit 0.33 by 0.33 size to the lookup; the
                    // other branch uses the lookup's default.
                    targetBlock = gameManager.GetBlockWithWorldPosition(m_blockCursorControllers[i].SelfTransform.position, new Vector2(0.33f, 0.33f));
                }
                else
                {
                    targetBlock = gameManager.GetBlockWithWorldPosition(m_blockCursorControllers[i].SelfTransform.position);
                }
                // One bad cursor fails the whole move, but the loop continues so that the
                // remaining cursors are still positioned.
                if (false == IsAvailableToOverlap(targetBlock))
                {
                    resultMoving = false;
                    continue;
                }

                // A cursor still over its own block neither moves anything nor changes
                // displacement.
                if (targetBlock == draggingBlocks[i])
                    continue;

                // Displacement is the block's own cell minus the target cell: a block at (3,4)
                // over a target at (4,4) gives (-1,0).
                displacement = draggingBlocks[i].CellIndex - targetBlock.CellIndex;

                //움직이지 않는 상황. 포기
                if (displacement.x == 0 && displacement.y == 0)
                {
                    // Reached only when the target is a different block that reports the same
                    // cell; the loop stops, so the remaining cursors are not repositioned this
                    // frame.
                    resultMoving = false;
                    break;
                }

                //Dragging된 Block이 아닐 경우 
                {
                    //이미 선택되었던 블록인지 본다.
                    bool isAlreadyGrabbed = false;
                    // Linear scan over the dragged group to see whether the target is another of
                    // the dragged blocks.
                    for (int j = 0; j < draggingBlocks.Count; j++)
                    {
                        if (draggingBlocks[j] == targetBlock)
                        {
                            isAlreadyGrabbed = true;
                        }
                    }

                    //이동중인 블록이라면 익셉션으로 빼둔다.
                    if (isAlreadyGrabbed)
                    {
                        // A dragged block under another dragged block's cursor is only recorded;
                        // it is never merged, mixed or pushed.
                        targetBlocks.Add(targetBlock);

                        continue; //이미 선택된 블록이라면 큰 의미 없음 continue로 Pass!
                    }

                    //블록이 합쳐지는 상황이라면 합쳐지는 블록으로서 포함시킨다.
                    if (draggingBlocks[i].BlockType == targetBlock.BlockType && GameManager.IsStackable)
                    {
                        // Same type with stacking on: the target will be absorbed on drop, and its
                        // preview index is set to (-1,-1).
                        m_plusedBlocks.Add(targetBlock);
                        targetBlock.SetPreviewBlockIndex(-1, -1);
                    }
                    //움직이는 블록이 스페셜블록이면서, 타겟 블록이 스페셜인블록이도 마찬가지
                    else if (draggingBlocks[i].IsSpecial && targetBlock.IsSpecial)
                    {
                        // Two special blocks form a mix pair, with the dragged block as A and the
                        // target as B.
                        m_mixSpecialBlocks.Add(new MixSpecialBlockInfo(draggingBlocks[i], targetBlock));
                        targetBlock.SetPreviewBlockIndex(-1, -1);
                    }
                    else if (draggingBlocks[i].IsSpecial && draggingBlocks[i].SpecialBlockType == SPECIAL_BLOCK_TYPE.BLOCK_NORMAL)
                    {
                        // A dragged special whose SpecialBlockType is BLOCK_NORMAL pairs with any
                        // target type that did not match the branches above.
                        m_mixSpecialBlocks.Add(new MixSpecialBlockInfo(draggingBlocks[i], targetBlock));
                        targetBlock.SetPreviewBlockIndex(-1, -1);
                    }
                    //일반 블록
                    else
                    {
                        // Any other target is treated as a plain block to be pushed aside along
                        // the move direction.
                        m_prevOverlappedBlocks.Add(targetBlock);
                    }
                }
            }

            //스페셜 블록의 경우는, 합치는 블록이 존재해야 함. 이외에 없다면 움직이지 못하게 함
            if (OnlyCanMoveMatched)
            {
                // In matched-only mode the move also fails unless there is a mix pair or the game
                // manager reports the current drag as matched.
                if (m_mixSpecialBlocks.Count == 0 && false == XCSingleton<GameManager>.instance.IsCurrentDraggingMatched(draggingBlocks))
                {
                    resultMoving = false;
                }
            }

            //이동 결과에 대한 offset을 바탕으로, 합쳐지는 블록들에 대해 실제 이동할 블록을 결정한다.
            CellIndex2 overayDirection = new CellIndex2(Mathf.Clamp(displacement.x, -1, 1), Mathf.Clamp(displacement.y, -1, 1));

            //결국 마지막 한가지의 블록위치를 기준으로 정렬될 것이므로 이와 연관 짓는 계산을 해야함.
            if (resultMoving)
            {
                // For each pushed block, cells are walked one step at a time along the clamped
                // direction; e.g. displacement (-3,0) gives direction (-1,0). The walk stops at
                // the board edge or at the first cell held by neither a dragged nor a pushed
                // block, and counts cells held by recorded targetBlocks.
                for (int i = 0; i < m_prevOverlappedBlocks.Count; i++)
                {
                    if (m_prevOverlappedBlocks[i] == null)
                    {
                        continue;
                    }
                    int overlappedIndex = 0;
                    // The walk goes at most max(MaxWidth, MaxHeight) - 1 steps, which is enough to
                    // cross the board in either axis.
                    for (int j = 1; j < Mathf.Max(GameManager.MaxWidth, GameManager.MaxHeight); j++)
                    {
                        CellIndex2 targetOverlayDirection = j * overayDirection;

                        CellIndex2 targetCell = m_prevOverlappedBlocks[i].CellIndex + targetOverlayDirection;
                        //board보다 넘어가면 그만 본다.

                        if (false == gameManager.IsValidTileXY(targetCell))
                        {
                            break;
                        }

                        //draggingBlocks && m_preOverlapped들에 해당하는(같은좌표 && Pickable이 false인) 블록들에 대해서만 target Block으로 판단한다. 그외의 경우 ... 합쳐지거나 움직이면 안됨.
                        if(false == (draggingBlocks.Exists(x => x.CellIndex == targetCell) || m_prevOverlappedBlocks.Exists(x => x.CellIndex == targetCell)))
                        {
                            break;
                        }

                        //그외 블록에 대해서는 overlapedIndex 를 증가한다. ... 앞에서 구해진 예외 Block에 해당할경우에만 그만 ... 
                        //나머지리스트에 있으면 포함시키지만 합쳐지지 않음. 따라서 OverlappedList에 추가하지 않음. 최종 위치를 그 블록을 기준으로 생각해야함.
                        //그렇기 때문에 해당 리스트에 있으면 이 블록은 맨뒤로 정렬되도록 한다. ... 그래야 최종위치를 구할때 이 블록에 합쳐지지 않음.
                        if (targetBlocks.Exists(x => x.CellIndex == targetCell))
                        {
                            // Each recorded dragged-block cell along the path pushes this block
                            // one more step back in the queue.
                            overlappedIndex++;
                        }
                    }

                    //해당 Index가 몇 번째로 Drop될 지에 대한 정보임.
                    CellIndex2 previewCellIndex = m_prevOverlappedBlocks[i].CellIndex + overlappedIndex * overayDirection + displacement;
                }

                //드래그 중인 피벗 블록을 기준으로 초기화한 후, 이에대한 offset을 각 블록들에 적용한다. 
                if (OnlyCanMoveMatched)
                {
                    for (int i = 0; i < draggingBlocks.Count; i++)
                    {
                        if (draggingBlocks[i] == null)
                        {
                            continue;
                        }

                        // On success each dragged block recomputes its preview position from the
                        // state set above.
                        draggingBlocks[i].RefreshPreviewBlockPosition();
                    }

                    //커서 감추기
                    for (int i = 0; i < this.m_blockCursorControllers.Count; i++)
                    {
                        if (this.m_blockCursorControllers[i] == null)
                        {
                            continue;
                        }
                        // On success the cursors are hidden, so only the preview shows where the
                        // blocks will land.
                        this.m_blockCursorControllers[i].SetCursorVisible(false);
                    }
                }
            }
            //이동결과 실패 ...
            else
            {
                // Clearing again on failure drops any merge or mix pairs found this frame, so a
                // later FinishDraggingBlock sees empty lists.
                ClearPrevOverlappedBlocks();

                //커서 보이기
                if (OnlyCanMoveMatched)
                {
                    for (int i = 0; i < this.m_blockCursorControllers.Count; i++)
                    {
                        if (this.m_blockCursorControllers[i] == null)
                        {
                            continue;
                        }
                        // Cursors become visible on failure, showing where the pointer is although
                        // the blocks cannot go there.
                        this.m_blockCursorControllers[i].SetCursorVisible(true);
                    }
                }
            }

            // In free-move mode this runs after either outcome: cursors are hidden and previews
            // refreshed even when resultMoving is false.
            if (false == OnlyCanMoveMatched)
            {
                //커서 감추기
                for (int i = 0; i < this.m_blockCursorControllers.Count; i++)
                {
                    if (this.m_blockCursorControllers[i] == null)
                    {
                        continue;
                    }
                    this.m_blockCursorControllers[i].SetCursorVisible(false);
                }

                //무조건 이동이 가능한 모드라면 여기서 배치를 해준다.
                for (int i = 0; i < draggingBlocks.Count; i++)
                {
                    if (draggingBlocks[i] == null)
                    {
                        continue;
                    }

                    draggingBlocks[i].RefreshPreviewBlockPosition();
                }
            }
            return resultMoving;
        }

        /// <summary>
        /// Commits a drop. It requires a match among preview cells or a mix pair, then
        /// CheckMovableBlock; otherwise it clears the sorting and returns false.
        /// </summary>
        private bool FinishDraggingBlock()
        {
            if (draggingBlocks.Count == 0)
            {
                return false;
            }

            // A non-empty mix list alone allows the drop even without a preview match.
            bool isExistSpecialBlockAction = false;

            //매칭되는 블록이 있는지 확인 ...
            if (m_mixSpecialBlocks.Count > 0)
            {
                isExistSpecialBlockAction = true;
            }
            // Neither a preview match nor a special mix: the drop is refused and the sorted lists
            // are emptied.
            if (false == gameManager.IsExistMatchedInPreviewCell() && false == isExistSpecialBlockAction)
            {
                ClearPrevOverlappedBlocks();
                return false;
            }

            //움직일 수 있는 블록인지 확인 ...
            if (false == CheckMovableBlock())
            {
                ClearPrevOverlappedBlocks();
                return false;
            }

            // Dragged blocks and pushed blocks standing on a forming cell are both turned into
            // forming blocks.
            for (int i = 0; i < draggingBlocks.Count; i++)
            {
                if (draggingBlocks[i] == null)
                {
                    continue;
                }
                //CellBaseController형태의 셀이 있느냐? & 그리고 움직인 BlockController가 폼잉 가능이냐?
                if (XCSingleton<GameManager>.instance.IsFormingCell(draggingBlocks[i].CellIndex.Index))
                {
                    draggingBlocks[i].MakeBlockForming();
                }
            }
            for (int i = 0; i < m_prevOverlappedBlocks.Count; i++)
            {
                if (m_prevOverlappedBlocks[i] == null)
                {
                    continue;
                }
                //CellBaseController형태의 셀이 있느냐? & 그리고 움직인 BlockController가 폼잉 가능이냐?
                if (XCSingleton<GameManager>.instance.IsFormingCell(m_prevOverlappedBlocks[i].CellIndex.Index))
                {
                    m_prevOverlappedBlocks[i].MakeBlockForming();
                }
            }
            //합쳐지는 색깔인지 조사 & 합쳐지는 블록에 대해서는 밀리는 효과 & 터지는 효과 & Block Index는 유지하되, PreviewIndex는 해제해준다.
            for (int i = 0; i < m_plusedBlocks.Count; i++)
            {
                if (m_plusedBlocks[i] == null)
                {
                    continue;
                }

                // Absorbed blocks are removed with false passed; the list is emptied afterwards so
                // that they are not removed again.
                m_plusedBlocks[i].RemoveBlock(false);
            }
            m_plusedBlocks.Clear();

            //스페셜 블록에 대한 처리를 해주자.
            for (int i = 0; i < m_mixSpecialBlocks.Count; i++)
            {
                // B is removed before A's mix action runs; A receives both blocks as arguments.
                m_mixSpecialBlocks[i].BlockB.RemoveBlock(false);
                m_mixSpecialBlocks[i].BlockA.DoMixSpecialBlocksAction(m_mixSpecialBlocks[i].BlockA, m_mixSpecialBlocks[i].BlockB);
            }

            m_mixSpecialBlocks.Clear();

            return true;
        }

        /// <summary>
        /// Ends a drag. Pooled cursors are destroyed, the margin is reset and the dragged list is
        /// emptied; the overlapped lists are left for ClearPrevOverlappedBlocks.
        /// </summary>
        public void ClearDraggingBlocks()
        {
            for (int i = 0; i < m_blockCursorControllers.Count; i++)
            {
                if (m_blockCursorControllers[i] == null)
                {
                    continue;
                }
                m_blockCursorControllers[i].Destroy();
            }
            m_currentInputMargin = Vector3.zero;
            m_blockCursorControllers.Clear();
            draggingBlocks.Clear();
            // Middle previews on the board are refreshed with true passed, so the board no longer
            // shows the ended drag.
            XCSingleton<GameManager>.instance.RefreshAllBlockMiddlePreview(true);
        }

        /// <summary>
        /// Rebuilds drag, connection and special-block effects, but only when the dragged set's
        /// preview cells differ from those stored in prevDraggingBlocks.
        /// </summary>
        private void UpdateBlockAnimation()
        {
            bool forceChange = false;

            // Same count: preview cells are compared index by index, and a null entry stops the
            // comparison early.
            if (draggingBlocks.Count == prevDraggingBlocks.Count)
            {
                for (int i = 0; i < draggingBlocks.Count; i++)
                {
                    if (draggingBlocks[i] == null)
                    {
                        break;
                    }
                    if (draggingBlocks[i].PreviewCellIndex != prevDraggingBlocks[i])
                    {
                        forceChange = true;
                    }
                }
            }
            else
            {
                // Any change in the number of dragged blocks forces a rebuild.
                forceChange = true;
            }

            if (draggingBlocks.Count == 0)
            {
                // With nothing dragged, a rebuild happens on every call, so idle frames keep
                // clearing marks and effects.
                forceChange = true;
            }

            if (false == forceChange)
            {
                return;
            }

            // The snapshot stops at the first null entry, matching how the comparison above stops.
            prevDraggingBlocks.Clear();
            for (int i = 0; i < draggingBlocks.Count; i++)
            {
                if (draggingBlocks[i] == null)
                {
                    break;
                }
                prevDraggingBlocks.Add(draggingBlocks[i].PreviewCellIndex);
            }


            //focus effect
            for (int i = 0; i < GameManager.MaxBlockNumber; i++)
            {
                //block focus effect off
                XCSingleton<GameManager>.instance.OffExplosionMark(i);

                // Every cell has its explosion mark cleared; dragging effects are stopped only on
                // non-blank blocks, and only the first dragged block plays it again.
                BlockController block = XCSingleton<GameManager>.instance.GetBlockByIndex(i);
                if (block == null)
                {
                    continue;
                }
                if (block.GetBlockData().IsBlank)
                {
                    continue;
                }

                block.StopDraggingBlockEffect();
            }

            if (draggingBlocks.Count > 0)
            {
                draggingBlocks[0].PlayDraggingBlockEffect();
            }

            NewSpecialBlockInfo newSpecialBlockInfo = NewSpecialBlockInfo.Null;
            for (int i = 0; i < GameManager.MaxBlockNumber; i++)
            {
                // The linear index i is turned into x,y coordinates using the board's width and
                // height.
                CellIndex2 previewBlockIndex = new CellIndex2(i, GameManager.MaxWidth, GameManager.MaxHeight);

                BlockController targetBlock = XCSingleton<GameManager>.instance.GetBlockInPreviewByXY(previewBlockIndex.x, previewBlockIndex.y);

                if (targetBlock == null)
                {
                    continue;
                }

                //미리보기 좌표를 기준으로 Matched된 블록들에 대해 효과를 부여함
                List<BlockController> matchedBlocks = new List<BlockController>();
                // Counts blocks connected to this preview block by type, filling matchedBlocks; a
                // count of 1 means it stands alone.
                int matchedBlockNumber = XCSingleton<GameManager>.instance.GetMatchedBlockInPreview(targetBlock.XPreview, targetBlock.YPreview, targetBlock.BlockType, matchedBlocks);

                //블록 연결시 이펙트
                if (matchedBlockNumber > 1)
                {
                    // Becomes true only if the group includes the block playing the dragging
                    // effect, i.e. the first dragged block.
                    bool isContainDragging = false;
                    List<CellIndex2> connectedCells = new List<CellIndex2>();
                    for (int j = 0; j < matchedBlocks.Count; j++)
                    {
                        //dragging이 있는 connected에서만 particle을 재생하므로 여기서 예외처리.
                        if (matchedBlocks[j] == null)
                        {
                            continue;
                        }

                        if (matchedBlocks[j].IsOnDraggingBlockEffect == true)
                        {
                            isContainDragging = true;
                        }

                        connectedCells.Add(matchedBlocks[j].CellIndex);
                        matchedBlocks[j].PlayConnectedBlockEffect();
                    }

                    //체크를 옮겨서 한곳에서 처리하도록 함.
                    if (draggingBlocks.Count > 0 && isContainDragging == true)
                    {
                        // Only groups containing the dragged block are offered to
                        // CreateSpecialBlock; a non-Null result from a later group overwrites an
                        // earlier one.
                        NewSpecialBlockInfo specialBlockInfo = XCSingleton<GameManager>.instance.CreateSpecialBlock(matchedBlockNumber, draggingBlocks[0], connectedCells);

                        if (specialBlockInfo != NewSpecialBlockInfo.Null)
                        {
                            newSpecialBlockInfo = specialBlockInfo;
                        }

                    }
                }
                else
                {
                    // A block with no connected neighbour has any connection effect stopped.
                    targetBlock.StopConnectedBlockEffect();
                }

                //connected 블록이 매칭 개수 이상이거나, 특수블록이 교환되려는 상황이라면, 이에 대한 효과를 보여줌
                if (matchedBlockNumber >= GameManager.MatchBlockNumber || m_mixSpecialBlocks.Count > 0)
                {
                    // While a mix pair exists it takes priority: only block A of the first pair
                    // plays the mix grid effect, whatever the match count.
                    if (m_mixSpecialBlocks.Count > 0) //합쳐질 특수 블록이 존재하면 무조건 이펙트 타도록 처리함
                    {
                        if (targetBlock == m_mixSpecialBlocks[0].BlockA)
                        {
                            targetBlock.MixPlayGridEffect(m_mixSpecialBlocks[0].BlockA, m_mixSpecialBlocks[0].BlockB);
                        }
                    }
                    //정말로 특수블록이 있을 경우에 시전가능 이펙트 노출
                    else if (targetBlock.IsSpecial)
                    {
                        // Without a mix, a special block inside a group of at least
                        // MatchBlockNumber shows its centre grid effect.
                        targetBlock.PlayGridEffect(false, QUAD_8DIRECTION.CENTER);
                    }
                }
            }

            //특수 블록 생성 예고 블록.
            if (newSpecialBlockInfo != NewSpecialBlockInfo.Null)
            {
                // The bubble is placed at the first dragged block's preview cell, offset by (0.5,
                // 1, -10) so it appears above and in front.
                XCSingleton<GameManager>.instance.CurGUISpecialBlockGuide.ActiveGuideBubble(newSpecialBlockInfo, XCSingleton<GameManager>.instance.GetBlockPosition(draggingBlocks[0].PreviewCellIndex.x, draggingBlocks[0].PreviewCellIndex.y, BLOCK_LAYER.MIDDLE) + new Vector3(0.5f, 1.0f, -10.0f));
            }
            else
            {
                XCSingleton<GameManager>.instance.CurGUISpecialBlockGuide.DeactiveGuideBubble();
            }

            //일반 합치기 블록 예고
            if (m_mixSpecialBlocks.Count > 0)
            {
                // Only the first mix pair is shown, at block A's preview cell with the same offset
                // as above.
                XCSingleton<GameManager>.instance.CurGUISpecialBlockGuidePlus.ActiveGuideBubble(m_mixSpecialBlocks[0].BlockA, m_mixSpecialBlocks[0].BlockB, XCSingleton<GameManager>.instance.GetBlockPosition(m_mixSpecialBlocks[0].BlockA.XPreview, m_mixSpecialBlocks[0].BlockA.YPreview, BLOCK_LAYER.MIDDLE) + new Vector3(0.5f, 1.0f, -10.0f));
            }
            else
            {
                XCSingleton<GameManager>.instance.CurGUISpecialBlockGuidePlus.DeactiveGuideBubble();
            }
        }
        //터치한 블록들에 대하여 Dragging 블록으로 만듦
        public void StartDraggingBlock()
        {
            // Any previous drag is cleared first, so each press starts with no cursors and zero
            // margin.
            ClearDraggingBlocks();
            Vector3 worldMousePos = ConvertInputPositionToWorldPosition(Input.mousePosition);
            // The pick uses the raw pointer position with no margin and the default depth.
            BlockController targetBlock = gameManager.GetBlockWithWorldPosition(worldMousePos);

            if (targetBlock != null)
            {
                // The touched block goes in first, so it becomes the reference block for cursor
                // offsets and effects.
                draggingBlocks.Add(targetBlock);

                //선택한 블록과 같은 블록이 있다면 해당 블록들을 선택한다.
                int selectedBlockNumber = gameManager.GetMatchedBlock(targetBlock, draggingBlocks, false);

                // Too few matched blocks cancel the pick only when the touched block's special
                // type is not BLOCK_NORMAL.
                if (selectedBlockNumber < GameManager.MinBlockPickUp && targetBlock.SpecialBlockType != SPECIAL_BLOCK_TYPE.BLOCK_NORMAL)
                {
                    ClearDraggingBlocks();
                }

                // Starts true and turns false when a block lacks IsUnpickableWithSameBlock, so the
                // drag is cancelled when every block has that flag. It also stays true when the
                // list is already empty, which only clears again.
                bool isAllUnpickable = true; //blank꾸러미가 선택 리스트에 포함되었는지 알아낸다. ... 그 경우에 엔진스톱 ㄱ
                for (int i = 0; i < draggingBlocks.Count; i++)
                {
                    if (draggingBlocks[i] == null)
                    {
                        continue;
                    }
                    if (false == draggingBlocks[i].IsPickable)
                    {
                        // One unpickable block cancels the whole group immediately.
                        ClearDraggingBlocks();
                        isAllUnpickable = false;
                        break;
                    }

                    if (false == draggingBlocks[i].GetBlockData().IsUnpickableWithSameBlock)
                    {
                        isAllUnpickable = false;
                    }
                }

                if (isAllUnpickable)
                {
                    ClearDraggingBlocks();
                }

                // A final check by CheckDraggableBlock can still cancel the group.
                if (CheckDraggableBlock() == false)
                {
                    ClearDraggingBlocks();
                }
            }

            for (int i = 0; i < draggingBlocks.Count; i++)
            {
                if (draggingBlocks[i] == null)
                {
                    continue;
                }
                //커서를 만든다.
                GameObject curBlockCursor = XCSingleton<XCObjectPool>.instance.CreateObject("block_cursor", string.Empty);
                BlockCursorController blockCursorController = curBlockCursor.GetComponent<BlockCursorController>();
                blockCursorController.Init(draggingBlocks[i]);
                m_blockCursorControllers.Add(blockCursorController);
            }
        }

        /// <summary>
        /// Press, hold and release are checked in that order with else-if, so exactly one of them
        /// runs in a frame.
        /// </summary>
        public override void UpdateMouseInput()
        {
            if (Input.GetMouseButtonDown(0))
            {
                StartDraggingBlock();

                //선택된 블록의 종류가 드래깅되었는지 표시하기 ...
                if(draggingBlocks.Count > 0)
                {
                    // Highlights the dragged block type when a pick succeeded.
                    XCSingleton<GameManager>.instance.CheckBlockTypeWithColor(draggingBlocks[0].BlockType);
                }
            }
            else if (Input.GetMouseButton(0))
            {
                // While held, placement and sorting are recomputed every frame; the return value
                // is ignored here.
                RefreshDraggingBlocksPosition();
            }
            else if (Input.GetMouseButtonUp(0))
            {
                //블록들을 드랍하도록 처리한다 ... 
                bool isValidMovingBlocks = RefreshDraggingBlocksPosition();
                // Short-circuit: the drop is committed only if the final placement is valid, and
                // SetEndInput runs only when both steps succeed.
                bool isFinishedDraggingBlocks = isValidMovingBlocks && FinishDraggingBlock();

                if (isValidMovingBlocks && isFinishedDraggingBlocks)
                {
                    SetEndInput();
                }

                //블록 드래깅중이 아니도록 처리.
                ClearDraggingBlocks();

                ClearPrevOverlappedBlocks();

                //선택된 블록의 종류가 드래깅되었는지 표시하기 ...
                XCSingleton<GameManager>.instance.ClearAllCheckBlockType();
            }
            // Runs every frame after input, so effects reflect the state that this frame's input
            // left.
            UpdateBlockAnimation();

            // Preview cells and grid selection are refreshed every frame, with an empty dragged
            // list after a release.
            gameManager.PreviewMoveBlocks(null);        //draggingBlocks의 preview셀 내용을 채운다.
            gameManager.SelectDraggingGrids(draggingBlocks);        //그리드 선택 표시
        }
    } // public class MakeCursorBlock : InputDelegate

    //두개의 특수블록이 하나로합쳐지는 Action에대한 특수블록 사전...
    public struct MixSpecialBlockInfo
    {
        /// <summary>
        /// The dragged block whose DoMixSpecialBlocksAction fires; BlockB is the target that is
        /// removed first on drop.
        /// </summary>
        public BlockController BlockA;
        public BlockController BlockB;

        public MixSpecialBlockInfo(BlockController blockA, BlockController blockB)
        {
            this.BlockA = blockA;
            this.BlockB = blockB;
        }
    }
} // namespace MibeRex
