/*
 * Describes one treasure box read from a JSON table. This covers display data, draw weights for
 * normal and mileage draws, a cost, gold and cash ranges, and a price. The two GetRandom methods
 * roll an amount within an inclusive range and wrap it as a reward, or return null when the roll
 * is zero.
 */
using UnityEngine;
using System;
using System.Collections;

public class TreasureBoxData
{
    public TreasureBoxData(Hashtable boxTable)
    {
        ID = ParseUtil.ConvertInt(boxTable["ID"], 0);
        InternalName = boxTable["InternalName"] as string;
        DisplayName = boxTable["DisplayName"] as string;
        Ratio = ParseUtil.ConvertFloat(boxTable["Ratio"], 0f);
        MileageRatio = ParseUtil.ConvertFloat(boxTable["MileageRatio"], 0f);
        ClosedImage = boxTable["ClosedImage"] as string;
        OpenImage = boxTable["OpenImage"] as string;
        Cost = ParseUtil.ConvertInt(boxTable["Cost"], 0);

        // Gold, Cash and Price must be nested tables, because their inner keys are read without a
        // check that the table exists.
        Hashtable goldTable = boxTable["Gold"] as Hashtable;
        GoldMin = ParseUtil.ConvertInt(goldTable["Min"], 0);
        GoldMax = ParseUtil.ConvertInt(goldTable["Max"], 0);

        Hashtable cashTable = boxTable["Cash"] as Hashtable;
        CashMin = ParseUtil.ConvertInt(cashTable["Min"], 0);
        CashMax = ParseUtil.ConvertInt(cashTable["Max"], 0);

        Hashtable priceTable = boxTable["Price"] as Hashtable;
        // The price type is an integer index into PriceType_e, where 0 means gold, 1 cash and 2
        // mileage.
        PriceType = (PriceType_e)ParseUtil.ConvertInt(priceTable["Type"], 0);
        PriceParam = ParseUtil.ConvertInt(priceTable["Param"], 0);
    }

    public int ID { get; private set; }

    public string InternalName { get; private set; }

    public string DisplayName { get; private set; }

    public float Ratio { get; private set; }

    public float MileageRatio { get; private set; }

    public string ClosedImage { get; private set; }

    public string OpenImage { get; private set; }

    public int Cost { get; private set; }

    public int GoldMin { get; private set; }

    public int GoldMax { get; private set; }

    public int CashMin { get; private set; }

    public int CashMax { get; private set; }

    public RewardData GetRandomGoldReward()
    {
        // The integer overload of Range excludes its maximum, hence the +1. With Min 0 and Max 2
        // the roll is 0, 1 or 2, and a 0 means no gold.
        int amount = UnityEngine.Random.Range(GoldMin, GoldMax + 1);

        // zero is for none
        if (amount == 0)
        {
            return null;
        }

        // The amount travels as text in Param1, and Param2 is left empty.
        return new RewardData(REWARD_TYPE.RT_GOLD, amount.ToString(), string.Empty);
    }

    public RewardData GetRandomCashReward()
    {
        int amount = UnityEngine.Random.Range(CashMin, CashMax + 1);

        // zero is for none
        if (amount == 0)
        {
            return null;
        }

        // Cash is paid out under the essence reward type.
        return new RewardData(REWARD_TYPE.RT_ESSENCE, amount.ToString(), string.Empty);
    }

    public enum PriceType_e
    {
        TPT_GOLD,
        TPT_CASH,
        TPT_MILEAGE,
    }

    public PriceType_e PriceType { get; private set; }
    public int PriceParam { get; private set; }
}
