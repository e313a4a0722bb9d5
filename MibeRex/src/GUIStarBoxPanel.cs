/*
 * Shows one star box reward. It compares the stars earned in the box's theme against the box's
 * requirement, picks a gauge texture, fills a slider and label, and switches between claimable,
 * locked and already-received looks. OpenPanel or SetStarBoxData stores the box data and calls
 * SetInfo, which reads the user's stage clear data again each time. ReceiveBtnClicked marks the
 * box received locally, redraws through SetInfo so the button disables, closes the panel, and only
 * then sends the claim to the server inside a session check.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using c2s;

public class GUIStarBoxPanel : MonoBehaviour {
    public Texture2D[] m_gaugeTextures;
    public UITexture m_gaugeTexture;
    public UILabel m_barGaugeLabel;
    public UISlider m_barGaugeSlider;

    public GameObject m_effectTweenObject;
    /// <summary>
    /// Cached in Awake from m_effectTweenObject. SetInfo plays them forward when the box is
    /// claimable and disables them otherwise.
    /// </summary>
    private UITweener[] m_effectTweens;

    public GameObject m_effectLightObject;

    public UISprite m_rewardSprite;
    public UILabel m_rewardLabel;

    public UIButton m_rewardBtn;
    public GameObject m_rewardInfo;
    public GameObject m_receiveInfo;
	
	private StarBoxData m_starBoxData;

    void Awake() {
        m_effectTweens = m_effectTweenObject.GetComponents<UITweener>();
    }

    public void SetStarBoxData(StarBoxData starBoxData) {
        m_starBoxData = starBoxData;
        SetInfo();
    }

    void SetInfo() {
        int needStarNum = m_starBoxData.NeedStar;
        int clearStarNum = XCSingleton<UserDataManager>.instance.StageClearData.GetThemeStarNum(
            m_starBoxData.ThemeName
        );
        // The float cast comes before the division, since integer division would give 0 for any
        // partial progress. Example: 7 of 10 stars gives 0.7.
        float percent = (float)clearStarNum / needStarNum;
        
        // Five bands of width 0.2 map to m_gaugeTextures indices 0 to 4, so the array needs at
        // least five entries. Example: 0.7 fails the 0.8 test and passes 0.6, picking index 3.
        // Exactly 0.6 falls to index 2, because the tests are strict.
        if (percent > 0.8f) {
            m_gaugeTexture.mainTexture = m_gaugeTextures[4];
        }
        else if (percent > 0.6f) {
            m_gaugeTexture.mainTexture = m_gaugeTextures[3];
        }
        else if (percent > 0.4f) {
            m_gaugeTexture.mainTexture = m_gaugeTextures[2];
        }
        else if (percent > 0.2f) {
            m_gaugeTexture.mainTexture = m_gaugeTextures[1];
        }
        else {
            m_gaugeTexture.mainTexture = m_gaugeTextures[0];
        }
        m_barGaugeSlider.sliderValue = percent;
        // Min caps the shown count, so 12 stars against a need of 10 reads "10/10" while percent
        // stays 1.2.
        m_barGaugeLabel.text = Mathf.Min(clearStarNum, needStarNum).ToString() + "/" + needStarNum;
        m_gaugeTexture.enabled = true;

        StarBoxInfo starBoxInfo = XCSingleton<UserDataManager>.instance.StageClearData.GetStarBoxInfo(
            m_starBoxData.InternalName
        );
        bool received = (starBoxInfo != null && starBoxInfo.Received);
        // Hides the gauge for zero stars. A received box turns it back on just below with the full
        // texture, so only an unstarted, unreceived box ends up with no gauge.
        if (clearStarNum == 0 || received) {
            m_gaugeTexture.enabled = false;
        }
        m_rewardInfo.SetActive(true);
        m_receiveInfo.SetActive(false);
        if (received) {
            m_gaugeTexture.enabled = true;
            m_gaugeTexture.mainTexture = m_gaugeTextures[4];
            m_rewardInfo.SetActive(false);
            m_receiveInfo.SetActive(true);
        }

        // The box is claimable only when the requirement is met and the reward is not yet
        // received.
        if (clearStarNum >= needStarNum && !received) {
            foreach(UITweener tween in m_effectTweens) {
                tween.PlayForward();
            }
            m_effectLightObject.SetActive(true);
            m_rewardBtn.isEnabled = true;
        }
        else {
            foreach(UITweener tween in m_effectTweens) {
                tween.enabled = false;
            }
            m_effectLightObject.SetActive(false);
            m_rewardBtn.isEnabled = false;
        }

        m_rewardSprite.spriteName = GUICommon.RewardTypeSpriteName(
            m_starBoxData.Reward.Type, string.Empty, string.Empty
        );
        m_rewardLabel.text = GUICommon.RewardToString(
            m_starBoxData.Reward.Type,
            m_starBoxData.Reward.Param1,
            m_starBoxData.Reward.Param2
        );
    }

    public void OpenPanel(StarBoxData starBoxData) {
        gameObject.SetActive(true);
        SetStarBoxData(starBoxData);
    }

    public void ClosePanel() {
        SendMessage("CloseAnimation", SendMessageOptions.DontRequireReceiver);
    }

    public void ReceiveBtnClicked() {
        // 자신 아래에 리워드 이동 UI를 가진 프리팹을 붙임.
        XCSingleton<LobbyGUIManager>.instance.CreateRewardMoveItem(
            m_starBoxData.Reward,
            m_rewardBtn.transform
        );
        
        // Built before the network call and captured by the closure below, so the same record is
        // either sent or handed to the error path.
        StarBoxReceive.StarBoxReceiveInfo receiveInfo = new StarBoxReceive.StarBoxReceiveInfo();
        receiveInfo.starbox_id = m_starBoxData.ID;
        receiveInfo.receive_time = XCSingleton<TimeManager>.instance.CurUnixTime;
        receiveInfo.reward = new Reward();
        receiveInfo.reward.type = (int)m_starBoxData.Reward.Type;
        receiveInfo.reward.param1 = XCSingleton<UserDataManager>
            .instance
            .ConvertRewardParam1(m_starBoxData.Reward.Type, m_starBoxData.Reward.Param1);
        receiveInfo.reward.param2 = XCSingleton<UserDataManager>
            .instance
            .ConvertRewardParam2(m_starBoxData.Reward.Type, m_starBoxData.Reward.Param2);
        
        // Local state is updated before the server hears of it, so the SetInfo call right after
        // already sees the box as received and disables the button.
        XCSingleton<UserDataManager>.instance.OnStarBoxReceive(receiveInfo);
        SetInfo();
        ClosePanel();
        
        XCSingleton<NetworkManager>.instance.CheckAndRefreshSession((bool success) => {
            StarBoxReceive starBoxReceive = new StarBoxReceive();
            starBoxReceive.session_key = XCSingleton<SessionManager>.instance.SessionKey;
            starBoxReceive.infos.Add(receiveInfo);

            // When the session cannot be refreshed, the packet goes to
            // ServerSyncManager.PacketErrorOccured instead of being sent.
            if (success) {
                XCSingleton<NetworkManager>.instance.SendPacket(starBoxReceive);
            } else {
                XCSingleton<ServerSyncManager>.instance.PacketErrorOccured(starBoxReceive);
            }
        });
    }
}
