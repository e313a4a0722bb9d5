/// <summary>
/// Same values as GameStageData.OpenCondition.TYPE.
/// </summary>
public enum STAGE_OPEN_CONDITION
{
    SOC_STAGE_CLEAR = 0,
    SOC_PORT_OPEN = 1,
}
