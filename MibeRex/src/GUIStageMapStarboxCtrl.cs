/*
 * Shows a theme's star box as a five-step gauge sprite and a "isFull" animator flag. Each compares
 * the stars collected in the theme with the box's NeedStar, together with whether the box was
 * already received. Update checks the received flag every frame and reruns SetInfo when it
 * changes, so claiming the box refreshes the visuals.
 */
using UnityEngine;

public class GUIStageMapStarboxCtrl : MonoBehaviour 
{
    public string m_starboxName;

    /// <summary>
    /// Needs at least five sprites, indices 0 to 4, from emptiest to fullest.
    /// </summary>
    public Sprite [] m_gaugeSprites;

    public SpriteRenderer m_gaugeSprite;

    private StarBoxData m_starBoxData;
    private Transform m_selfTransform;

    /// <summary>
    /// Last received flag that SetInfo saw. Update compares against it to detect a claim.
    /// </summary>
    private bool m_prevReceived;

    private Animator m_starBoxAnimator;

    public StarBoxData StarBoxData
    {
        get
        {
            if (m_starBoxData == null)
            {
                m_starBoxData = DataManager.instance.StarBox.GetStarBoxData(m_starboxName);
            }

            return m_starBoxData;
        }
    }

    public Transform selfTransform
    {
        get
        {
            if (m_selfTransform == null)
            {
                m_selfTransform = transform;
            }

            return m_selfTransform;
        }
    }

	// Use this for initialization
	void Awake () 
    {
        m_starBoxAnimator = GetComponent<Animator>();
        m_starBoxAnimator.enabled = true;

        m_starBoxAnimator.SetBool("isFull",false);
	}

    public void PlayIdleAnimation()
    {
        if (StarBoxData == null)
            return;

        int needStarCount = StarBoxData.NeedStar;
        int haveStarCount = XCSingleton<UserDataManager>.instance.StageClearData.GetThemeStarNum(StarBoxData.ThemeName);
        StarBoxInfo starBoxInfo = XCSingleton<UserDataManager>.instance.StageClearData.GetStarBoxInfo(m_starboxName); 
        bool received = starBoxInfo != null ? starBoxInfo.Received : false;

		// The gauge is hidden when no stars are collected or the box was already received.
		if( haveStarCount == 0 || received)
		{
            m_gaugeSprite.enabled = false;
		}

        // "isFull" is set only when enough stars are collected and the box is not yet received.
        if(haveStarCount >= needStarCount && received == false)
        {
            m_starBoxAnimator.SetBool("isFull",true);
        }
        else
        {
            m_starBoxAnimator.SetBool("isFull",false);
        }
    }

    public void PlayReadyToChargeAnimation()
    {
        m_starBoxAnimator.SetBool("isFull",false);
    }

    public void PlayChargingAnimation()
    {
        m_starBoxAnimator.SetTrigger("onCharge");
    }

    public void PlayCompleteChargingAnimation()
    {
        m_starBoxAnimator.SetTrigger("onChargeComplete");
        // Returns the animator and gauge to the state that matches current star and claim data.
        PlayIdleAnimation();
    }

    void Start()
    {
        SetInfo();
    }

    void Update()
    {
        StarBoxInfo starBoxInfo = XCSingleton<UserDataManager>.instance.StageClearData.GetStarBoxInfo(m_starboxName); 
        bool received = starBoxInfo != null ? starBoxInfo.Received : false;

        if (received != m_prevReceived)
        {
            SetInfo();
        }
    }

    void SetInfo()
    {
        if(StarBoxData == null)
            return;

        int needStarCount = StarBoxData.NeedStar;
        int haveStarCount = XCSingleton<UserDataManager>.instance.StageClearData.GetThemeStarNum(StarBoxData.ThemeName);

        //갯수에 따라 게이지 이미지 변경
        float haveStarPer = (float)haveStarCount / (float) needStarCount;

        if (haveStarPer > 0.8f)
        {
            m_gaugeSprite.sprite = m_gaugeSprites[4];
        }
        else if (haveStarPer > 0.6f)
        {
            m_gaugeSprite.sprite = m_gaugeSprites[3];
        }
        else if (haveStarPer > 0.4f)
        {
            m_gaugeSprite.sprite = m_gaugeSprites[2];
        }
        else if (haveStarPer > 0.2f)
        {
            m_gaugeSprite.sprite = m_gaugeSprites[1];
        }
        else
        {
            m_gaugeSprite.sprite = m_gaugeSprites[0];
        }

        // Re-enabled before PlayIdleAnimation, which may hide it again.
        m_gaugeSprite.enabled = true;

        PlayIdleAnimation();

        StarBoxInfo starBoxInfo = XCSingleton<UserDataManager>.instance.StageClearData.GetStarBoxInfo(m_starboxName); 
        bool received = starBoxInfo != null ? starBoxInfo.Received : false;

        m_prevReceived = received;
        // A received box always ends on the full sprite and stays visible. This overrides the hide
        // in PlayIdleAnimation.
        if (received)
        {
            m_gaugeSprite.enabled = true;
            m_gaugeSprite.sprite = m_gaugeSprites[4];
        }

    }

    public void BtnClicked()
    {
        XCSingleton<LobbyGUIManager>.instance.OpenStarBoxPanel(StarBoxData);
    }
}
