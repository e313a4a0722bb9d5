using MibeRex;

/// <summary>
/// Has no overrides, so it only runs the shared delay and finishes on the next update.
/// </summary>
public class BlockingFeverGauge : BossSkillBase
{
}
