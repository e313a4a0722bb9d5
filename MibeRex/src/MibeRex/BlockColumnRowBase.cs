/*
 * Clears whole columns and rows of the board outward from a centre cell. OnInit resets the
 * per-activation state, DoSpecialBlockAction hands off to the OnSetExplosion hook, where
 * subclasses set the explosion flags, offsets, damage and effect ID, and PlayingDeletingEffect is
 * then polled with Time.deltaTime. Each time the configured interval passes, that poll bombs one
 * more step outward and returns true once nothing is left on the board. The static helpers bomb or
 * preview a full column or row in one call and use none of the instance state.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace MibeRex
{
    /// <summary>
    /// タイル機能　列、行除去の基底
    /// </summary>
    public class BlockColumnRowBase : SpecialBlockFunction
    {
        /// <summary>
        /// Offsets of the parallel lines relative to the centre; OnInit seeds each with 0 so a
        /// single line is swept unless a subclass adds more.
        /// </summary>
        protected List<int> relativeColumnIndexes = new List<int>();
        /// <summary>
        /// Row offsets along y, so each swept row lies at centerIndex.y plus its offset.
        /// </summary>
        protected List<int> relativeRowIndexes = new List<int>();
        /// <summary>
        /// Current sweep distance from the centre: the column count is used as the y offset for the
        /// up and down cells, and the row count as the x offset for the right and left cells.
        /// </summary>
        protected int m_columnCount = 0;
        protected int m_rowCount = 0;

        /// <summary>
        /// Time gathered since the last sweep step; it is reset to zero after each step, so any
        /// time past the interval is dropped, not carried over.
        /// </summary>
        float m_time = 0;

        /// <summary>
        /// Effect data row looked up by the special block type's name; its
        /// _IntervalDeletingDuration paces the sweep.
        /// </summary>
        protected Google2u.SpecialBlockEffectDataRow m_row;

        /// <summary>
        /// Set by subclasses in OnSetExplosion. If both stay false, PlayingDeletingEffect bombs
        /// nothing and returns true at the first step.
        /// </summary>
        protected bool isColumnExplosion = false;
        protected bool isRowExplosion = false;

        /// <summary>
        /// Ensures OnDeletingEffect runs once per activation; OnInit clears it.
        /// </summary>
        bool m_isStartedPlayingDeletingEffect = false;

        /// <summary>
        /// Fixed at init, so the sweep keeps radiating from the same cell even after the block
        /// itself is bombed.
        /// </summary>
        protected CellIndex2 centerIndex = new CellIndex2();

        /// <summary>
        /// Passed to every BombingBlock call of the timed sweep; OnInit restores the defaults, so
        /// subclasses must set them again in OnSetExplosion on each activation.
        /// </summary>
        protected int damage = 1;
        protected string specialEffectDataID = string.Empty;


        /// <summary>
        /// Resets every field, including the offset lists, so offsets added by a previous
        /// activation do not accumulate.
        /// </summary>
        protected override void OnInit()
        {
            m_time = 0.0f;

            m_row = Google2u.SpecialBlockEffectData.Instance.GetRow(blockController.GetBlockData().SpecialBlockType.ToString());
            m_columnCount = 0;
            m_rowCount = 0;
            m_isStartedPlayingDeletingEffect = false;

            centerIndex = blockController.CellIndex;

            relativeColumnIndexes.Clear();
            relativeColumnIndexes.Add(0);
            relativeRowIndexes.Clear();
            relativeRowIndexes.Add(0);

            isColumnExplosion = false;
            isRowExplosion = false;

            damage = 1;

            specialEffectDataID = string.Empty;
        }


        /// <summary>
        /// Only configures the sweep through the hook; no cell is bombed until
        /// PlayingDeletingEffect runs.
        /// </summary>
        public override void DoSpecialBlockAction(bool isBomb, QUAD_8DIRECTION direction)
        {
            OnSetExplosion(isBomb, direction);
        }

        /// <summary>
        /// Hook for subclasses to choose columns and/or rows, add offsets and set damage and effect
        /// ID before the sweep starts.
        /// </summary>
        public virtual void OnSetExplosion(bool isBomb, QUAD_8DIRECTION direction)
        {
        }


        /// <summary>
        /// Hook for one-off visuals, called on the first poll of the sweep.
        /// </summary>
        public virtual void OnDeletingEffect()
        {
        }

        //---------------------------------------------------------------------
        //列を連鎖して爆発するエフェクト
        //---------------------------------------------------------------------
        public override bool PlayingDeletingEffect()
        {
            // Subclass visuals are spawned once at the start of the sweep.
            if (m_isStartedPlayingDeletingEffect == false)
            {
                m_isStartedPlayingDeletingEffect = true;
                OnDeletingEffect();
            }

            m_time += Time.deltaTime;
            // Example: with an interval of 0.05 and frames of 0.02, the first two polls return
            // false and the third (0.06) takes a step.
            if (m_time < m_row._IntervalDeletingDuration)
            {
                return false;
            }

            m_time = 0.0f;

            // Stays true only if every line has run off the board on both sides, which ends the
            // effect.
            bool isFinished = true;


            if (isColumnExplosion == true)
            {
                // Every column line shares one step counter. Example: with offsets -1, 0 and 1
                // around centre (3,4), step 2 bombs (2,6), (3,6), (4,6) upward and (2,2), (3,2),
                // (4,2) downward.
                for (int i = 0; i < relativeColumnIndexes.Count; i++)
                {
                    // At step 0 the up and down cells coincide with the centre line cell, so that
                    // cell is visited twice in the first step.
                    CellIndex2 upIndex = centerIndex + new CellIndex2(relativeColumnIndexes[i], m_columnCount);
                    if (XCSingleton<GameManager>.instance.IsValidTileXY(upIndex) == true)
                    {
                        // Cells already marked as bomb cells are not bombed again, but still count
                        // as on-board and keep the sweep going.
                        if (!XCSingleton<GameManager>.instance.IsBlockBombCell(upIndex.Index))
                        {
                            // Unlike the static helpers, passes 0 for the two arguments they fill
                            // with DeletingTag and the step number, and adds the effect ID.
                            XCSingleton<GameManager>.instance.BombingBlock(blockController.GetBlockData(), damage, upIndex.Index, QUAD_8DIRECTION.UP, 0, 0, specialEffectDataID);
                        }
                        isFinished = false;
                    }

                    CellIndex2 downIndex = centerIndex + new CellIndex2(relativeColumnIndexes[i], -m_columnCount);
                    if (XCSingleton<GameManager>.instance.IsValidTileXY(downIndex) == true)
                    {
                        if (!XCSingleton<GameManager>.instance.IsBlockBombCell(downIndex.Index))
                        {
                            XCSingleton<GameManager>.instance.BombingBlock(blockController.GetBlockData(), damage, downIndex.Index, QUAD_8DIRECTION.DOWN, 0, 0, specialEffectDataID);
                        }
                        isFinished = false;
                    }
                }

                // The column step advances only while some cell was still on the board.
                if (isFinished == false)
                {
                    // Because the counter is shared, shorter lines simply skip their off-board
                    // cells while the longest one keeps the sweep going.
                    m_columnCount++;
                }
            }

            if (isRowExplosion == true)
            {
                for (int i = 0; i < relativeRowIndexes.Count; i++)
                {
                    // For rows the step count is the x offset and the list entry the y offset; at
                    // step 0 the centre cell of each row is visited again, after any column pass.
                    CellIndex2 rightIndex = centerIndex + new CellIndex2(m_rowCount, relativeRowIndexes[i]);
                    if (XCSingleton<GameManager>.instance.IsValidTileXY(rightIndex) == true)
                    {
                        if (!XCSingleton<GameManager>.instance.IsBlockBombCell(rightIndex.Index))
                        {
                            XCSingleton<GameManager>.instance.BombingBlock(blockController.GetBlockData(), damage, rightIndex.Index, QUAD_8DIRECTION.RIGHT, 0, 0, specialEffectDataID);
                        }
                        isFinished = false;
                    }

                    CellIndex2 leftIndex = centerIndex + new CellIndex2(-m_rowCount, relativeRowIndexes[i]);
                    if (XCSingleton<GameManager>.instance.IsValidTileXY(leftIndex) == true)
                    {
                        if (!XCSingleton<GameManager>.instance.IsBlockBombCell(leftIndex.Index))
                        {
                            XCSingleton<GameManager>.instance.BombingBlock(blockController.GetBlockData(), damage, leftIndex.Index, QUAD_8DIRECTION.LEFT, 0, 0, specialEffectDataID);
                        }
                        isFinished = false;
                    }
                }

                // isFinished may already be false from the column pass, so m_rowCount keeps rising
                // while columns remain, even once every row cell is off the board; those cells are
                // just skipped.
                if (isFinished == false)
                {
                    m_rowCount++;
                }
            }

            // Column and row sweeps share isFinished, so a cross finishes only after both
            // directions leave the board.
            return isFinished;
        }


        //---------------------------------
        // 列のタイルを除去
        public static void BombingColumnCells(BlockController blockController, int damage, CellIndex2 startIndex)
        {
            // Runs the whole column at once, with no timing, and forwards the distance from the
            // start as the step number.
            int upNum = 0;
            while (true)
            {
                // Both loops start at distance 0, so the start cell is bombed twice, once as UP
                // and once as DOWN.
                CellIndex2 cell = startIndex + (upNum * new CellIndex2(0, 1));
                
                // Stops at the first cell IsValidTileXY rejects, so valid cells beyond it are not
                // reached, and an invalid start cell bombs nothing.
                if (XCSingleton<GameManager>.instance.IsValidTileXY(cell) == false)
                {
                    break;
                }

                // The block's DeletingTag and the distance upNum are forwarded, so BombingBlock
                // receives each cell's position in the chain.
                XCSingleton<GameManager>.instance.BombingBlock(blockController.GetBlockData(), damage, cell.Index, QUAD_8DIRECTION.UP, blockController.DeletingTag, upNum);

                upNum++;
            }

            int downNum = 0;
            while (true)
            {
                CellIndex2 cell = startIndex + (downNum * new CellIndex2(0, -1));


                if (XCSingleton<GameManager>.instance.IsValidTileXY(cell) == false)
                {
                    break;
                }

                XCSingleton<GameManager>.instance.BombingBlock(blockController.GetBlockData(), damage, cell.Index, QUAD_8DIRECTION.DOWN, blockController.DeletingTag, downNum);

                downNum++;
            }
        }

        /// <summary>
        /// Previews a column: blocks play their grid effect, empty cells get an explosion mark.
        /// </summary>
        public static void ColumnCellsPlayGridEffect(CellIndex2 startIndex)
        {
            // Walks the same cells as BombingColumnCells but only previews them, so the start cell
            // is previewed twice.
            int upNum = 0;
            while (true)
            {
                CellIndex2 cell = startIndex + (upNum * new CellIndex2(0, 1));


                if (XCSingleton<GameManager>.instance.IsValidTileXY(cell) == false)
                {
                    break;
                }

                BlockController target = XCSingleton<GameManager>.instance.GetBlockInPreviewByXY(cell.x, cell.y);
                if (target != null)
                {
                    target.PlayGridEffect(true, QUAD_8DIRECTION.UP);
                }
                else
                {
                    // Empty cells get an explosion mark so the preview shows the whole line, not
                    // just the occupied cells.
                    XCSingleton<GameManager>.instance.OnExplosionMark(cell.Index);
                }


                upNum++;
            }

            int downNum = 0;
            while (true)
            {
                CellIndex2 cell = startIndex + (downNum * new CellIndex2(0, -1));


                if (XCSingleton<GameManager>.instance.IsValidTileXY(cell) == false)
                {
                    break;
                }


                BlockController target = XCSingleton<GameManager>.instance.GetBlockInPreviewByXY(cell.x, cell.y);
                if (target != null)
                {
                    target.PlayGridEffect(true, QUAD_8DIRECTION.DOWN);
                }
                else
                {
                    XCSingleton<GameManager>.instance.OnExplosionMark(cell.Index);
                }

                downNum++;
            }

        }







        //---------------------------------
        // 行のタイルを除去
        public static void BombingRowCells(BlockController blockController, int damage, CellIndex2 startIndex)
        {
            // Mirrors BombingColumnCells along x: right from the start, then left, stopping at the
            // first cell IsValidTileXY rejects on each side.
            int rightNum = 0;
            while (true)
            {
                CellIndex2 cell = startIndex + (rightNum * new CellIndex2(1, 0));

                
                if (XCSingleton<GameManager>.instance.IsValidTileXY(cell) == false)
                {
                    break;
                }

                // The start cell is bombed here as RIGHT with step 0, and again in the left loop
                // as LEFT.
                XCSingleton<GameManager>.instance.BombingBlock(blockController.GetBlockData(), damage, cell.Index, QUAD_8DIRECTION.RIGHT, blockController.DeletingTag, rightNum);

                rightNum++;
            }


            int leftNum = 0;
            while (true)
            {
                CellIndex2 cell = startIndex + (leftNum * new CellIndex2(-1, 0));

                if (XCSingleton<GameManager>.instance.IsValidTileXY(cell) == false)
                {
                    break;
                }

                XCSingleton<GameManager>.instance.BombingBlock(blockController.GetBlockData(), damage, cell.Index, QUAD_8DIRECTION.LEFT, blockController.DeletingTag, leftNum);

                leftNum++;
            }

        }

        // 行のタイルをプレビュー
        public static void RowCellsPlayGridEffect(CellIndex2 startIndex)
        {
            // Row counterpart of ColumnCellsPlayGridEffect, with the same stopping rule and
            // explosion marks on empty cells.
            int rightNum = 0;
            while (true)
            {
                CellIndex2 cell = startIndex + (rightNum * new CellIndex2(1, 0));


                if (XCSingleton<GameManager>.instance.IsValidTileXY(cell) == false)
                {
                    break;
                }

                BlockController target = XCSingleton<GameManager>.instance.GetBlockInPreviewByXY(cell.x, cell.y);
                if (target != null)
                {
                    target.PlayGridEffect(true, QUAD_8DIRECTION.RIGHT);
                }
                else
                {
                    XCSingleton<GameManager>.instance.OnExplosionMark(cell.Index);
                }


                rightNum++;
            }


            int leftNum = 0;
            while (true)
            {
                CellIndex2 cell = startIndex + (leftNum * new CellIndex2(-1, 0));


                if (XCSingleton<GameManager>.instance.IsValidTileXY(cell) == false)
                {
                    break;
                }


                BlockController target = XCSingleton<GameManager>.instance.GetBlockInPreviewByXY(cell.x, cell.y);
                if (target != null)
                {
                    target.PlayGridEffect(true, QUAD_8DIRECTION.LEFT);
                }
                else
                {
                    XCSingleton<GameManager>.instance.OnExplosionMark(cell.Index);
                }

                leftNum++;
            }


        }



    }
}
