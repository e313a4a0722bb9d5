/*
 * Character skill that sends up to a configured number of moving effects at random disturb blocks,
 * and bombs each target with a fixed damage when its effect lands. Effects are tracked in a list,
 * and each arrival removes its own effect. The skill reports finished once the list is empty. Its
 * active use is offered in the DELETEBLOCKS phase rather than the default turn-start phase.
 */
using UnityEngine;
using System.Collections.Generic;
using Google2u;
using MibeRex;

public class AttackDisturbBlock : CharacterSkillBase
{
    int m_number;
    int m_damage;
    List<BlockEffectController> m_blockEffects = new List<BlockEffectController>();

    public override GAME_PHASE ActiveSkillStartPhase { get { return (GAME_PHASE.DELETEBLOCKS); } }

    protected override void OnInit()
    {
        // Param 0 is the effect count and param 1 the damage; both must be stored as ints for the
        // unbox to succeed.
        m_number = (int)GetSkillParam(0);
        m_damage = (int)GetSkillParam(1);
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
        for (int i = 0; i < m_number; ++i) {
            BlockController	targetBlock	= GameManager.instance.GetRandomDisturbBlock();

            // ターゲットがいなくなったら終わり
            if (targetBlock == null) {
                break;
            }

            BlockEffectController	blockEffect	= XCSingleton<XCObjectPool>.instance.CreateNGUIObject("SkillMovingEffect", GameGUIManager.instance.gameObject).GetComponent<BlockEffectController>();
            blockEffect.Init(null, targetBlock, 0, false, OnAttackDisturbBlock);
            m_blockEffects.Add(blockEffect);
        }
    }

    bool C_OnUpdateSkillEffect()
    {
        if (m_blockEffects.Count == 0) {
            return true;
        }

        return false;
    }

    void OnAttackDisturbBlock(BlockEffectController effect)
    {
        // Removed before the liveness check, so an effect whose target has gone still counts as
        // done; otherwise the list would never empty and the skill would never finish.
        m_blockEffects.Remove(effect);

        if (effect.endBlockController == null || !effect.endBlockController.isActiveAndEnabled) {
            return;
        }

        GameObject	eff	= XCSingleton<XCObjectPool>.instance.CreateObject("eff_end_block");
        eff.transform.position	= effect.endBlockController.SelfTransform.position;

        GameManager.instance.BombingBlock(null, m_damage, effect.endBlockController.CellIndex.Index, QUAD_8DIRECTION.CENTER, 0, 0);
    }
}
