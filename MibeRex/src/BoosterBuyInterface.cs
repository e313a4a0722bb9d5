/// <summary>
/// Opens the purchase popup of a booster.
/// </summary>
public interface BoosterBuyInterface
{
    void OpenBoosterBuy(BoosterData boosterData);
}
