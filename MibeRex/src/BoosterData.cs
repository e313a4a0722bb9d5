/*
 * Parses one booster row from a decoded JSON Hashtable into read-only properties and a list of
 * unlock conditions. Numeric fields go through ParseUtil.ConvertInt and are cast to the enums, so
 * a number outside an enum becomes an unnamed value of it rather than an error. String fields are
 * null when absent or not strings, except EffectParam, which falls back to empty.
 */
using System.Collections;

/// <summary>
/// One booster row. UIName and Description are string keys; IconName and NpcIconName load
/// from MibeRex/BoosterIcon/. EffectParam is comma-separated text that each effect reads its own way.
/// </summary>
public class BoosterData
{
    public enum TYPE
    {
        BT_READY = 0,
        BT_INGAME = 1,
        BT_CONTINUE = 2,
    }

    /// <summary>
    /// The values after BET_NONE count up from 1 in the order listed, so reordering them changes
    /// what the stored numbers mean.
    /// </summary>
    public enum EFFECT_TYPE
    {
        BET_NONE = 0,
        BET_ADD_TURN,
        BET_CREATE_SPECIAL_BLOCK,
        BET_DESTROY_BLOCK,
        BET_RESPAWN_PROB,
        BET_IN_GAME_BOMB_1,
        BET_IN_GAME_BOMB_2,
        BET_IN_GAME_BOMB_3,
        BET_IN_GAME_BOMB_4,
    }

    /// <summary>
    /// BPT_TIME boosters cost nothing: one comes free every PriceParam seconds.
    /// </summary>
    public enum PRICE_TYPE
    {
        BPT_GOLD = 0,
        BPT_ESSENCE = 1,
        BPT_TIME = 2,
    }

    /// <summary>
    /// An unlock rule parsed from one entry of the row's OpenCondition array.
    /// </summary>
    public class OpenCondition
    {
        public enum Type_e
        {
            STAGE_COMPLETE = 0,
        }

        public OpenCondition(Hashtable table)
        {
            Type = (Type_e)ParseUtil.ConvertInt(table["Type"]);
            Param = table["Param"] as string;
        }

        public Type_e Type { get; private set; }
        // The stage InternalName for STAGE_COMPLETE.
        public string Param { get; private set; }
    }

    public BoosterData(Hashtable table)
    {
        ID = ParseUtil.ConvertInt(table["ID"]);
        InternalName = table["InternalName"] as string;
        UIName = table["UIName"] as string;
        Description = table["Description"] as string;
        IconName = table["IconName"] as string;
        NpcIconName = table["NpcIconName"] as string;
        Type = (TYPE)ParseUtil.ConvertInt(table["Type"]);
        EffectType = (EFFECT_TYPE)ParseUtil.ConvertInt(table["EffectType"]);
        // EffectParam is never null, so each effect can split it without a null check.
        EffectParam = table["EffectParam"] as string ?? string.Empty;
        PriceType = (PRICE_TYPE)ParseUtil.ConvertInt(table["PriceType"]);
        PriceParam = ParseUtil.ConvertInt(table["PriceParam"]);
        BuyAmount = ParseUtil.ConvertInt(table["BuyAmount"]);
        Max = ParseUtil.ConvertInt(table["Max"]);

        // A missing or non-array OpenCondition gives an empty array, not null. An entry that is
        // not a Hashtable passes null to OpenCondition, whose indexer then throws.
        ArrayList openConditions = table["OpenCondition"] as ArrayList;
        OpenConditions = new OpenCondition[openConditions != null ? openConditions.Count : 0];
        for (int i = 0; i < OpenConditions.Length; ++i)
        {
            OpenConditions[i] = new OpenCondition(openConditions[i] as Hashtable);
        }
    }

    public int ID { get; private set; }
    public string InternalName { get; private set; }
    public string UIName { get; private set; }
    public string Description { get; private set; }
    public string IconName { get; private set; }
    public string NpcIconName { get; private set; }
    public TYPE Type { get; private set; }
    public EFFECT_TYPE EffectType { get; private set; }
    public string EffectParam { get; private set; }
    public PRICE_TYPE PriceType { get; private set; }
    public int PriceParam { get; private set; }
    public int BuyAmount { get; private set; }
    public int Max { get; private set; }
    public OpenCondition[] OpenConditions { get; private set; }
}
