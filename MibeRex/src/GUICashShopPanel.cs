/*
 * Shows the player's gold and essence and one list item per essence pack, and runs a store
 * purchase when an item's buy button is clicked. BuyBtnClicked records the pack, opens the loading
 * panel and subscribes to the billing event. OnProductPurchased unsubscribes and closes the
 * loading panel. On a paid result with the matching SKU, it consumes the purchase, credits and
 * saves the essence, refreshes the labels and reports the buy to the server. ClosePanel fires
 * windowBtnEvent and then clears it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Essence ("cash") shop: each item is a real-money store purchase of its PurchaseCode. The essence
/// is added only when the store reports the purchase paid.
/// </summary>
public class GUICashShopPanel : MonoBehaviour
{
    /// <summary>
    /// ClosePanel raises this with index 0.
    /// </summary>
    public delegate void WindowBtnEvent(GUICashShopPanel panel, int index);

    public UILabel m_curGoldLabel;
    public UILabel m_curCashLabel;

    public GameObject m_listItemPrefab;
    public UIGrid m_grid;

    public static GUICashShopPanel s_instance;

    private List<GUICashShopListItem> m_itemList = new List<GUICashShopListItem>();
    private CashShopData m_buyingData;

    public event WindowBtnEvent windowBtnEvent;

    public static GUICashShopPanel instance
    {
        get
        {
            // The panel is found lazily under the first UIRoot, inactive panels included, so the
            // lookup works before this panel's Awake has run.
            if (s_instance == null)
            {
                UIRoot manager = GameObject.FindObjectOfType<UIRoot>();
                s_instance = manager.GetComponentInChildren<GUICashShopPanel>(true);
            }
            return s_instance;
        }
    }

    void Awake()
    {
        s_instance = this;
    }

    /// <summary>
    /// Unsubscribing here keeps the static billing event from calling a destroyed panel while a
    /// purchase is pending.
    /// </summary>
    void OnDestroy()
    {
        s_instance = null;
        AndroidInAppPurchaseManager.ActionProductPurchased -= OnProductPurchased;
    }

    public void OpenPanel()
    {
        gameObject.SetActive(true);

        // DontRequireReceiver lets the panel open without an animation component.
        SendMessage("OpenAnimation", SendMessageOptions.DontRequireReceiver);

        SetInfo();
    }

    public void ClosePanel()
    {
        SendMessage("CloseAnimation", SendMessageOptions.DontRequireReceiver);

        if (windowBtnEvent != null)
            windowBtnEvent(this, 0);
        // Listeners are cleared after firing, so each subscriber hears one close.
        windowBtnEvent = null;
    }

    void SetInfo()
    {
        SetCurInfo();
        SetList();
    }

    void SetCurInfo()
    {
        // With n0, values show with group separators and no decimals; for example, 12345 shows as
        // 12,345 under an en-US culture.
        m_curGoldLabel.text = XCSingleton<UserDataManager>.instance.UserData.Gold.ToString("n0");
        m_curCashLabel.text = XCSingleton<UserDataManager>.instance.UserData.Essence.ToString("n0");
    }

    void SetList()
    {
        int index = 0;

        foreach (CashShopData shopData in DataManager.instance.CashShop.GetCashShopDataList())
        {
            // Items are pooled: new ones are made only when the data outgrows the pool. For
            // example, 5 packs with 3 pooled items creates 2 more.
            if (index >= m_itemList.Count)
            {
                GameObject obj = (GameObject)Instantiate(m_listItemPrefab);
                GUICashShopListItem item = obj.GetComponent<GUICashShopListItem>();
                // The parent is set first, so the resets that follow are relative to the grid.
                obj.transform.parent = m_grid.transform;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localRotation = Quaternion.identity;
                obj.transform.localScale = Vector3.one;

                item.ShopPanel = this;

                m_itemList.Add(item);
            }

            m_itemList[index].gameObject.SetActive(true);
            m_itemList[index].SetShopData(shopData);
            m_itemList[index].RefreshPrice();
            index++;
        }

        // Pooled items beyond the current data count are hidden, not destroyed.
        for (int i = index; i < m_itemList.Count; i++)
        {
            m_itemList[i].gameObject.SetActive(false);
        }

        // Lays out the active children again after the show and hide changes.
        m_grid.Reposition();
    }

    public void BuyBtnClicked(CashShopData shopData)
    {
        // One purchase at a time; the store answers through ActionProductPurchased.
        if (m_buyingData != null)
            return;

        m_buyingData = shopData;

        GUIServerLoadingPanel.instance.OpenPanel(GUIServerLoadingPanel.ConnectState.Connecting);

        // The handler is subscribed per purchase and removed in OnProductPurchased, so one store
        // answer is handled once.
        AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
        AndroidInAppPurchaseManager.Client.Purchase(shopData.PurchaseCode);
    }

    void OnProductPurchased(BillingResult result)
    {
        // The first billing result after a buy is taken as its answer, whatever it is.
        AndroidInAppPurchaseManager.ActionProductPurchased -= OnProductPurchased;

        CashShopData shopData = m_buyingData;
        // The pending pack is cleared before any check, so a failed purchase also frees the panel
        // for another buy.
        m_buyingData = null;

        GUIServerLoadingPanel.instance.ClosePanel();

        // A result for a different SKU counts as a failure. Every failure shows the same message
        // and credits nothing.
        if (shopData == null || !result.IsSuccess || result.Purchase == null || result.Purchase.SKU != shopData.PurchaseCode)
        {
            GUISystemPanel.instance.Open("ui_cash_buy_fail_description", string.Empty, null);
            return;
        }

        // The essence is a consumable: it is consumed at once so it can be bought again.
        AndroidInAppPurchaseManager.Client.Consume(shopData.PurchaseCode);

        // The essence is credited and saved locally before the server hears of the buy.
        XCSingleton<UserDataManager>.instance.UserData.AddEssence(shopData.Amount);
        XCSingleton<UserDataManager>.instance.SaveUserData();

        SetCurInfo();

        GUISystemPanel.instance.Open("ui_cash_buy_complete_description", string.Empty, null);

        // The packet is built inside the session callback. If the session refresh fails, the
        // packet goes to ServerSyncManager's error path instead of being sent.
        XCSingleton<NetworkManager>.instance.CheckAndRefreshSession(delegate(bool success)
        {
            c2s.CashBuy packet = new c2s.CashBuy();
            packet.session_key = XCSingleton<SessionManager>.instance.SessionKey;
            // The server gets the row's ID, not its PurchaseCode.
            packet.shop_id = shopData.ID;

            if (success)
                XCSingleton<NetworkManager>.instance.SendPacket(packet);
            else
                XCSingleton<ServerSyncManager>.instance.PacketErrorOccured(packet);
        });
    }
}
