/*
 * Boss skill that, on finishing, reads a centre, a range, a status name and a turn count from its
 * params, and adds that status to every block the range reaches.
 */
using System;
using MibeRex;

public class ChangeBlockStatus : BossSkillBase
{
    SPECIAL_STATUS_TYPE m_specialStatusType;
    int m_turn;

    public override void OnFinishSkill()
    {
        skill_range centerPosition = new skill_range((RegFunctionInfo)m_regFunctionInfo.functionParam[0]);
        skill_range nearRange = new skill_range((RegFunctionInfo)m_regFunctionInfo.functionParam[1]);

        string type = m_regFunctionInfo.functionParam[2] as string;
        // The name is matched case-insensitively; a name that is not an enum member makes
        // Enum.Parse throw.
        m_specialStatusType = (SPECIAL_STATUS_TYPE)Enum.Parse(typeof(SPECIAL_STATUS_TYPE), type, true);
        m_turn = (int)m_regFunctionInfo.functionParam[3];

        UpdateRange(centerPosition, nearRange);
    }

    protected override void OnUpdateRange(BlockController targetBlock)
    {
        targetBlock.AddSpecialStatus(new BlockSpecialStatus(m_specialStatusType, m_turn));
    }
}
