using System.Collections;

/// <summary>
/// One essence pack sold through the store: PurchaseCode is its store SKU, Price its price in
/// dollars, Amount the essence it gives.
/// </summary>
public class CashShopData
{
    public CashShopData(Hashtable table)
    {
        ID = ParseUtil.ConvertInt(table["ID"]);
        InternalName = table["InternalName"] as string;
        IconName = table["IconName"] as string;
        Amount = ParseUtil.ConvertInt(table["Amount"]);
        Price = ParseUtil.ConvertFloat(table["Price"]);
        IsSale = ParseUtil.ConvertInt(table["IsSale"]) != 0;
        PurchaseCode = table["PurchaseCode"] as string;
    }

    public int ID { get; private set; }
    public string InternalName { get; private set; }
    public string IconName { get; private set; }
    public int Amount { get; private set; }
    public float Price { get; private set; }
    public bool IsSale { get; private set; }
    public string PurchaseCode { get; private set; }
}
