/*
 * Boss skill that sends a moving effect with no block data to each suitable block in the range
 * given by params 0 and 1. It ends once every effect has called back and left the tracking list.
 */
using System.Collections.Generic;
using MibeRex;

public class RemoveBlock : BossSkillBase
{
    private List<BlockEffectController> m_blockEffectControllers = new List<BlockEffectController>();

    public override void OnStartSkill()
    {
        skill_range centerPosition = new skill_range((RegFunctionInfo)m_regFunctionInfo.functionParam[0]);
        skill_range nearRange = new skill_range((RegFunctionInfo)m_regFunctionInfo.functionParam[1]);

        UpdateRange(centerPosition, nearRange);
    }

    public override bool OnUpdateSkillEffect()
    {
        return (m_blockEffectControllers.Count > 0 ? false : true);
    }

    public override void OnFinishSkill()
    {
    }

    protected override void OnUpdateRange(BlockController targetBlock)
    {
        // Same filter as block creation: only normal, pickable and movable blocks are targeted.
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
        blockEffect.Init(targetBlock, null, 0, OnDestroyEffect);
        m_blockEffectControllers.Add(blockEffect);
    }

    private void OnDestroyEffect(BlockEffectController blockEffectController)
    {
        m_blockEffectControllers.Remove(blockEffectController);
    }

    public override void OnInit()
    {
        // Clearing here drops effects left over from an earlier run, so a reused object does not
        // wait on them.
        m_blockEffectControllers.Clear();
    }
}
