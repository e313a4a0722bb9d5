/// <summary>
/// Sprite names and texts shared by the reward and price widgets. Sprite names are those of the
/// common atlas; texts come from the string table.
/// </summary>
public static class GUICommon
{
    public static string RewardTypeSpriteName(REWARD_TYPE type, string param1, string param2)
    {
        switch (type)
        {
            case REWARD_TYPE.RT_GOLD: return "gold_icon";
            case REWARD_TYPE.RT_ESSENCE: return "cash_icon";
            case REWARD_TYPE.RT_HEART: return "heart_icon";
            case REWARD_TYPE.RT_BOOSTER: return "booster_icon";
            case REWARD_TYPE.RT_CHAR: return "card_icon";
        }
        return string.Empty;
    }

    /// <summary>
    /// An amount for money and hearts; a booster's name and count; a card's name.
    /// </summary>
    public static string RewardToString(REWARD_TYPE type, string param1, string param2)
    {
        StringData strData = DataManager.instance.String;
        string amount = ParseUtil.ConvertInt(param1).ToString("n0");
        switch (type)
        {
            case REWARD_TYPE.RT_BOOSTER:
                BoosterData booster = DataManager.instance.Booster.GetBoosterData(param2);
                return (booster != null ? strData.Get(booster.UIName) : string.Empty) + " x" + amount;
            case REWARD_TYPE.RT_CHAR:
                CharacterData character = DataManager.instance.Character.GetCharacterData(param2);
                return character != null ? strData.Get(character.DispalyName) : string.Empty;
        }
        return amount;
    }

    public static string GetBoosterPriceSpriteName(BoosterData.PRICE_TYPE type)
    {
        switch (type)
        {
            case BoosterData.PRICE_TYPE.BPT_GOLD: return "gold_icon";
            case BoosterData.PRICE_TYPE.BPT_ESSENCE: return "cash_icon";
            case BoosterData.PRICE_TYPE.BPT_TIME: return "time_icon";
        }
        return string.Empty;
    }

    public static string GetTreasurePriceSpriteName(TreasureBoxData.PriceType_e type)
    {
        switch (type)
        {
            case TreasureBoxData.PriceType_e.TPT_GOLD: return "gold_icon";
            case TreasureBoxData.PriceType_e.TPT_CASH: return "cash_icon";
            case TreasureBoxData.PriceType_e.TPT_MILEAGE: return "mileage_icon";
        }
        return string.Empty;
    }

    /// <summary>
    /// The currency's name, from the keys ui_common_gold, ui_common_cash and ui_common_mileage.
    /// </summary>
    public static string TreasurePriceTypeString(TreasureBoxData.PriceType_e type)
    {
        switch (type)
        {
            case TreasureBoxData.PriceType_e.TPT_GOLD: return DataManager.instance.String.Get("ui_common_gold");
            case TreasureBoxData.PriceType_e.TPT_CASH: return DataManager.instance.String.Get("ui_common_cash");
            case TreasureBoxData.PriceType_e.TPT_MILEAGE: return DataManager.instance.String.Get("ui_common_mileage");
        }
        return string.Empty;
    }
}
