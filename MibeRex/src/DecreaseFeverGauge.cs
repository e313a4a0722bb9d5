using MibeRex;

/// <summary>
/// Lowers the player's fever gauge by the first parameter when the skill finishes; with no
/// parameter the gauge is emptied.
/// </summary>
public class DecreaseFeverGauge : BossSkillBase
{
    public override void OnFinishSkill()
    {
        int amount = m_regFunctionInfo.functionParam.Count > 0 ? ParseUtil.ConvertInt(m_regFunctionInfo.functionParam[0], 0) : GameManager.instance.feverGaugeMax;
        GameManager.instance.AddFeverGauge(ADD_FEVER_GAUGE_TYPE.BLOCK_DAMAGED, -amount);
    }
}
