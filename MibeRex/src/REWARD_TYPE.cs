/// <summary>
/// A reward's kind. Param1 is the amount; for a booster or a card, Param2 is its InternalName.
/// </summary>
public enum REWARD_TYPE
{
    RT_GOLD = 0,
    RT_ESSENCE = 1,
    RT_HEART = 2,
    RT_BOOSTER = 3,
    RT_CHAR = 4,
}
