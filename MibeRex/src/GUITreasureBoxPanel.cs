/*
 * Drives the treasure-box panel: every frame it redraws two cooldown bars (the free box on a timer
 * from user data, the ad box on a 120-second timer from player prefs) and enables each open button
 * only when its timer has run out. Clicks end in BuyTreasureBox or its inline copy in
 * FreeOpenBtnClicked, which roll rewards, close this panel, show the opening panel, apply the
 * result to user data and then send a TreasureOpen packet after a session check. If the session
 * check fails, the packet goes to the server sync manager instead. Paid boxes pass through a
 * yes/no dialog, so the chosen box is kept in m_boxData until that dialog answers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class GUITreasureBoxPanel : MonoBehaviour
{
    public Texture m_shadowBoxTexture;
    public GameObject m_freeObject;
    public UILabel m_timeLabel;
    public UISlider m_timeSlider;
    public UITexture m_freeBoxTexture;
    public UIButton m_freeOpenBtn;
    public UILabel m_adTimeLabel;
    public UISlider m_adTimeSlider;
    public UIButton m_adOpenBtn;

    /// <summary>
    /// Filled from the data manager on every OpenPanel, so it holds nothing before the first open.
    /// </summary>
    List<TreasureBoxData> m_treasureList = new List<TreasureBoxData>();

    /// <summary>
    /// The box waiting on the yes/no dialog; BuyOpenBtnClicked sets it and
    /// YesOrNoPanel_windowBtnEvent buys it.
    /// </summary>
    private TreasureBoxData m_boxData;
    private GUITreasureBoxItem[] m_guiTreasureBoxItems;

    /// <summary>
    /// Out-of-range indices map to the nearest end, e.g. index 7 with 5 boxes returns entry 4 and
    /// index -2 returns entry 0.
    /// </summary>
    public TreasureBoxData GetTreasureBoxData(int index)
    {
        return m_treasureList[Mathf.Clamp(index, 0, m_treasureList.Count-1)];
    }
    
    private void Update()
    {
        UpdateTimer();
    }

    private void UpdateTimer()
    {
        // Remaining free-box cooldown in ticks; zero or less means the free box can be opened.
        long leftTicks = XCSingleton<UserDataManager>.instance.UserData.TreasureOpenRemainTime;

        if (leftTicks > 0)
        {
            // Turns the configured cooldown in seconds into ticks so it can be compared with
            // leftTicks; ticks since DateTime(0) equal the duration itself.
            long coolTime = new DateTime(0).AddSeconds(DataManager.instance.Common.TreasureOpenSeconds).Ticks;
            TimeSpan ts = new TimeSpan(leftTicks);
            // The bar fills as time passes: with a 3600 s cooldown and 15 minutes left, 1 -
            // 900/3600 gives 0.75 and the label reads "0:15:00".
            m_timeSlider.value = 1.0f - (float)leftTicks / (float)coolTime;

            // Hours are total hours and not zero-padded, so 26 h 5 min 9 s shows as "26:05:09".
            m_timeLabel.text = new StringBuilder().Append((int)ts.TotalHours).Append(":").Append(ts.Minutes.ToString("D2")).
                Append(":").Append(ts.Seconds.ToString("D2")).ToString();

            m_freeOpenBtn.isEnabled = false;
            // The shadow texture marks the box as locked and is what the else branch checks to
            // know it must load the real image.
            m_freeBoxTexture.mainTexture = m_shadowBoxTexture;
        }
        else
        {
            m_timeSlider.value = 1.0f;
            m_timeLabel.text = "00:00:00";

            m_freeOpenBtn.isEnabled = true;
            // Loads the box image once, on the frame the cooldown ends, and not on every later
            // frame.
            if (m_freeBoxTexture.mainTexture == m_shadowBoxTexture)
            {
                TreasureBoxData boxData = DataManager.instance.TreasureBox.GetTreasureBoxData(XCSingleton<UserDataManager>.instance.UserData.FreeTreasureName);
                // An unknown or missing free box name makes the code pick a fresh free box and
                // save its name, so later frames and FreeOpenBtnClicked find it.
                if (boxData == null)
                {
                    boxData = DataManager.instance.TreasureBox.GetFreeTreasureBox(false);
                    XCSingleton<UserDataManager>.instance.UserData.FreeTreasureName = boxData.InternalName;
                    XCSingleton<UserDataManager>.instance.SaveUserData();
                }
                m_freeBoxTexture.mainTexture = Resources.Load<Texture>("MibeRex/Images/" + boxData.ClosedImage);
            }
        }

        //현재 광고 이용 시간 갱신
        int adCoolSec = 120;
        // Ticks left until 120 s after the last ad reward; e.g. an ad rewarded 30 s ago leaves 90
        // s, so the bar shows 0.25 and the label "0:01:30".
        long adCoolTicks = new DateTime(PlayerPrefsData.TreasureOpenAdTime).AddSeconds(adCoolSec).Ticks - XCSingleton<TimeManager>.instance.CurTime.Ticks;

        if (adCoolTicks > 0)
        {
            long coolTicks = new DateTime(0).AddSeconds(adCoolSec).Ticks;
            TimeSpan ts = new TimeSpan(adCoolTicks);
            m_adTimeSlider.value = 1.0f - (float)adCoolTicks / (float)coolTicks;

            m_adTimeLabel.text = new StringBuilder().Append((int)ts.TotalHours).Append(":").Append(ts.Minutes.ToString("D2")).
                Append(":").Append(ts.Seconds.ToString("D2")).ToString();

            m_adOpenBtn.isEnabled = false;
            // Sets the visual state as well as isEnabled, so the button looks disabled
            // immediately.
            m_adOpenBtn.SetState(UIButtonColor.State.Disabled, true);
        }
        else
        {
            m_adTimeSlider.value = 1.0f;
            m_adTimeLabel.text = "00:00:00";

            m_adOpenBtn.isEnabled = true;
            m_adOpenBtn.SetState(UIButtonColor.State.Normal, true);
        }
    }

    public void AdOpenBtnClicked()
    {
        // The callback is set before the ad starts, so it is in place when the ads manager reports
        // the outcome.
        XCSingleton<AdsManager>.instance.onCompletePlayAds = (result) =>
        {
            // The loading panel opened below is closed on every outcome, success or not.
            GUIServerLoadingPanel.instance.ClosePanel();
            ClosePanel();

            if (result.IsSuccess)
            {
                //광고 재생 시간 갱신
                PlayerPrefsData.TreasureOpenAdTime = XCSingleton<TimeManager>.instance.CurTime.Ticks;
                // Opened with isFreeBox false, so BuyTreasureBox sends the user's last treasure
                // time as the open time.
                TreasureBoxData boxData = DataManager.instance.TreasureBox.GetTreasureBoxData("free_ad_box");
                BuyTreasureBox(boxData, false);   
            }
            else if (result.IsLoadError)
            {
                // A load error and other failures show different detail strings under the same
                // title.
                GUISystemPanel.instance.OpenWithString(DataManager.instance.String.Get("ui_appreview_title"), DataManager.instance.String.Get("treasure_freead_cancel_detail1"), null);
            }
            else
            {
                GUISystemPanel.instance.OpenWithString(DataManager.instance.String.Get("ui_appreview_title"), DataManager.instance.String.Get("treasure_freead_cancel_detail"), null);
            }
            return;
        };

        // Covers the screen while the ad loads; the ad callback closes it.
        GUIServerLoadingPanel.instance.OpenPanel(GUIServerLoadingPanel.ConnectState.Connecting);

        XCSingleton<AdsManager>.instance.PlayAdVideo();
    }

    public void FreeOpenBtnClicked()
    {
        // Uses the free box whose name UpdateTimer made sure is stored in user data.
        TreasureBoxData boxData = DataManager.instance.TreasureBox.GetTreasureBoxData(XCSingleton<UserDataManager>.instance.UserData.FreeTreasureName);
        // Rewards are rolled here on the client, and the same list feeds both the opening
        // animation and the packet.
        List<RewardData> rewards = DataManager.instance.TreasureBox.OpenTreasureBox(boxData);
        ClosePanel();
        XCSingleton<LobbyGUIManager>.instance.OpenTreasureOpenPanel(boxData, rewards);

        c2s.TreasureOpen.TreasureOpenInfo info = new c2s.TreasureOpen.TreasureOpenInfo();
        info.box_id = boxData.ID;
        info.price_type = (int)boxData.PriceType;
        // The free box is sent with a price of zero whatever the box data says.
        info.price_param = 0;
        info.open_time = XCSingleton<TimeManager>.instance.CurUnixTime;
        foreach (RewardData data in rewards)
        {
            c2s.Reward reward = new c2s.Reward();
            reward.type = (int)data.Type;
            // Reward parameters are converted by the user data manager before they go into the
            // packet.
            reward.param1 = XCSingleton<UserDataManager>.instance.ConvertRewardParam1(data.Type, data.Param1);
            reward.param2 = XCSingleton<UserDataManager>.instance.ConvertRewardParam2(data.Type, data.Param2);
            info.rewards.Add(reward);
        }

        // User data is updated locally before the server call, so the result stands even if
        // sending fails.
        XCSingleton<UserDataManager>.instance.OnTreasureOpen(info);

        // The packet is built only after the session check, so it carries the session key that
        // check may have refreshed.
        XCSingleton<NetworkManager>.instance.CheckAndRefreshSession((bool success) =>
        {
            c2s.TreasureOpen packet = new c2s.TreasureOpen();
            packet.session_key = XCSingleton<SessionManager>.instance.SessionKey;
            packet.infos.Add(info);

            if (success)
                XCSingleton<NetworkManager>.instance.SendPacket(packet, null, false);
            else
                XCSingleton<ServerSyncManager>.instance.PacketErrorOccured(packet);
        });
    }

    public void BuyOpenBtnClicked(TreasureBoxData boxData)
    {
        // Kept for the yes/no dialog callback, which only receives the panel and button index.
        m_boxData = boxData;

        switch (boxData.PriceType)
        {
        case TreasureBoxData.PriceType_e.TPT_CASH:
            // A price equal to the balance still counts as affordable; only a higher price sends
            // the user to the shop.
            if (boxData.PriceParam > XCSingleton<UserDataManager>.instance.UserData.Essence)
            {
                XCSingleton<LobbyGUIManager>.instance.OpenCashShopPanel();
                ClosePanel();
                return;
            }
            else
            {
                StringData strData = DataManager.instance.String;

                string title = strData.Get("ui_yesorno_buy_title");
                string question = strData.Get("ui_yesorno_buy_ask").Replace("&price", boxData.PriceParam.ToString("n0")).
                    Replace("&money", GUICommon.TreasurePriceTypeString(boxData.PriceType)).Replace("&name", strData.Get(boxData.DisplayName));

                GUIYesOrNoPanel panel = XCSingleton<LobbyGUIManager>.instance.OpenYesOrNoPanel(title, question, strData.Get("ui_common_cancel"), strData.Get("ui_common_buy"));
                // The handler is added to each dialog this opens; it closes the dialog and buys
                // only on YES.
                panel.windowBtnEvent += YesOrNoPanel_windowBtnEvent;
            }
            break;
        case TreasureBoxData.PriceType_e.TPT_GOLD:
            if (boxData.PriceParam > XCSingleton<UserDataManager>.instance.UserData.Gold)
            {
                XCSingleton<LobbyGUIManager>.instance.OpenGoldShopPanel();
                ClosePanel();
                return;
            }
            else
            {
                StringData strData = DataManager.instance.String;

                string title = strData.Get("ui_yesorno_buy_title");
                string question = strData.Get("ui_yesorno_buy_ask").Replace("&price", boxData.PriceParam.ToString("n0")).
                    Replace("&money", GUICommon.TreasurePriceTypeString(boxData.PriceType)).Replace("&name", strData.Get(boxData.DisplayName));

                GUIYesOrNoPanel panel = XCSingleton<LobbyGUIManager>.instance.OpenYesOrNoPanel(title, question, strData.Get("ui_common_cancel"), strData.Get("ui_common_buy"));
                panel.windowBtnEvent += YesOrNoPanel_windowBtnEvent;
            }
            break;
        default:
            //가격이 0인 상품은 그냥 구매창 생략하고 바로 구매
            BuyTreasureBox(m_boxData);
            break;
        }
    }

    void YesOrNoPanel_windowBtnEvent(GUIYesOrNoPanel panel, int index)
    {
        panel.ClosePanel();
        if (index == (int)GUIYesOrNoPanel.ButtonIndex.YES)
            BuyTreasureBox(m_boxData);
    }


    /// <summary>
    /// isFreeBox is true for free and paid purchases; only the ad path passes false, which takes
    /// the open time from LastTreasureTime instead of now.
    /// </summary>
    private void BuyTreasureBox(TreasureBoxData boxData, bool isFreeBox = true)
    {
        List<RewardData> rewards = DataManager.instance.TreasureBox.OpenTreasureBox(boxData);
        ClosePanel();

        c2s.TreasureOpen.TreasureOpenInfo info = new c2s.TreasureOpen.TreasureOpenInfo();
        info.box_id = boxData.ID;
        info.price_type = (int)boxData.PriceType;
        // Unlike FreeOpenBtnClicked, the box's real price is sent here.
        info.price_param = boxData.PriceParam;

        if (isFreeBox)
            info.open_time = XCSingleton<TimeManager>.instance.CurUnixTime;
        else
            info.open_time = TimeUtil.DateTimeToUnixTimeStamp(new DateTime(XCSingleton<UserDataManager>.instance.UserData.LastTreasureTime));

        foreach (RewardData data in rewards)
        {
            c2s.Reward reward = new c2s.Reward();
            reward.type = (int)data.Type;
            reward.param1 = XCSingleton<UserDataManager>.instance.ConvertRewardParam1(data.Type, data.Param1);
            reward.param2 = XCSingleton<UserDataManager>.instance.ConvertRewardParam2(data.Type, data.Param2);
            info.rewards.Add(reward);
        }

        //통신 오류 팝업을 먼저 닫기위해서 먼저 객체 생성하고 패킷 처리는 나중에...
        XCSingleton<LobbyGUIManager>.instance.OpenTreasureOpenPanel(boxData, rewards);

        XCSingleton<UserDataManager>.instance.OnTreasureOpen(info);

        XCSingleton<NetworkManager>.instance.CheckAndRefreshSession((bool success) =>
        {
            c2s.TreasureOpen packet = new c2s.TreasureOpen();
            packet.session_key = XCSingleton<SessionManager>.instance.SessionKey;
            packet.infos.Add(info);

            if (success)
                XCSingleton<NetworkManager>.instance.SendPacket(packet, null, false);
            else
                XCSingleton<ServerSyncManager>.instance.PacketErrorOccured(packet);
        });
    }

    private void ServerErrorOccured()
    {
        // Shows the shared server loading panel in its failure state.
        XCSingleton<LobbyGUIManager>.instance.OpenServerLoadingPanel(GUIServerLoadingPanel.ConnectState.Fail);
    }

    public void OpenPanel()
    {
        gameObject.SetActive(true);

        // Rebuilt from the data manager on each open, so changes to the box list show up the next
        // time the panel opens.
        m_treasureList.Clear();
        foreach (TreasureBoxData data in DataManager.instance.TreasureBox.GetTreasureBoxList())
        {
            m_treasureList.Add(data);
        }

        // Child items are found and initialised only on the first open; later opens reuse the
        // cached array.
        if (m_guiTreasureBoxItems == null)
        {
            m_guiTreasureBoxItems = GetComponentsInChildren<GUITreasureBoxItem>();
            for (int i = 0; i < m_guiTreasureBoxItems.Length; i++)
            {
                // Empty slots in the array are skipped.
                if (m_guiTreasureBoxItems[i] == null)
                    continue;
                // Each item receives this panel, so it can reach GetTreasureBoxData and the open
                // handlers.
                m_guiTreasureBoxItems[i].Init(this);
            }
        }

        // The timer sound plays only if the free box is still on cooldown when the panel opens.
        if (XCSingleton<UserDataManager>.instance.UserData.TreasureOpenRemainTime > 0)
        {
            XCSingleton<MibeRex.SoundManager>.instance.PlaySoundClip("timer_on", string.Empty, false, 0, 1f);
        }

        // DontRequireReceiver means nothing fails if no component on this object handles the
        // animation message.
        SendMessage("OpenAnimation", SendMessageOptions.DontRequireReceiver);
    }

    public void ClosePanel()
    {
        // The panel is not deactivated here; the receiver of CloseAnimation handles that.
        SendMessage("CloseAnimation", SendMessageOptions.DontRequireReceiver);
    }
}
