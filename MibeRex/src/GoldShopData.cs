/*
 * Holds one gold shop pack read from a JSON row: its ID, names, Amount, Price and a sale flag,
 * none of which change after construction.
 */
using System.Collections;

/// <summary>
/// One gold pack: Amount gold for Price essence.
/// </summary>
public class GoldShopData
{
    public GoldShopData(Hashtable table)
    {
        ID = ParseUtil.ConvertInt(table["ID"]);
        InternalName = table["InternalName"] as string;
        IconName = table["IconName"] as string;
        Amount = ParseUtil.ConvertInt(table["Amount"]);
        Price = ParseUtil.ConvertInt(table["Price"]);
        // Any nonzero IsSale value counts as on sale; for example, 2 gives true.
        IsSale = ParseUtil.ConvertInt(table["IsSale"]) != 0;
    }

    public int ID { get; private set; }
    public string InternalName { get; private set; }
    public string IconName { get; private set; }
    public int Amount { get; private set; }
    public int Price { get; private set; }
    public bool IsSale { get; private set; }
}
