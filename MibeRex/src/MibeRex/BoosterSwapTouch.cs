/*
 * Booster that swaps two board blocks chosen by two successive releases. The first release on a
 * normal, non-blank block selects it, and the second on such a block targets it. Each pick gets a
 * vortex effect, and the second also opens a confirm dialog with ExecuteBooster and DisableBooster
 * as callbacks and locks input. Executing swaps the blocks' preview cell indices and runs a
 * two-second coroutine on GameManager that spins and shrinks both blocks, refreshes their preview
 * positions, punches them back, then clears all state and finishes. Disabling clears the picks and
 * effects so input is accepted again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MibeRex
{

public class BoosterSwapTouch : BoosterDelegate
{
    /// <summary>
    /// True from the second pick until ClearAll; while it is set, UpdateInput ignores everything.
    /// </summary>
    private bool m_isExecuted;
    private BlockController m_selectedBlockController;
    /// <summary>
    /// Animators on the spawned vortex objects, kept so the coroutine can play their destroy state
    /// and ClearAll can destroy them.
    /// </summary>
    private Animator m_selectedBlockEffect;
    private BlockController m_targetBlockController;
    private Animator m_targetBlockEffect;

    protected override void OnInitBooster()
    {
        m_isExecuted = false;
    }

    public override void UpdateMouseInput()
    {
        Vector2 inputPosition = ConvertInputPositionToWorldPosition(Input.mousePosition);
        if (Input.GetMouseButtonDown(0))
            UpdateInput(INPUT_STATUS.INPUT_START, inputPosition);
        else if (Input.GetMouseButton(0))
            UpdateInput(INPUT_STATUS.INPUT_PLAYING, inputPosition);
        else if (Input.GetMouseButtonUp(0))
            UpdateInput(INPUT_STATUS.INPUT_END, inputPosition);
    }

    public override void UpdateTouchInput()
    {
        if (Input.touchCount == 0)
            return;

        Vector2 inputPosition = ConvertInputPositionToWorldPosition(Input.GetTouch(0).position);
        if (Input.GetTouch(0).phase == TouchPhase.Began) {
            UpdateInput(INPUT_STATUS.INPUT_START, inputPosition);
        } else if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary) {
            UpdateInput(INPUT_STATUS.INPUT_PLAYING, inputPosition);
        } else if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled) {
            UpdateInput(INPUT_STATUS.INPUT_END, inputPosition);
        }
    }

    /// <summary>
    /// Only releases make choices; start and move inputs change no state.
    /// </summary>
    private void UpdateInput(INPUT_STATUS status, Vector2 position)
    {
        if (m_isExecuted)
            return;

        if (status == INPUT_STATUS.INPUT_START)
        {

        }
        else if (status == INPUT_STATUS.INPUT_PLAYING)
        {
            BlockController selectedBlockController = XCSingleton<GameManager>.instance.GetBlockWithWorldPosition(position);
            if (selectedBlockController != null)
            {

            }
        }
        else if (status == INPUT_STATUS.INPUT_END)
        {
            // With no block selected yet, a release picks the first block; otherwise it picks the
            // target.
            if (m_selectedBlockController == null)
            {
                BlockController selectedBlockController = XCSingleton<GameManager>.instance.GetBlockWithWorldPosition(position);
                // A block must be non-null, normal and not blank to be picked; other releases are
                // ignored and the current step stays.
                if (selectedBlockController != null && selectedBlockController.IsNormalBlock && !selectedBlockController.GetBlockData().IsBlank)
                {
                    m_selectedBlockController = selectedBlockController;

                    GameObject shuffleEffect = XCSingleton<XCObjectPool>.instance.CreateObject("eff_boost2_vortex");
                    shuffleEffect.transform.position = m_selectedBlockController.SelfTransform.position;

                    m_selectedBlockEffect = shuffleEffect.GetComponent<Animator>();
                    m_selectedBlockEffect.Play(0);
                }
            }
            else
            {
                BlockController targetBlockController = XCSingleton<GameManager>.instance.GetBlockWithWorldPosition(position);
                if (targetBlockController != null && targetBlockController.IsNormalBlock && !targetBlockController.GetBlockData().IsBlank)
                {
                    m_targetBlockController = targetBlockController;

                    GameObject shuffleEffect = XCSingleton<XCObjectPool>.instance.CreateObject("eff_boost2_vortex");
                    shuffleEffect.transform.position = m_targetBlockController.SelfTransform.position;

                    m_targetBlockEffect = shuffleEffect.GetComponent<Animator>();
                    m_targetBlockEffect.Play(0);

                    // The player confirms or cancels through this dialog; until then the lock
                    // below keeps UpdateInput from acting.
                    XCSingleton<GameGUIManager>.instance.guiUseBooster.Init(m_boosterData.IconName, ExecuteBooster, DisableBooster);

                    m_isExecuted = true;
                }
            }
        }
    }

    protected override void OnExecuteBooster()
    {
        if (m_selectedBlockController == null || m_targetBlockController == null)
            return;

        // Each block is given the other's preview cell index; for blocks at (2,3) and (5,3), the
        // first gets (5,3) and the second gets (2,3).
        CellIndex2 selectedCellIndex = m_selectedBlockController.PreviewCellIndex;
        CellIndex2 targetCellIndex = m_targetBlockController.PreviewCellIndex;
        m_selectedBlockController.SetBlockIndex(targetCellIndex);
        m_targetBlockController.SetBlockIndex(selectedCellIndex);

        // Started on GameManager so the effect runs as a coroutine there.
        XCSingleton<GameManager>.instance.StartCoroutine(OnExecuteBoosterEffect());
    }

    private IEnumerator OnExecuteBoosterEffect()
    {
        // For one second, both blocks spin and scale down to zero while their vortex effects play
        // the destroy state on animator layer 1.
        iTween.RotateBy(m_selectedBlockController.gameObject, iTween.Hash("amount", new Vector3(0f, 0f, 1.5f), "time", 1f));
        iTween.ScaleTo(m_selectedBlockController.gameObject, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", 1f));
        iTween.RotateBy(m_targetBlockController.gameObject, iTween.Hash("amount", new Vector3(0f, 0f, 1.5f), "time", 1f));
        iTween.ScaleTo(m_targetBlockController.gameObject, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", 1f));
        m_selectedBlockEffect.Play("destroy", 1);
        m_targetBlockEffect.Play("destroy", 1);

        yield return new WaitForSeconds(1f);

        // Called once both blocks have shrunk away, after OnExecuteBooster has already swapped
        // their indices.
        m_selectedBlockController.RefreshPreviewBlockPosition();
        m_targetBlockController.RefreshPreviewBlockPosition();

        // Rotation and scale are restored before the punch, because the tweens left the blocks
        // turned and at zero size.
        m_selectedBlockController.SelfTransform.rotation = Quaternion.identity;
        m_targetBlockController.SelfTransform.rotation = Quaternion.identity;

        m_selectedBlockController.SelfTransform.localScale = Vector3.one;
        m_targetBlockController.SelfTransform.localScale = Vector3.one;

        iTween.PunchScale(m_selectedBlockController.gameObject, iTween.Hash("amount", new Vector3(1f, 1f, 1f), "time", 1f));
        iTween.PunchScale(m_targetBlockController.gameObject, iTween.Hash("amount", new Vector3(1f, 1f, 1f), "time", 1f));

        yield return new WaitForSeconds(1f);

        // reset
        m_selectedBlockController.SelfTransform.rotation = Quaternion.identity;
        // Set again after the punch so both blocks end upright at normal size.
        m_targetBlockController.SelfTransform.rotation = Quaternion.identity;

        m_selectedBlockController.SelfTransform.localScale = Vector3.one;
        m_targetBlockController.SelfTransform.localScale = Vector3.one;

        // Clearing destroys the vortex objects and re-enables input before FinishBooster.
        ClearAll();
        m_isExecuted = false;

        FinishBooster();
    }

    /// <summary>
    /// Drops both block references, destroys both vortex objects and unlocks input; each effect is
    /// null-checked, so this also works when only the first block was picked.
    /// </summary>
    private void ClearAll()
    {
        if (m_selectedBlockController != null)
        {
            m_selectedBlockController = null;
        }

        m_selectedBlockController = null;
        if (m_selectedBlockEffect != null)
        {
            Object.Destroy(m_selectedBlockEffect.gameObject);
            m_selectedBlockEffect = null;
        }

        if (m_targetBlockController != null)
        {
            m_targetBlockController = null;
        }

        m_targetBlockController = null;
        if (m_targetBlockEffect != null)
        {
            Object.Destroy(m_targetBlockEffect.gameObject);
            m_targetBlockEffect = null;
        }

        m_isExecuted = false;
    }

    protected override void OnDisableBooster()
    {
        // Resets both picks so the next release selects a first block again.
        ClearAll();
    }
}
}
