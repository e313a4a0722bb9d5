/*
 * Parses each row of the JSON root array into a CashShopData, keeping file order. Each call hands
 * out the same list object.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The essence packs in file order.
/// </summary>
public class CashShopDataManager
{
    private List<CashShopData> m_list = new List<CashShopData>();

    public CashShopDataManager(Hashtable jsonHash)
    {
        ArrayList list = jsonHash["root"] as ArrayList;
        foreach (Hashtable t in list)
        {
            m_list.Add(new CashShopData(t));
        }
    }

    public List<CashShopData> GetCashShopDataList()
    {
        return m_list;
    }
}
