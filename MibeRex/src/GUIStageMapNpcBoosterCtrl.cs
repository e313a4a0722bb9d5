/*
 * Shows an NPC booster on the stage map with a recharge gauge. Start hides the whole object when
 * the booster is not open for the user. Otherwise it shows either the booster icon or a lock,
 * depending on whether the user has booster info. Update redraws the gauge every frame from the
 * booster's count and remaining time.
 */
using UnityEngine;

public class GUIStageMapNpcBoosterCtrl : MonoBehaviour 
{
    public string m_boosterName;

    public GameObject m_lockObject;
    public GameObject m_boosterObject;

    public UITexture m_boosterTexture;
    public UISlider m_timeSlider;

    private BoosterData m_boosterData;
    private BoosterInfo m_boosterInfo;

    /// <summary>
    /// Looks the data up on first use and caches it. UpdateTimer reads the cached field directly.
    /// </summary>
    private BoosterData BoosterData
    {
        get
        {
            if (m_boosterData == null)
            {
                m_boosterData = DataManager.instance.Booster.GetBoosterData(m_boosterName);
            }

            return m_boosterData;
        }
    }

	// Use this for initialization
	void Awake () 
    {
	}

    void Start()
    {
        // 부스터 오픈 정보
        m_boosterInfo = XCSingleton<UserDataManager>.instance.Booster.GetBoosterInfo(m_boosterName); 

        // Reading BoosterData here also fills m_boosterData, which UpdateTimer then depends on.
        bool isBoosterOpen = XCSingleton<UserDataManager>.instance.Booster.IsBoosterOpen(BoosterData);

        if (isBoosterOpen)
        {
            gameObject.SetActive(true);
            SetInfo();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    void Update()
    {
        UpdateTimer();
    }

    void SetInfo()
    {
        if (m_boosterInfo != null)
        {
            m_boosterObject.SetActive(true);
            m_lockObject.SetActive(false);

            if (m_boosterTexture != null)
            {
                m_boosterTexture.mainTexture = XCSingleton<MibeRex.ResourceManager>.instance.GetBoosterIconTexture(BoosterData.IconName, true);
            }
        }
        else
        {
            m_boosterObject.SetActive(false);
            m_lockObject.SetActive(true);
            // No booster info means a locked slot with an empty gauge.
            m_timeSlider.value = 0.0f;
        }
    }

    void UpdateTimer()
    {
        if (m_boosterInfo != null && m_boosterData != null)
        {
            // At or above the maximum count, the gauge is full and white whatever time remains.
            if (m_boosterInfo.Count >= m_boosterData.Max)
            {
                m_timeSlider.value = 1.0f;
                m_timeSlider.foregroundWidget.color = Color.white;
            }
            else
            {
                long server_remain = m_boosterInfo.RemainBoosterTime;

                if (server_remain > 0)
                {
                    // Turns PriceParam seconds into 100-ns ticks, and the division treats
                    // RemainBoosterTime in the same unit. For example, PriceParam 600 gives
                    // 6,000,000,000 ticks, and 1,500,000,000 remaining gives a value of 0.75.
                    long boosterTick = new System.DateTime(0).AddSeconds(BoosterData.PriceParam).Ticks;

                    m_timeSlider.value = 1.0f - (float)server_remain / (float)boosterTick;
                    m_timeSlider.foregroundWidget.color = new Color(238.0f / 255.0f, 1.0f, 179.0f / 255.0f);
                }
                else
                {
                    m_timeSlider.value = 1.0f;
                    m_timeSlider.foregroundWidget.color = Color.white;
                }
            }
        }
        else
        {
            m_timeSlider.value = 0.0f;
        }
    }

    public void BtnClicked()
    {
        // Opens the NPC booster panel for this booster. The panel is opened whether or not the
        // booster is owned.
        XCSingleton<LobbyGUIManager>.instance.OpenNPCBoosterPanel(BoosterData);
    }
}
