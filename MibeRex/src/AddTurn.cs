/*
 * Grants extra turns as a character skill. Either trigger spawns a moving GUI effect under the GUI
 * manager. When the effect calls back, the field is cleared, booster turns are added and the turn
 * text is punched. The polling methods report completion once that field is null.
 */
using Google2u;
using MibeRex;

public class AddTurn : CharacterSkillBase
{
    public BlockEffectController m_blockEffect;

    public override void DoActiveSkill()
    {
        m_blockEffect = XCSingleton<XCObjectPool>.instance.CreateNGUIObject("SkillMovingEffect", GameGUIManager.instance.gameObject).GetComponent<BlockEffectController>();
        m_blockEffect.Init(null, null, 0, true, OnAddTurn);
    }

    public override bool OnUpdateActiveSkillEffect()
    {
        if (m_blockEffect == null) {
            return true;
        }
        else {
            return false;
        }
    }

    public override void DoPassiveSkill()
    {
        m_blockEffect = XCSingleton<XCObjectPool>.instance.CreateNGUIObject("SkillMovingEffect", GameGUIManager.instance.gameObject).GetComponent<BlockEffectController>();
        m_blockEffect.Init(null, null, 0, true, OnAddTurn);
    }


    public override bool OnUpdatePassiveSkillEffect()
    {
        if (m_blockEffect == null) {
            return true;
        }
        else {
            return false;
        }
    }

    public void OnAddTurn(BlockEffectController blockEffect)
    {
        m_blockEffect = null;
        // Param 0 is unboxed straight to int, so it must be stored as an int. The turns are added
        // only when the effect arrives, not when the skill triggers.
        GameManager.instance.gameCondition.AddBoosterTurn((int)GetSkillParam(0));
        GameManager.instance.PunchingTurnText(true);
    }
}
