/*
 * Handles entering each game phase and the per-turn bookkeeping. ChangeGamePhase records the old
 * phase, tells observers it ended and the new one began, then runs OnTurnStart, OnInputable or
 * OnTurnEnd for those phases; Update calls it as each phase finishes. The rest keeps cell arrays
 * in step when blocks leave, drives grid selection, explosion marks and colour highlighting during
 * a drag, and chooses which special block a group makes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace MibeRex
{
    public partial class GameManager : XCSingleton<GameManager>
    {
        #region phase_Member
        private GAME_PHASE m_gamePhase;
        /// <summary>
        /// NOT_AVAILABLE until the first phase change.
        /// </summary>
        private GAME_PHASE m_prevGamePhase = GAME_PHASE.NOT_AVAILABLE;
        private FEVER_PHASE m_feverPhase;
        /// <summary>
        /// Raised by AddFeverGauge up to m_feverGaugeMax, which InitGame sets to 15 * MaxHeight,
        /// and reset to 0 when fever ends.
        /// </summary>
        private int m_feverGauge;
        private int m_feverGaugeMax;

        private GameCondition m_gameCondition;

        #endregion
        #region phase_function
        public GAME_PHASE PrevGamePhase
        {
            get { return m_prevGamePhase; }
        }

        /// <summary>
        /// Does nothing after game end. Otherwise it resets the essence total, calls OnTurnStart on
        /// every block in every layer, warns when turns run low, advances fever and fever blocking,
        /// ages respawn reservations and tells observers.
        /// </summary>
        public void OnTurnStart()
        {
            if (m_isGameEnd)
            {
                return;
            }

            m_skillEssenceInTurn = 0;

            for (int i = 0; i < m_block_all.Count; i++)
            {
                for (int j = 0; j < m_block_all[i].Length; j++)
                {
                    if (m_block_all[i][j] == null)
                        continue;

                    m_block_all[i][j].OnTurnStart();
                }
            }

            // Only the first game-over condition with 5 or fewer left is examined, and the warning
            // fires only at exactly 5, so it plays once as the count passes through 5. Example:
            // max 20 with 15 used gives 5 and warns; 16 used gives 4 and stays silent.
            for (int i = 0; i < m_gameCondition.gameOverConditions.Count; ++i)
            {
                if (m_gameCondition.gameOverConditions[i] == null)
                    continue;

                int remainCount = m_gameCondition.gameOverConditions[i].GetMaxCount() - m_gameCondition.gameOverConditions[i].GetCurCount();
                if (remainCount <= 5)
                {
                    if (remainCount == 5)
                    {
                        if (!isBossStage)
                        {
                            StartCoroutine(PlayBgmIngameWarning());
                        }
                        XCSingleton<GameGUIManager>.instance.ShowTurnWarning();
                    }
                    break;
                }
            }

            // Fever ends once m_feverModeTurn passes s_feverModeTurn; the gauge restarts from 0
            // and AddFeverGauge can fill it again.
            if (m_feverPhase == FEVER_PHASE.FEVER_PLAYING)
            {
                m_feverModeTurn++;
                if (m_feverModeTurn > s_feverModeTurn)
                {
                    m_feverModeTurn = 0;
                    m_feverGauge = 0;
                    m_feverPhase = FEVER_PHASE.FEVER_WAIT;
                }
            }
            // One blocking turn is used per turn start; BlockFeverGauge keeps the larger of the
            // old and new counts.
            if (m_feverGaugeBlockingTurn > 0)
                m_feverGaugeBlockingTurn--;
            OnAddTurnToBlockRespawnReservation();
            XCSingleton<ObserverManager>.instance.OnTurnStart();
        }

        /// <summary>
        /// Stops all music, plays the warning clip and waits frame by frame while its controller is
        /// active, then loops the warning music; a null controller skips the wait.
        /// </summary>
        private IEnumerator PlayBgmIngameWarning()
        {
            StopAllBGM();

            SoundClipController soundController = XCSingleton<SoundManager>.instance.PlaySoundClip("warning", string.Empty, false);

            while(soundController != null && soundController.isActiveAndEnabled)
            {
                yield return null;
            }
            XCSingleton<SoundManager>.instance.PlaySoundClip("bgm_ingame_warning", string.Empty, true);
        }

        /// <summary>
        /// Only notifies observers, and not after game end.
        /// </summary>
        public void OnTurnEnd()
        {
            if (m_isGameEnd)
            {
                return;
            }
       
            XCSingleton<ObserverManager>.instance.OnTurnEnd();
        }

        /// <summary>
        /// Prepares a new input phase: opens a preserved booster on the first turn only, resets the
        /// idle timer, refreshes block animations and the preview layer, and reshuffles when no
        /// move exists. IsExistWillMatchedBlock also stores the hint that Update shows after idle
        /// time.
        /// </summary>
        public void OnInputable()
        {
            if (m_isGameEnd)
            {
                return;
            }
            if (m_isFirstTurn && !string.IsNullOrEmpty(PreservedUseBoosterName))
            {
                XCSingleton<GameGUIManager>.instance.m_guiBoosterCtrl.OpenUseBooster(PreservedUseBoosterName);
            }

            m_isFirstTurn = false;

            m_boredTime = 0f;

            RefreshAllBlockAnimations();
            RefreshAllBlockMiddlePreview();

            // The rearrange is told not to snap positions, so blocks travel to their new cells
            // through ShufflingEffect, which sets s_isShuffling and holds Update until it ends.
            if (!IsExistWillMatchedBlock())
            {
                Debug.Log("No Match BLock");
                RearrangeAllNormalBlocks(0, true, false);
                StartCoroutine(ShufflingEffect());
            }

            m_inputDelegate.StartInputPhase();
            XCSingleton<GameGUIManager>.instance.UpdateGameOverNumberText();
        }

        /// <summary>
        /// Returns at once when the phase is unchanged, so an enter handler never runs twice in a
        /// row for one phase. Observers get OnEndPhase for the old phase before the change and
        /// OnStartPhase after it, and the enter handler runs last.
        /// </summary>
        public void ChangeGamePhase(GAME_PHASE gamePhase)
        {
            if (m_gamePhase == gamePhase)
                return;
            m_prevGamePhase = m_gamePhase;
            XCSingleton<ObserverManager>.instance.OnEndPhase(m_gamePhase);
            m_gamePhase = gamePhase;
            XCSingleton<ObserverManager>.instance.OnStartPhase(m_gamePhase);
            

            if (m_gamePhase == GAME_PHASE.TURNSTART)
            {
                OnTurnStart();
            }
            if (m_gamePhase == GAME_PHASE.INPUTABLE)
            {
                OnInputable();
            }
            if (m_gamePhase == GAME_PHASE.TURNEND)
            {
                OnTurnEnd();
            }
        }

        /// <summary>
        /// Clears the block from its layer array. A single-cell block is removed from its own cell
        /// when it is there; a multi-cell block, or one not found at its CellIndex, is removed from
        /// every slot holding it by a full scan.
        /// </summary>
        public void RemoveFromCell(BlockController blockController)
        {
            if (blockController == null)
            {
                return;
            }

            BlockController[] blockControllers = GetBlockControllerArray(blockController.GetBlockData().BlockLayer);

            bool isMultiOccupy = blockController.GetBlockData().IsMultiBlockOccupy;

            if (!isMultiOccupy)
            {
                if (IsValidTileXY(blockController.CellIndex))
                {
                    if (blockControllers[blockController.CellIndex.Index] == blockController)
                    {
                        blockControllers[blockController.CellIndex.Index] = null;
                        return;
                    }
                }
            }

            for (int i = 0; i < blockControllers.Length; i++)
            {
                if (blockControllers[i] == null)
                    continue;

                if (blockControllers[i] == blockController)
                {
                    blockControllers[i] = null;
                }
            }
        }

        /// <summary>
        /// Same as RemoveFromCell for the preview layer, keyed on PreviewCellIndex; blocks of other
        /// layers are ignored because the preview mirrors only the middle layer.
        /// </summary>
        public void RemoveFromPreviewCell(BlockController blockController)
        {
            if (blockController == null)
            {
                return;
            }

            if (blockController.GetBlockData().BlockLayer != BLOCK_LAYER.MIDDLE)
            {
                return;
            }

            bool isMultiOccupy = blockController.GetBlockData().IsMultiBlockOccupy;

            if (!isMultiOccupy)
            {
                if (IsValidTileXY(blockController.PreviewCellIndex))
                {
                    if (m_block_middle_preview[blockController.PreviewCellIndex.Index] == blockController)
                    {
                        m_block_middle_preview[blockController.PreviewCellIndex.Index] = null;
                        return;
                    }
                }
            }

            for (int i = 0; i < m_block_middle_preview.Length; i++)
            {
                if (m_block_middle_preview[i] == null)
                    continue;

                if (m_block_middle_preview[i] == blockController)
                {
                    m_block_middle_preview[i] = null;
                }
            }
        }

        /// <summary>
        /// Ends input from outside Update: switches to DELETEDECISION and clears selection and
        /// explosion marks.
        /// </summary>
        public void EndInputablePhase()
        {
            ChangeGamePhase(GAME_PHASE.DELETEDECISION);
            UnselectAllGrids();
            OffAllExplosionMark();
        }

        #region phase_tur_func
        /// <summary>
        /// Steps the preview move of each middle block not in excepts and returns true only when
        /// every one reports done; all blocks are stepped even after one is unfinished.
        /// </summary>
        public bool PreviewMoveBlocks(System.Collections.Generic.List<BlockController> excepts)
        {
            bool ret = true;
            for (int i = 0; i < m_block_middle.Length; i++)
            {
                if (m_block_middle[i] == null)
                {
                    continue;
                }

                bool isExcept = false;
                if (excepts != null)
                {
                    for (int j = 0; j < excepts.Count; j++)
                    {
                        if (excepts[j] == null)
                            continue;

                        if (m_block_middle[i] == excepts[j])
                        {
                            isExcept = true;
                            break;
                        }
                    }
                }
                if (isExcept)
                {
                    continue;
                }

                if (m_block_middle[i].PreviewMoveBlock() == false)
                {
                    ret = false;
                }
            }
            return ret;
        }

        /// <summary>
        /// Plays the matched preview move on each listed block.
        /// </summary>
        public void PreviewMatchedBlocks(System.Collections.Generic.List<BlockController> matchedBlocks)
        {
            for (int i = 0; i < matchedBlocks.Count; i++)
            {
                if (matchedBlocks[i] == null)
                    continue;

                matchedBlocks[i].PreviewMoveMatchedBlock();
            }
        }

        /// <summary>
        /// Highlights only the listed blocks' cells, clearing all others first.
        /// </summary>
        public void SelectDraggingGrids(System.Collections.Generic.List<BlockController> blocks)
        {
            UnselectAllGrids();
            for (int i = 0; i < blocks.Count; i++)
            {
                if (blocks[i] == null)
                    continue;

                CellIndex2 cellIndex = blocks[i].CellIndex;
                if (IsValidTileXY(cellIndex))
                {
                    m_grid[cellIndex.Index].SelectGrid();
                }
            }
        }

        public void UnselectAllGrids()
        {
            for (int i = 0; i < m_grid.Length; i++)
            {
                if (m_grid[i] == null)
                    continue;

                m_grid[i].UnselectGrid();
            }
        }
        /// <summary>
        /// Out-of-range indexes and empty grid slots are ignored.
        /// </summary>
        public void OnExplosionMark(int index)
        {
            if (index < 0 || index >= m_grid.Length)
            {
                return;
            }
            if (m_grid[index] == null)
            {
                return;
            }
            m_grid[index].MarkExplosion();
        }

        /// <summary>
        /// True when the cell has a grid tile that is not already marked.
        /// </summary>
        public bool IsExplosionMarkOnable(int index)
        {
            if (index < 0 || index >= m_grid.Length)
            {
                return false;
            }
            if (m_grid[index] == null)
            {
                return false;
            }
            return !m_grid[index].IsMakrExplosionOn();
        }

        public void OffExplosionMark(int index)
        {
            if (index < 0 || index >= m_grid.Length)
            {
                return;
            }
            if (m_grid[index] == null)
            {
                return;
            }
            m_grid[index].UnmarkExplosion();
        }

        public void OffAllExplosionMark()
        {
            for (int i = 0; i < m_grid.Length; i++)
            {
                if (m_grid[i] == null)
                    continue;

                m_grid[i].UnmarkExplosion();
            }
        }


        /// <summary>
        /// During a drag, greys middle blocks of other colours to 178/255 per channel and enlarges
        /// same-coloured ones to 1.18 times the default scale with the dragging effect; colourless
        /// blocks are left alone. ClearAllCheckBlockType undoes all of this.
        /// </summary>
        public void CheckBlockTypeWithColor(BLOCK_TYPE blockType)
        {
            for (int i = 0; i < m_block_middle.Length; i++)
            {
                if (m_block_middle[i] == null)
                    continue;

                if (m_block_middle[i].BlockType == BLOCK_TYPE.BLOCK_NO_COLOR)
                    continue;
                if (m_block_middle[i].BlockType != blockType)
                {
                    m_block_middle[i].ChangeBlockColor(new Color(178f / 255f, 178f / 255f, 178f / 255f));
                    m_block_middle[i].SetIsDraggingBlock(false);
                }
                else
                {
                    m_block_middle[i].ChangeImageScale(BlockAnimationBase.BlockAnimationDefaultScale * 1.18f);
                    m_block_middle[i].PlayDraggingBlockEffect();
                    m_block_middle[i].SetIsDraggingBlock(true);
                }
            }
        }

        public void ClearAllCheckBlockType()
        {
            for (int i = 0; i < m_block_middle.Length; i++)
            {
                if (m_block_middle[i] == null)
                    continue;

                m_block_middle[i].ChangeBlockColor(Color.white);
                m_block_middle[i].ChangeImageScale(BlockAnimationBase.BlockAnimationDefaultScale);
                m_block_middle[i].SetIsDraggingBlock(false);
            }
        }

        /// <summary>
        /// Scans a column from the top row down and returns the lowest row reached before a blank
        /// block. On a 9-high board a blank block at row 5 gives 6; no blank block gives 0 and one
        /// at the top row gives MaxHeight.
        /// </summary>
        public int GetMaxYByX(int x)
        {
            int maxIndex = MaxHeight;
            for (int j = MaxHeight - 1; j >= 0; j--)
            {
                int index = GetBlockIndex(x, j);
                if (m_block_middle[index] != null)
                {
                    if (m_block_middle[index].GetBlockData().IsBlank)
                    {
                        break;
                    }
                }
                maxIndex = Mathf.Min(maxIndex, j);
            }
            return maxIndex;
        }
        #region Check_Func
        /// <summary>
        /// Chooses the special type from group size and shape: 10 or more makes a rainbow, 8 or 9 a
        /// bomb, and 6 or 7 a cross, column or row bomb as the longest row and column are equal,
        /// column-longer or row-longer. Fewer than 6 gives NewSpecialBlockInfo.Null. Example: 7
        /// blocks with CheckMaxRow 4 and CheckMaxColumn 2 make a row bomb.
        /// </summary>
        public NewSpecialBlockInfo CreateSpecialBlock(int matchBlockCount, BlockController blockController, System.Collections.Generic.List<CellIndex2> matchedCell)
        {
            int longestRow = CheckMaxRow(matchedCell);
            int longestColumn = CheckMaxColumn(matchedCell);

            if (matchBlockCount >= 10)
            {
                return new NewSpecialBlockInfo(blockController.BlockType, SPECIAL_BLOCK_TYPE.BLOCK_RAINBOW, blockController.CellIndex);
            }
            if (matchBlockCount >= 8)
            {
                return new NewSpecialBlockInfo(blockController.BlockType, SPECIAL_BLOCK_TYPE.BLOCK_BOMB, blockController.CellIndex);
            }
            if (matchBlockCount >= 6 && longestRow == longestColumn)
            {
                return new NewSpecialBlockInfo(blockController.BlockType, SPECIAL_BLOCK_TYPE.BLOCK_CROSS_BOMB, blockController.CellIndex);
            }
            if (matchBlockCount >= 6 && longestColumn > longestRow)
            {
                return new NewSpecialBlockInfo(blockController.BlockType, SPECIAL_BLOCK_TYPE.BLOCK_COLUMN_BOMB, blockController.CellIndex);
            }
            if (matchBlockCount >= 6 && longestRow > longestColumn)
            {
                return new NewSpecialBlockInfo(blockController.BlockType, SPECIAL_BLOCK_TYPE.BLOCK_ROW_BOMB, blockController.CellIndex);
            }
            return NewSpecialBlockInfo.Null;
        }
        #endregion
        #endregion
        #endregion

    }
}
