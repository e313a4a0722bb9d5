/*
 * Plays the treasure opening sequence: SetData stores a box and its rolled rewards and shows the
 * closed box, then PlayBoxOpen activates the panel and starts a coroutine. The coroutine shows one
 * reward at a time and waits for a skip click before moving on. After the last reward it fires
 * windowCloseEvent once, clears it and deactivates the panel. SetData has to run before
 * PlayBoxOpen, because the coroutine and image setters read the stored box and rewards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUITreasureOpenPanel : MonoBehaviour
{
    public Animator m_animator;
    public SpriteRenderer m_boxSpriteRenderer;

    public GameObject m_goldObject;
    public UILabel m_goldLabel;

    public GameObject m_cashObject;
    public UILabel m_cashLabel;

    public GameObject m_cardPrefab;
    public GameObject m_cardObject;
    public Transform m_cardIconRoot;
    /// <summary>
    /// A single character card instance, created in Awake and reused for every character reward.
    /// </summary>
    GUICharacterListItem m_cardIcon;
    public UILabel m_cardNumLabel;
    public UILabel m_cardNameLabel;

    public GameObject m_boosterObject;
    public UITexture m_boosterIcon;
    public UILabel m_boosterNumLabel;
    public UILabel m_boosterNameLabel;

    public delegate void WindowCloseEvent();
    /// <summary>
    /// Raised once at the end of the sequence, then cleared, so subscribers have to add themselves
    /// again for the next opening.
    /// </summary>
    public event WindowCloseEvent windowCloseEvent;

    private TreasureBoxData m_boxData;
    private List<RewardData> m_rewards;

    /// <summary>
    /// m_waitForSkip lets a skip click count only while the coroutine waits for it; m_skipClicked
    /// passes that click to the coroutine.
    /// </summary>
    private bool m_waitForSkip = false;
    private bool m_skipClicked = false;

    void Awake()
    {
        // Parents the card under m_cardIconRoot and resets its local position, rotation and scale
        // so it sits exactly on the root.
        m_cardIcon = ((GameObject)GameObject.Instantiate(m_cardPrefab)).GetComponent<GUICharacterListItem>();
        m_cardIcon.transform.parent = m_cardIconRoot;
        m_cardIcon.transform.localPosition = Vector3.zero;
        m_cardIcon.transform.localRotation = Quaternion.identity;
        m_cardIcon.transform.localScale = Vector3.one;
    }

    public void SetBoxClosedImage()
    {
        m_boxSpriteRenderer.sprite = Resources.Load<Sprite>("MibeRex/Images/" + m_boxData.ClosedImage);
    }

    public void SetBoxOpenImage()
    {
        // Public and not called within this class; it reads m_boxData, so it needs SetData first.
        m_boxSpriteRenderer.sprite = Resources.Load<Sprite>("MibeRex/Images/" + m_boxData.OpenImage);
    }

    public void SetData(TreasureBoxData boxData, List<RewardData> rewards)
    {
        m_boxData = boxData;
        m_rewards = rewards;

        SetBoxClosedImage();
    }

    public void PlayBoxOpen()
    {
        // An already active panel is left alone, so a second call cannot start a second coroutine
        // over the same rewards.
        if (gameObject.activeInHierarchy == true)
            return;

        gameObject.SetActive(true);
        // Hides any reward left over from the previous opening before the first one is set.
        DisableRewardObjects();
        StartCoroutine(BoxOpenProcess());
    }

    void DisableRewardObjects()
    {
        m_goldObject.SetActive(false);
        m_cashObject.SetActive(false);
        m_cardObject.SetActive(false);
        m_boosterObject.SetActive(false);
    }

    IEnumerator BoxOpenProcess()
    {
        // The banner shown here is hidden again at the end of the coroutine.
        XCSingleton<SocialManager>.instance.ShowBanner();
        m_waitForSkip = false;
        m_skipClicked = false;
        XCSingleton<MibeRex.SoundManager>.instance.PlaySoundClip("reward_get", string.Empty, false, 0, 1f);
        // Gives the opening sound 0.9 s before the first reward appears.
        yield return new WaitForSeconds(0.9f);

        for (int i = 0; i < m_rewards.Count; i++)
        {
            // Rewards of types this panel cannot show are skipped with no animation and no wait.
            if (SetRewardInfo(i) == false)
                continue;

            m_animator.Play("Box_Item", -1, 0);
            // Clicks during this one second are ignored, because m_waitForSkip is still false.
            yield return new WaitForSeconds(1.0f);

            m_waitForSkip = true;

            // Checks once per frame until SkipBtnClicked sets the flag.
            while (m_skipClicked == false)
                yield return new WaitForEndOfFrame();

            // Both flags are reset so a click cannot carry over to the next reward.
            m_skipClicked = false;
            m_waitForSkip = false;
        }

        if (windowCloseEvent != null)
            windowCloseEvent();
        // Cleared after raising so handlers from this opening are not called again next time.
        windowCloseEvent = null;

        gameObject.SetActive(false);
        XCSingleton<SocialManager>.instance.HideBanner();
    }

    public void SkipBtnClicked()
    {
        // Clicks outside the waiting window are dropped and not stored for later.
        if(m_waitForSkip)
            m_skipClicked = true;
    }

    private bool SetRewardInfo(int index)
    {
        RewardData reward = m_rewards[index];

        // Only the object for the current reward type stays visible.
        DisableRewardObjects();

        switch (reward.Type)
        {
        case REWARD_TYPE.RT_GOLD:
            m_goldObject.SetActive(true);
            m_goldLabel.text = "X" + reward.Param1.ToString();
            break;
        case REWARD_TYPE.RT_ESSENCE:
            m_cashObject.SetActive(true);
            m_cashLabel.text = "X" + reward.Param1.ToString();
            break;
        case REWARD_TYPE.RT_CHAR:
            {
                m_cardObject.SetActive(true);

                // For characters Param2 is the character id and Param1 the count.
                CharacterData charData = DataManager.instance.Character.GetCharacterData(reward.Param2);
                m_cardIcon.SetCharacterData(charData);
                m_cardIcon.SetCardBack();
                m_cardNameLabel.text = DataManager.instance.String.Get(charData.DispalyName);
                m_cardNumLabel.text = "x" + reward.Param1.ToString();
            }
            break;
        case REWARD_TYPE.RT_BOOSTER:
            {
                m_boosterObject.SetActive(true);

                BoosterData boosterData = DataManager.instance.Booster.GetBoosterData(reward.Param2);

                m_boosterIcon.mainTexture = XCSingleton<MibeRex.ResourceManager>.instance.GetBoosterIconTexture(boosterData.IconName, true);
                m_boosterNameLabel.text = DataManager.instance.String.Get(boosterData.UIName);
                m_boosterNumLabel.text = "X" + reward.Param1.ToString();
            }
            break;
        default:
            // Returning false tells the coroutine to skip this reward.
            return false;
        }

        return true;
    }
}
