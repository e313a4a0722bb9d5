/*
 * Shows the heart, gold and essence counters in the lobby and refreshes them from user data every
 * frame. A counter is frozen while a reward-move item of its type is registered, and the Got*
 * methods play the tweens on its icon. Per type, the freeze lasts until every matching item is
 * removed again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GUIUserInfoPanel : MonoBehaviour
{
    public UILabel m_heartNumber;
    public UILabel m_heartTimeLabel;
    public UILabel m_heartFullLabel;
    public UISprite m_heartSprite;
    public UILabel m_goldNumber;
    public UISprite m_goldSprite;
    public UILabel m_crystalNumber;//퀄드의 결정
    public UISprite m_crystalSprite;

    /// <summary>
    /// Registered through AddRewardMoveItem and RemoveRewardMoveItem; Update only reads each item's
    /// reward type.
    /// </summary>
    List<GUIRewardMoveItem> m_rewardMoveItems = new List<GUIRewardMoveItem>();

    public void AddRewardMoveItem(GUIRewardMoveItem item)
    {
        m_rewardMoveItems.Add(item);
    }

    public void RemoveRewardMoveItem(GUIRewardMoveItem item)
    {
        m_rewardMoveItems.Remove(item);
    }

    void Update()
    {
        // Each flag turns false if any registered item has that type, and that counter then keeps
        // its last text for the frame.
        bool refreshHeart = true;
        bool refreshGold = true;
        bool refreshCash = true;
        for (int i = 0; i < m_rewardMoveItems.Count; i++)
        {
            if (m_rewardMoveItems[i].rewardType == REWARD_TYPE.RT_HEART)
            {
                refreshHeart = false;
            }
            else if (m_rewardMoveItems[i].rewardType == REWARD_TYPE.RT_GOLD)
            {
                refreshGold = false;
            }
            else if (m_rewardMoveItems[i].rewardType == REWARD_TYPE.RT_ESSENCE)
            {
                refreshCash = false;
            }
        }

        if (refreshHeart == true)
        {
            m_heartNumber.text = XCSingleton<UserDataManager>.instance.UserData.Heart.ToString("n0");

            if (XCSingleton<UserDataManager>.instance.UserData.IsHeartFull == true)
            {
                m_heartFullLabel.text = DataManager.instance.String.Get("ui_heart_full");
                m_heartTimeLabel.enabled = false;
                m_heartFullLabel.enabled = true;
            }
            else
            {
                TimeSpan ts = new TimeSpan(XCSingleton<UserDataManager>.instance.UserData.HeartUpdateRemainTime);
                m_heartTimeLabel.enabled = true;
                m_heartFullLabel.enabled = false;
                // Minutes are the total count, so 1 h 5 min 3 s left reads "65:03".
                m_heartTimeLabel.text = ((int)ts.TotalMinutes).ToString("D2") + ":" + ts.Seconds.ToString("D2");
            }
        }

        if (refreshGold == true)
        {
            // The "n0" format adds thousands separators, e.g. 12345 becomes "12,345" in an English
            // culture.
            m_goldNumber.text = XCSingleton<UserDataManager>.instance.UserData.Gold.ToString("n0");
        }

        if (refreshCash == true)
        {
            m_crystalNumber.text = XCSingleton<UserDataManager>.instance.UserData.Essence.ToString("n0");
        }
    }

    public void OpenHeartPanel()
    {
        XCSingleton<LobbyGUIManager>.instance.OpenHeartPanel();
    }

    public void OpenGoldBuyPanel()
    {
        XCSingleton<LobbyGUIManager>.instance.OpenGoldShopPanel();
    }

    public void OpenCashBuyPanel()
    {
        XCSingleton<LobbyGUIManager>.instance.OpenCashShopPanel();
    }

    public void GotHeart()
    {
        // Plays every tweener on the sprite and its children from the start of its forward
        // direction.
        UITweener[] tweeners = m_heartSprite.GetComponentsInChildren<UITweener>();
        for (int i=0; i<tweeners.Length; i++)
        {
            tweeners[i].PlayForward();
        }   
    }

    public void GotGold()
    {
        UITweener[] tweeners = m_goldSprite.GetComponentsInChildren<UITweener>();
        for (int i = 0; i < tweeners.Length; i++)
        {
            tweeners[i].PlayForward();
        }   
    }

    public void GotCash()
    {
        UITweener[] tweeners = m_crystalSprite.GetComponentsInChildren<UITweener>();
        for (int i = 0; i < tweeners.Length; i++)
        {
            tweeners[i].PlayForward();
        }   
    }
}
