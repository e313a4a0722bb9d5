/*
 * Controls a port that links two themes on the stage map. It shows the port as locked or open from
 * the user's port info, and counts down while an unpassed port waits to open. A click opens a wait
 * panel, opens the port locally and reports it to the server, or just switches theme. m_isNext
 * chooses whether the switch goes to the theme after the start-condition stage's theme or to that
 * theme itself. IsPlayingAnimation is raised during the start and arrival animations, and
 * UpdateTimer uses it to hide the timer.
 */
using UnityEngine;
using System.Collections;
using c2s;

public class GUIStageMapPortCtrl : MonoBehaviour 
{
    public string m_portName;

    public GameObject m_timeObject;
    public UISlider m_timeSlider;
    public UILabel m_timeLabel;
    public Animator m_animator;

    private PortData m_portData;
    private PortInfo m_portInfo;

    public bool m_isNext = false;

    /// <summary>
    /// Looks the data up on first use and caches it.
    /// </summary>
    public PortData PortData
    {
        get
	    {
            if (m_portData == null)
            {
                m_portData = DataManager.instance.Port.GetPortData(m_portName);
            }

            return m_portData;
	    }
    }

	// Use this for initialization
	void Awake () 
    {
        IsPlayingAnimation = false;
        // The timer stays hidden until UpdateTimer sees an unpassed port.
        m_timeObject.SetActive(false);
        m_animator.enabled = true;
	}

    public void InitPort()
    {
        // Null info means the user has not reached this port, so it shows as locked.
        if (m_portInfo == null)
        {
            m_portInfo = XCSingleton<UserDataManager>.instance.StageClearData.GetPortInfo(m_portName);
        }

        if (m_portInfo == null)
        {
            m_animator.Play("Port_Lock");
            return;
        }

        if (m_portInfo.Passed)
        {
            m_animator.Play("Port_Open");
        }
        else
        {
            m_animator.Play("Port_Lock");
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
        // Tries the lookup again every frame until the port info exists, then drives the timer.
        if (m_portInfo == null)
        {
            m_portInfo = XCSingleton<UserDataManager>.instance.StageClearData.GetPortInfo(m_portName);
        }

        if(m_portInfo == null)
        {
            return;
        }

        UpdateTimer();
	}

    void UpdateTimer()
    {
        if (!m_portInfo.Passed)
        {
            if (m_timeObject.activeSelf == false)
            {
                m_timeObject.SetActive(true);
            }

            // Slider update
            long server_remain = m_portInfo.RemainOpenTime;

            if(server_remain > 0)
            {
                // The remaining time is read as ticks. The label's hours part can pass 24: 90,061
                // seconds shows as "25:01:01".
                System.TimeSpan ts = new System.TimeSpan(server_remain);

                m_timeLabel.text = ((int)ts.TotalHours).ToString() + ":" + ts.Minutes.ToString("D2") + ":" + ts.Seconds.ToString("D2");

                // The slider shows the elapsed fraction of OpenMinutes. For example, 60 minutes
                // with 15 minutes left gives 0.75.
                long openTick = new System.DateTime(0).AddMinutes(PortData.OpenMinutes).Ticks;

                m_timeSlider.value = 1.0f - (float)server_remain/(float)openTick;
            }
        }
        else if( IsPlayingAnimation && m_timeObject.activeSelf == true )
        {
            // A passed port hides its timer only while a start or arrival animation is playing.
            m_timeObject.SetActive(false);
        }
    }

    public void BtnClicked()
    {
        if (m_portInfo == null)
        {
            // 닫혀있음
            return;
        }

        if (m_portInfo.Passed == false)
        {
            // While waiting time is left, the port panel handles the opening.
            if (m_portInfo.RemainOpenTime > 0)
            {
                XCSingleton<LobbyGUIManager>.instance.OpenPortPanel(PortData, this);
            }
            else
            {
                // The wait is over. The port is opened locally with price type 2 and price 0
                // before any server reply, so the unlock animation can start at once. The packet
                // is sent after the session check, or handed to the sync manager's error path if
                // the session check fails.
                PortOpen.PortOpenInfo info = new PortOpen.PortOpenInfo();
                info.port_id = PortData.ID;
                info.price_type = 2;
                info.price_param = 0;
                info.open_time = XCSingleton<TimeManager>.instance.CurUnixTime;

                XCSingleton<UserDataManager>.instance.OnPortOpen(info);

                StartPortAnimation(true);

                XCSingleton<NetworkManager>.instance.CheckAndRefreshSession((bool success) =>
                    {
                        PortOpen packet = new PortOpen();

                        packet.session_key = XCSingleton<SessionManager>.instance.SessionKey;
                        packet.infos.Add(info);

                        if (success)
                        {
                            XCSingleton<NetworkManager>.instance.SendPacket(packet, null, false);
                        }
                        else
                        {
                            XCSingleton<ServerSyncManager>.instance.PacketErrorOccured(packet);
                        }
                    });

                // Unlocks a Google Play achievement by this id.
                string achievementName = "ACHIEVEMENT_ID_PLACEHOLDER";
                SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById(achievementName); 
            }
        }
        else
        {
			// 열림 이펙트 재생
			StartPortAnimation(false);
        }
    }

    /// <summary>
    /// Defaults to skipping the unlock trigger and going straight to the theme switch.
    /// </summary>
    public void StartPortAnimation(bool playUnlockAnim = false )
    {
        StartCoroutine(OnStartPortAnimation(playUnlockAnim));
    }

    private IEnumerator OnStartPortAnimation(bool playUnlockAnim)
    {
        if (playUnlockAnim)
        {
            m_animator.SetTrigger("on_port_open");

            // Waits frame by frame until the animator is actually in Port_Open before switching
            // theme.
            while (m_animator.GetCurrentAnimatorStateInfo(0).IsName("Port_Open") == false)
            {
                yield return null;
            }
        }

        // 테마 변경
        var clearStage = DataManager.instance.GameStage.GetStageData(PortData.StartConditionStage);

        if( m_isNext )
        {
            var clearStageTheme = DataManager.instance.GameTheme.GetThemeData(clearStage.Theme);
            XCSingleton<LobbyGUIManager>.instance.ChangeGUIStageMapCtrl(clearStageTheme.NextThemeName, m_isNext, true);
        }
        else
        {
            var prevTheme = DataManager.instance.GameTheme.GetThemeData(clearStage.Theme);
            XCSingleton<LobbyGUIManager>.instance.ChangeGUIStageMapCtrl(prevTheme.InternalName, m_isNext, true);
        }
    }

    /// <summary>
    /// Only the start and arrival coroutines set this. Awake clears it.
    /// </summary>
    public bool IsPlayingAnimation { get; private set; }

    public void PlayPortStartAnimation()
    {
        StartCoroutine(OnPlayPortStartAnimation());
    }

    private IEnumerator OnPlayPortStartAnimation()
    {
        IsPlayingAnimation = true;
        m_animator.enabled = true;
        m_animator.Play("Port_Start");
        // Skips one frame so the state info reflects Port_Start. It then waits until
        // normalizedTime reaches 1, which is one full pass of the clip.
        yield return null;
        while (m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
        {
            yield return null;
        }
        IsPlayingAnimation = false;
    }

    public void PlayPortArrivalAnimation()
    {
        StartCoroutine(OnPlayPortArrivalAnimation());
    }

    private IEnumerator OnPlayPortArrivalAnimation()
    {
        IsPlayingAnimation = true;
        m_animator.enabled = true;
        m_animator.Play("Port_Arrival");
        // Same wait as the start animation: one frame, then until the first full pass of
        // Port_Arrival ends.
        yield return null;
        while (m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
        {
            yield return null;
        }
        IsPlayingAnimation = false;
    }
}
