/*
 * Lets the player recolour one matched block group with the type of another, driven by mouse or
 * first-touch input turned into world positions each frame. UpdateInput runs a press, drag and
 * release state machine. A press records the picked group, its colour, bubble effects and a
 * cursor. Each drag frame UpdateBubbleDragging matches the group under the pointer and moves the
 * target effects onto it. A release over an accepted group opens the confirm GUI, whose responses
 * lead to applying or dropping the change. The four block and animator lists and the cursor are
 * shared state that ClearInput empties, and m_isExecuted turns any input after the change into
 * FinishBooster.
 */
using System.Collections.Generic;
using UnityEngine;
using MibeRex;

namespace MibeRex
{
    /// <summary>
    /// Colouring booster: press a normal block to pick its colour group, drag onto another matched
    /// group and release to confirm; on confirm the target group takes the picked block type.
    /// </summary>
    public class BoosterColoringBlock : BoosterDelegate
    {
        /// <summary>
        /// Set once the colouring is applied; any later input then only finishes the booster.
        /// </summary>
        private bool m_isExecuted = false;
        /// <summary>
        /// Pooled cursor created only on a valid press; while it is null, drag frames do nothing,
        /// so it also marks that a drag is under way.
        /// </summary>
        private GameObject m_draggingBubbleCursor = null;
        /// <summary>
        /// Copied from the start block's ConnectLineColor on a valid press and used to tint every
        /// bubble, the cursor and the explosion effects; white until then.
        /// </summary>
        public Color m_selectedColor = Color.white;
        /// <summary>
        /// Filled in the same loop as m_selectedBlockControllers, one bubble per non-null block, so
        /// the two lists line up by index; ClearInput returns these bubbles to the pool.
        /// </summary>
        private List<Animator> m_selectedBlockControllerAnimators = new List<Animator>();
        private List<BlockController> m_selectedBlockControllers = new List<BlockController>();
        /// <summary>
        /// Bubbles over the current target group, discarded and rebuilt each time
        /// UpdateBubbleDragging accepts a different group.
        /// </summary>
        private List<Animator> m_targetBlockControllerAnimators = new List<Animator>();
        private List<BlockController> m_targetBlockControllers = new List<BlockController>();

        protected override void OnInitBooster()
        {
            // Cleared at init so a reused booster treats the next press as a new pick rather than
            // calling FinishBooster.
            m_isExecuted = false;
        }

        public override void UpdateMouseInput()
        {
            // Converted once before branching, so every phase uses the same raised world position.
            Vector2 position = (Vector2) ConvertInputPositionToWorldPosition(Input.mousePosition);
            // The down check comes first and the branches are exclusive, because GetMouseButton is
            // also true on the press frame; without else-if, one frame would both start and drag.
            if (Input.GetMouseButtonDown(0))
            {
	            UpdateInput(INPUT_STATUS.INPUT_START, position);
            }
            else if (Input.GetMouseButton(0))
            {
	            UpdateInput(INPUT_STATUS.INPUT_PLAYING, position);
            }
            else if (Input.GetMouseButtonUp(0))
            {
	            // Reached only on the frame the button is no longer held, since GetMouseButton is
	            // then false.
	            UpdateInput(INPUT_STATUS.INPUT_END, position);
            }
        }

        public override void UpdateTouchInput()
        {
            // Only the first touch is read.
            if (Input.touchCount == 0)
            {
                return;
            }

            // Goes through the same conversion as the mouse, so touch and mouse pick the same
            // block for the same screen point.
            Vector2 position = (Vector2) ConvertInputPositionToWorldPosition(Input.GetTouch(0).position);
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                UpdateInput(INPUT_STATUS.INPUT_START, position);
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Moved ||
                     Input.GetTouch(0).phase == TouchPhase.Stationary)
            {
                // Stationary counts as dragging, so the target check and cursor still run each
                // frame while the finger rests.
                UpdateInput(INPUT_STATUS.INPUT_PLAYING, position);
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Ended ||
                     Input.GetTouch(0).phase == TouchPhase.Canceled)
            {
                // A cancelled touch is handled like a release, so it either opens the confirm GUI
                // or clears the selection.
                UpdateInput(INPUT_STATUS.INPUT_END, position);
            }
        }

        /// <summary>
        /// Lifts y by a third of |y| / 3.8, e.g. y = -3.8 becomes -3.47, so the picked point sits
        /// slightly above the finger.
        /// </summary>
        public override Vector3 ConvertInputPositionToWorldPosition(Vector3 inputPosition, float customZOrder = 0f)
        {
            // Uses the main camera; any z it yields is overwritten below.
            Vector3 worldPosition = Camera.main.ScreenToWorldPoint(inputPosition);

            float yOffset = worldPosition.y;
            yOffset = Mathf.Abs(yOffset) / 3.8f;
            worldPosition.y += yOffset * 0.33f;

            // z is forced to customZOrder, 0 by default, so lookups and effect placement ignore
            // camera depth.
            worldPosition.z = customZOrder;
            return worldPosition;
        }

        /// <summary>
        /// Returns whether the group under position is a valid target and, when it is new, moves
        /// the target highlights and bubbles onto it.
        /// </summary>
        private bool UpdateBubbleDragging(Vector2 position)
        {
            // Null when the pointer is off the board; false is then returned with no change to the
            // highlights.
            BlockController endBlock = GameManager.instance.GetBlockWithWorldPosition((Vector3) position);
            if (endBlock == null)
            {
                return false;
            }

            List<BlockController> matchedBlockList = new List<BlockController>();
            GameManager.instance.GetMatchedBlock(endBlock, matchedBlockList, false);

            // Same size and every matched block already targeted means the group has not changed,
            // so the effects are not rebuilt each frame.
            bool sameList = (matchedBlockList.Count == m_targetBlockControllers.Count) ? true : false;
            if (sameList)
            {
                for (int j = 0; j < matchedBlockList.Count; j++)
                {
                    if (matchedBlockList[j] == null)
                    {
                        continue;
                    }

                    bool isFound = false;
                    for (int k = 0; k < m_targetBlockControllers.Count; k++)
                    {
                        if (matchedBlockList[j] == m_targetBlockControllers[k])
                        {
                            isFound = true;
                            break;
                        }
                    }

                    if (!isFound)
                    {
                        sameList = false;
                        break;
                    }
                }
            }

            // A target is rejected if it overlaps the picked group, has the same block type, or is
            // a special, blank or non-normal block.
            bool success = true;
            // Catches dragging back over the picked group; the loops do not break early, but the
            // result is the same.
            for (int i = 0; i < m_selectedBlockControllers.Count; i++)
            {
                for (int j = 0; j < matchedBlockList.Count; j++)
                {
                    if (m_selectedBlockControllers[i] == matchedBlockList[j])
                    {
                        success = false;
                    }
                }
            }
            // Only the first block of each list is compared, so the group's type is judged from
            // its first entry.
            if (m_selectedBlockControllers.Count > 0 && matchedBlockList.Count > 0 &&
                m_selectedBlockControllers[0].BlockType == matchedBlockList[0].BlockType)
            {
                success = false;
            }

            // These checks look only at the block directly under the pointer, not at the rest of
            // its group.
            if (endBlock.IsSpecial || endBlock.GetBlockData().IsBlank || !endBlock.IsNormalBlock)
            {
                success = false;
            }

            // Effects are rebuilt only for a new, acceptable group; a rejected group keeps the
            // previous target highlighted while still returning false.
            if (!sameList && success)
            {
                for (int i = 0; i < m_selectedBlockControllerAnimators.Count; i++)
                {
                    if (m_selectedBlockControllerAnimators[i] == null)
                    {
                        continue;
                    }

                    // Back to "Move" on the picked bubbles, reversing any change made while a
                    // target was shown.
                    m_selectedBlockControllerAnimators[i].Play("Move");
                }

                for (int i = 0; i < m_targetBlockControllers.Count; i++)
                {
                    if (m_targetBlockControllers[i] == null)
                    {
                        continue;
                    }

                    // Effects on the old targets are stopped before the list is cleared, since the
                    // list is the only reference this class keeps to them.
                    m_targetBlockControllers[i].StopDraggingBlockEffect();
                }
                m_targetBlockControllers.Clear();

                for (int i = 0; i < m_targetBlockControllerAnimators.Count; i++)
                {
                    if (m_targetBlockControllerAnimators[i] == null)
                    {
                        continue;
                    }


                    // Target bubbles go back to the object pool rather than being destroyed
                    // outright; the list is cleared only after every entry is handled.
                    XCSingleton<XCObjectPool>.instance.Destroy(m_targetBlockControllerAnimators[i].gameObject);

                }
                m_targetBlockControllerAnimators.Clear();

                for (int i = 0; i < matchedBlockList.Count; i++)
                {
                    if (matchedBlockList[i] == null)
                    {
                        continue;
                    }

                    matchedBlockList[i].PlayDraggingBlockEffect();
                    m_targetBlockControllers.Add(matchedBlockList[i]);

                    // Each target block gets its own bubble in the picked colour; blocks and
                    // animators are added in one loop, so the two target lists stay index-aligned.
                    GameObject effect = XCSingleton<XCObjectPool>.instance.CreateObject("eff_boost1_bubble", string.Empty);
                    effect.transform.position = matchedBlockList[i].SelfTransform.position;
                    Animator bubbleAnimator = effect.GetComponent<Animator>();
                    bubbleAnimator.Play("Idle");
                    m_targetBlockControllerAnimators.Add(bubbleAnimator);
                    XCChangeColor changeColor = effect.GetComponent<XCChangeColor>();

                    if (changeColor != null)
                    {
                        changeColor.ChangeColor(m_selectedColor);
                    }
                }
            }

            // An unchanged group that was already accepted still returns true, so releasing over
            // it counts as a valid target.
            return success;
        }

        /// <summary>
        /// Input is ignored until a valid start block exists, since the cursor is only created for
        /// one.
        /// </summary>
        private void UpdateInput(INPUT_STATUS status, Vector2 position)
        {
            if (!m_isExecuted)
            {
                if (status == INPUT_STATUS.INPUT_START)
                {
                    // Only a non-blank, non-special normal block starts a pick; otherwise nothing
                    // is recorded and no cursor exists, so the following drag and release do
                    // nothing useful.
                    BlockController startBlock = GameManager.instance.GetBlockWithWorldPosition((Vector3) position);
                    if (startBlock != null)
                    {
                        if (!startBlock.GetBlockData().IsBlank&& !startBlock.IsSpecial && startBlock.IsNormalBlock)
                        {
                            // The colour is taken before the bubbles are built, so every bubble
                            // and the cursor get it.
                            m_selectedColor = startBlock.GetBlockData().ConnectLineColor;
                            List<BlockController> matchedBlockList = new List<BlockController>();
                            GameManager.instance.GetMatchedBlock(startBlock, matchedBlockList, false);

                            for (int i = 0; i < matchedBlockList.Count; i++)
                            {
                                if (matchedBlockList[i] == null)
                                {
                                    continue;
                                }

                                matchedBlockList[i].PlayDraggingBlockEffect();
                                m_selectedBlockControllers.Add(matchedBlockList[i]);

                                GameObject effect = XCSingleton<XCObjectPool>.instance.CreateObject("eff_boost1_bubble", string.Empty);
                                effect.transform.position = matchedBlockList[i].SelfTransform.position;
                                Animator bubbleAnimator = effect.GetComponent<Animator>();
                                bubbleAnimator.Play("Idle");
                                m_selectedBlockControllerAnimators.Add(bubbleAnimator);
                                XCChangeColor changeColor = effect.GetComponent<XCChangeColor>();
                                if (changeColor != null)
                                {
                                    changeColor.ChangeColor(m_selectedColor);
                                }
                            }

                            // The cursor starts at the press point and follows the pointer on each
                            // drag frame.
                            m_draggingBubbleCursor = XCSingleton<XCObjectPool>.instance.CreateObject("eff_boost1_bubble_cursor", string.Empty);
                            m_draggingBubbleCursor.transform.position = (Vector3) position;
                            XCChangeColor cursorChangeColor = m_draggingBubbleCursor.GetComponent<XCChangeColor>();
                            if (cursorChangeColor != null)
                            {
                                cursorChangeColor.ChangeColor(m_selectedColor);
                            }
                        }
                    }
                }
                else if (status == INPUT_STATUS.INPUT_PLAYING)
                {
                    if (m_draggingBubbleCursor != null)
                    {
                        m_draggingBubbleCursor.transform.position = (Vector3) position;
                        // The result is ignored here; drag frames only move highlights, and
                        // acceptance is decided again on release.
                        UpdateBubbleDragging(position);
                    }
                }
                else if (status == INPUT_STATUS.INPUT_END)
                {
                    // Releasing over a valid target opens the confirm GUI; releasing anywhere else
                    // drops all selections and effects.
                    if (m_selectedBlockControllers.Count > 0 && UpdateBubbleDragging(position))
                    {
                        // Only the cursor is removed; the picked and target lists and their
                        // bubbles stay, since OnExecuteBooster reads those lists after confirm.
                        if (m_draggingBubbleCursor != null)
                        {
                            XCSingleton<XCObjectPool>.instance.Destroy(m_draggingBubbleCursor);
                            m_draggingBubbleCursor = null;
                        }

                        ShowBoosterGUI();
                    }
                    else
                    {
                        ClearInput();
                    }
                }
            }
            else
            {
                // Once executed, any input phase, even a press or drag, ends the booster.
                FinishBooster();
            }
        }
        
        public void ShowBoosterGUI()
        {
            // Passes the booster's icon name with ExecuteBooster as the confirm response and
            // DisableBooster as the cancel response.
            XCSingleton<GameGUIManager>.instance.guiUseBooster.Init(m_boosterData.IconName
                                                        , new GUIUseBooster.ResponseDelegate(this.ExecuteBooster)
                                                        , new GUIUseBooster.ResponseDelegate(this.DisableBooster));
        }

        /// <summary>
        /// Stops block effects, returns pooled bubbles and cursor to the pool, and empties all four
        /// lists so the next drag starts clean.
        /// </summary>
        private void ClearInput()
        {
            // Null entries are skipped; on empty lists the method only clears, so it can run more
            // than once.
            for (int i = 0; i < m_selectedBlockControllers.Count; i++)
            {
                if (m_selectedBlockControllers[i] == null)
                {
                    continue;
                }

                // Block effects are stopped on the controllers, while the bubbles are separate
                // pooled objects returned further down.
                m_selectedBlockControllers[i].StopDraggingBlockEffect();
            }
            m_selectedBlockControllers.Clear();

            for (int i = 0; i < m_targetBlockControllers.Count; i++)
            {
                if (m_targetBlockControllers[i] == null)
                {
                    continue;
                }

                m_targetBlockControllers[i].StopDraggingBlockEffect();
            }
            m_targetBlockControllers.Clear();

            if (m_draggingBubbleCursor != null)
            {
                // Setting the field to null afterwards makes drag frames ignored until a new valid
                // press.
                XCSingleton<XCObjectPool>.instance.Destroy(m_draggingBubbleCursor);
                m_draggingBubbleCursor = null;
            }

            for (int i = 0; i < m_selectedBlockControllerAnimators.Count; i++)
            {
                if (m_selectedBlockControllerAnimators[i] == null)
                {
                    continue;
                }
                XCSingleton<XCObjectPool>.instance.Destroy(m_selectedBlockControllerAnimators[i].gameObject);
            }
            m_selectedBlockControllerAnimators.Clear();

            for (int i = 0; i < m_targetBlockControllerAnimators.Count; i++)
            {
                if (m_targetBlockControllerAnimators[i] == null)
                {
                    continue;
                }
                XCSingleton<XCObjectPool>.instance.Destroy(m_targetBlockControllerAnimators[i].gameObject);
            }
            m_targetBlockControllerAnimators.Clear();
        }

        /// <summary>
        /// The target group is matched again from its first block so it reflects the board at
        /// confirm time.
        /// </summary>
        protected override void OnExecuteBooster()
        {
            // Without both groups nothing changes and m_isExecuted stays false, so the next press
            // is handled as a new pick.
            if(m_targetBlockControllers.Count == 0 || m_selectedBlockControllers.Count == 0)
            {
                return;
            }

            m_isExecuted = true;

            List<BlockController> matchedBlockList = new List<BlockController>();
            GameManager.instance.GetMatchedBlock(m_targetBlockControllers[0], matchedBlockList, false);

            // The target takes the default data of the picked group's block type, not only its
            // colour.
            BlockData colorBlockData = ResourceManager.instance.GetDefaultBlockData(m_selectedBlockControllers[0].BlockType);

            for (int i = 0; i < matchedBlockList.Count; i++)
            {
                // Every block in the regathered group receives the same colorBlockData returned
                // for the picked type.
                matchedBlockList[i].ChangeBlockData(colorBlockData);

                // Explosion effects are not kept in any list, so ClearInput does not return them
                // to the pool.
                GameObject effect = XCSingleton<XCObjectPool>.instance.CreateObject("eff_boost1_bubble_explosion", string.Empty);
                effect.transform.position = matchedBlockList[i].SelfTransform.position;
                XCChangeColor changeColor = effect.GetComponent<XCChangeColor>();
                if (changeColor != null)
                {
                    changeColor.ChangeColor(m_selectedColor);
                }
            }

            // Clears effects after the change; m_isExecuted stays true so the next input calls
            // FinishBooster.
            ClearInput();
        }

        protected override void OnDisableBooster()
        {
            // Cancelling drops all effects and selections and resets m_isExecuted, so the next
            // press starts a fresh pick instead of finishing the booster.
            ClearInput();
            m_isExecuted = false;
        }
    }
}
