/*
 * Gold shop window that shows the player's gold and essence, fills one row per shop entry from a
 * reusable pool, and handles purchases. A buy first checks essence and opens the cash shop when it
 * is short. Otherwise it shows a connecting panel and refreshes the session, then changes local
 * balances, saves them, updates the labels and sends the purchase packet. The static instance is
 * set in Awake, cleared in OnDestroy, and looked up under the UIRoot on demand.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIGoldShopPanel : MonoBehaviour
{
    /// <summary>
    /// Signature for windowBtnEvent; ClosePanel raises it with index 0.
    /// </summary>
    public delegate void WindowBtnEvent(GUIGoldShopPanel panel, int index);

    public UILabel m_curGoldLabel;
    public UILabel m_curCashLabel;
    
    public UnityEngine.GameObject m_listItemPrefab;
    public UIGrid m_grid;

    public static GUIGoldShopPanel s_instance;

	/// <summary>
	/// Pooled rows kept across openings; rows beyond the current data count are hidden rather than
	/// destroyed.
	/// </summary>
	private List<GUIGoldShopListItem> m_itemList = new List<GUIGoldShopListItem>();

    public event WindowBtnEvent windowBtnEvent;

    /// <summary>
    /// The lookup includes inactive children, so the panel can be found even before its own Awake
    /// has run.
    /// </summary>
    public static GUIGoldShopPanel instance
    {
        get
        {
            if (s_instance == null)
            {
                UIRoot manager = GameObject.FindObjectOfType<UIRoot>();
                s_instance = manager.GetComponentInChildren<GUIGoldShopPanel>(true);
            }
            return s_instance;
        }
    }

	void Awake()
    {
        s_instance = this;
    }

    void OnDestroy()
    {
        s_instance = null;
    }

	public void OpenPanel()
    {
        gameObject.SetActive(true);

        // DontRequireReceiver keeps this silent when no component on the object defines
        // OpenAnimation.
        SendMessage("OpenAnimation", SendMessageOptions.DontRequireReceiver);

        SetInfo();
    }

	public void ClosePanel()
    {
        SendMessage("CloseAnimation", SendMessageOptions.DontRequireReceiver);

        // Subscribers are notified once and then all dropped, so they do not fire again on a later
        // close.
        if (windowBtnEvent != null)
            windowBtnEvent(this, 0);
        windowBtnEvent = null;
    }

    void SetInfo()
    {
        SetCurInfo();
        SetList();
    }

    void SetCurInfo()
    {
        m_curGoldLabel.text = XCSingleton<UserDataManager>.instance.UserData.Gold.ToString("n0");
        m_curCashLabel.text = XCSingleton<UserDataManager>.instance.UserData.Essence.ToString("n0");
    }

    void SetList()
    {
        int index = 0;

        foreach(GoldShopData shopData in DataManager.instance.GoldShop.GetGoldShopDataList())
        {
            // The pool grows only when the data has more entries than rows; for example, 5 entries
            // with 3 rows instantiates 2 more.
            if (index >= m_itemList.Count)
            {
                GameObject obj = (GameObject)Instantiate(m_listItemPrefab);
                GUIGoldShopListItem item = obj.GetComponent<GUIGoldShopListItem>();
                // The local transform is reset after parenting, so the grid positions the row from
                // a neutral state.
                obj.transform.parent = m_grid.transform;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localRotation = Quaternion.identity;
                obj.transform.localScale = Vector3.one;

                item.ShopPanel = this;

                m_itemList.Add(item);
            }

            m_itemList[index].SetShopData(shopData);
            index++;
        }

        // Hides leftover rows; for example, 3 entries with 5 pooled rows hides rows 3 and 4.
        for (int i = index; i < m_itemList.Count; i++)
        {
            m_itemList[i].gameObject.SetActive(false);
        }

        // Re-lays out the grid after the set of rows changes.
        m_grid.Reposition();
    }

    public void BuyBtnClicked(GoldShopData shopData)
    {
        // The price is compared against essence, because gold is bought with essence; a price
        // equal to the balance is allowed.
        if (shopData.Price > XCSingleton<UserDataManager>.instance.UserData.Essence)
        {
            GUICashShopPanel.instance.OpenPanel();
            ClosePanel();
            return;
        }

        GUIServerLoadingPanel.instance.OpenPanel(GUIServerLoadingPanel.ConnectState.Connecting);

        // After a failed session refresh, only the fail state of the loading panel is shown and
        // nothing is bought.
        XCSingleton<NetworkManager>.instance.CheckAndRefreshSession(delegate(bool success)
        {
            if (!success)
            {
                ServerErrorOccured();
                return;
            }

            c2s.GoldBuy packet = new c2s.GoldBuy();
            packet.session_key = XCSingleton<SessionManager>.instance.SessionKey;
            packet.shop_id = shopData.ID;

            if (success == true)
            {
                // Essence is spent, gold is added and the data is saved before the packet is sent.
                XCSingleton<UserDataManager>.instance.UserData.UseEssence(shopData.Price);
                XCSingleton<UserDataManager>.instance.UserData.AddGold(shopData.Amount);
                XCSingleton<UserDataManager>.instance.SaveUserData();

                SetCurInfo();

                GUIServerLoadingPanel.instance.ClosePanel();
                GUISystemPanel.instance.Open("ui_gold_buy_complete_description", string.Empty, null);


                XCSingleton<NetworkManager>.instance.SendPacket(packet);

            }
            else
            {
                ServerErrorOccured();
                GUISystemPanel.instance.Open("ui_gold_buy_fail_description", "(DB_ERROR)", null);
            }
        });
    }

    void ServerErrorOccured()
    {
        GUIServerLoadingPanel.instance.OpenPanel(GUIServerLoadingPanel.ConnectState.Fail);
    }
}
