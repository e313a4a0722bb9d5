/// <summary>
/// Same values as TreasureBoxData.PriceType_e, into which the server side casts it back.
/// </summary>
public enum TREASURE_PRICE_TYPE
{
    TPT_GOLD = 0,
    TPT_CASH = 1,
    TPT_MILEAGE = 2,
}
