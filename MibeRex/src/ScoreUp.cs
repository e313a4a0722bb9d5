/*
 * Character skill that adds score. Either trigger spawns a moving GUI effect. Its callback clears
 * the effect field, adds param 0 to the score and shows the same value in the score effect. The
 * polling methods finish once the field is null.
 */
using Google2u;
using MibeRex;

public class ScoreUp : CharacterSkillBase
{
    public BlockEffectController m_blockEffect;

    public override void DoActiveSkill()
    {
        m_blockEffect = XCSingleton<XCObjectPool>.instance.CreateNGUIObject("SkillMovingEffect", GameGUIManager.instance.gameObject).GetComponent<BlockEffectController>();
        m_blockEffect.Init(null, null, 0, false, OnAddScore);
    }

    public void OnAddScore(BlockEffectController blockEffect)
    {
        m_blockEffect = null;
        // Param 0 is read and unboxed twice here, so it must be stored as an int.
        GameManager.instance.AddScore((int)GetSkillParam(0));
        GameGUIManager.instance.guiScoreEffectCtrl.PlayScoreEffect((int)GetSkillParam(0));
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
        m_blockEffect.Init(null, null, 0, false, OnAddScore);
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
}
