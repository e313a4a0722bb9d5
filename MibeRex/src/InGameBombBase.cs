/*
 * Shared flow for in-game boosters aimed at one board cell. Mouse or touch input is mapped to
 * start, move and release. While the pointer moves, the guide bubble and explosion marks follow
 * the cell under it, and a release on a block that IsValidTargetBlock accepts executes the
 * booster. After that, input is ignored, and in the input-ready phase OnUpdatePhae plays a stage
 * sound and the booster effect. Once m_boosterEffectTime has passed, it hands over to the subclass
 * through UpdateExecuteBooster on every such frame. Subclasses set their effect, sound and range
 * in OnInitInGameBooster and read the released cell through CurCell.
 */
using UnityEngine;
using MibeRex;

/// <summary>
/// 인게임 부스터 Base
/// </summary>
public class InGameBombBase : BoosterDelegate
{
    protected Sprite m_boosterSprite;

    /// <summary>
    /// Set by OnExecuteBooster; from then on UpdateInput ignores input and OnUpdatePhae starts its
    /// work.
    /// </summary>
    private bool m_isExecuted;
    protected string m_boosterEffectName = "InGameBooster_1";
    /// <summary>
    /// Seconds of input-ready phase to wait after execution before UpdateExecuteBooster is first
    /// called.
    /// </summary>
    protected float m_boosterEffectTime = 2f;
    protected bool m_isBoosterEffectFixedPosition;
    protected Vector3 m_boosterEffectFixedPosition;
    protected string m_boosterSoundName = "item_gogle";

    private bool m_isEffectPlaying;
    /// <summary>
    /// Counts only frames in the input-ready phase and is separate from any timer a subclass keeps.
    /// </summary>
    private float m_time;

    private Vector3 m_inputPosition;
    /// <summary>
    /// Last cell seen by UpdateInput; after release it holds the released cell, which CurCell
    /// exposes to subclasses.
    /// </summary>
    private CellIndex2 m_prevCell;

    CellIndex2[] m_effectRange = { new CellIndex2(0,0) };

    protected override void OnInitBooster()
    {
        m_boosterSprite = XCSingleton<ResourceManager>.instance.GetBoosterIconSprite(m_boosterData.IconName);
        GUIBoosterInfo.instance.ShowBoosterInfo(m_boosterData, m_btnIndex);
        OnInitInGameBooster();
    }

    protected virtual void OnInitInGameBooster()
    {
    }

    protected override void OnExecuteBooster()
    {
        m_isExecuted = true;
        XCSingleton<SoundManager>.instance.PlaySoundClip(m_boosterSoundName);
    }

    public override void OnUpdatePhae(GAME_PHASE gamePhase)
    {
        if (!m_isExecuted)
            return;

        if (gamePhase == GAME_PHASE.INPUTABLE)
        {
            // The effect is created only on the first input-ready frame after execution.
            if (!m_isEffectPlaying)
            {
                XCSingleton<SoundManager>.instance.PlaySoundClip("booster_stage");

                GameObject aniObject = XCSingleton<XCObjectPool>.instance.CreateNGUIObject(m_boosterEffectName, XCSingleton<GameManager>.instance.tileRoot.gameObject);
                Vector3 pos = Vector3.zero;
                if (m_isBoosterEffectFixedPosition)
                {
                    pos = m_boosterEffectFixedPosition;
                    aniObject.transform.localPosition = pos;
                }
                else
                {
                    // The cell position is in the game camera's world; passing it through viewport
                    // coordinates places the NGUI effect at the same screen spot under the UI
                    // camera.
                    pos = XCSingleton<GameManager>.instance.GetBlockPosition(CurCell.x, CurCell.y, BLOCK_LAYER.UPPER_UPPER);
                    Camera gameCamera = XCSingleton<GameManager>.instance.GameCamera;
                    Camera uiCamera = XCSingleton<GameGUIManager>.instance.GUICamera;
                    pos = uiCamera.ViewportToWorldPoint(gameCamera.WorldToViewportPoint(pos));
                    pos.z = 0f;
                    aniObject.transform.position = pos;
                }
                m_isEffectPlaying = true;
            }

            m_time += Time.deltaTime;
            // From here on, UpdateExecuteBooster is called on every input-ready frame, so
            // subclasses guard one-time work with their own flag; for InGameBomb2 this starts 2.5
            // seconds after execution.
            if (m_time > m_boosterEffectTime)
            {
                UpdateExecuteBooster();
            }
        }
    }

    protected virtual void UpdateExecuteBooster()
    {
    }

    public override void UpdateMouseInput()
    {
        Vector2 inputPosition = ConvertInputPositionToWorldPosition(Input.mousePosition);
        if(Input.GetMouseButtonDown(0))
            UpdateInput(INPUT_STATUS.INPUT_START, inputPosition);
        else if(Input.GetMouseButton(0))
            UpdateInput(INPUT_STATUS.INPUT_PLAYING, inputPosition);
        else if(Input.GetMouseButtonUp(0))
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

    public CellIndex2 CurCell
    {
        get { return m_prevCell; }
    }

    void UpdateInput(INPUT_STATUS status, Vector3 position)
    {
        if (m_isExecuted)
            return;
        
        m_inputPosition = position;
        // The block looked up here is the middle-layer block and may be null.
        CellIndex2 curCell = XCSingleton<GameManager>.instance.GetCellIndexWithWorldPosition(m_inputPosition);
        BlockController targetBlock = XCSingleton<GameManager>.instance.GetBlockByXY(curCell.x, curCell.y, BLOCK_LAYER.MIDDLE);

        switch (status)
        {
            case INPUT_STATUS.INPUT_START:
                ShowBoosterGuide(targetBlock);
                break;

            case INPUT_STATUS.INPUT_PLAYING:
                // Redraws only when the pointer crosses into another cell, not on every held
                // frame.
                if (curCell != m_prevCell)
                {
                    ShowBoosterGuide(targetBlock);
                }
                break;

            case INPUT_STATUS.INPUT_END:
                if (IsValidTargetBlock(targetBlock))
                {
                    ExecuteBooster();
                    GUIBoosterInfo.instance.Close();
                }

                // Marks and guide are cleared on every release, valid or not.
                StopGridEffect();

                break;
        }

        // Assigned after the switch, so the move check above compares against the previous input's
        // cell.
        m_prevCell = curCell;
    }

    public void ShowBoosterGuide(BlockController targetBlock)
    {
        StopGridEffect();

        CellIndex2 curCell = XCSingleton<GameManager>.instance.GetCellIndexWithWorldPosition(m_inputPosition);
        Vector3 guidePosition = XCSingleton<GameManager>.instance.GetBlockPosition(curCell.x, curCell.y, BLOCK_LAYER.MIDDLE) + new Vector3(0.5f, 1.4f, -10f);
        // Valid block: available guide plus preview marks; any other block: unavailable guide
        // only; empty cell: nothing beyond the clear above.
        if (IsValidTargetBlock(targetBlock))
        {
            XCSingleton<GameManager>.instance.CurGUISpecialBlockGuidePlus.ActiveUseAvailable(m_boosterSprite, guidePosition);
            PlayGridEffect(curCell);
        }
        else if (targetBlock != null)
        {
            XCSingleton<GameManager>.instance.CurGUISpecialBlockGuidePlus.ActiveUseDisavailable(m_boosterSprite, guidePosition);
        }
    }

    public virtual void PlayGridEffect(CellIndex2 center)
    {
        for (int i = 0; i < m_effectRange.Length; i++)
        {
            // For example, center (3,4) with offset (-1,0) marks (2,4) if IsValidTileXY accepts
            // it.
            CellIndex2 targetCell = center + m_effectRange[i];
            if (XCSingleton<GameManager>.instance.IsValidTileXY(targetCell))
            {
                XCSingleton<GameManager>.instance.OnExplosionMark(targetCell.Index);
            }
        }
    }

    public void SetEffectRange(params CellIndex2[] list)
    {
        // Keeps the passed array itself, so later changes to that array also change the range.
        m_effectRange = list;
    }

    public void StopGridEffect()
    {
        XCSingleton<GameManager>.instance.CurGUISpecialBlockGuidePlus.DeactiveGuideBubble();
        XCSingleton<GameManager>.instance.OffAllExplosionMark();
    }

    /// <summary>
    /// Default rule: any non-null normal block can be targeted; InGameBomb3 narrows this.
    /// </summary>
    public virtual bool IsValidTargetBlock(BlockController block)
    {
        if (block == null)
            return false;

        if (block.IsNormalBlock)
            return true;

        return false;
    }
}
