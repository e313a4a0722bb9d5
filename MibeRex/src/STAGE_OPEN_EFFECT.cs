/// <summary>
/// How the stage map shows a newly opened stage; ClientStageData rows name one of these.
/// </summary>
public enum STAGE_OPEN_EFFECT
{
    SOE_MOVE_STAGE,
    SOE_MOVE_THEME,
    SOE_HAVE_SPECIAL_EFFECT,
}
