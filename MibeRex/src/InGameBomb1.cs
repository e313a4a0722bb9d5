/*
 * Plus-shaped booster: once the base class's effect timer runs out, it deals one point of damage
 * to the released cell and its four orthogonal neighbours, puts a bubble effect on each valid
 * cell, then finishes once its own timer passes one second.
 */
using UnityEngine;
using MibeRex;

public class InGameBomb1 : InGameBombBase
{
    /// <summary>
    /// Offsets from CurCell; for a release on (3,4) the cells hit are (3,4), (2,4), (4,4), (3,3)
    /// and (3,5), and any that are not valid tiles are skipped.
    /// </summary>
    CellIndex2[] m_range = { new CellIndex2(0, 0), new CellIndex2(-1, 0), new CellIndex2(1, 0), new CellIndex2(0, -1), new CellIndex2(0, 1) };

    private bool m_isPlaying;
    private float m_time;

    protected override void OnInitInGameBooster()
    {
        m_isPlaying = false;
        SetEffectRange(m_range);
        m_time = 0f;
        m_boosterSoundName = "item_gogle";
    }

    protected override void UpdateExecuteBooster()
    {
        // The base calls this on every input-ready frame after its timer passes, so this flag
        // keeps the bombing to a single pass.
        if (!m_isPlaying)
        {
            for (int i = 0; i < m_range.Length; i++)
            {
                CellIndex2 targetCell = CurCell + m_range[i];
                if (XCSingleton<GameManager>.instance.IsValidTileXY(targetCell))
                {
                    XCSingleton<GameManager>.instance.BombingBlock(null, 1, targetCell.Index);
                    GameObject aniObject = XCSingleton<XCObjectPool>.instance.CreateObject("eff_boost1_bubble");
                    Vector3 bombPos = XCSingleton<GameManager>.instance.GetBlockPosition(targetCell.x, targetCell.y, BLOCK_LAYER.UPPER_UPPER);
                    bombPos.z += 0.1f;
                    aniObject.transform.position = bombPos;
                }
            }
            m_isPlaying = true;
        }

        m_time += Time.deltaTime;
        if (m_time > 1f)
        {
            FinishBooster();
        }
    }
}
