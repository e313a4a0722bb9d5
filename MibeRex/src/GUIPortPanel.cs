/*
 * Shows how long a closed port still has to wait and lets the player open it early for gold or
 * essence. OpenPanel fetches the port's PortInfo using the map control's name. Update then redraws
 * the countdown, progress bar and both prices every frame until the wait ends or the port is
 * bought; either event sets m_portInfo to null and closes the panel. Buying checks the balance and
 * sends the player to the matching shop when it is short. Otherwise it applies the opening
 * locally, plays the map animation and sends a PortOpen packet.
 */
using UnityEngine;
using c2s;

/// <summary>
/// Shows how long a port stays closed and opens it at once for gold or essence; the price falls
/// with the time left (PortInfo.GetGoldPrice / GetCashPrice).
/// </summary>
public class GUIPortPanel : MonoBehaviour
{
    public UILabel m_timeLabel;
    public UISlider m_timeSlider;
    public UILabel m_goldPriceLabel;
    public UILabel m_cashPriceLabel;

    private PortData m_portData;
    private PortInfo m_portInfo;
    private GUIStageMapPortCtrl m_portCtrl;

    public void OpenPanel(PortData portData, GUIStageMapPortCtrl portCtrl)
    {
        m_portData = portData;
        m_portCtrl = portCtrl;
        m_portInfo = XCSingleton<UserDataManager>.instance.StageClearData.GetPortInfo(portCtrl.m_portName);

        gameObject.SetActive(true);
        SendMessage("OpenAnimation", SendMessageOptions.DontRequireReceiver);

        UpdateInfo();
    }

    public void ClosePanel()
    {
        SendMessage("CloseAnimation", SendMessageOptions.DontRequireReceiver);
    }

    void Update()
    {
        if (m_portInfo == null)
            return;

        UpdateInfo();
    }

    void UpdateInfo()
    {
        long remain = m_portInfo.RemainOpenTime;

        // The wait is over: the port opens for free from the map, so there is nothing to buy.
        if (remain <= 0 || m_portInfo.Passed)
        {
            m_portInfo = null;
            ClosePanel();
            return;
        }

        System.TimeSpan ts = new System.TimeSpan(remain);
        // Hours are not wrapped at a day, so 26 hours 5 minutes 3 seconds shows as 26:05:03.
        m_timeLabel.text = ((int)ts.TotalHours).ToString() + ":" + ts.Minutes.ToString("D2") + ":" + ts.Seconds.ToString("D2");

        // The full wait in ticks is OpenMinutes × 600,000,000. With 60 minutes and 15 left, remain
        // is 9,000,000,000 of 36,000,000,000, and the bar shows 0.75 elapsed.
        long openTick = new System.DateTime(0).AddMinutes(m_portData.OpenMinutes).Ticks;
        m_timeSlider.value = 1.0f - (float)remain / (float)openTick;

        m_goldPriceLabel.text = m_portInfo.GetGoldPrice().ToString("n0");
        m_cashPriceLabel.text = m_portInfo.GetCashPrice().ToString("n0");
    }

    public void GoldBtnClicked()
    {
        if (m_portInfo == null)
            return;

        int price = m_portInfo.GetGoldPrice();
        // With too little gold, this panel closes and the gold shop opens without buying anything.
        if (price > XCSingleton<UserDataManager>.instance.UserData.Gold)
        {
            ClosePanel();
            GUIGoldShopPanel.instance.OpenPanel();
            return;
        }

        OpenPort(CommonConstants.PriceType_e.PT_GOLD, price);
    }

    public void CashBtnClicked()
    {
        if (m_portInfo == null)
            return;

        int price = m_portInfo.GetCashPrice();
        if (price > XCSingleton<UserDataManager>.instance.UserData.Essence)
        {
            ClosePanel();
            GUICashShopPanel.instance.OpenPanel();
            return;
        }

        OpenPort(CommonConstants.PriceType_e.PT_ESSENCE, price);
    }

    void OpenPort(CommonConstants.PriceType_e priceType, int price)
    {
        PortOpen.PortOpenInfo info = new PortOpen.PortOpenInfo();
        info.port_id = m_portData.ID;
        info.price_type = (int)priceType;
        info.price_param = price;
        info.open_time = XCSingleton<TimeManager>.instance.CurUnixTime;

        XCSingleton<UserDataManager>.instance.OnPortOpen(info);

        // Set to null before closing so Update and the buy buttons do nothing while the close
        // animation plays.
        m_portInfo = null;
        ClosePanel();

        m_portCtrl.StartPortAnimation(true);

        // If the session check fails, the packet goes to ServerSyncManager instead of being sent.
        XCSingleton<NetworkManager>.instance.CheckAndRefreshSession((bool success) =>
            {
                PortOpen packet = new PortOpen();
                packet.session_key = XCSingleton<SessionManager>.instance.SessionKey;
                packet.infos.Add(info);

                if (success)
                    XCSingleton<NetworkManager>.instance.SendPacket(packet, null, false);
                else
                    XCSingleton<ServerSyncManager>.instance.PacketErrorOccured(packet);
            });
    }
}
