/*
 * A reward icon that flies to the lobby's currency display. SetReward sets the sprite and label,
 * aims the position tween from the current position at the gold, crystal or heart sprite on the
 * user info panel, and registers the item there. TweenFinished reports the matching arrival to
 * that panel, unregisters the item and destroys it. Reward types other than these three get no
 * target and no arrival call.
 */
using UnityEngine;

public class GUIRewardMoveItem : MonoBehaviour
{
    public TweenPosition m_tweenPosition;
    public UISprite m_sprite;
    public UISprite[] m_subSprites;
    public UILabel m_label;

    /// <summary>
    /// Set by SetReward and read by TweenFinished to pick the arrival call.
    /// </summary>
    REWARD_TYPE m_rewardType;

    public REWARD_TYPE rewardType { get { return m_rewardType; } }

    void Awake()
    {
        // World space is needed because the tween targets below are the world positions of the
        // panel sprites.
        m_tweenPosition.worldSpace = true;
        // GetComponentsInChildren also returns this object's own UISprite, so m_sprite may be
        // among the entries overwritten below.
        m_subSprites = GetComponentsInChildren<UISprite>();
    }

    public void SetReward(REWARD_TYPE type, string param1, string param2)
    {
        m_rewardType = type;
        m_sprite.spriteName = GUICommon.RewardTypeSpriteName(type, param1, param2);
        if (m_subSprites != null)
        {
            for (var i = 0; i < m_subSprites.Length; i++)
            {
                m_subSprites[i].spriteName = m_sprite.spriteName;
            }
        }
        m_label.text = param1;
        // The start point is the item's position at this moment, so the item must be placed before
        // SetReward is called.
        m_tweenPosition.SetStartToCurrentValue();
        switch (type)
        {
            case REWARD_TYPE.RT_GOLD:
                m_tweenPosition.to = XCSingleton<LobbyGUIManager>.instance.m_userInfoPanel.m_goldSprite.transform.position;
                break;
            case REWARD_TYPE.RT_ESSENCE:
                m_tweenPosition.to = XCSingleton<LobbyGUIManager>.instance.m_userInfoPanel.m_crystalSprite.transform.position;
                break;
            case REWARD_TYPE.RT_HEART:
                m_tweenPosition.to = XCSingleton<LobbyGUIManager>.instance.m_userInfoPanel.m_heartSprite.transform.position;
                break;
            // Other reward types keep whatever `to` value the tween already had.
            default:
                break;
        }
        XCSingleton<LobbyGUIManager>.instance.m_userInfoPanel.AddRewardMoveItem(this);
    }

    public void TweenFinished()
    {
        switch (m_rewardType)
        {
            case REWARD_TYPE.RT_GOLD:
                XCSingleton<LobbyGUIManager>.instance.m_userInfoPanel.GotGold();
                break;
            case REWARD_TYPE.RT_ESSENCE:
                // An essence reward is reported through GotCash.
                XCSingleton<LobbyGUIManager>.instance.m_userInfoPanel.GotCash();
                break;
            case REWARD_TYPE.RT_HEART:
                XCSingleton<LobbyGUIManager>.instance.m_userInfoPanel.GotHeart();
                break;
            default:
                break;
        }
        XCSingleton<LobbyGUIManager>.instance.m_userInfoPanel.RemoveRewardMoveItem(this);
        Destroy(gameObject);
    }
}
