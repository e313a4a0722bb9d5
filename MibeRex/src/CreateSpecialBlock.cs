/*
 * Character skill that, on either trigger, walks its configured range and sends a moving effect to
 * each normal block. As each effect arrives, its target becomes the block named in param 0,
 * provided the target is still alive and normal. A counter of effects in flight keeps the effect
 * field set until the last callback, and that field is what the polling methods check for
 * completion.
 */
using UnityEngine;
using Google2u;
using MibeRex;

public class CreateSpecialBlock : CharacterSkillBase
{
    string m_blockName;
    skill_range m_center;
    skill_range m_range;
    public BlockEffectController m_blockEffect;
    int m_pendingEffects;

    protected override void OnInit()
    {
        m_blockName	= (string)GetSkillParam(0);
        m_center	= (skill_range)GetSkillParam(1);
        m_range		= (skill_range)GetSkillParam(2);
    }

    public override void DoActiveSkill()
    {
        C_DoSkill();
    }

    public override bool OnUpdateActiveSkillEffect()
    {
        return C_OnUpdateSkillEffect();
    }

    public override void DoPassiveSkill()
    {
        C_DoSkill();
    }

    public override bool OnUpdatePassiveSkillEffect()
    {
        return C_OnUpdateSkillEffect();
    }

    void C_DoSkill()
    {
        UpdateRange(m_center, m_range);
    }

    protected override void OnUpdateRange(BlockController targetBlock)
    {
        if (targetBlock == null || !targetBlock.IsNormalBlock) {
            return;
        }

        // Only the last effect is kept in the field; the count of effects in flight decides when
        // the skill finishes.
        m_pendingEffects++;
        m_blockEffect = XCSingleton<XCObjectPool>.instance.CreateNGUIObject("SkillMovingEffect", GameGUIManager.instance.gameObject).GetComponent<BlockEffectController>();
        m_blockEffect.Init(null, targetBlock, 0, false, OnCreateSpecialBlock);
    }

    bool C_OnUpdateSkillEffect()
    {
        if (m_blockEffect == null) {
            return true;
        }
        else {
            return false;
        }
    }

    void OnCreateSpecialBlock(BlockEffectController effect)
    {
        // Example: three effects take the counter 3, 2, 1, 0, and only the third callback clears
        // the field. Clamping at 0 keeps an extra callback from driving the counter negative.
        if (--m_pendingEffects <= 0) {
            m_pendingEffects = 0;
            m_blockEffect = null;
        }

        if (effect.endBlockController == null || !effect.endBlockController.isActiveAndEnabled) {
            return;
        }

        // Both the block data and the controller must be normal before the data is swapped.
        if (!effect.endBlockController.GetBlockData().IsNormalBlock) {
            return;
        }

        if (effect.endBlockController.IsNormalBlock) {
            effect.endBlockController.ChangeBlockData(ResourceManager.instance.GetBlockData(m_blockName));
        }
    }
}
