/*
 * Builds one GoldShopData for each entry of the JSON "root" array, keeping their order.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The gold packs in file order.
/// </summary>
public class GoldShopDataManager
{
    private List<GoldShopData> m_list = new List<GoldShopData>();

    public GoldShopDataManager(Hashtable jsonHash)
    {
        ArrayList list = jsonHash["root"] as ArrayList;
        foreach (Hashtable t in list)
        {
            m_list.Add(new GoldShopData(t));
        }
    }

    public List<GoldShopData> GetGoldShopDataList()
    {
        // The stored list itself is returned, so a caller's changes show up for every later
        // caller.
        return m_list;
    }
}
