using MibeRex;

/// <summary>
/// Stops the player's fever gauge from rising for the turn count in the first parameter (one turn
/// when it is missing).
/// </summary>
public class BlockingFeverGauge : BossSkillBase
{
    public override void OnFinishSkill()
    {
        int turn = m_regFunctionInfo.functionParam.Count > 0 ? ParseUtil.ConvertInt(m_regFunctionInfo.functionParam[0], 1) : 1;
        GameManager.instance.BlockFeverGauge(turn);
    }
}
