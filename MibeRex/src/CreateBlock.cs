/*
 * Boss skill that sends a moving effect to each suitable block in a configured range. Each effect
 * carries the block data named in param 0 and the HP in param 1. The skill ends once every effect
 * has called back.
 */
using System.Collections.Generic;
using Google2u;
using MibeRex;

public class CreateBlock : BossSkillBase
{
    private BlockData m_blockData;
    private int m_blockHP;
    List<BlockEffectController> m_blockEffectControllers = new List<BlockEffectController>();

    public override void OnStartSkill()
    {
        string blockName = m_regFunctionInfo.functionParam[0] as string;
        m_blockData = XCSingleton<ResourceManager>.instance.GetBlockData(blockName);
        // Param 1 must be a boxed int, and params 2 and 3 must be RegFunctionInfo values, or the
        // casts throw.
        m_blockHP = (int)m_regFunctionInfo.functionParam[1];

        skill_range centerPosition = new skill_range((RegFunctionInfo)m_regFunctionInfo.functionParam[2]);
        skill_range nearRange = new skill_range((RegFunctionInfo)m_regFunctionInfo.functionParam[3]);

        UpdateRange(centerPosition, nearRange);
    }

    public override bool OnUpdateSkillEffect()
    {
        // If no block passed the filters, the list is empty and the skill finishes on the next
        // poll.
        return (m_blockEffectControllers.Count > 0 ? false : true);
    }

    public override void OnFinishSkill()
    {
    }

    protected override void OnUpdateRange(BlockController targetBlock)
    {
        // Only normal blocks that are both pickable and movable get an effect.
        if (targetBlock.IsNormalBlock == false) {
            return;
        }
        if (!targetBlock.IsPickable) {
            return;
        }

        if (targetBlock.IsMovable == false) {
            return;
        }

        BlockEffectController blockEffect = XCSingleton<XCObjectPool>.instance.CreateObject("BossSkillMovingEffect", "").GetComponent<BlockEffectController>();
        blockEffect.Init(targetBlock, m_blockData, m_blockHP, OnDestroyEffect);
        m_blockEffectControllers.Add(blockEffect);
    }

    private void OnDestroyEffect(BlockEffectController blockEffectController)
    {
        m_blockEffectControllers.Remove(blockEffectController);
    }
}
