/*
 * Booster that turns the released middle-layer block into the Booster_Bomb block and forces it to
 * break. When GetNearMixedBlock finds a neighbouring partner, the two blocks are combined and both
 * are forced to break. The 3x3 range drives the base preview marks, and the preview override makes
 * the same partner check, so the marks follow the branch that execution will take.
 */
using UnityEngine;
using MibeRex;

/// <summary>
/// 미니 폭탄 생성 + 파괴
/// </summary>
public class InGameBomb2 : InGameBombBase
{
    /// <summary>
    /// Centre plus all eight neighbours; used only for the preview marks when no mix partner is
    /// found.
    /// </summary>
    CellIndex2[] m_range = { new CellIndex2(0, 0), new CellIndex2(-1, 0), new CellIndex2(-1, -1), new CellIndex2(-1, 1), new CellIndex2(1, 0), new CellIndex2(0, -1), new CellIndex2(1, -1), new CellIndex2(1, 1), new CellIndex2(0, 1) };

    private BlockData m_createBlockData;
    private bool m_isPlaying;

    protected override void OnInitInGameBooster()
    {
        m_isPlaying = false;
        SetEffectRange(m_range);
        m_boosterEffectName = "InGameBooster_2";
        m_boosterEffectTime = 2.5f;
        m_createBlockData = XCSingleton<ResourceManager>.instance.GetBlockData("Booster_Bomb");
        m_boosterSoundName = "item_bok";
    }

    protected override void UpdateExecuteBooster()
    {
        if (!m_isPlaying)
        {
            // CurCell is the cell where the input was released; if it holds no middle-layer block,
            // nothing is converted but the booster still finishes.
            BlockController targetBlock = XCSingleton<GameManager>.instance.GetBlockByXY(CurCell.x, CurCell.y, BLOCK_LAYER.MIDDLE);
            if (targetBlock != null)
            {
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
            // Runs once and finishes on the same frame, so no timer of its own is kept.
            m_isPlaying = true;
            FinishBooster();
        }
    }

    public override void PlayGridEffect(CellIndex2 center)
    {
        BlockController targetBlock = XCSingleton<GameManager>.instance.GetBlockByXY(center.x, center.y, BLOCK_LAYER.MIDDLE);
        BlockController nearMixedBlock = XCSingleton<GameManager>.instance.GetNearMixedBlock(targetBlock);
        if (nearMixedBlock == null)
        {
            base.PlayGridEffect(center);
        }
        else
        {
            // The tapped block is not converted yet, so the mix is looked up with BLOCK_BOMB as
            // its side; if there is no mix function, nothing is marked.
            SpecialBlockFunction func = SpecialBlockFunction.GetMixSpecialBlockFunction(SPECIAL_BLOCK_TYPE.BLOCK_BOMB, nearMixedBlock.SpecialBlockType);
            if (func == null)
                return;

            XCSingleton<GameManager>.instance.OnExplosionMark(targetBlock.CellIndex.Index);
            XCSingleton<GameManager>.instance.OnExplosionMark(nearMixedBlock.CellIndex.Index);

            func.MixPlayGridEffect(null, targetBlock, nearMixedBlock);
        }
    }
}
