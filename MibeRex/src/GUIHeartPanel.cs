/*
 * Heart panel that shows the heart count, a refill countdown, and buttons to buy hearts, ask
 * friends or watch an ad. Update rebuilds the panel whenever the heart count differs from the last
 * shown value, and refreshes the countdown every frame. Buying spends 9 essence for the common
 * maximum heart count, applying and saving it locally before sending the packet. Asking friends
 * records a time that hides the friend button for four hours; the ad path adds one heart on
 * success.
 */
using System;
using UnityEngine;

public class GUIHeartPanel : MonoBehaviour
{
    public UILabel m_titleLabel;
    public UILabel m_heartLabel;
    public GameObject m_timeObject;
    public UILabel m_timeLabel;
    public UILabel m_descriptionLabel;

    public UIGrid m_grid;
    public GameObject m_heartBuyBtn;
    public GameObject m_reqFriendBtn;
    public GameObject m_adPlayBtn;

    /// <summary>
    /// Last heart count shown. Update compares it with the live count, so any change to hearts
    /// triggers a rebuild.
    /// </summary>
    private long m_prevHeart;

    private void SetInfo()
    {
        m_prevHeart = XCSingleton<UserDataManager>.instance.UserData.Heart;
        m_heartLabel.text = m_prevHeart.ToString();

        // The title and description depend on whether hearts are empty. The keys ending in "1" are
        // used when the IOSFacebookEnabled flag is off.
        if (XCSingleton<UserDataManager>.instance.UserData.IsHeartEmpty)
        {
            m_titleLabel.text = DataManager.instance.String.Get("ui_heart_empty_title");
            if (PlayerPrefsData.IOSFacebookEnabled == true)
            {
                m_descriptionLabel.text = DataManager.instance.String.Get("ui_heart_empty_description");
            }
            else
            {
                m_descriptionLabel.text = DataManager.instance.String.Get("ui_heart_empty_description1");
            }
        }
        else
        {
            m_titleLabel.text = DataManager.instance.String.Get("ui_heart_request_title");
            if (PlayerPrefsData.IOSFacebookEnabled == true)
            {
                m_descriptionLabel.text = DataManager.instance.String.Get("ui_heart_request_description");
            }
            else
            {
                m_descriptionLabel.text = DataManager.instance.String.Get("ui_heart_request_description1");
            }
        }

        m_heartBuyBtn.SetActive(true);

        // The countdown is shown only while hearts are below full.
        m_timeObject.gameObject.SetActive(!XCSingleton<UserDataManager>.instance.UserData.IsHeartFull);

        if (XCSingleton<SocialManager>.instance.IsFacebookLoggedIn == true)
        {
            // Ticks left until four hours after the last friend request. For example, a request at
            // 10:00 checked at 12:30 leaves 1.5 hours, so the button stays hidden; from 14:00 on,
            // the value is zero or less and the button shows.
            long remainTime = (new DateTime(PlayerPrefsData.HeartRequestFriendTime).AddHours(4) - XCSingleton<TimeManager>.instance.CurTime).Ticks;
            if (remainTime <= 0)
            {
                m_reqFriendBtn.SetActive(true);
            }
            else
            {
                m_reqFriendBtn.SetActive(false);
            }
        }
        else
        {
            m_reqFriendBtn.SetActive(false);
        }

        // The ad button appears only while hearts are below full, since a watched ad adds one
        // heart.
        if (XCSingleton<UserDataManager>.instance.UserData.IsHeartFull == false)
        {
            m_adPlayBtn.SetActive(true);
        }
        else
        {
            m_adPlayBtn.SetActive(false);
        }
        // Re-lays out the grid after the buttons are toggled, so hidden buttons leave no gaps.
        m_grid.Reposition();
    }

    void Update()
    {
        if(m_prevHeart != XCSingleton<UserDataManager>.instance.UserData.Heart)
        {
            SetInfo();
            m_prevHeart = XCSingleton<UserDataManager>.instance.UserData.Heart;
        }

        UpdateTimeInfo();
    }

    void UpdateTimeInfo()
    {
        if (XCSingleton<UserDataManager>.instance.UserData.IsHeartFull == false)
        {
            // HeartUpdateRemainTime is read as ticks. Hours come from the truncated TotalHours, so
            // they do not wrap at a day; for example, 1h 5m 9s shows "01:05:09" and 25h 3m 7s
            // shows "25:03:07".
            TimeSpan remainTime = new TimeSpan(XCSingleton<UserDataManager>.instance.UserData.HeartUpdateRemainTime);
            m_timeLabel.text = ((int)remainTime.TotalHours).ToString("D2") + ":" + remainTime.Minutes.ToString("D2") + ":" + remainTime.Seconds.ToString("D2");
        }
    }

    public void OpenPanel()
    {
        gameObject.SetActive(true);
        SendMessage("OpenAnimation", SendMessageOptions.DontRequireReceiver);
        SetInfo();
    }

    public void ClosePanel()
    {
        SendMessage("CloseAnimation", SendMessageOptions.DontRequireReceiver);
    }

    public void BuyHeart()
    {
        // Below 9 essence, the player is sent to the cash shop instead; exactly 9 is enough.
        if (XCSingleton<UserDataManager>.instance.UserData.Essence < 9)
        {
            ClosePanel();
            GUICashShopPanel.instance.OpenPanel();
            return;
        }

        GUIServerLoadingPanel.instance.OpenPanel(GUIServerLoadingPanel.ConnectState.Connecting);

        // Same flow as the gold shop purchase: a connecting panel, a session refresh, and the fail
        // panel on failure.
        XCSingleton<NetworkManager>.instance.CheckAndRefreshSession(delegate(bool success)
        {
            if (!success)
            {
                GUIServerLoadingPanel.instance.OpenPanel(GUIServerLoadingPanel.ConnectState.Fail);
                return;
            }
        
            c2s.GoldBuy packet = new c2s.GoldBuy();
            packet.session_key = XCSingleton<SessionManager>.instance.SessionKey;
            packet.shop_id = 0;

            if (success == true)
            {
                // Essence is spent, hearts are added and the data is saved before the packet is
                // sent.
                XCSingleton<UserDataManager>.instance.UserData.UseEssence(9);
                XCSingleton<UserDataManager>.instance.UserData.AddHeart(DataManager.instance.Common.MaxHeart);
                XCSingleton<UserDataManager>.instance.SaveUserData();
                

                GUIServerLoadingPanel.instance.ClosePanel();
                GUISystemPanel.instance.Open("ui_heart_buy_complete_description", string.Empty, null);

                XCSingleton<NetworkManager>.instance.SendPacket(packet);
            }
            else
            {
                GUIServerLoadingPanel.instance.OpenPanel(GUIServerLoadingPanel.ConnectState.Fail);
                GUISystemPanel.instance.Open("ui_heart_buy_fail_description", "(DB_ERROR)", null);
            }
        });
        
    }

    public void RequestHeart()
    {
        if (XCSingleton<SocialManager>.instance.IsFacebookLoggedIn == true)
        {
            // The timestamp is saved before the send-heart UI opens, restarting the four-hour wait
            // checked in SetInfo.
            PlayerPrefsData.HeartRequestFriendTime = XCSingleton<TimeManager>.instance.CurTime.Ticks;
            XCSingleton<LobbyGUIManager>.instance.OpenSendHeart(GUISendHeart.Type.RequestHeart);
            ClosePanel();
        }
        else
        {
            // Without a Facebook login, the request goes to the menu's social button instead.
            GUIMenuPanel.instance.SocialBtnClicked();
            ClosePanel();
        }
    }

    public void RequestAdHeart()
    {
        GUIServerLoadingPanel.instance.OpenPanel(GUIServerLoadingPanel.ConnectState.Connecting);
        // The handler is assigned before the ad starts, so the result comes back here; assigning
        // replaces any earlier handler.
        XCSingleton<AdsManager>.instance.onCompletePlayAds = delegate(AdsManager.PlayAdsResult result)
        {
            GUIServerLoadingPanel.instance.ClosePanel();

            if (result.IsSuccess == true)
            {
                XCSingleton<UserDataManager>.instance.UserData.AddHeart(1);
            }
            else
            {
                // Load failures and other failures show different messages under the same title.
                if (result.IsLoadError == true)
                {
                    GUISystemPanel.instance.OpenWithString(DataManager.instance.String.Get("ui_appreview_title"),
                                                            DataManager.instance.String.Get("treasure_freead_cancel_detail1"), null);
                }
                else
                {
                    GUISystemPanel.instance.OpenWithString(DataManager.instance.String.Get("ui_appreview_title"),
                                                            DataManager.instance.String.Get("treasure_freead_cancel_detail"), null);
                }

            }
        };
        XCSingleton<AdsManager>.instance.PlayAdVideo();

        

        // The panel closes right away, without waiting for the ad result.
        ClosePanel();
    }
}
