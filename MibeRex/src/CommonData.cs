/*
 * Holds global tuning values read from the top-level keys of one table, not from a "root" array.
 * The values cover heart count and refresh time, treasure timing, port prices and mileage
 * settings.
 */
using System.Collections;
using UnityEngine;


public class CommonData
{
    public CommonData(Hashtable table)
    {
        MaxHeart = ParseUtil.ConvertInt(table["MaxHeart"]);
        HeartRefreshSeconds = ParseUtil.ConvertInt(table["HeartRefreshSeconds"]);
        TreasureOpenSeconds = ParseUtil.ConvertInt(table["TreasureOpenSeconds"]);
        // Kept as a raw string; nothing here resolves it against the stage table.
        TreasureOpenStage = table["TreasureOpenStage"] as string;
        PortPriceCash = ParseUtil.ConvertFloat(table["PortPriceCash"]);
        PortPriceGold = ParseUtil.ConvertFloat(table["PortPriceGold"]);
        PortPriceConstant = ParseUtil.ConvertFloat(table["PortPriceConstant"]);
        MileageMax = ParseUtil.ConvertInt(table["MileageMax"]);
        // Read by CharacterData.GetMileageConvertNum as the amount subtracted from Grade before
        // multiplying.
        MileageConstant = ParseUtil.ConvertFloat(table["MileageConstant"]);
    }

    public int MaxHeart { get; private set; }
    public int HeartRefreshSeconds { get; private set; }
    public int TreasureOpenSeconds { get; private set; }
    public string TreasureOpenStage { get; private set; }
    public float PortPriceCash { get; private set; }
    public float PortPriceGold { get; private set; }
    public float PortPriceConstant { get; private set; }
    public int MileageMax { get; private set; }
    public float MileageConstant { get; private set; }
}
