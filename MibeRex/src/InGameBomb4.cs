/*
 * Booster that turns the released block into the rainbow special of its own block type and forces
 * it to break. When GetNearMixedBlock finds a neighbouring special block, the two are mixed
 * instead. The preview marks every block of the same type, or the mix function's area when a
 * partner exists, following the same branch as execution.
 */
using UnityEngine;
using MibeRex;

/// <summary>
/// 배경 블럭과 동종류 블럭 파괴
/// </summary>
public class InGameBomb4 : InGameBombBase
{
    /// <summary>
    /// Filled on each execution, because the rainbow data depends on the tapped block's type.
    /// </summary>
    private BlockData m_createBlockData;
    private bool m_isPlaying;

    /// <summary>
    /// No sound or effect range is set, so the base defaults apply; the range is never read because
    /// PlayGridEffect is overridden.
    /// </summary>
    protected override void OnInitInGameBooster()
    {
        m_isPlaying = false;
        m_boosterEffectName = "InGameBooster_4";
        m_boosterEffectTime = 1.8f;
    }

    protected override void UpdateExecuteBooster()
    {
        if (!m_isPlaying)
        {
            BlockController targetBlock = XCSingleton<GameManager>.instance.GetBlockByXY(CurCell.x, CurCell.y, BLOCK_LAYER.MIDDLE);
            if (targetBlock != null)
            {
                m_createBlockData = XCSingleton<ResourceManager>.instance.GetSpecialBlockData(targetBlock.BlockType, SPECIAL_BLOCK_TYPE.BLOCK_RAINBOW);
                targetBlock.ChangeBlockData(m_createBlockData);

                BlockController nearMixedBlock = XCSingleton<GameManager>.instance.GetNearMixedBlock(targetBlock);
                if (nearMixedBlock == null)
                {
                    XCSingleton<GameManager>.instance.AddForcedToBreakBlock(targetBlock);
                }
                else
                {
                    targetBlock.DoMixSpecialBlocksAction(targetBlock, nearMixedBlock);
                    XCSingleton<GameManager>.instance.AddForcedToBreakBlock(targetBlock);
                    XCSingleton<GameManager>.instance.AddForcedToBreakBlock(nearMixedBlock);
                }
            }
            m_isPlaying = true;
            // Conversion and break are queued once, and the booster finishes on the same frame.
            FinishBooster();
        }
    }

    public override void PlayGridEffect(CellIndex2 center)
    {
        BlockController targetBlock = XCSingleton<GameManager>.instance.GetBlockByXY(center.x, center.y, BLOCK_LAYER.MIDDLE);
        BlockController nearMixedBlock = XCSingleton<GameManager>.instance.GetNearMixedBlock(targetBlock);
        if (nearMixedBlock == null)
        {
            for (int i = 0; i < GameManager.MaxBlockNumber; i++)
            {
                BlockController checkBlock = XCSingleton<GameManager>.instance.GetBlockByIndex(i);
                if (checkBlock == null)
                    continue;

                // Compares against the tapped block's current type, because it is only turned into
                // a rainbow block on execution.
                if (checkBlock.BlockType == targetBlock.BlockType)
                {
                    checkBlock.PlayGridEffect(true, QUAD_8DIRECTION.CENTER);
                }
            }
        }
        else
        {
            // BLOCK_RAINBOW stands for the tapped block's side of the mix, matching what execution
            // converts it into; if there is no mix function, nothing is marked.
            SpecialBlockFunction func = SpecialBlockFunction.GetMixSpecialBlockFunction(SPECIAL_BLOCK_TYPE.BLOCK_RAINBOW, nearMixedBlock.SpecialBlockType);
            if (func == null)
                return;

            XCSingleton<GameManager>.instance.OnExplosionMark(targetBlock.CellIndex.Index);
            XCSingleton<GameManager>.instance.OnExplosionMark(nearMixedBlock.CellIndex.Index);

            func.MixPlayGridEffect(null, targetBlock, nearMixedBlock);
        }
    }
}
