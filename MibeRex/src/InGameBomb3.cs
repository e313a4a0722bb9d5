/*
 * Board-wide booster that damages every normal block whose animation is not face side, no matter
 * which cell is tapped; the release only has to land on such a block. Execution, preview and the
 * target check all apply the same two filters. It finishes about a second after the damage is
 * queued.
 */
using UnityEngine;
using MibeRex;

/// <summary>
/// 커버블록 파괴
/// </summary>
public class InGameBomb3 : InGameBombBase
{
    private bool m_isPlaying;
    private float m_time;

    protected override void OnInitInGameBooster()
    {
        m_isPlaying = false;
        m_time = 0f;
        m_boosterEffectName = "InGameBooster_3";
        m_boosterEffectTime = 2f;
        // The large effect is placed at a fixed local position under the tile root instead of over
        // the tapped cell.
        m_isBoosterEffectFixedPosition = true;
        m_boosterEffectFixedPosition = new Vector3(0f, 0.5f, 0f);
        m_boosterSoundName = "item_flush";
    }

    protected override void UpdateExecuteBooster()
    {
        if (!m_isPlaying)
        {
            // Scans every block index instead of using CurCell, and queues one point of damage
            // centred on each matching block.
            for (int i = 0; i < GameManager.MaxBlockNumber; i++)
            {
                BlockController targetBlock = XCSingleton<GameManager>.instance.GetBlockByIndex(i);
                if (targetBlock == null)
                    continue;
                if (!targetBlock.IsNormalBlock)
                    continue;
                if (!targetBlock.BlockAnimation.m_isFaceSide)
                {
                    XCSingleton<GameManager>.instance.AddBombingBlock(new DamageToBlockInfo(null, targetBlock.CellIndex, 1, false, QUAD_8DIRECTION.CENTER));
                    targetBlock.AddInGameBoosterEffect("Booster_3_Effect");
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

    public override void PlayGridEffect(CellIndex2 center)
    {
        for (int i = 0; i < GameManager.MaxBlockNumber; i++)
        {
            BlockController targetBlock = XCSingleton<GameManager>.instance.GetBlockByIndex(i);
            if (targetBlock == null)
                continue;
            if (!targetBlock.IsNormalBlock)
                continue;
            if (!targetBlock.BlockAnimation.m_isFaceSide)
            {
                // The preview ignores center and marks every block the execution scan would hit.
                targetBlock.PlayGridEffect(false, QUAD_8DIRECTION.CENTER);
            }
        }
    }

    public override bool IsValidTargetBlock(BlockController block)
    {
        if (block == null)
            return false;
        
        if (!block.IsNormalBlock)
            return false;

        // Only normal blocks that are not face side are accepted, so the tapped block is always
        // one of the blocks the scan hits.
        if (!block.BlockAnimation.m_isFaceSide)
            return true;

        return false;
    }
}
