/// <summary>
/// What the stage info popup and its ready-booster slots ask of their owner.
/// </summary>
public interface StageInfoInterface
{
    void OpenBoosterBuy(BoosterData boosterData);
    void GameStart(BoosterData[] boosterList, int playGold);
    void ClosePanel();
}
