/*
 * Shows one booster slot with its icon, owned count, cooldown timer and claim button. OpenPanel
 * activates the panel, looks up the user's state for the booster and fills the fixed fields
 * through SetInfo, and Update then refreshes the timer, slider, description and button every
 * frame. A booster with no user state is shown locked, with its open conditions listed, and gets
 * no per-frame updates. Once the countdown has run out, ReceiveBtnClicked records a purchase
 * locally, refreshes this panel and the visible stage info panel, and sends the purchase to the
 * server after a session check. It then plays a 1.7-second take animation before closing, and
 * m_isPlayingAnimation blocks both claiming and closing during that time.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using MibeRex;

public class GUINPCBoosterPanel : MonoBehaviour
{
    public UITexture m_boosterTexture;
    public UILabel m_numLabel;
    public UILabel m_amountLabel;
    public UISprite m_lockSprite;
    public UISlider m_timeSlider;
    public UILabel m_timeLabel;
    public UILabel m_descriptionLabel;
    public UIButton m_receiveBtn;

    /// <summary>
    /// Shown whenever no countdown is running: when locked, at max count, or ready to claim.
    /// </summary>
    private const string ZERO_TIME_TEXT = "00:00:00";

    /// <summary>
    /// m_boosterData is the booster's definition. m_boosterInfo is the user's state for it, and a
    /// null value means the booster is locked.
    /// </summary>
    BoosterData m_boosterData;
    BoosterInfo m_boosterInfo;

    Animator m_animator;
    private bool m_isPlayingAnimation = false;

    public void Awake()
    {
        // The Animator must be on this same object, because OnEnable and OnPlayReceiveBooster use
        // it without a null check.
        m_animator = GetComponent<Animator>();
        m_animator.enabled = true;
    }

    void OnEnable()
    {
        // Runs on every activation, so a reopened panel starts from the Default state rather than
        // where the last take animation left it.
        m_animator.Play("Default");
    }

    public void OpenPanel(BoosterData boosterData)
    {
        gameObject.SetActive(true);

        // SendMessage only reaches components on this GameObject, and DontRequireReceiver means
        // nothing fails if none handles OpenAnimation.
        SendMessage("OpenAnimation", SendMessageOptions.DontRequireReceiver);
        m_boosterData = boosterData;
        // The lookup is by InternalName. A null result keeps the panel locked for this whole
        // opening.
        m_boosterInfo = XCSingleton<UserDataManager>.instance.Booster.GetBoosterInfo(m_boosterData.InternalName);
        if (m_boosterInfo != null && m_boosterInfo.RemainBoosterTime > 0)
        {
            XCSingleton<SoundManager>.instance.PlaySoundClip("timer_on");
        }
        SetInfo();
    }

    void SetInfo()
    {
        m_boosterTexture.mainTexture = Resources.Load<Texture>("MibeRex/BoosterIcon/" + m_boosterData.IconName);
        m_amountLabel.text = "x" + m_boosterData.BuyAmount;

        // The locked branch fills the timer, description and button once, because UpdateTimer does
        // nothing while m_boosterInfo is null.
        if (m_boosterInfo == null)
        {
            m_numLabel.enabled = false;
            m_lockSprite.enabled = true;

            m_timeLabel.text = ZERO_TIME_TEXT;
            m_timeSlider.value = 0;
            m_descriptionLabel.text = GetBoosterOpenConditionString(m_boosterData);
            m_receiveBtn.isEnabled = false;
        }
        else
        {
            m_numLabel.enabled = true;
            m_numLabel.text = m_boosterInfo.Count.ToString();

            // In the unlocked branch, the timer label, slider, description and button are left for
            // UpdateTimer to fill on the next frame.
            m_lockSprite.enabled = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        UpdateTimer();
    }

    void UpdateTimer()
    {
        if (m_boosterInfo != null)
        {
            // Reaching Max takes priority over any remaining countdown, so the button stays
            // disabled even when the timer is zero.
            if (m_boosterInfo.Count >= m_boosterData.Max)
            {
                m_timeLabel.text = ZERO_TIME_TEXT;
                m_timeSlider.value = 1;
                m_descriptionLabel.text = DataManager.instance.String.Get("ui_npc_booster_max");
                m_receiveBtn.isEnabled = false;
            }
            else
            {
                long remainTime = m_boosterInfo.RemainBoosterTime;
                if (remainTime > 0)
                {
                    // The TimeSpan(long) constructor reads the value as 100-nanosecond ticks.
                    // Hours come from TotalHours and are not padded, so 27h 5m 9s shows "27:05:09"
                    // and 3h 5m 9s shows "3:05:09".
                    TimeSpan timeSpan = new TimeSpan(remainTime);
                    m_timeLabel.text = new StringBuilder()
                        .Append((int)timeSpan.TotalHours).Append(":")
                        .Append(timeSpan.Minutes.ToString("D2")).Append(":")
                        .Append(timeSpan.Seconds.ToString("D2")).ToString();

                    // Converts PriceParam seconds into ticks. For example, PriceParam 3600 gives
                    // 36,000,000,000 ticks, and with 15 minutes (9,000,000,000 ticks) left the
                    // slider is 1 - 0.25 = 0.75.
                    long maxTime = new DateTime(0).AddSeconds(m_boosterData.PriceParam).Ticks;
                    m_timeSlider.value = 1 - ((float)remainTime) / ((float)maxTime);
                    m_descriptionLabel.text = DataManager.instance.String.Get("ui_npc_booster_ready");
                    m_receiveBtn.isEnabled = false;
                }
                else
                {
                    // Zero or negative remaining time is the only state that enables the claim
                    // button.
                    m_timeLabel.text = ZERO_TIME_TEXT;
                    m_timeSlider.value = 1;
                    m_descriptionLabel.text = DataManager.instance.String.Get("ui_npc_booster_done");
                    m_receiveBtn.isEnabled = true;
                }
            }
        }
    }

    /// <summary>
    /// Reads the open conditions from m_boosterData. Only STAGE_COMPLETE conditions whose stage is
    /// found add text, and several matches are joined with no separator.
    /// </summary>
    string GetBoosterOpenConditionString(BoosterData booster)
    {
        StringBuilder stringBuilder = new StringBuilder();
        foreach (BoosterData.OpenCondition cond in m_boosterData.OpenConditions)
        {
            switch (cond.Type)
            {
                case BoosterData.OpenCondition.Type_e.STAGE_COMPLETE:
                    GameStageData stageData = DataManager.instance.GameStage.GetStageData(cond.Param);
                    if (null != stageData)
                    {
                        // The "&stagename" placeholder is replaced with the localized UI name of
                        // the required stage.
                        stringBuilder.Append(DataManager.instance.String.Get("ui_npc_booster_lock_stage_clear").Replace("&stagename", DataManager.instance.String.Get(stageData.UIName)));
                    }
                    break;
            }
        }
        return stringBuilder.ToString();
    }

    public void ReceiveBtnClicked()
    {
        // The next three guards stop claims on a locked booster, during the take animation, and
        // while the countdown is still running.
        if (m_boosterInfo == null)
        {
            return;
        }

        if (m_isPlayingAnimation == true)
        {
            return;
        }

        long remainTime = m_boosterInfo.RemainBoosterTime;
        if (remainTime > 0)
        {
            return;
        }

        c2s.BoosterBuy.BoosterBuyInfo buyInfo = new c2s.BoosterBuy.BoosterBuyInfo();
        buyInfo.booster_id = m_boosterData.ID;
        // Each claim buys exactly one, stamped with TimeManager's current Unix time and the
        // definition's price type and parameter.
        buyInfo.amount = 1;
        buyInfo.buy_time = XCSingleton<TimeManager>.instance.CurUnixTime;
        buyInfo.price_type = (int)m_boosterData.PriceType;
        buyInfo.price_param = m_boosterData.PriceParam;
        // The purchase is applied locally before the packet is sent, so the SetInfo call below
        // already shows the new count.
        XCSingleton<UserDataManager>.instance.OnBoosterBuy(buyInfo);

        SetInfo();

        // If the normal stage info controller is active in the hierarchy, it is reopened with its
        // current stage data so that it is rebuilt after the purchase.
        GUIGameStageInfo gameStageInfo = FindObjectOfType(typeof(GUIGameStageInfo)) as GUIGameStageInfo;
        if (null != gameStageInfo && gameStageInfo.m_normalGUIStageInfoCtrl.gameObject.activeInHierarchy)
        {
            gameStageInfo.m_normalGUIStageInfoCtrl.OpenStageInfoPanel(gameStageInfo.m_normalGUIStageInfoCtrl.CurrentStageData);
        }

        // The packet is built inside the callback, so it carries the session key that is current
        // after the session check.
        XCSingleton<NetworkManager>.instance.CheckAndRefreshSession((bool success) =>
        {
            c2s.BoosterBuy sendPacket = new c2s.BoosterBuy();
            sendPacket.session_key = XCSingleton<SessionManager>.instance.SessionKey;
            sendPacket.infos.Add(buyInfo);
            XCSingleton<NetworkManager>.instance.SendPacket(sendPacket);
        });

        StartCoroutine(OnPlayReceiveBooster());
    }

    IEnumerator OnPlayReceiveBooster()
    {
        m_isPlayingAnimation = true;
        m_animator.SetTrigger("onTakeBooster");

        // The flag is cleared before ClosePanel is called, because ClosePanel returns early while
        // it is set.
        yield return new WaitForSeconds(1.7f);

        m_isPlayingAnimation = false;
        ClosePanel();
    }

    public void ClosePanel()
    {
        if (m_isPlayingAnimation == true)
        {
            return;
        }

        // Closing only sends CloseAnimation to this object's components; this method does not
        // deactivate the GameObject itself.
        SendMessage("CloseAnimation", SendMessageOptions.DontRequireReceiver);
    }
}
